/*
 * Shows a countdown badge near the bottom right of a 1280x720 layout. Initialize sets the texture
 * and the starting number, and Start activates the badge and arms the timer with this object as
 * its listener. Each CallBack lowers the number and re-arms the timer until the count passes zero,
 * then the badge hides.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    class WarningIndicator : IActionListener
    {
        Vector2 position = Vector2.Zero;
        Vector2 timePosition = Vector2.Zero;
        Vector2 fontSize = Vector2.Zero;
        Texture2D background;
        GraphicsDevice graphics;
        string timeString = "";
        bool active;
        RF_Timer timer;
        int duration;
        int secondsDisplay;

        public WarningIndicator()
        {
            timer = new RF_Timer();
        }
        public void Initialize(Texture2D texture, int max)
        {
            background = texture;
            duration = max;
            timeString = max.ToString();
        }
        public void Start()
        {
            active = true;
            timer.init(0, 1000, 1000, this);
        }
        public bool GetActive()
        { 
            return active;
        }
        public void Update(ref GameTime gameTime)
        {
            if (!active)
                return;
            timer.Update(ref gameTime);
        }

        public void Draw(ref GameTime gameTime, ref SpriteBatch sb, SpriteFont sf)
        {
            if (!active)
                return;
            // Fixed 1280x720 coordinates: 70 px in from the right edge and 170 px up from the
            // bottom.
            position.X = 1280 - background.Width - 70;
            position.Y = 720 - background.Height - 170;
            sb.Draw(background, position, Color.White);

            fontSize = sf.MeasureString(timeString);
            // Centres the number horizontally on the badge, 80 px below its top.
            timePosition.X = position.X + background.Width / 2 - (fontSize.X / 2);
            timePosition.Y = position.Y + 80;
            sb.DrawString(sf, timeString, timePosition, Color.Yellow);
        }

        public void CallBack(IActionEvent e)
        {
            duration--;
            timeString = duration.ToString();
            // Re-arms while the count is zero or more. With max 3 the badge shows 3, 2, 1, 0 and
            // hides on the next callback. Only Initialize sets duration back to the starting
            // value.
            if (duration > -1)
                timer.init(0, 1000, 1000, this);
            else
                active = false;

        }
    }
}
