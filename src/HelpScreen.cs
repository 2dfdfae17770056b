/*
 * Shows a help menu of five buttons stacked over a background image and turns mouse, keyboard and
 * gamepad input on them into screen switches. Load must run before Update or Draw: it builds the
 * content manager, sprite batch, textures and buttons, and binds each button's input delegates to
 * the handlers below. Update lets every button poll the shared InputManager and fire those
 * delegates, while Draw paints each button with the highlight texture when it has focus and
 * centers its label. Navigation handlers move focus by clearing one button and setting its
 * neighbor, and selecting a button or pressing B asks the ScreenManager to leave HelpMenu for
 * another screen type.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    class HelpScreen : Screen, IActionListener
    {
        GraphicsDevice graphics; //draw
        InputManager input; //input stuff
        SpriteFont sf; //draw
        SpriteBatch sb; //draw

        /// <summary>
        /// Both button textures share one size; Load sizes every button from ButtonTexture, so the
        /// highlight image is expected to match it.
        /// </summary>
        Texture2D BackGround;
        Texture2D ButtonTexture, ButtonHighLight;

        /// <summary>
        /// The order of this list is the order in which buttons are updated and drawn, and the
        /// order the focus-clearing loops walk.
        /// </summary>
        List<ButtonActionable> Buttons;

        /// <summary>
        /// Kept as named fields as well as in the list so each handler can reach a specific button
        /// or its neighbor links directly.
        /// </summary>
        ButtonActionable ButtonTutorial, ButtonControls, ButtonOptions, ButtonCredits, ButtonBack;

        enum Options
        {
            Tutorial,
            Controls,
            Options,
            Credits,
        }

        /// <summary>
        /// Only stores references; no content or buttons exist until Load runs, so Update or Draw
        /// before Load would hit null fields.
        /// </summary>
        public HelpScreen(ref ContentManager _content, ref GraphicsDevice _graphicsDevice, ref ScreenManager _screenManager, ref InputManager _input, string nothing)
        {
            // Handlers pass this same HelpMenu type as the source screen to SwitchScreen.
            myType = ScreenType.HelpMenu;
            graphics = _graphicsDevice; //graphics are passed as pointer, not copied
            screenManager = _screenManager;
            input = _input;
        }

        public override void Load()
        {
            // A content manager owned by this screen, so Unload releases only the assets loaded
            // here and not those of other screens.
            content = new ContentManager(screenManager.game.Services, "Content");
            screenActive = true;
            sb = new SpriteBatch(graphics);
            sf = content.Load<SpriteFont>("UI/Futura-Bold");
            BackGround = content.Load<Texture2D>("UI/CD_BackGround");
            ButtonTexture = content.Load<Texture2D>("UI/MenuButton");
            ButtonHighLight = content.Load<Texture2D>("UI/MenuButtonHighLight");

            Buttons = new List<ButtonActionable>();

            ButtonTutorial = new ButtonActionable();
            // The button's size rectangle sits at the origin and matches the texture, and Draw
            // uses its width and height to center the label.
            ButtonTutorial.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            // Buttons sit in one column at x 185, spaced 56 pixels apart: 400, 456, 512, 568 and
            // 624 for Tutorial through Back.
            ButtonTutorial.SetButtonLocation(new Vector2(185f, 400f));
            // The label is read by index from the game's text table, so the table must hold at
            // least 80 entries for the five buttons.
            ButtonTutorial.Text = StaticUtilities.GetGame().TextDescriptions[75];
            ButtonTutorial.SetVisible(true);
            ButtonTutorial.SetEnabled(true);
            // Tutorial is the only button that starts focused, so it is highlighted when the
            // screen first appears.
            ButtonTutorial.SetFocus(true);
            ButtonTutorial.SetInput(input);
            // Left click and the A button share one handler, so mouse and gamepad selection behave
            // the same.
            ButtonTutorial.LeftClickDelegate = new ButtonActionable.OnLeftClick(Tutorial_Handle_A);
            ButtonTutorial.ButtonADelegate = new ButtonActionable.OnButtonA(Tutorial_Handle_A);
            ButtonTutorial.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_B);
            // Tutorial is the top button and gets no up delegates, so pressing up while it has
            // focus does nothing here.
            ButtonTutorial.DownArrowDelegate = new ButtonActionable.OnDownArrow(Tutorial_Handle_DownArrow);
            ButtonTutorial.DpadDownDelegate = new ButtonActionable.OnDPadDown(Tutorial_Handle_DownArrow);
            ButtonTutorial.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Tutorial_Handle_DownArrow);
            ButtonTutorial.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);

            ButtonControls = new ButtonActionable();
            ButtonControls.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            ButtonControls.SetButtonLocation(new Vector2(185f, 456f));
            ButtonControls.Text = StaticUtilities.GetGame().TextDescriptions[76];
            ButtonControls.SetVisible(true);
            ButtonControls.SetEnabled(true);
            ButtonControls.SetFocus(false);
            ButtonControls.SetInput(input);
            ButtonControls.LeftClickDelegate = new ButtonActionable.OnLeftClick(Controls_Handle_A);
            ButtonControls.ButtonADelegate = new ButtonActionable.OnButtonA(Controls_Handle_A);
            ButtonControls.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_B);
            ButtonControls.UpArrowDelegate = new ButtonActionable.OnUpArrow(Controls_Handle_UpArrow);
            ButtonControls.DpadUpDelegate = new ButtonActionable.OnDPadUp(Controls_Handle_UpArrow);
            ButtonControls.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Controls_Handle_UpArrow);
            ButtonControls.DownArrowDelegate = new ButtonActionable.OnDownArrow(Controls_Handle_DownArrow);
            ButtonControls.DpadDownDelegate = new ButtonActionable.OnDPadDown(Controls_Handle_DownArrow);
            ButtonControls.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Controls_Handle_DownArrow);
            ButtonControls.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);

            ButtonOptions = new ButtonActionable();
            ButtonOptions.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            ButtonOptions.SetButtonLocation(new Vector2(185f, 512f));
            ButtonOptions.Text = StaticUtilities.GetGame().TextDescriptions[77];
            ButtonOptions.SetVisible(true);
            ButtonOptions.SetEnabled(true);
            ButtonOptions.SetFocus(false);
            ButtonOptions.SetInput(input);
            ButtonOptions.LeftClickDelegate = new ButtonActionable.OnLeftClick(Options_Handle_A);
            ButtonOptions.ButtonADelegate = new ButtonActionable.OnButtonA(Options_Handle_A);
            ButtonOptions.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_B);
            ButtonOptions.UpArrowDelegate = new ButtonActionable.OnUpArrow(Options_Handle_UpArrow);
            ButtonOptions.DpadUpDelegate = new ButtonActionable.OnDPadUp(Options_Handle_UpArrow);
            ButtonOptions.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Options_Handle_UpArrow);
            ButtonOptions.DownArrowDelegate = new ButtonActionable.OnDownArrow(Options_Handle_DownArrow);
            ButtonOptions.DpadDownDelegate = new ButtonActionable.OnDPadDown(Options_Handle_DownArrow);
            ButtonOptions.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Options_Handle_DownArrow);
            ButtonOptions.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);

            ButtonCredits = new ButtonActionable();
            ButtonCredits.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            ButtonCredits.SetButtonLocation(new Vector2(185f, 568f));
            ButtonCredits.Text = StaticUtilities.GetGame().TextDescriptions[78];
            ButtonCredits.SetVisible(true);
            ButtonCredits.SetEnabled(true);
            ButtonCredits.SetFocus(false);
            ButtonCredits.SetInput(input);
            ButtonCredits.LeftClickDelegate = new ButtonActionable.OnLeftClick(Credits_Handle_A);
            ButtonCredits.ButtonADelegate = new ButtonActionable.OnButtonA(Credits_Handle_A);
            ButtonCredits.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_B);
            ButtonCredits.UpArrowDelegate = new ButtonActionable.OnUpArrow(Credits_Handle_UpArrow);
            ButtonCredits.DpadUpDelegate = new ButtonActionable.OnDPadUp(Credits_Handle_UpArrow);
            ButtonCredits.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Credits_Handle_UpArrow);
            ButtonCredits.DownArrowDelegate = new ButtonActionable.OnDownArrow(Credits_Handle_DownArrow);
            ButtonCredits.DpadDownDelegate = new ButtonActionable.OnDPadDown(Credits_Handle_DownArrow);
            ButtonCredits.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Credits_Handle_DownArrow);
            ButtonCredits.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);

            // Back is the bottom button and gets no down delegates; click, A and B all route to
            // Handle_B and return to the main menu.
            ButtonBack = new ButtonActionable();
            ButtonBack.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            ButtonBack.SetButtonLocation(new Vector2(185f, 624f));
            ButtonBack.Text = StaticUtilities.GetGame().TextDescriptions[79];
            ButtonBack.SetVisible(true);
            ButtonBack.SetEnabled(true);
            ButtonBack.SetFocus(false);
            ButtonBack.SetInput(input);
            ButtonBack.LeftClickDelegate = new ButtonActionable.OnLeftClick(Handle_B);
            ButtonBack.ButtonADelegate = new ButtonActionable.OnButtonA(Handle_B);
            ButtonBack.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_B);
            ButtonBack.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);

            ButtonBack.UpArrowDelegate = new ButtonActionable.OnUpArrow(Back_Handle_UpArrow);
            ButtonBack.DpadUpDelegate = new ButtonActionable.OnDPadUp(Back_Handle_UpArrow);
            ButtonBack.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Back_Handle_UpArrow);

            //Set button neighbors
            ButtonTutorial.Down = ButtonControls;
            ButtonTutorial.Right = ButtonBack;
            // The arrow handlers follow these links, so Controls_Handle_DownArrow moves focus to
            // ButtonControls.Down, which is ButtonOptions; a link left null would throw when its
            // handler runs.
            ButtonControls.Up = ButtonTutorial;
            ButtonControls.Down = ButtonOptions;
            ButtonOptions.Up = ButtonControls;
            ButtonOptions.Down = ButtonCredits;
            ButtonCredits.Up = ButtonOptions;
            ButtonCredits.Down = ButtonBack;
            ButtonBack.Left = ButtonTutorial;

            // Adding top to bottom makes Draw paint buttons in screen order.
            Buttons.Add(ButtonTutorial);
            Buttons.Add(ButtonControls);
            Buttons.Add(ButtonOptions);
            Buttons.Add(ButtonCredits);
            Buttons.Add(ButtonBack);            
        }

        public override void Unload()
        {
            // Releases every asset loaded through this screen's manager and the sprite batch; Load
            // must run again before the next Draw.
            content.Unload();
            sb.Dispose();
        }

        public override void Update(ref GameTime gametime)
        {
            // Each button reads input and invokes its delegates, so every handler below, including
            // screen switches, runs from inside this loop.
            foreach (ButtonActionable b in Buttons)
            {
                b.Update(ref gametime);
            }
        }
        public override void Draw(ref GameTime gametime)
        {
            graphics.Clear(Color.Black);
            // Deferred sorting draws in call order, so the background stays under the buttons; the
            // resolution scale matrix maps the fixed layout coordinates to the actual screen size.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, StaticUtilities.GetResolutionScale()); //allows us to draw
            sb.Draw(BackGround, Vector2.Zero, Color.White);

            Vector2 drawlocation, strsize;
            foreach (ButtonActionable b in Buttons)
            {
                drawlocation = b.GetButtonLocation();
                
                // Focus only changes which texture is drawn; the position is the same either way.
                if(b.GetFocus())
                {
                    sb.Draw(ButtonHighLight, drawlocation, Color.White); 
                }
                else
                {
                    sb.Draw(ButtonTexture, drawlocation, Color.White);
                }
                strsize = sf.MeasureString(b.Text);
                // The label is centered inside the button and nudged one pixel down; for a 300 by
                // 48 button with text measuring 120 by 30, the offset is 150 - 60 = 90 across and
                // 24 - 15 + 1 = 10 down.
                sb.DrawString(sf, b.Text, new Vector2(drawlocation.X + (b.GetButtonSize().Width / 2 - strsize.X / 2), drawlocation.Y + (b.GetButtonSize().Height / 2 - strsize.Y / 2) + 1), Color.White);
            }
            sb.End(); //draw to this point
        }

        /**
         *  input actions
         */
        private void Tutorial_Handle_A(ButtonActionable btn)
        {
            // Clearing every button first leaves Tutorial as the only focused one before the
            // switch, even if focus was elsewhere.
            foreach (ButtonActionable b in Buttons)
            {
                b.SetFocus(false);
            }
            ButtonTutorial.SetFocus(true);

            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
            // The empty string is passed as the extra SwitchScreen argument for all switches made
            // from this screen.
            screenManager.SwitchScreen(ScreenType.HelpMenu, ScreenType.Tutorial, "");
        }
        /// <summary>
        /// Depends on ButtonTutorial.Down, which Load sets to ButtonControls.
        /// </summary>
        private void Tutorial_Handle_DownArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonTutorial.SetFocus(false);
            ButtonTutorial.Down.SetFocus(true);
        }
        /// <summary>
        /// Follows the Right link, which Load sets to ButtonBack.
        /// </summary>
        private void Tutorial_Handle_RightArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonTutorial.SetFocus(false);
            ButtonTutorial.Right.SetFocus(true);
        }
        /// <summary>
        /// Unlike the Tutorial and Credits selections, this plays the select sound and switches
        /// screens without changing focus.
        /// </summary>
        private void Controls_Handle_A(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
            screenManager.SwitchScreen(ScreenType.HelpMenu, ScreenType.ControlsMenu, "");
        }
        private void Controls_Handle_DownArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonControls.SetFocus(false);
            ButtonControls.Down.SetFocus(true);
        }
        /// <summary>
        /// Depends on ButtonControls.Up, which Load sets to ButtonTutorial.
        /// </summary>
        private void Controls_Handle_UpArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonControls.SetFocus(false);
            ButtonControls.Up.SetFocus(true);
        }
        private void Controls_Handle_RightArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonControls.SetFocus(false);
            ButtonControls.Right.SetFocus(true);
        }
        /// <summary>
        /// Plays the select sound and switches to the options screen, leaving focus unchanged.
        /// </summary>
        private void Options_Handle_A(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
            screenManager.SwitchScreen(ScreenType.HelpMenu, ScreenType.OptionsMenu, "");
        }
        /// <summary>
        /// Depends on ButtonOptions.Down, which Load sets to ButtonCredits.
        /// </summary>
        private void Options_Handle_DownArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonOptions.SetFocus(false);
            ButtonOptions.Down.SetFocus(true);
        }
        /// <summary>
        /// Depends on ButtonOptions.Up, which Load sets to ButtonControls.
        /// </summary>
        private void Options_Handle_UpArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonOptions.SetFocus(false);
            ButtonOptions.Up.SetFocus(true);
        }
        private void Options_Handle_RightArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonOptions.SetFocus(false);
            ButtonOptions.Right.SetFocus(true);
        }
        /// <summary>
        /// Clears every button and focuses Credits before switching, so Credits is the only
        /// highlighted button at the switch.
        /// </summary>
        private void Credits_Handle_A(ButtonActionable btn)
        {
            foreach (ButtonActionable b in Buttons)
            {
                b.SetFocus(false);
            }

            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
            ButtonCredits.SetFocus(true);
            screenManager.SwitchScreen(ScreenType.HelpMenu, ScreenType.Credits, "");
        }
        /// <summary>
        /// Depends on ButtonCredits.Up, which Load sets to ButtonOptions.
        /// </summary>
        private void Credits_Handle_UpArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonCredits.SetFocus(false);
            ButtonCredits.Up.SetFocus(true);
        }
        /// <summary>
        /// Targets ButtonBack directly rather than through the Down link, though Load sets that
        /// link to the same button.
        /// </summary>
        private void Credits_Handle_DownArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonCredits.SetFocus(false);
            ButtonBack.SetFocus(true);
        }
        private void Credits_Handle_RightArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonCredits.SetFocus(false);
            ButtonCredits.Right.SetFocus(true);
        }
        /// <summary>
        /// Follows the Left link, which Load sets to ButtonTutorial.
        /// </summary>
        private void Back_Handle_LeftArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonBack.SetFocus(false);
            ButtonBack.Left.SetFocus(true);
        }
        /// <summary>
        /// Targets ButtonCredits directly instead of a stored Up link, since Load never sets
        /// ButtonBack.Up.
        /// </summary>
        private void Back_Handle_UpArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonBack.SetFocus(false);
            ButtonCredits.SetFocus(true);
        }
        /// <summary>
        /// Shared by the B input on every button and by all of Back's selection inputs: it plays
        /// the cancel sound and returns to the main menu.
        /// </summary>
        private void Handle_B(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
            screenManager.SwitchScreen(ScreenType.HelpMenu, ScreenType.MainMenu, "");
        }
        /// <summary>
        /// Clearing every button before focusing the hovered one keeps a single highlight, even
        /// when keyboard or gamepad focus was on another button.
        /// </summary>
        private void Handle_MouseOver(ButtonActionable btn)
        {
            foreach (ButtonActionable b in Buttons)
            {
                b.SetFocus(false);
            }
            btn.SetFocus(true);

            // The navigate sound plays on each call, after focus has already moved to the hovered
            // button.
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
        }

        //doesn't have an in-game need for this
        public void CallBack(IActionEvent e)
        {
        }
    }
}
