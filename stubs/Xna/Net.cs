// Plain stand-in for Microsoft.Xna.Framework.Net of XNA Framework 3.1: the game only names the namespace.
namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked
    }
}
