using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// Made by the ScreenManager for full-screen quads; nothing in the game draws through it yet,
    /// so it only keeps the device.
    /// </summary>
    class QuadRenderer
    {
        GraphicsDevice graphicsDevice;

        public QuadRenderer(ref GraphicsDevice _graphicsDevice)
        {
            graphicsDevice = _graphicsDevice;
        }
    }
}
