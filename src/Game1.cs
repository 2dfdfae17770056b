using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Threading;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    /// 
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        #region "Instance Variables"

        public Boolean controllerConnected = true;
        public GraphicsDeviceManager graphics;
        private GraphicsDevice graphicsDevice;
        private SpriteBatch spriteBatch;
        private ScreenManager screenManager;
        private ContentManager content;
        public InputManager inputManager;
        public Statistics Stats;
        public GameState gameState;
        public FileUtility fileUtility;
        public Preferences preferences;
        public ColonyDefense.Audio.SoundManager soundManager;
        private Texture2D MouseTexture;
        public Random random;
        public bool newGame;


        public string LastStep = string.Empty;

        //the key is the messageEnum
        public Dictionary<int, string> TextDescriptions;
        #endregion

        #region "Constructors"
        public Game1()
        {
            this.graphics = new GraphicsDeviceManager(this);
            // The root must be set before anything is loaded through Content.
            Content.RootDirectory = "Content";
            this.content = Content;
            this.gameState = GameState.StartingUp;
            this.inputManager = new InputManager();
            this.Stats = new Statistics();
            this.Stats.ResetStats();
            this.random = new Random();
            this.preferences = new Preferences();
        }
        #endregion

        #region "Methods"

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            StaticUtilities.SetGame(this);
            this.graphicsDevice = this.graphics.GraphicsDevice;
            // 1280x720 is only the initial mode. InitGraphicsMode replaces it once the saved
            // preferences have loaded.
            this.graphics.PreferredBackBufferHeight = 720;
            this.graphics.PreferredBackBufferWidth = 1280;
            this.graphics.ApplyChanges();
            StaticUtilities.SetGraphicsDevice(ref this.graphicsDevice);
            // The language must be set before base.Initialize, because that call runs LoadContent,
            // which picks the localized text file.
            SetCurrentLanguage();
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            fileUtility = new FileUtility(ref Stats, this);
            soundManager = new ColonyDefense.Audio.SoundManager(ref content);
            // These volumes come from default Preferences. They are applied again at startup after
            // the saved preferences are loaded.
            this.soundManager.SetMusicVolume(this.preferences.MusicVolume);
            this.soundManager.SetSFXVolume(this.preferences.SFXVolume);
            ColonyDefense.Audio.SoundInterface.SetSoundManager(ref soundManager);

			// A background thread does not keep the process alive after the game exits.
			audioThread = new Thread(soundManager.EngineUpdate);
			audioThread.IsBackground = true;
			audioThread.Start();
            
            spriteBatch = new SpriteBatch(GraphicsDevice);
            MouseTexture = content.Load<Texture2D>("Common/Textures/Pointer");
          
            string textFile = "Common/XML/Text";
            textFile = StaticUtilities.GetLocalizedName(textFile);
            // The keys are message enum values cast to int.
            TextDescriptions = content.Load<Dictionary<int, string>>(textFile);
            StaticUtilities.SetTextMessages(this.TextDescriptions);
        }


        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        public bool isTrialMode;
        private Thread audioThread;

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Sound keeps updating even when the window is not active.
            this.soundManager.Update(ref gameTime);

            // While the window is inactive, the system cursor is shown and no input or game logic
            // runs.
            if (!this.IsActive)
            {
                this.IsMouseVisible = true;
                base.Update(gameTime);
                return;
            }
            this.IsMouseVisible = false;
            StaticUtilities.UpdateResolutionMatrix();
            this.fileUtility.Update(ref gameTime);

            // The game waits here while the file utility is active but has no valid storage
            // device.
            if (!this.fileUtility.storageDeviceValid && this.fileUtility.isActive)
            {
                base.Update(gameTime);
                return;
            }

            
            inputManager.Update(gameTime);

            switch (this.gameState)
            {
                case GameState.StartingUp:
                    // The screen manager is created only once the file utility is active, so
                    // startup may take several frames.
                    if (!this.fileUtility.isActive)
                    {
                        base.Update(gameTime);
                        return;
                    }
                    Game1 g = this;
                    this.screenManager = new ScreenManager(ref content, ref graphicsDevice, ref g, ref inputManager);
                    this.preferences = fileUtility.LoadPreferences();
                    this.soundManager.SetMusicVolume(preferences.MusicVolume);
                    this.soundManager.SetSFXVolume(preferences.SFXVolume);
                    // Applies the resolution and fullscreen setting saved in preferences.
                    StaticUtilities.InitGraphicsMode(this.preferences.ScreenWidth,
                        this.preferences.ScreenHeight, 
                        this.preferences.FullScreen,
                        this.graphics);
                    this.gameState = GameState.Running;
                    break;
                // Every screen is unloaded before Exit. Exit ends the game only after this frame,
                // so the screen manager update below still runs once.
                case GameState.ShuttingDown:
                    //unload all the screens and then exit
                    foreach (var screen in screenManager.Screens)
                    {
                        screen.Value.Unload();
                    }
                    this.Exit();
                    break;
            }

            screenManager.Update(ref gameTime);

            base.Update(gameTime);
        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            //clear the screen
            this.graphics.GraphicsDevice.Clear(Color.Black);
            // Nothing except the clear colour is drawn while storage is not valid.
            if (!this.fileUtility.storageDeviceValid)
            {
                base.Draw(gameTime);
                return;
            }
            //cycle through all active screens and draw
            screenManager.Draw(ref gameTime);

            //draw mouse pointer
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
            spriteBatch.Draw(
                MouseTexture,
                new Vector2(inputManager.MouseX, inputManager.MouseY),
                null,
                Color.White,
                0f,
                new Vector2(0,0),
                Vector2.Transform(Vector2.One, StaticUtilities.GetResolutionScale()), SpriteEffects.None, 0f);
            spriteBatch.End();
            base.Draw(gameTime);
        }
        #endregion

        #region "Helper Methods"

        private void CreateErrorLog(string message)
        {
            // Create truncates an existing file, so only the new message is left in it.
            Stream st = File.Open("error.log", System.IO.FileMode.Create);
            StreamWriter sw = new StreamWriter(st);
            sw.WriteLine(message);
            sw.Flush();
            sw.Close();
            st.Close();
        }

        public void ShowResistanceDialog(String message)
        {
           // A Level screen must be live; otherwise the lookup throws KeyNotFoundException. `as`
           // gives null if that screen is not a GameLevel.
           GameLevel gameLevel = this.screenManager.Screens[(int)ScreenType.Level] as GameLevel;
           gameLevel.AddTowerResistanceMessage(message);
        }


        /// <summary>
        /// Taken from wiki: http://create.msdn.com/en-us/education/catalog/sample/localization
        /// </summary>
        private void SetCurrentLanguage()
        {    
            // Only Russian is recognised. Every other language falls back to English.
            string currentLang = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                               
            switch (currentLang) 
            {
                case "ru":
                    StaticUtilities.SetCurrentLanguage(CurrentLanguage.Russian);
                    break;
                default:
                    StaticUtilities.SetCurrentLanguage(CurrentLanguage.English);
                    break;
            }       
        }
        #endregion

        public enum GameState { StartingUp = 0, Running, ShuttingDown };
    }
}
