/*
 * Shows a controls reference in two pages, a gamepad layout and then a keyboard layout, over a
 * space backdrop with one back button. Each back action (button A, B or left click, the Escape or
 * B key, or the gamepad B button) first moves from the gamepad page to the keyboard page, and a
 * second one switches to the help menu. Load must run before Update or Draw because it creates the
 * sprite batch, content manager and button.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ColonyDefense
{
    internal class ControllerScreen : Screen, IActionListener
    {
        /// <summary>
        /// The screen opens on XBOX because that member is the enum default and currentState is
        /// never initialized.
        /// </summary>
        enum ScreenState
        { 
            XBOX,
            KEYBOARD
        }

        private ScreenState currentState;
        Texture2D backGround;
        Texture2D controllerGraphic;
        Texture2D keyboardGraphic;

        GraphicsDevice graphics;
        InputManager input;
        SpriteFont sf;
        SpriteFont small;
        SpriteBatch sb;
        ButtonActionable ButtonBack;
        Texture2D ButtonTexture;
        Texture2D ButtonHighLight;

        /// <summary>
        /// The trailing string parameter is unused, and content is not set here because Load
        /// creates it.
        /// </summary>
        public ControllerScreen(ref ContentManager _content, ref GraphicsDevice _graphicsDevice, ref ScreenManager _screenManager, ref InputManager _input, string nothing)
        {
            myType = ScreenType.ControlsMenu;
            graphics = _graphicsDevice;
            screenManager = _screenManager;
            input = _input;
        }

        public override void Load()
        {
            // A screen-local ContentManager lets Unload release just this screen's assets.
            content = new ContentManager(screenManager.game.Services, "Content");
            screenActive = true;

            sb = new SpriteBatch(graphics);

            sf = content.Load<SpriteFont>("UI/Futura-Bold");
            small = content.Load<SpriteFont>("UI/Futura_10");
            controllerGraphic = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("UI/XBOX-Controller"));
            keyboardGraphic = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("UI/Keyboard-Controls"));
            backGround = content.Load<Texture2D>("UI/CD_SpaceBackDrop");

            ButtonTexture = content.Load<Texture2D>("UI/MenuButton");
            ButtonHighLight = content.Load<Texture2D>("UI/MenuButtonHighLight");
            ButtonBack = new ButtonActionable();
            ButtonBack.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            ButtonBack.SetButtonLocation(new Vector2(185f, 624f));
            // Draw overwrites this caption every frame to match the current page.
            ButtonBack.Text = StaticUtilities.GetGame().TextDescriptions[82];
            ButtonBack.SetVisible(true);
            ButtonBack.SetEnabled(true);
            ButtonBack.SetFocus(true);
            ButtonBack.SetInput(input);
            // All three delegates share one handler, so A, B and left click each act as back.
            ButtonBack.ButtonADelegate = Back_Handle_A;
            ButtonBack.LeftClickDelegate = Back_Handle_A;
            ButtonBack.ButtonBDelegate = Back_Handle_A;
        }   //End of load

        public override void Update(ref GameTime gametime)
        {
            // Returning skips ButtonBack.Update for this frame, so the same press is not also
            // handed to the button, whose B delegate calls the same handler.
            if (input.WasKeyPressed(Keys.Escape) || input.WasKeyPressed(Keys.B) || input.WasButtonPressed(1, InputManager.ButtonType.B))
            {
                Back_Handle_A(null);
                return;
            }
            ButtonBack.Update(ref gametime);
        }   //End of Update

        public override void Draw(ref GameTime gametime)
        {

            // Immediate sorting draws in call order, so the backdrop goes first and the button
            // text last, all scaled by the resolution matrix.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, StaticUtilities.GetResolutionScale());

            sb.Draw(backGround, Vector2.Zero, Color.White);

            if (currentState == ScreenState.XBOX)
            {
                sb.Draw(controllerGraphic, Vector2.Zero, Color.White);
                // The highlight texture is tinted light gray while the mouse is over the button.
                sb.Draw(ButtonHighLight, ButtonBack.GetButtonLocation(), ButtonBack.MouseOver ? Color.LightGray : Color.White);
                Vector2 pos = ButtonBack.GetButtonLocation();
                // The gamepad page uses caption 122; the keyboard page uses 82.
                ButtonBack.Text = StaticUtilities.GetGame().TextDescriptions[122];
                Vector2 stringSize = sf.MeasureString(ButtonBack.Text);
                // Centers the caption: for a button 200 wide and text 80 wide, X is pos.X + (100 -
                // 40) = pos.X + 60, and Y gets an extra 1 pixel down.
                sb.DrawString(sf, ButtonBack.Text, new Vector2(pos.X + ((ButtonBack.GetButtonSize().Width / 2) - (stringSize.X / 2)), pos.Y + ((ButtonBack.GetButtonSize().Height / 2) - (stringSize.Y / 2)) + 1), Color.White);
            }
            else
            {
                sb.Draw(keyboardGraphic, Vector2.Zero, Color.White);
                sb.Draw(ButtonHighLight, ButtonBack.GetButtonLocation(), ButtonBack.MouseOver ? Color.LightGray : Color.White);
                Vector2 pos = ButtonBack.GetButtonLocation();
                ButtonBack.Text = StaticUtilities.GetGame().TextDescriptions[82];
                Vector2 stringSize = sf.MeasureString(ButtonBack.Text);
                sb.DrawString(sf, ButtonBack.Text, new Vector2(pos.X + ((ButtonBack.GetButtonSize().Width / 2) - (stringSize.X / 2)), pos.Y + ((ButtonBack.GetButtonSize().Height / 2) - (stringSize.Y / 2)) + 1), Color.White);
            }
            sb.End();

        }   //End of Draw

        public override void Unload()
        {
            // Releases the assets loaded in Load and then disposes the sprite batch, so Draw must
            // not run afterwards.
            content.Unload();
            sb.Dispose();

        }   //End of Unload

        /// <summary>
        /// The button argument is ignored, which is why Update can pass null.
        /// </summary>
        void Back_Handle_A(ButtonActionable btn)
        {
            if (currentState == ScreenState.XBOX)
            {
                currentState = ScreenState.KEYBOARD;
            }
            else
            {
                // Leaves the controls screen for the help menu with an empty argument string.
                screenManager.SwitchScreen(ScreenType.ControlsMenu, ScreenType.HelpMenu, "");
            }
        }   //End of Back

        /// <summary>
        /// Required by IActionListener; this screen reacts to no action events.
        /// </summary>
        public void CallBack(IActionEvent e)
        {
        }
    }
}
