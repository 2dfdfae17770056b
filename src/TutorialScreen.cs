/*
 * Shows seven tutorial images over a space backdrop. A Next button pages forward, and an Exit
 * button returns to level select. Load builds the page array and both buttons and wires their
 * delegates to Handle_Next and Handle_Exit. Update lets the buttons process input, and Draw
 * renders the current page and each button with a centred label. currentPage is the state they
 * share: Handle_Next raises it and clamps it at the last page, Update reads it to reposition late
 * pages, and Draw indexes pages with it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ColonyDefense
{
    class TutorialScreen : Screen
    {
        Texture2D[] pages;
        GraphicsDevice graphics;
        InputManager input;
        SpriteBatch sb;
        SpriteFont sf;
        Texture2D backGround;
        Vector2 pageLocation,
                backGroundLocation = Vector2.Zero,
                ButtonNextLocation = Vector2.Zero,
                ButtonExitLocation = Vector2.Zero;
        Texture2D MovementPage, GameScreenPage, GettingStartedPage, ResistangePage, TalentsPage,
                    ButtonNextTexture, ButtonExitTexture, XboxController, PCControlls;

        Vector2 NextTextSize, ExitTextSize;

        ButtonActionable ButtonNext, ButtonExit;
        int currentPage;

        public TutorialScreen(ref ContentManager _content, ref GraphicsDevice _graphicsDevice, ref ScreenManager _screenManager, ref InputManager _input, string nothing)
        {
            myType = ScreenType.Tutorial;
            graphics = _graphicsDevice;
            screenManager = _screenManager;
            input = _input;
        }

        public override void Load()
        {
            // A ContentManager owned by this screen, so content.Unload in Unload releases what
            // this screen loaded.
            content = new ContentManager(screenManager.game.Services, "Content");
            screenActive = true;

            sb = new SpriteBatch(graphics);
            pageLocation = new Vector2(90, 62);
            currentPage = 0;

            backGround = content.Load<Texture2D>("UI/CD_SpaceBackDrop");
            MovementPage = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("Tutorial/Movement"));
            GameScreenPage = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("Tutorial/GameScreen"));
            GettingStartedPage = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("Tutorial/GettingStarted"));
            ResistangePage = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("Tutorial/Resistance"));
            TalentsPage = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("Tutorial/Talents"));
            XboxController = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("UI/XBOX-Controller"));
            PCControlls = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("UI/Keyboard-Controls"));

            ButtonNextTexture = content.Load<Texture2D>("Tutorial/Button-Next");
            ButtonExitTexture = content.Load<Texture2D>("Tutorial/Button-Exit");
            sf = content.Load<SpriteFont>("UI/Futura-Bold");
            

            // Label sizes are measured once here, and Draw reuses them to centre TextDescriptions
            // entries 122 and 164 on their buttons.
            NextTextSize = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[122]);
            ExitTextSize = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[164]);

            ButtonNextLocation.X = 128;
            ButtonExitLocation.X = 753;

            // The array order is the viewing order. Indices 5 and 6, the controller and keyboard
            // images, are the pages Update moves to the origin.
            pages = new Texture2D[7];
            pages[0] = MovementPage;
            pages[1] = GameScreenPage;
            pages[2] = GettingStartedPage;
            pages[3] = ResistangePage;
            pages[4] = TalentsPage;
            pages[5] = XboxController;
            pages[6] = PCControlls;


            ButtonNext = new ButtonActionable();
            ButtonNext.SetInput(input);
            // Each button's bottom edge sits on the bottom of the title-safe area: Y is that edge
            // minus the texture height.
            ButtonNextLocation.Y = StaticUtilities.TitleSafeRectangle.Bottom - ButtonNextTexture.Height;
            ButtonNext.SetButtonLocation(ButtonNextLocation);
            ButtonNext.SetButtonSize(new Rectangle(0, 0, ButtonNextTexture.Width, ButtonNextTexture.Height));
            ButtonNext.SetEnabled(true);
            ButtonNext.SetFocus(true);
            ButtonNext.SetVisible(true);
            // On the Next button, A and left click advance and B exits.
            ButtonNext.ButtonADelegate = new ButtonActionable.OnButtonA(Handle_Next);
            ButtonNext.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_Exit);
            ButtonNext.LeftClickDelegate = new ButtonActionable.OnLeftClick(Handle_Next);

            ButtonExit = new ButtonActionable();
            ButtonExit.SetInput(input);
            ButtonExitLocation.Y = StaticUtilities.TitleSafeRectangle.Bottom - ButtonExitTexture.Height;
            ButtonExit.SetButtonLocation(ButtonExitLocation);
            ButtonExit.SetButtonSize(new Rectangle(0, 0, ButtonExitTexture.Width, ButtonExitTexture.Height));
            ButtonExit.SetEnabled(true);
            ButtonExit.SetFocus(true);
            ButtonExit.SetVisible(true);
            // On the Exit button, A advances like Next, while B and left click exit.
            ButtonExit.ButtonADelegate = new ButtonActionable.OnButtonA(Handle_Next);
            ButtonExit.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_Exit);
            ButtonExit.LeftClickDelegate = new ButtonActionable.OnLeftClick(Handle_Exit);
            

        }

        public override void Unload()
        {
            content.Unload();
            sb.Dispose();
        }

        public override void Update(ref GameTime gametime)
        {
            ButtonNext.Update(ref gametime);
            ButtonExit.Update(ref gametime);

            // Pages after index 4 are drawn at the origin instead of 90,62. Since currentPage
            // never decreases, the original offset is not needed again.
            if (currentPage > 4)
                pageLocation = Vector2.Zero;
        }


        public override void Draw(ref GameTime gametime)
        {
            graphics.Clear(Color.Black);
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, StaticUtilities.GetResolutionScale());

            sb.Draw(backGround, backGroundLocation, Color.White);
            sb.Draw(pages[currentPage], pageLocation, Color.White);

            // Centres the label on the button. With a 200-wide texture and an 80-wide label, X is
            // the button's X plus 100 - 40 = 60, and Y is worked out the same way.
            if (ButtonNext.GetVisible())
            {
                sb.Draw(ButtonNextTexture, ButtonNext.GetButtonLocation(), Color.White);
                sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[122],
                    new Vector2((ButtonNextTexture.Width / 2 - NextTextSize.X / 2) + ButtonNext.GetButtonLocation().X,
                    (ButtonNextTexture.Height / 2 - NextTextSize.Y / 2) + ButtonNext.GetButtonLocation().Y), Color.White);
            }
                // The Exit button and its label are drawn every frame, whatever its visibility
                // flag says.
                sb.Draw(ButtonExitTexture, ButtonExit.GetButtonLocation(), Color.White);
                sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[164],
                    new Vector2((ButtonExitTexture.Width / 2 - ExitTextSize.X / 2) + ButtonExit.GetButtonLocation().X,
                    (ButtonExitTexture.Height / 2 - ExitTextSize.Y / 2) + ButtonExit.GetButtonLocation().Y), Color.White);

            sb.End();
        }
        private void Handle_Next(ButtonActionable btn)
        {
            Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_ButtonSelect);
            currentPage++;
            // The index is clamped at the last page and Next is disabled, so the final page stays
            // on screen. From page 5, one press moves to 6 and hides the button.
            if (currentPage >= pages.Length - 1)
            {
                ButtonNext.SetVisible(false);
                ButtonNext.SetEnabled(false);
                ButtonNext.SetFocus(false);
                currentPage = pages.Length - 1;
            }
        }

        private void Handle_Exit(ButtonActionable btn)
        {
            Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_ButtonSelect);
            // Leaves the tutorial for level select from whatever page is showing.
            screenManager.SwitchScreen(ScreenType.Tutorial, ScreenType.LevelSelect, "");
        }
    }
}
