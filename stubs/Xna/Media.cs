// Plain stand-in for Microsoft.Xna.Framework.Media of XNA Framework 3.1: the game only names the namespace.
namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }
}
