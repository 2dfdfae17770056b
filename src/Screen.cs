/*
 * Base for game screens: holds content, device, manager and time references plus state flags, with
 * empty virtual Update, Draw, Load and Unload hooks that subclasses override as needed.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ColonyDefense {
    abstract class Screen {
        public ScreenType myType;

        public ContentManager content;
        public GraphicsDevice graphicsDevice;
        public ScreenManager screenManager;
        public GameTime gameTime;

        public bool screenActive = false;
        public bool screenTransitioning = false;

        public bool isDrawable = true;
        public bool isUpdateable = true;

        public virtual void Update(ref GameTime gametime) {

        }

        public virtual void Draw(ref GameTime gametime) {

        }

        public virtual void Load() {

        }

        public virtual void Unload() {

        }
    }
}
