/*
 * Owns the set of game screens and drives their update and draw each frame. Screens are keyed by
 * their ScreenType as an int. SwitchScreen only queues changes: the old type goes into a removal
 * list and a newly built screen into an add list. Update applies the queues after all active
 * screens have updated, so a screen can request a switch from inside its own Update without
 * changing Screens while it is being enumerated. Update must run once in StartingUp before Draw
 * does any work. That first pass creates the dialog manager, its sprite batch and the logo screen,
 * then moves to Running.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ColonyDefense
{
    /// <summary>
    /// ScreenManager allows the ability
    /// to Manage Multiple Screens in a game.
    /// </summary>
    class ScreenManager
    {
        #region "Fields"
        public ContentManager content;
        public GraphicsDevice graphicsDevice;
        public Game1 game;
        /// <summary>
        /// Live screens keyed by (int)ScreenType, except the logo screen created at startup, which
        /// sits under the fixed key 10.
        /// </summary>
        public Dictionary<int, Screen> Screens;
        public ScreenManagerState screenManagerState;
        public InputManager inputManager;
        public QuadRenderer quadRenderer;
        public DialogManager dialogManager;
        //UI-Flash
        private ScreenFlashManager FlashManager;

        /// <summary>
        /// Screens waiting to be added at the end of the next Running update, keyed by type.
        /// </summary>
        Dictionary<int, Screen> ScreensToAdd;
        /// <summary>
        /// Keys of screens waiting to be unloaded and removed. Values are always null, because only
        /// the keys are read.
        /// </summary>
        Dictionary<int, Screen> ScreensToRemove;
        Matrix ResolutionMatrix = Matrix.Identity;
        #endregion

        #region "Constructors"
        public ScreenManager(ref ContentManager cm, ref GraphicsDevice gd, ref Game1 g, ref InputManager input)
        {
            content = cm;
            graphicsDevice = gd;
            game = g;

            Screens = new Dictionary<int, Screen>();
            ScreensToAdd = new Dictionary<int, Screen>();
            ScreensToRemove = new Dictionary<int, Screen>();

            screenManagerState = ScreenManagerState.StartingUp;
            inputManager = input;
            quadRenderer = new QuadRenderer(ref graphicsDevice);

            FlashManager = new ScreenFlashManager();
            FlashManager.colonyDiedTexture = content.Load<Texture2D>("UI/UI-Flash");
            // The flash manager is published through StaticUtilities so other code can raise
            // flashes. This manager still owns its Update and Draw calls.
            StaticUtilities.SetFlashManager(ref FlashManager);

        }
        #endregion

        #region "Methods"

        /// <summary>
        /// Performs a swith from the current screen to the type of screen passed in.
        /// </summary>
        /// <param name="oldScreen">The type of the old screen.</param>
        /// <param name="newType">The type of the new screen.</param>
        public void SwitchScreen(ScreenType oldScreen, ScreenType newType, string lvlNumber)
        {
            // A local copy is needed because this cannot be passed by ref to the screen
            // constructors.
            ScreenManager holder = this;
            // Pending flashes are dropped on every screen switch.
            FlashManager.ClearAll();
            //add the old screen to the removal list
            if (!ScreensToRemove.ContainsKey((int) oldScreen))
            {
                ScreensToRemove.Add((int)oldScreen, null);
            }

            //now add a new screen based on type
            switch (newType)
            {
                // Dictionary.Add throws ArgumentException if this type is already queued this
                // frame. An unlisted type queues nothing, although the old screen is still
                // removed.
                case ScreenType.LevelSelect:
                    {
                        // Level select gets null instead of lvlNumber. Tutorial, Credits and Logo
                        // get an empty string.
                        ScreensToAdd.Add((int)newType, new LevelSelectScreen(ref content, ref graphicsDevice, ref holder, ref inputManager, null));
                        break;
                    }
                case ScreenType.Level:
                    {
                        ScreensToAdd.Add((int)newType, new GameLevel(ref content, ref graphicsDevice, ref holder, ref inputManager, lvlNumber));
                        break;
                    }
                case ScreenType.MainMenu:
                    {
                        ScreensToAdd.Add((int)newType, new MainMenuScreen(ref content, ref graphicsDevice, ref holder, ref inputManager, lvlNumber));
                        break;
                    }
                case ScreenType.HelpMenu:
                    {
                        ScreensToAdd.Add((int)newType, new HelpScreen(ref content, ref graphicsDevice, ref holder, ref inputManager, lvlNumber));
                        break;
                    }
                case ScreenType.ControlsMenu:
                    {
                        ScreensToAdd.Add((int)newType, new ControllerScreen(ref content, ref graphicsDevice, ref holder, ref inputManager, lvlNumber));
                        break;
                    }
                case ScreenType.OptionsMenu:
                    {
                        ScreensToAdd.Add((int)newType, new OptionsScreen(ref content, ref graphicsDevice, ref holder, ref inputManager, lvlNumber));
                        break;
                    }
                case ScreenType.Talents:
                    {
                        ScreensToAdd.Add((int)newType, new TalentScreen(ref content, ref graphicsDevice, ref holder, ref inputManager, lvlNumber));
                        break;
                    }
                case ScreenType.Tutorial:
                    {
                        ScreensToAdd.Add((int)newType, new TutorialScreen(ref content, ref graphicsDevice, ref holder, ref inputManager, ""));
                        break;
                    }
                case ScreenType.Credits:
                    {
                        ScreensToAdd.Add((int)newType, new CreditsScreen(ref content, ref graphicsDevice, ref holder, ref inputManager, ""));
                        break;
                    }
                case ScreenType.Logo:
                    {
                        ScreensToAdd.Add((int)newType, new LogoScreen(ref content, ref graphicsDevice, ref holder, ref inputManager, ""));
                        break;
                    }
            }
        }

        /// <summary>
        /// Update the ScreenManager class each game loop.
        /// </summary>
        /// <param name="gameTime">Gametime of the game.</param>
        public void Update(ref GameTime gameTime)
        {
            StaticUtilities.WriteDebug("ScreenManager.Update");
            switch (this.screenManagerState)
            {
                case ScreenManagerState.StartingUp:
                    // This first pass only builds startup objects and updates no screens. Screens
                    // are updated from the next call on.
                    screenManagerState = ScreenManagerState.Running;
                    ScreenManager sm = this;
                    //dialog manager
                    this.dialogManager = new DialogManager(ref inputManager);
                    this.dialogsSpriteBatch = new SpriteBatch(graphicsDevice);
                    this.dialogManager.LoadTextures(ref content, this);
                    //the game should always start out with the logo screen
                    LogoScreen logoScreen = new LogoScreen(ref content, ref graphicsDevice, ref sm, ref inputManager, null);
                    logoScreen.Load();
                    //the logo screen has a custom value to be destroyed
                    this.Screens.Add(10, logoScreen);
                    break;
                case ScreenManagerState.Running:
                    //cycle through all updateable screens and call update
                    foreach (Screen s in this.Screens.Values)
                    {
                        // Only screens that are both active and updateable get Update.
                        if (s.screenActive
                            && s.isUpdateable)
                        {
                            
                            s.Update(ref gameTime);
                        }
                        
                    }

                    //remove screens
                    foreach (int i in ScreensToRemove.Keys)
                    {
                        // The indexer throws KeyNotFoundException if a queued key is not in
                        // Screens, for example when the old screen was never added.
                        Screens[i].Unload();
                        Screens.Remove(i);
                    }
                    //remove them all
                    ScreensToRemove.Clear();

                    //add screens
                    foreach (Screen s in ScreensToAdd.Values)
                    {
                        //add and load the new screen
                        Screens.Add((int)s.myType, s);
                        // New screens are loaded right after insertion, but their first Update
                        // comes on the next frame. Adding a type already in Screens that is not
                        // queued for removal throws ArgumentException.
                        Screens[(int)s.myType].Load();
                    }
                    //clear out the collection after all screens are loaded
                    ScreensToAdd.Clear();

                    //update dialog manager
                    this.dialogManager.Update(gameTime);

                    break;
                case ScreenManagerState.Paused:
                    // While paused, screens and dialogs are not updated. Play resumes on the Pause
                    // key or Start on any of gamepads 1 to 4.
                    if (this.inputManager.WasKeyPressed(Keys.Pause)
                        || this.inputManager.WasButtonPressed(1, InputManager.ButtonType.Start)
                        || this.inputManager.WasButtonPressed(2, InputManager.ButtonType.Start)
                        || this.inputManager.WasButtonPressed(3, InputManager.ButtonType.Start)
                        || this.inputManager.WasButtonPressed(4, InputManager.ButtonType.Start))
                    {
                        screenManagerState = ScreenManagerState.Running;
                    }
                    break;
                case ScreenManagerState.ShuttingDown:
                    break;
                default:
                    break;
            }

            // The flash manager updates in every state, including Paused and StartingUp.
            FlashManager.Update(ref gameTime);
        }
        /// <summary>
        /// Created in the StartingUp branch of Update. Draw uses it only in Running, which is
        /// reached only after that branch ran.
        /// </summary>
        SpriteBatch dialogsSpriteBatch;
        /// <summary>
        /// Draw the contents from the ScreenManager class.
        /// </summary>
        /// <param name="gameTime">Gametime of the game.</param>
        public void Draw(ref GameTime gameTime)
        {
            switch (this.screenManagerState)
            {
                case ScreenManagerState.StartingUp:
                    //do nothing
                    break;
                case ScreenManagerState.Running:
                    //cycle through all drawable screens a draw
                    foreach (Screen s in this.Screens.Values)
                    {
                        // Inactive screens that are still transitioning are drawn too, so an
                        // outgoing screen stays visible during its transition.
                        if (s.screenActive || s.screenTransitioning)
                        {
                            if (s.isDrawable)
                            {                                
                                s.Draw(ref gameTime);
                            }
                        }
                    }
                    // Dialogs and flashes share one batch, scaled by the resolution matrix and
                    // drawn after every screen, so they appear on top.
                    dialogsSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, StaticUtilities.GetResolutionScale());
                    this.dialogManager.Draw(gameTime, ref dialogsSpriteBatch);
                    this.FlashManager.Draw(ref dialogsSpriteBatch, ref gameTime);
                    this.dialogsSpriteBatch.End();
                    break;
                // Paused and the other non-running states draw nothing from the screens.
                case ScreenManagerState.Paused:
                    //do nothing
                    break;
                case ScreenManagerState.ShuttingDown:
                    //do nothing
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Lifecycle of the manager. StartingUp switches to Running in the first Update. Paused
        /// returns to Running on a pause input. ShuttingDown does nothing in Update or Draw.
        /// </summary>
        public enum ScreenManagerState
        {
            StartingUp = 0,
            Running,
            Paused,
            ShuttingDown
        }
    }
}
