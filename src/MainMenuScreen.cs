/*
 * Runs the title menu. Load builds four stacked buttons, links them into an up/down chain and
 * wires each input event to a handler here. Update forwards the frame to every button, and Draw
 * paints the background, then each button (highlighted when focused) with its centred caption.
 * Focus is kept by hand: each navigation handler clears the focus of the button it leaves and sets
 * it on a fixed neighbour, and mouse-over clears all four before focusing the hovered one.
 * Starting a new game passes through one or two confirmation dialogs whose responses end in a
 * screen switch. Continue loads the save and goes straight to level select.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ColonyDefense.Audio;
namespace ColonyDefense
{
    /// <summary>
    /// Implements IActionListener, but button input here arrives through the per-button delegates
    /// assigned in Load.
    /// </summary>
    class MainMenuScreen : Screen, IActionListener
    {      
        /// <summary>
        /// Holds the four buttons in top-to-bottom order. Update, Draw and Handle_MouseOver all
        /// walk this list, so a button left out of it is neither updated, drawn nor
        /// hover-focusable.
        /// </summary>
        private List<ButtonActionable> Buttons;
        /// <summary>
        /// Each button is also kept in its own field so the navigation handlers can move focus to a
        /// specific neighbour by name.
        /// </summary>
        private ButtonActionable ButtonNewGame;
        private ButtonActionable ButtonContinueGame;
        private ButtonActionable ButtonHelp;
        private ButtonActionable ButtonQuit;

        private bool HandledInput = false;
    
        /// <summary>
        /// Device passed in by the constructor. It is used to create the sprite batch, clear the
        /// screen and read the title-safe area.
        /// </summary>
        private GraphicsDevice graphics;
        InputManager input;
        private SpriteFont sf;
        private SpriteBatch sb;
        private Texture2D BackGround;
        private Texture2D NavTexture = null;
        private Texture2D NavXboxTrial = null;
        private Texture2D NavXboxFull = null;
        private Texture2D ButtonTexture = null;
        private Texture2D ButtonHighlight = null;

        /// <summary>
        /// Names the four menu choices in button order. The handlers below work with the button
        /// fields directly.
        /// </summary>
        private enum Options
        {
            NewGame,
            ContinueGame,
            HelpAndOptions,
            Quit
        }

        /// <summary>
        /// Only stores references. Content, buttons and the sprite batch are created later in Load,
        /// so Load must run before Update or Draw. The content manager passed in is not kept,
        /// because Load makes its own.
        /// </summary>
        public MainMenuScreen(ref ContentManager _content, ref GraphicsDevice _graphicsDevice, ref ScreenManager _screenManager, ref InputManager _input, string nothing)
        {
            myType = ScreenType.MainMenu;
            graphics = _graphicsDevice;
            screenManager = _screenManager;
            input = _input;
        }

        public override void Load()
        {
            // Uses a screen-owned ContentManager rooted at Content, so Unload releases exactly
            // what this screen loaded and leaves other managers' assets alone.
            content = new ContentManager(screenManager.game.Services, "Content");
            screenActive = true;

            sb = new SpriteBatch(graphics);
            sf = content.Load<SpriteFont>("UI/Futura-Bold");

            BackGround = content.Load<Texture2D>("UI/CD_BackGround");
            NavTexture = content.Load<Texture2D>("UI/Nav");
            NavXboxTrial = content.Load<Texture2D>("UI/Nav-XBOX-Trial");
            NavXboxFull = content.Load<Texture2D>("UI/Nav-XBOX-Full");
            ButtonTexture = content.Load<Texture2D>("UI/MenuButton");
            ButtonHighlight = content.Load<Texture2D>("UI/MenuButtonHighLight");

            //Buttons START
            Buttons = new List<ButtonActionable>();

            ButtonNewGame = new ButtonActionable();
            // Every button's size is taken from the plain button texture. All four buttons share X
            // 185 and sit 56 pixels apart vertically, at 456, 512, 568 and 624.
            ButtonNewGame.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            ButtonNewGame.SetButtonLocation(new Vector2(185, 456));
            // Captions are looked up by index in the game's TextDescriptions table.
            ButtonNewGame.Text = StaticUtilities.GetGame().TextDescriptions[69];
            ButtonNewGame.SetVisible(true);
            ButtonNewGame.SetEnabled(true);
            // New Game starts with focus. Further down, focus moves to Continue when a save file
            // exists.
            ButtonNewGame.SetFocus(true);
            // Left-click and the A button share one handler. The arrow key, D-pad and left stick
            // share one handler per direction, and every button sends B to Handle_B, so keyboard,
            // mouse and pad behave the same.
            ButtonNewGame.LeftClickDelegate = new ButtonActionable.OnLeftClick(NewGame_Handle_A);
            ButtonNewGame.ButtonADelegate = new ButtonActionable.OnButtonA(NewGame_Handle_A);
            ButtonNewGame.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_B);
            // New Game is the top of the chain, so it gets only down-direction handlers. Quit, at
            // the bottom, gets only up-direction ones, and pressing past either end does nothing.
            ButtonNewGame.DownArrowDelegate = new ButtonActionable.OnDownArrow(NewGame_Handle_DownArrow);
            ButtonNewGame.DpadDownDelegate = new ButtonActionable.OnDPadDown(NewGame_Handle_DownArrow);
            ButtonNewGame.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(NewGame_Handle_DownArrow);
            ButtonNewGame.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);
            ButtonNewGame.SetInput(input);

            ButtonContinueGame = new ButtonActionable();
            ButtonContinueGame.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            ButtonContinueGame.SetButtonLocation(new Vector2(185, 512));
            ButtonContinueGame.Text = StaticUtilities.GetGame().TextDescriptions[70];
            ButtonContinueGame.SetVisible(true);
            ButtonContinueGame.SetEnabled(true);            
            ButtonContinueGame.SetFocus(false);
            ButtonContinueGame.ButtonADelegate = new ButtonActionable.OnButtonA(Continue_Handle_A);
            ButtonContinueGame.LeftClickDelegate = new ButtonActionable.OnLeftClick(Continue_Handle_A);
            ButtonContinueGame.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_B);
            ButtonContinueGame.UpArrowDelegate = new ButtonActionable.OnUpArrow(Continue_Handle_UpArrow);
            ButtonContinueGame.DpadUpDelegate = new ButtonActionable.OnDPadUp(Continue_Handle_UpArrow);
            ButtonContinueGame.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Continue_Handle_UpArrow);
            ButtonContinueGame.DownArrowDelegate = new ButtonActionable.OnDownArrow(Continue_Handle_DownArrow);
            ButtonContinueGame.DpadDownDelegate = new ButtonActionable.OnDPadDown(Continue_Handle_DownArrow);
            ButtonContinueGame.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Continue_Handle_DownArrow);
            ButtonContinueGame.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);
            ButtonContinueGame.SetInput(input);

            ButtonHelp = new ButtonActionable();
            ButtonHelp.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            ButtonHelp.SetButtonLocation(new Vector2(185, 568));
            ButtonHelp.Text = StaticUtilities.GetGame().TextDescriptions[71];
            ButtonHelp.SetVisible(true);
            ButtonHelp.SetEnabled(true);
            ButtonHelp.SetFocus(false);
            ButtonHelp.SetInput(input);
            ButtonHelp.ButtonADelegate = new ButtonActionable.OnButtonA(Help_Handle_A);
            ButtonHelp.LeftClickDelegate = new ButtonActionable.OnLeftClick(Help_Handle_A);
            ButtonHelp.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_B);
            ButtonHelp.UpArrowDelegate = new ButtonActionable.OnUpArrow(Help_Handle_UpArrow);
            ButtonHelp.DpadUpDelegate = new ButtonActionable.OnDPadUp(Help_Handle_UpArrow);
            ButtonHelp.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Help_Handle_UpArrow);
            ButtonHelp.DownArrowDelegate = new ButtonActionable.OnDownArrow(Help_Handle_DownArrow);
            ButtonHelp.DpadDownDelegate = new ButtonActionable.OnDPadDown(Help_Handle_DownArrow);
            ButtonHelp.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Help_Handle_DownArrow);
            ButtonHelp.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);

            ButtonQuit = new ButtonActionable();
            ButtonQuit.SetButtonSize(new Rectangle(0, 0, ButtonTexture.Width, ButtonTexture.Height));
            ButtonQuit.SetButtonLocation(new Vector2(185, 624));
            ButtonQuit.Text = StaticUtilities.GetGame().TextDescriptions[72];
            ButtonQuit.SetVisible(true);
            ButtonQuit.SetEnabled(true);
            ButtonQuit.SetFocus(false);
            ButtonQuit.SetInput(input);
            ButtonQuit.ButtonADelegate = new ButtonActionable.OnButtonA(Quit_Handle_A);
            ButtonQuit.LeftClickDelegate = new ButtonActionable.OnLeftClick(Quit_Handle_A);
            ButtonQuit.ButtonBDelegate = new ButtonActionable.OnButtonB(Handle_B);
            ButtonQuit.UpArrowDelegate = new ButtonActionable.OnUpArrow(Quit_Handle_UpArrow);
            ButtonQuit.DpadUpDelegate = new ButtonActionable.OnDPadUp(Quit_Handle_UpArrow);
            ButtonQuit.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Quit_Handle_UpArrow);
            ButtonQuit.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);


            // The Up and Down links form the chain New Game, Continue, Help, Quit, with no link
            // past either end. The links follow the same neighbours that the navigation handlers
            // hard-code.
            ButtonNewGame.Down = ButtonContinueGame;

            ButtonContinueGame.Up = ButtonNewGame;
            ButtonContinueGame.Down = ButtonHelp;

            ButtonHelp.Up = ButtonContinueGame;
            ButtonHelp.Down = ButtonQuit;

            ButtonQuit.Up = ButtonHelp;

            Buttons.Add(ButtonNewGame);
            Buttons.Add(ButtonContinueGame);
            Buttons.Add(ButtonHelp);
            Buttons.Add(ButtonQuit);

            // When a save exists on disk, Continue becomes the default choice. Focus is taken off
            // New Game so that only one button is highlighted.
            if (screenManager.game.fileUtility.SaveExists())
            {
                ButtonNewGame.SetFocus(false);
                ButtonContinueGame.SetFocus(true);
            }

            //Buttons END
            SoundInterface.PlayGamePlayMusic(GamePlayMusic.Music_MenuTheme);
        }

        /// <summary>
        /// Releases everything this screen's own ContentManager loaded, and disposes the sprite
        /// batch created in Load.
        /// </summary>
        public override void Unload()
        {
            content.Unload();
            sb.Dispose();
        }

        /// <summary>
        /// Stores the frame time in the inherited gameTime field, then passes it to each button in
        /// list order.
        /// </summary>
        public override void Update(ref GameTime gametime)
        {
            gameTime = gametime;

            foreach (ButtonActionable button in Buttons)
            {
                button.Update(ref gameTime);
            }
        }

        /// <summary>
        /// Dialog callback that re-enables updates whatever the response is.
        /// </summary>
        public void ShowPurchaseResponse(bool response)
        {
            isUpdateable = true;
        }

        /// <summary>
        /// Last step of the new-game flow, reached after a fresh save file has been written. It
        /// re-enables updates, then switches to the tutorial on OK or to level select on Cancel.
        /// </summary>
        public void ShowTutorialResponse(bool response)
        {
            isUpdateable = true;
            if (response)
            {
                screenManager.SwitchScreen(ScreenType.MainMenu, ScreenType.Tutorial, "");
            }
            else
                screenManager.SwitchScreen(ScreenType.MainMenu, ScreenType.LevelSelect, "");

        }

        /// <summary>
        /// Entry point of the new-game flow. With an existing save it asks first and leaves the
        /// decision to VerifySaveGameOverwriteResponse. Without one it creates the save at once and
        /// goes straight to the tutorial question. In both branches isUpdateable is cleared while a
        /// dialog is up, and it is set again by whichever response handler ends the flow.
        /// </summary>
        public void VerifySaveGameOverwrite()
        {
            if (screenManager.game.fileUtility.SaveExists())
            {
                isUpdateable = false;
                Dialogs.DialogResponseDelegate _delegate = new Dialogs.DialogResponseDelegate(VerifySaveGameOverwriteResponse);
                screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[73], 480, 100, Dialogs.ButtonStyle.OkCancel, _delegate);  
            }
            else
            {
                isUpdateable = false;
                screenManager.game.fileUtility.CreateNewSaveGameFile();
                Dialogs.DialogResponseDelegate _delegate = new Dialogs.DialogResponseDelegate(ShowTutorialResponse);
                screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[74], 480, 150, Dialogs.ButtonStyle.OkCancel, _delegate);  
            }
        }

        /// <summary>
        /// OK overwrites the save: it marks the game as new, resets the stats, writes a fresh save
        /// and chains into the same tutorial question used when no save existed. Cancel only
        /// re-enables updates and leaves the menu as it was.
        /// </summary>
        public void VerifySaveGameOverwriteResponse(bool response)
        {
            if (response)
            {
                screenManager.game.newGame = true;
                screenManager.game.Stats.ResetStats();
                screenManager.game.fileUtility.CreateNewSaveGameFile();
                Dialogs.DialogResponseDelegate _delegate = new Dialogs.DialogResponseDelegate(ShowTutorialResponse);
                screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[74], 480, 150, Dialogs.ButtonStyle.OkCancel, _delegate);  
            }
            else
            {
                isUpdateable = true;
            }
        }

        /// <summary>
        /// Drawn in Immediate sort mode, so sprites appear in call order: the background first,
        /// then each button with its caption on top.
        /// </summary>
        public override void Draw(ref GameTime gametime)
        {
            graphics.Clear(Color.Black);
            // The resolution scale is passed as the batch's transform matrix, so the fixed
            // coordinates used on this screen are scaled to the current resolution.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, StaticUtilities.GetResolutionScale());
            sb.Draw(BackGround, Vector2.Zero, Color.White);

            foreach (ButtonActionable button in Buttons)
            {
                Vector2 buttonLocation = button.GetButtonLocation();
                // A focused button uses the highlight texture, and every other button uses the
                // plain one.
                if (button.GetFocus() == true)
                {
                    sb.Draw(ButtonHighlight, buttonLocation, Color.White);
                }
                else
                {
                    sb.Draw(ButtonTexture, buttonLocation, Color.White);
                }
                Vector2 tempVector2 = sf.MeasureString(button.Text);
                // Centres the caption on the button by taking half the button size minus half the
                // measured text size, then adds one pixel downward. For example, a 200 by 40
                // button with text measuring 80 by 20 puts the text 60 pixels in and 11 pixels
                // down.
                sb.DrawString(sf, button.Text, new Vector2(buttonLocation.X + ((button.GetButtonSize().Width / 2) - (tempVector2.X / 2)), (buttonLocation.Y + ((button.GetButtonSize().Height / 2) - (tempVector2.Y / 2))) + 1), Color.White);
            }
            // The navigation hint image is drawn only when the current language is English.
            if (StaticUtilities.GetCurrentLanguage()==CurrentLanguage.English)
            {

            // Anchors the hint to the bottom-right corner of the viewport's title-safe area by
            // subtracting the texture's own width and height.
            sb.Draw(NavTexture, new Vector2((graphics.Viewport.TitleSafeArea.Right)-NavTexture.Width, graphics.Viewport.TitleSafeArea.Bottom - NavTexture.Height), Color.White);
            }
            sb.End();
        }

        public void CallBack(IActionEvent e)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Plays the select sound, then starts the save-overwrite check.
        /// </summary>
        private void NewGame_Handle_A(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
            VerifySaveGameOverwrite();
        }

        /// <summary>
        /// Plays the navigate sound, unfocuses New Game and focuses Continue. The other navigation
        /// handlers follow the same pattern with their own fixed pair of buttons, whatever btn is
        /// passed.
        /// </summary>
        private void NewGame_Handle_DownArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonNewGame.SetFocus(false);
            ButtonContinueGame.SetFocus(true);
        }

        /// <summary>
        /// With a save, its data replaces the game's Stats before switching to level select.
        /// Without one, Continue acts like New Game and starts the new-game flow.
        /// </summary>
        private void Continue_Handle_A(ButtonActionable btn)
        {
			SoundInterface.PlayMenuSFX (MenuSfx.SFX_Menu_ButtonSelect);
            if (screenManager.game.fileUtility.SaveExists())
            {
                screenManager.game.Stats = screenManager.game.fileUtility.GetSaveData();
				SoundInterface.PlayMenuSFX (MenuSfx.SFX_Menu_Navigate);
                screenManager.SwitchScreen(ScreenType.MainMenu, ScreenType.LevelSelect, "");                
            }
            else
            {
                VerifySaveGameOverwrite();
            }
            
        }

        private void Continue_Handle_UpArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonContinueGame.SetFocus(false);
            ButtonNewGame.SetFocus(true);
        }

        private void Continue_Handle_DownArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonContinueGame.SetFocus(false);
            ButtonHelp.SetFocus(true);
        }

        /// <summary>
        /// Plays the select sound, then the navigate sound, then switches to the help screen.
        /// </summary>
        private void Help_Handle_A(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            screenManager.SwitchScreen(ScreenType.MainMenu, ScreenType.HelpMenu, "");
        }

        private void Help_Handle_UpArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonHelp.SetFocus(false);
            ButtonContinueGame.SetFocus(true);
        }

        private void Help_Handle_DownArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonHelp.SetFocus(false);
            ButtonQuit.SetFocus(true);
        }

        /// <summary>
        /// Quits by setting the game state to ShuttingDown. The shutdown itself happens wherever
        /// that state is read.
        /// </summary>
        private void Quit_Handle_A(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
            screenManager.game.gameState = Game1.GameState.ShuttingDown;
        }

        private void Quit_Handle_UpArrow(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            ButtonQuit.SetFocus(false);
            ButtonHelp.SetFocus(true);
        }

        /// <summary>
        /// Pressing B on any button only plays the cancel sound and does not leave the menu.
        /// </summary>
        private void Handle_B(ButtonActionable btn)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
        }

        /// <summary>
        /// Clears every button before focusing the hovered one, so exactly one button is focused
        /// however focus got where it was. The navigate sound plays on every call.
        /// </summary>
        private void Handle_MouseOver(ButtonActionable btn)
        {
            foreach (ButtonActionable _btn in Buttons)
            {
                _btn.SetFocus(false);
            }
            btn.SetFocus(true);
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
        }
        void TrialModeCallback(bool resp)
        {
        }
    }
}
