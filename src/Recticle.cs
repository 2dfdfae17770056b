using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// The crosshair at the screen centre, over the point under the camera that building,
    /// selling, upgrading and the ion cannon aim at. Its art follows currentState; color tints the
    /// sell and upgrade rings (TowerManager sets it orange, green or red).
    /// </summary>
    class Recticle
    {
        public enum State { Normal, Build, Sell, Upgrade, LockedOn }

        public State currentState = State.Normal;
        public Color color = Color.White;

        Texture2D innerRing;
        Texture2D outerRing;
        Texture2D upgrade;
        Texture2D build;

        public Texture2D upgradeInner;
        public Texture2D upgradeOuter;
        public Texture2D sellInner;
        public Texture2D sellOuter;

        // Centre of the 1280x720 layout; the caller's sprite batch scales it to the viewport
        // centre.
        Vector2 center = new Vector2(640f, 360f);

        public void SetTextures(Texture2D _innerRing, Texture2D _outerRing, Texture2D _upgrade, Texture2D _build)
        {
            innerRing = _innerRing;
            outerRing = _outerRing;
            upgrade = _upgrade;
            build = _build;
        }

        /// <summary>
        /// Called between the caller's Begin and End. The outer ring turns slowly, and faster
        /// when locked on.
        /// </summary>
        public void Draw(ref GraphicsDevice graphicsDevice, ref SpriteBatch sb, ref GameTime gameTime)
        {
            float spin = (float)gameTime.TotalGameTime.TotalSeconds * 0.5f;

            switch (currentState)
            {
                case State.Normal:
                    DrawCentered(sb, outerRing, Color.White, spin);
                    DrawCentered(sb, innerRing, Color.White, 0f);
                    break;
                case State.LockedOn:
                    DrawCentered(sb, outerRing, Color.Red, spin * 4f);
                    DrawCentered(sb, innerRing, Color.Red, 0f);
                    break;
                case State.Build:
                    DrawCentered(sb, outerRing, Color.White, spin);
                    DrawCentered(sb, build, Color.White, 0f);
                    break;
                case State.Upgrade:
                    DrawCentered(sb, upgradeOuter, color, spin);
                    DrawCentered(sb, upgradeInner, color, 0f);
                    DrawCentered(sb, upgrade, Color.White, 0f);
                    break;
                case State.Sell:
                    DrawCentered(sb, sellOuter, color, spin);
                    DrawCentered(sb, sellInner, color, 0f);
                    break;
            }
        }

        private void DrawCentered(SpriteBatch sb, Texture2D texture, Color tint, float rotation)
        {
            sb.Draw(texture, center, null, tint, rotation,
                new Vector2(texture.Width / 2f, texture.Height / 2f), 1.0f, SpriteEffects.None, 0f);
        }
    }
}
