using Microsoft.Xna.Framework;

namespace ColonyDefense
{
    /// <summary>
    /// A HUD tower, upgrade or sell button: where its icon sits inside its tray, and the price
    /// label drawn over it ("" for none).
    /// </summary>
    public class ButtonGameplay : Button
    {
        public Vector2 DrawLocation;
        public string OverlayText = "";

        public ButtonGameplay()
        {
        }
    }
}
