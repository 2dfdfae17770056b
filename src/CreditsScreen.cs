using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    /// <summary>
    /// End credits: a few centred lines from the text table over the space backdrop, with the
    /// credits music. Pad A or B, Enter, Escape or a left click goes back to the main menu.
    /// </summary>
    internal class CreditsScreen : Screen
    {
        GraphicsDevice graphics;
        InputManager input;
        SpriteFont sf;
        SpriteBatch sb;
        Texture2D backGround;

        /// <summary>
        /// Text table keys of the lines, drawn top to bottom.
        /// </summary>
        static readonly int[] CreditLines = { 155, 156, 157, 158 };
        const float LineStep = 60f;

        public CreditsScreen(ref ContentManager _content, ref GraphicsDevice _graphicsDevice, ref ScreenManager _screenManager, ref InputManager _input, string nothing)
        {
            myType = ScreenType.Credits;
            graphics = _graphicsDevice;
            screenManager = _screenManager;
            input = _input;
        }

        public override void Load()
        {
            // A screen-owned ContentManager lets Unload release only this screen's assets.
            content = new ContentManager(screenManager.game.Services, "Content");
            screenActive = true;

            sb = new SpriteBatch(graphics);
            sf = content.Load<SpriteFont>("UI/Futura-Bold");
            backGround = content.Load<Texture2D>("UI/CD_SpaceBackDrop");

            SoundInterface.PlayGamePlayMusic(GamePlayMusic.Music_EndGameCredits);
        }

        public override void Unload()
        {
            content.Unload();
            sb.Dispose();
        }

        public override void Update(ref GameTime gametime)
        {
            if (input.WasButtonPressed(1, InputManager.ButtonType.A) || input.WasButtonPressed(1, InputManager.ButtonType.B)
                || input.WasKeyPressed(Keys.Enter) || input.WasKeyPressed(Keys.Escape)
                || input.IsMouseClick(InputManager.MouseButtonType.Left))
            {
                SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
                screenManager.SwitchScreen(ScreenType.Credits, ScreenType.MainMenu, "");
            }
        }

        public override void Draw(ref GameTime gametime)
        {
            graphics.Clear(Color.Black);
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, StaticUtilities.GetResolutionScale());
            sb.Draw(backGround, Vector2.Zero, Color.White);

            // Each line is centred on the 1280 by 720 layout; the block is centred vertically.
            float y = 360 - CreditLines.Length * LineStep / 2;
            foreach (int key in CreditLines)
            {
                string line = StaticUtilities.GetGame().TextDescriptions[key];
                Vector2 size = sf.MeasureString(line);
                sb.DrawString(sf, line, new Vector2(640 - size.X / 2, y), Color.White);
                y += LineStep;
            }
            sb.End();
        }
    }
}
