/*
 * Runs one level of the game as a screen: towers are placed on a spherical planet while enemies
 * come out of spawn points along paths toward the player's bases. Update and Draw dispatch on
 * screenState. In the StartingUp state, the first Update draws one frame by hand, loads every
 * asset, builds and links the managers, switches to Playing, starts the music and queues the intro
 * dialogs. Each Playing frame then ticks the managers in a fixed order and checks for a win or
 * loss; drawing does the 3D passes and then the 2D interface in one SpriteBatch. The shared
 * Commons instance carries the level ID, population and credits, and isUpdateable is set false
 * while a modal dialog waits for its handler. Load must run before the first Update, because it
 * creates the SpriteBatch, the ContentManager, the message pane and the particle system manager
 * that startup relies on.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using ColonyDefense;
using ColonyDefense.Audio;

#endregion

namespace ColonyDefense
{
    /// <summary>
    /// graphicsDevice, screenManager, content, gameTime, myType, screenActive and isUpdateable are
    /// used here but declared outside this class, so they come from Screen.
    /// </summary>
    class GameLevel:Screen
    {
        #region Declarations
        /// <summary>
        /// Keyed by level ID: the entry for commons.levelID is the recon report shown before play,
        /// and key 35 holds the text shown after the last level is completed.
        /// </summary>
        Dictionary<int, string> TextMessages;
        SpriteBatch sb;
        Texture2D MouseTexture;
        /// <summary>
        /// Within this class, StartingUp_Update is the only code that moves the state on, setting
        /// it to Playing once loading is done.
        /// </summary>
        ScreenState screenState = ScreenState.StartingUp;

        Model planetModel;

        /// <summary>
        /// Holds the planet's scale, rotation and position; PlanetWorldMatrix is built from it once
        /// at startup, so changing the actor later does not move the planet drawn by
        /// DrawPlanetNormals.
        /// </summary>
        Actor PlanetActor;
        Model SkyBoxModel;
        Effect SkyBoxEffect;
        TextureCube SkyBoxTexture;

        Texture2D PlanetTexture;
        Effect planetEffect;

        Texture2D pathTexture;
        Texture2D normalTexture;

        /// <summary>
        /// One reticle instance is handed to the tower manager and the super weapon, and
        /// DrawCrossHairs draws it on top of the interface.
        /// </summary>
        Recticle reticle;

        Model baseModel;
        Texture2D baseTexture;

        Model alienBase;
        Texture2D alienBaseTexture;

        /// <summary>
        /// One base per path of every spawn point, each placed at the final waypoint of its path.
        /// </summary>
        List<UserBases> Bases;
        /// <summary>
        /// Shared by DrawUserBases and DrawSpawnPoints, which reset its World and texture
        /// parameters for each object before drawing it.
        /// </summary>
        Effect SimpleLightEffect;


        Camera camera;
        InputManager input;
        CameraControler cameraController;
        /// <summary>
        /// Given its texture and the value 20 only when the recon report dialog is dismissed, in
        /// EndShowReconReport.
        /// </summary>
        WarningIndicator warningIdicator;
        Texture2D warningTexture;

        
        ButtonManagerV4 buttonManager;
        MessagePane messagePane;

        /// <summary>
        /// Level data loaded from commonsLevel; the same instance goes by ref to the spawn, enemy,
        /// tower and super weapon managers, and this class reads population and credits from it to
        /// decide a win or loss.
        /// </summary>
        Commons commons;
        string commonsLevel;
        /// <summary>
        /// Population at load time, compared with the final population to decide whether the
        /// no-losses talent point is awarded.
        /// </summary>
        int StartingPopulation;

        SpawnPointsController spawnPointsController;
        EnemyManager enemyManager;
        TransportController transportManager;
        TowerManager towerManager;
        
        Model collisionMesh;
        CollisionManager collisionManager;
        XXParticlesManager xxparticlesManager;
        public Renderer renderer;
        
        /// <summary>
        /// Captured from the graphics device after setup; Playing_Draw switches depth writes,
        /// blending, depth bias and point sprites through it between passes.
        /// </summary>
        RenderState renderState;
        SuperWeapon superWeapon;

        /// <summary>
        /// Only the textures for the current levelID are loaded in StartingUp_Update, and the rest
        /// stay null; ShowPreMessages switches on the same level IDs, so each case reads only a
        /// texture that was loaded.
        /// </summary>
        Texture2D LaserTowerTexture;
        Texture2D BouncingBettyTowerTexture;
        Texture2D FireTowerTexture;
        Texture2D StasisTowerTexture;
        Texture2D ArtilleryTowerTexture;
        Texture2D AirTowerTexture;
        Texture2D WarpTowerTexture;
        Texture2D RangeTowerTexture;
        Texture2D SpeedTowerTexture;
        Texture2D DamageTowerTexture;
        Texture2D colonyFlashTexture;

        ParticleSystemsManager particlesSystemManager;

        /// <summary>
        /// Scale, then rotation, then translation of PlanetActor, computed once in
        /// StartingUp_Update.
        /// </summary>
        Matrix PlanetWorldMatrix;
        /// <summary>
        /// Camera distance from the origin minus 10000, recomputed on each Playing frame; for a
        /// camera 25000 units out this gives 15000.
        /// </summary>
        float cameraDistanceToPlanet = 0;
        float cameraDistanceToPlanetScaler;
        float someFloat = 1.0f;

        string PauseMessage;

        #endregion

        #region Constructors
        /// <summary>
        /// Only stores references and the level name; the SpriteBatch and ContentManager are
        /// created in Load, and every asset is loaded on the first Update.
        /// </summary>
        public GameLevel(ref ContentManager _content, ref GraphicsDevice _graphicsDevice, ref ScreenManager _screenManager, ref InputManager _input, string commonsName)
        {
            this.myType = ScreenType.Level;
            graphicsDevice = _graphicsDevice;
            screenManager = _screenManager;
            // Load turns this on, so the screen is inactive between construction and Load.
            screenActive = false;

            screenState = ScreenState.StartingUp;
            input = _input;
            commonsLevel = commonsName;
            
        }
        #endregion

        /// <summary>
        /// A ContentManager of its own, rooted at "Content", means content.Unload in Unload
        /// releases what this level loaded.
        /// </summary>
        public override void Load()
        {
            sb = new SpriteBatch(graphicsDevice);
            content = new ContentManager(screenManager.game.Services, "Content");
            this.screenActive = true;
            
            this.screenState = ScreenState.StartingUp;
            messagePane = new MessagePane(ref graphicsDevice, ref content);
            this.renderer = new Renderer();

            // Made here rather than at startup because StartingUp_Update hands this manager to the
            // enemy manager, tower manager and super weapon as they are built.
            particlesSystemManager = new ParticleSystemsManager(screenManager.game, content, ref graphicsDevice);
      
        }

        /// <summary>
        /// Sounds are stopped before content is unloaded, then the SpriteBatch is disposed;
        /// transportManager is created in StartingUp_Update, so this requires at least one Update
        /// to have run.
        /// </summary>
        public override void Unload()
        {
            this.transportManager.StopAllSounds();
            SoundInterface.StopSFX();
            content.Unload();
            sb.Dispose();
        }

        #region StartingUp Methods

        /// <summary>
        /// Loads the whole level synchronously inside one Update call, so Draw gets no chance to
        /// run until it returns; that is why it clears, draws and presents a frame itself first. It
        /// ends by setting the state to Playing, so it runs once per load.
        /// </summary>
        public void StartingUp_Update()
        {
            graphicsDevice.Clear(Color.Black);
            SpriteFont measureFont = content.Load<SpriteFont>("UI/Futura-Bold");

            Texture2D background = content.Load<Texture2D>("UI/Space-NoPlanets");
            // Text entry 176 is measured so it can be centred on the point (640, 360), which the
            // resolution scale matrix maps to the screen.
            Vector2 textSize = measureFont.MeasureString(StaticUtilities.GetGame().TextDescriptions[176]);
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, StaticUtilities.GetResolutionScale());
            sb.Draw(background, Vector2.Zero, Color.White);
            // A string measuring 200 by 40 is drawn at (540, 340), so its middle sits at (640,
            // 360).
            sb.DrawString(measureFont, StaticUtilities.GetGame().TextDescriptions[176], new Vector2(640 - textSize.X / 2, 360 - textSize.Y / 2),Color.White);
            sb.End();
            // Presents the back buffer straight away, so this frame shows while the loads below
            // block.
            graphicsDevice.Present();

            string xmlFile = "Common/XML/ReconReports";
            // The recon report asset path is localized before loading, so TextMessages holds the
            // reports in the current language.
            xmlFile = StaticUtilities.GetLocalizedName(xmlFile);
            TextMessages = content.Load<Dictionary<int, string>>(xmlFile);
            SimpleLightEffect = content.Load<Effect>("Common/Shaders/SimpleLighting");

            MouseTexture = content.Load<Texture2D>("Common/Textures/Pointer");
            commons = new Commons();
            commons.LoadCommons(commonsLevel);
            // The level ID is published globally as soon as Commons is read, before any manager is
            // built.
            StaticUtilities.SetCurrentLevel(commons.levelID);

            // Loads an introduction texture only on levels that bring in a new tower type;
            // ShowPreMessages uses the same cases.
            switch (commons.levelID)
            {
                case 1:
                    LaserTowerTexture = content.Load<Texture2D>("UI/LaserTower");
                    BouncingBettyTowerTexture = content.Load<Texture2D>("UI/BouncingBettyTower");
                    FireTowerTexture = content.Load<Texture2D>("UI/FireTower");
                    break;
                case 4:
                    StasisTowerTexture = content.Load<Texture2D>("UI/StasisTower");
                    break;
                case 5:
                    ArtilleryTowerTexture = content.Load<Texture2D>("UI/ArtilleryTower");
                    break;
                case 6:
                    AirTowerTexture = content.Load<Texture2D>("UI/AirTower");
                    break;
                case 10:
                    WarpTowerTexture = content.Load<Texture2D>("UI/WarpTower");
                    break;
                case 12:
                    RangeTowerTexture = content.Load<Texture2D>("UI/RangeTower");
                    break;
                case 14:
                    SpeedTowerTexture = content.Load<Texture2D>("UI/SpeedTower");
                    break;
                case 16:
                    DamageTowerTexture = content.Load<Texture2D>("UI/DamageTower");
                    break;
            }


            this.StartingPopulation = commons.population;
            // The button manager gets the message pane here, and later the tower manager and spawn
            // controller once those exist.
            buttonManager = new ButtonManagerV4(ref input, ref graphicsDevice, ref content);
            buttonManager.SetMessages(messagePane);
            collisionManager = new CollisionManager();

            // The alien base model and texture are used by DrawSpawnPoints for every spawn point.
            alienBase = content.Load<Model>("Common/Models/AlienBase");
            alienBaseTexture = content.Load<Texture2D>("Common/Textures/Alien_base_col_512x512");



            ///SkyBox Setup
            SkyBoxModel = content.Load<Model>("Common/Models/SkyBoxModel");
            // Assigning the shader to the first mesh part makes SkyBoxModel.Meshes[0].Draw use it
            // in DrawSkyBox; other parts keep their own effects.
            SkyBoxEffect = content.Load<Effect>("Common/Shaders/SkyBoxShader");
            SkyBoxModel.Meshes[0].MeshParts[0].Effect = SkyBoxEffect;
            SkyBoxTexture = content.Load<TextureCube>("Common/Textures/Easter-512x512");
            
            //Planet Setup
            planetEffect = content.Load<Effect>("Common/Shaders/Planet-Path-NormalMap");
            // The planet model's first part gets the path and normal map shader the same way,
            // which DrawPlanetNormals relies on when it calls Meshes[0].Draw.
            planetModel = content.Load<Model>("Common/Models/TheWorld");
            planetModel.Meshes[0].MeshParts[0].Effect = planetEffect;
            // The planet, path and normal texture names come from Commons, so each level can give
            // the same model a different surface.
            PlanetTexture = content.Load<Texture2D>(this.commons.PlanetTextureName);
            pathTexture = content.Load<Texture2D>(this.commons.pathTexture);
            normalTexture = content.Load<Texture2D>(this.commons.normalTexture);
                        
            //Reticle setup
            reticle = new Recticle();
            // Four ring textures go through SetTextures, and the upgrade and sell rings are set as
            // fields directly.
            reticle.SetTextures(content.Load<Texture2D>("Common/Textures/Reticle-InnerRing"),
                                content.Load<Texture2D>("Common/Textures/Reticle-OuterRing"),
                                content.Load<Texture2D>("Common/Textures/Reticle-Upgrade"),
                                content.Load<Texture2D>("Common/Textures/Reticle-Build"));
            reticle.upgradeInner = content.Load<Texture2D>("Common/Textures/Reticle-Upgrade-Inner");
            reticle.upgradeOuter = content.Load<Texture2D>("Common/Textures/Reticle-Upgrade-Outer");
            reticle.sellInner = content.Load<Texture2D>("Common/Textures/Reticle-Sell-Inner");
            reticle.sellOuter = content.Load<Texture2D>("Common/Textures/Reticle-Sell-Outer");

            //Setup collisionMesh
            collisionMesh = content.Load<Model>(commons.collisionMesh);
            // The collision mesh is read only to fill collisionManager with data for this level;
            // the field is then cleared, though the ContentManager still caches the model until
            // Unload.
            collisionManager.GetCollisionsFromMesh(ref collisionMesh, ref commons);
            collisionMesh = null;

            PlanetActor = new Actor();
            PlanetActor.Scale = 1f;
            // Rotation of 90 degrees in the second Rotate argument; this rotation is baked into
            // PlanetWorldMatrix later in this method.
            PlanetActor.Rotate(0, MathHelper.ToRadians(90), MathHelper.ToRadians(0));
            PlanetActor.Position = Vector3.Zero;



            // The arc-ball camera is registered globally through CameraUtil, and the controller
            // reads input through a response curve loaded from XML.
            this.camera = new Camera(CameraTypes.ArcBall, ref graphicsDevice);
            CameraUtil.SetCamera(ref camera);
            cameraController = new CameraControler(ref camera, ref input);
            cameraController.curve = content.Load<Curve>("Common/XML/ControllerCurve");

            // Starts 25000 units from the planet centre on the Z axis looking at the origin, then
            // orbits by pi about X and by 180 degrees about Z.
            camera.Position = new Vector3(0, 0, -25000);
            camera.Target = new Vector3(0, 0, 0);
            camera.Orbit(Vector3.UnitX, MathHelper.Pi);
            camera.Orbit(Vector3.UnitZ, MathHelper.ToRadians(180));


            // The spawn controller and enemy manager each receive a reference to the other, and
            // the transport manager is attached, all before CreateSpawnPoints builds the points
            // for the level name.
            this.spawnPointsController = new SpawnPointsController(ref gameTime, ref content, ref screenManager, ref commons);
            this.enemyManager = new EnemyManager(ref commons, ref particlesSystemManager);
            enemyManager.LoadEnemyModels(ref content);
            spawnPointsController.SetEnemyManager(ref enemyManager);
            enemyManager.SetSpawnPointController(ref spawnPointsController);
            this.transportManager = new TransportController(ref content);
            this.spawnPointsController.SetTransportManager(ref transportManager);

            spawnPointsController.CreateSpawnPoints(commons.levelName);


            // The tower manager receives the shared input, camera, collision data, message pane,
            // Commons, particles, camera controller and reticle; it is then registered globally
            // and given to the button manager.
            towerManager = new TowerManager(ref content);
            towerManager.Initialize(ref input, ref camera, ref collisionManager, ref messagePane, ref commons, ref particlesSystemManager, ref cameraController, ref reticle);
            StaticUtilities.SetTowerManager(ref towerManager);
            buttonManager.SetTowerManager(ref towerManager);
            buttonManager.SetSpawnController(ref spawnPointsController);


            // Must follow CreateSpawnPoints, because it places bases from the spawn points' paths.
            SetupUserBases();

            // Initialized with the tower manager so its laser and bouncing betty effects can use
            // tower data.
            this.xxparticlesManager = new XXParticlesManager(ref graphicsDevice, ref camera);
            this.xxparticlesManager.Initialize(ref towerManager, ref content);
            this.renderState = graphicsDevice.RenderState;
            // The super weapon shares input, Commons, particles, camera, reticle and towers, then
            // gets its sprite sheet and flash texture.
            this.superWeapon = new SuperWeapon(ref input, ref commons, ref particlesSystemManager, ref camera, ref reticle, ref towerManager);
            this.superWeapon.SpriteSheet = content.Load<Texture2D>("UI/IOC-UI");
            this.superWeapon.FlashTexture = content.Load<Texture2D>("UI/IOC-Flash");



            // Built once from the actor set above; with scale 1 and position zero it reduces to
            // the actor's rotation.
            PlanetWorldMatrix = Matrix.Identity * Matrix.CreateScale(PlanetActor.Scale) * Matrix.CreateFromQuaternion(PlanetActor.Rotation) * Matrix.CreateTranslation(PlanetActor.Position);

            warningTexture = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("Common/Textures/Warning"));
            warningIdicator = new WarningIndicator();

            // Text entries 116 and 117 joined by a newline, each indented with leading spaces so
            // it sits centred in the 450-wide pause dialog.
            this.PauseMessage = "                          " + StaticUtilities.GetGame().TextDescriptions[116] + Environment.NewLine +
                                "               " + StaticUtilities.GetGame().TextDescriptions[117];

            // Playing is set before music and dialogs start, so from the next Update the Playing
            // path runs while isUpdateable holds back input during the intro dialogs.
            this.screenState = ScreenState.Playing;
            
            // musicFile counts from 1 while the enum counts from 0, so musicFile 1 selects
            // GamePlayMusic value 0.
            SoundInterface.PlayGamePlayMusic((GamePlayMusic) (commons.musicFile - 1));

            this.ShowPreMessages();
           
        }

        /// <summary>
        /// On levels that introduce a tower, queues flash animations for the new tower and its
        /// button plus an Ok dialog whose handler leads on to the recon report; every other level
        /// goes straight to the recon report. Each path sets isUpdateable to false so play waits
        /// for the dialogs.
        /// </summary>
        private void ShowPreMessages()
        {
            Dialogs.DialogResponseDelegate responseDelegate;
            // A new GameTime is passed by ref to every flash entry added in this call.
            GameTime flashManagerTime = new GameTime();
            switch (commons.levelID)
            {
                case 1:
                    // Level 1 introduces three towers; each call pairs a texture centred in the
                    // title-safe area with the location of that tower's button.
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref LaserTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, LaserTowerTexture.Width, LaserTowerTexture.Height)), 1.0f, this.buttonManager.LaserTowerButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref BouncingBettyTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, BouncingBettyTowerTexture.Width, BouncingBettyTowerTexture.Height)), 1000.0f, this.buttonManager.BouncingBettyButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref FireTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, FireTowerTexture.Width, FireTowerTexture.Height)), 2000.0f, this.buttonManager.FireTowerButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    
                    // Twinkle entries pass the same spot, the twinkle texture centred on the
                    // button, for both position arguments.
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.LaserTowerButton.GetButtonLocation(), this.buttonManager.LaserTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 2000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.LaserTowerButton.GetButtonLocation(), this.buttonManager.LaserTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.BouncingBettyButton.GetButtonLocation(), this.buttonManager.BouncingBettyButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 3000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.BouncingBettyButton.GetButtonLocation(), this.buttonManager.BouncingBettyButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.FireTowerButton.GetButtonLocation(), this.buttonManager.FireTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 4000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.FireTowerButton.GetButtonLocation(), this.buttonManager.FireTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                   
                    // Dismissing this dialog calls ShowPreMessagesDialogResponse, which opens the
                    // recon report, so the dialogs appear one after another.
                    responseDelegate = new Dialogs.DialogResponseDelegate(this.ShowPreMessagesDialogResponse);
                    screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[168], 400, 160, Dialogs.ButtonStyle.Ok, responseDelegate);
                    this.isUpdateable = false;

                    break;
                case 4:
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref this.StasisTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, this.StasisTowerTexture.Width, this.StasisTowerTexture.Height)), 0f, this.buttonManager.StasisTowerButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.StasisTowerButton.GetButtonLocation(), this.buttonManager.StasisTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 2000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.StasisTowerButton.GetButtonLocation(), this.buttonManager.StasisTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                    responseDelegate = new Dialogs.DialogResponseDelegate(this.ShowPreMessagesDialogResponse);
                    screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[169], 400, 130, Dialogs.ButtonStyle.Ok, responseDelegate);
                    this.isUpdateable = false;
                    break;
                case 5:
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref this.ArtilleryTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, this.ArtilleryTowerTexture.Width, this.ArtilleryTowerTexture.Height)), 0f, this.buttonManager.ArtilleryButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.ArtilleryButton.GetButtonLocation(), this.buttonManager.ArtilleryButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 2000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.ArtilleryButton.GetButtonLocation(), this.buttonManager.ArtilleryButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                    responseDelegate = new Dialogs.DialogResponseDelegate(this.ShowPreMessagesDialogResponse);
                    screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[170], 400, 130, Dialogs.ButtonStyle.Ok, responseDelegate);
                    this.isUpdateable = false;
                    break;
                case 6:
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref this.AirTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, this.AirTowerTexture.Width, this.AirTowerTexture.Height)), 0f, this.buttonManager.AirTowerButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.AirTowerButton.GetButtonLocation(), this.buttonManager.AirTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 2000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.AirTowerButton.GetButtonLocation(), this.buttonManager.AirTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                    responseDelegate = new Dialogs.DialogResponseDelegate(this.ShowPreMessagesDialogResponse);
                    screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[171], 400, 130, Dialogs.ButtonStyle.Ok, responseDelegate);
                    this.isUpdateable = false;
                    break;
                case 10:
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref this.WarpTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, this.WarpTowerTexture.Width, this.WarpTowerTexture.Height)), 0f, this.buttonManager.WarpTowerButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.WarpTowerButton.GetButtonLocation(), this.buttonManager.WarpTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 2000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.WarpTowerButton.GetButtonLocation(), this.buttonManager.WarpTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                    responseDelegate = new Dialogs.DialogResponseDelegate(this.ShowPreMessagesDialogResponse);
                    screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[172], 400, 130, Dialogs.ButtonStyle.Ok, responseDelegate);
                    this.isUpdateable = false;
                    break;
                case 12:
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref this.RangeTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, this.RangeTowerTexture.Width, this.RangeTowerTexture.Height)), 0f, this.buttonManager.RangeTowerButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.RangeTowerButton.GetButtonLocation(), this.buttonManager.RangeTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 2000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.RangeTowerButton.GetButtonLocation(), this.buttonManager.RangeTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                    responseDelegate = new Dialogs.DialogResponseDelegate(this.ShowPreMessagesDialogResponse);
                    screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[173], 400, 130, Dialogs.ButtonStyle.Ok, responseDelegate);
                    this.isUpdateable = false;
                    break;
                case 14:
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref this.SpeedTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, this.SpeedTowerTexture.Width, this.SpeedTowerTexture.Height)), 0f, this.buttonManager.SpeedTowerButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.SpeedTowerButton.GetButtonLocation(), this.buttonManager.SpeedTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 2000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.SpeedTowerButton.GetButtonLocation(), this.buttonManager.SpeedTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                    responseDelegate = new Dialogs.DialogResponseDelegate(this.ShowPreMessagesDialogResponse);
                    screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[174], 400, 130, Dialogs.ButtonStyle.Ok, responseDelegate);
                    this.isUpdateable = false;
                    break;
                case 16:
                    StaticUtilities.GetFlashManager().AddNew(2.0f, ref this.DamageTowerTexture, ref flashManagerTime, this.buttonManager.GetCenteredLocation(Vector2.Zero, graphicsDevice.Viewport.TitleSafeArea, new Rectangle(0, 0, this.DamageTowerTexture.Width, this.DamageTowerTexture.Height)), 0f, this.buttonManager.DamageTowerButton.GetButtonLocation(), Vector2.Zero, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(1.0f, ref this.buttonManager.TowerTwinkle, ref flashManagerTime, this.buttonManager.GetCenteredLocation(this.buttonManager.DamageTowerButton.GetButtonLocation(), this.buttonManager.DamageTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), 2000.0f, this.buttonManager.GetCenteredLocation(this.buttonManager.DamageTowerButton.GetButtonLocation(), this.buttonManager.DamageTowerButton.GetButtonSize(), new Rectangle(0, 0, this.buttonManager.TowerTwinkle.Width, this.buttonManager.TowerTwinkle.Height)), Vector2.One, Vector2.One);
                    responseDelegate = new Dialogs.DialogResponseDelegate(this.ShowPreMessagesDialogResponse);
                    screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[175], 400, 130, Dialogs.ButtonStyle.Ok, responseDelegate);
                    this.isUpdateable = false;
                    break;
                // These levels introduce no tower and share the default branch: the recon report
                // is shown at once.
                case 2: 
                case 3: 
                case 11: 
                case 13: 
                case 15: 
                default:
                    this.ShowReconReport();
                    break;
            }


        }


        /// <summary>
        /// The dialog has only an Ok button, so the bool is ignored and the recon report always
        /// follows.
        /// </summary>
        private void ShowPreMessagesDialogResponse(bool res)
        {
            this.ShowReconReport();
        }

        private void ShowReconReport()
        {
            
            //Display the coming messages dialog
            this.isUpdateable = false;
            // TextMessages must contain commons.levelID; a missing key makes the Dictionary
            // indexer throw KeyNotFoundException.
            Dialogs.DialogResponseDelegate respDelegate = new Dialogs.DialogResponseDelegate(EndShowReconReport);
            screenManager.dialogManager.AddDialog(TextMessages[commons.levelID], 600, 500, Dialogs.ButtonStyle.Ok, respDelegate);

        }
        private void EndShowReconReport(bool result)
        {
            //start the warning indicator
            warningIdicator.Initialize(warningTexture, 20);
            // Last step of the intro chain: the warning indicator is started with 20, and play
            // resumes.
            warningIdicator.Start();
           
            this.isUpdateable = true;
        }

        /// <summary>
        /// Places and orients the player bases. For each base, the rotation turns the model's up
        /// axis onto the outward direction from the planet centre: the axis is Up crossed with the
        /// normalized position, and the angle is the arc cosine of their dot product.
        /// </summary>
        private void SetupUserBases()
        {
            //Setup User Base Stuff
            Bases = new List<UserBases>();
            baseModel = content.Load<Model>("Common/Models/HumanBase");
            baseTexture = content.Load<Texture2D>("Common/Textures/base_col_512x512");
            foreach (SpawnPoint sp in spawnPointsController.SpawnPoints)
            {
                foreach (Path path in sp.paths)
                {
                    UserBases newBase = new UserBases();
                    newBase.Scale = 10f;
                    // The final waypoint is where a path ends, so each path gets its own base
                    // there even when paths share an endpoint.
                    newBase.Position = path.waypoints[path.waypoints.Count - 1];
                    // For a base at (10000, 0, 0), the normalized position is (1, 0, 0) and the
                    // axis is (0, 0, -1); the angle is acos(0) = 90 degrees, and turning (0, 1, 0)
                    // by 90 degrees about -Z gives (1, 0, 0).
                    Vector3 up = Vector3.Normalize(Vector3.Cross(Vector3.Up, Vector3.Normalize(newBase.Position)));
                    float angle = (float)(Math.Acos(Vector3.Dot(Vector3.Up, Vector3.Normalize(newBase.Position))));
                    angle = MathHelper.ToDegrees(angle);
                    newBase.Rotation = Quaternion.Normalize(Quaternion.CreateFromAxisAngle(up, MathHelper.ToRadians(angle)));
                    // Each base starts with population 0.
                    newBase.SetPopulation(0);
                    this.Bases.Add(newBase);
                }
            }

        }

        #endregion
        #region StartingUp Draws

        /// <summary>
        /// Only clears to black; the loading frame is drawn and presented by StartingUp_Update
        /// instead.
        /// </summary>
        public void StartingUp_Draw()
        {
            graphicsDevice.Clear(Color.Black);
        }

        #endregion

        #region Playing Methods
        /// <summary>
        /// Ok leaves the level for level select; Cancel resumes. Both paths set isUpdateable back
        /// to true.
        /// </summary>
        private void PauseGame_Dialog_Handler(bool response)
        {
            if (response)
            {
                this.isUpdateable = true;
                screenManager.SwitchScreen(ScreenType.Level, ScreenType.LevelSelect, "");
            }
                                 
            else
                this.isUpdateable = true;   // we just want to go back to the game

        }

        /// <summary>
        /// Checks for a pause, ticks every manager, then tests for a win and a loss. Queuing the
        /// pause dialog does not return early, so the rest of this frame's updates still run.
        /// </summary>
        public void Playing_Update()
        {


            // While the message pane is empty, Start on pad 1 or Escape opens the pause dialog,
            // but only while the tower manager is in its Normal state; while messages are showing,
            // only Start on pad 1 does.
            if (this.messagePane.Count == 0)
            {
                if ((input.WasButtonPressed(1, InputManager.ButtonType.Start) || input.WasKeyPressed(Keys.Escape)) && this.towerManager.state == TowerManager.CurrentState.Normal)
                {
                   
                    this.isUpdateable = false;
                    screenManager.dialogManager.AddDialog(this.PauseMessage, 450, 150, Dialogs.ButtonStyle.OkCancel, this.PauseGame_Dialog_Handler);
                    // Input is updated again right after the dialog is queued.
                    this.input.Update(gameTime);
                }
            }
            else if (input.WasButtonPressed(1, InputManager.ButtonType.Start))
            {
                this.isUpdateable = false;
                screenManager.dialogManager.AddDialog(this.PauseMessage, 450, 150, Dialogs.ButtonStyle.OkCancel,this.PauseGame_Dialog_Handler);
                this.input.Update(gameTime);
            }

            // Camera, buttons and spawns update first; then the super weapon fires and updates
            // before enemies move; towers update after enemies, so they use this frame's enemy
            // positions.
            cameraController.Update(ref gameTime);
            this.buttonManager.Update(ref gameTime);
            this.spawnPointsController.Update(ref gameTime);

            this.superWeapon.FireManual(ref gameTime,ref enemyManager);
            this.superWeapon.Update(ref gameTime);
            this.enemyManager.Update(ref gameTime);
            this.transportManager.Update(ref gameTime);
            this.towerManager.Update(ref gameTime, ref enemyManager);

            this.xxparticlesManager.Update(ref gameTime);
            this.particlesSystemManager.Update(ref gameTime);



            // The warning indicator is ticked every Playing frame, including before
            // EndShowReconReport initializes it.
            this.warningIdicator.Update(ref gameTime);
            //Check Win/Loss Conditions
            if (CheckWon())
            {
                // On a win, the level's stats record completion and the credits and population
                // left over; the next level is unlocked unless this is level 34.
                this.isUpdateable = false;
                screenManager.game.Stats.LevelStats[commons.levelID].LevelComplete = true;
                screenManager.game.Stats.LevelStats[commons.levelID].LevelCreditsRemaining = commons.credits;
                screenManager.game.Stats.LevelStats[commons.levelID].LevelPopulationRemaining = commons.population;
                // Level 34 is treated as the last level, so LevelStats[levelID + 1] is touched
                // only for IDs up to 33.
                if (commons.levelID < 34)
                {
                    screenManager.game.Stats.LevelStats[commons.levelID +1].LevelLocked = false;
                }
                
                string msg = StaticUtilities.GetGame().TextDescriptions[108] + System.Environment.NewLine;    //Built with
                msg += this.commons.credits.ToString() + " " + StaticUtilities.GetGame().TextDescriptions[109] + System.Environment.NewLine; //"credits and "
                msg += this.commons.population.ToString() + " " + StaticUtilities.GetGame().TextDescriptions[110] + System.Environment.NewLine;  //"points left on the life meter."
                // The first talent point is given once per level, guarded by the stored
                // TalentPointOne flag, so replaying a cleared level adds no extra points.
                if (!screenManager.game.Stats.LevelStats[commons.levelID].TalentPointOne)
                {
                    msg += " " + StaticUtilities.GetGame().TextDescriptions[111] + System.Environment.NewLine;
                    screenManager.game.Stats.LevelStats[commons.levelID].TalentPointOne = true;
                    screenManager.game.Stats.talentPointsAvailable++;
                }
                // The second point needs the final population to equal StartingPopulation;
                // starting at 20 and ending at 20 qualifies, while ending at 19 does not.
                if (commons.population == this.StartingPopulation && !screenManager.game.Stats.LevelStats[commons.levelID].TalentPointTwo)
                {
                    msg += " " + StaticUtilities.GetGame().TextDescriptions[112] + System.Environment.NewLine;   //"No losses! This is a "
                    msg += " " + StaticUtilities.GetGame().TextDescriptions[113];   //"You win a talent point!"
                    screenManager.game.Stats.LevelStats[commons.levelID].TalentPointTwo = true;
                    screenManager.game.Stats.talentPointsAvailable++;
                }


                // The summary dialog goes to WinLoss_Dialog_Handler; stats are saved right after
                // it is queued, so the unlock and talent points persist even if the game closes
                // with the dialog open.
                screenManager.dialogManager.AddDialog(msg, 500, 300, Dialogs.ButtonStyle.Ok, this.WinLoss_Dialog_Handler);
                screenManager.game.fileUtility.SaveStats();
                // Levels 1, 4, 8, 12, 16, 20, 24, 28 and 34 also play a sound and queue a rank
                // dialog with its picture and no response handler.
                switch (commons.levelID)
                {
                    case 1:
                        Texture2D rank1Texture = content.Load<Texture2D>("UI/Rank-1");
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower,0, Vector3.Zero);
                        screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[99], 400, 200, Dialogs.ButtonStyle.Ok, null, rank1Texture);
                        break;
                    case 4:
                        Texture2D rank2Texture = content.Load<Texture2D>("UI/Rank-2");
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower, 0, Vector3.Zero);
                        screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[100], 400, 230, Dialogs.ButtonStyle.Ok, null, rank2Texture);
                        break;
                    case 8:
                        Texture2D rank3Texture = content.Load<Texture2D>("UI/Rank-3");
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower, 0, Vector3.Zero);
                        screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[101], 400, 230, Dialogs.ButtonStyle.Ok, null, rank3Texture);
                        break;
                    case 12:
                        Texture2D rank4Texture = content.Load<Texture2D>("UI/Rank-4");
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower, 0, Vector3.Zero);
                        screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[102], 400, 240, Dialogs.ButtonStyle.Ok, null, rank4Texture);
                        break;
                    case 16:
                        Texture2D rank5Texture = content.Load<Texture2D>("UI/Rank-5");
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower, 0, Vector3.Zero);
                        screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[103], 400, 350, Dialogs.ButtonStyle.Ok, null, rank5Texture);
                        break;
                    case 20:
                        Texture2D rank6Texture = content.Load<Texture2D>("UI/Rank-6");
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower, 0, Vector3.Zero);
                        screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[104], 400, 350, Dialogs.ButtonStyle.Ok, null, rank6Texture);
                        break;
                    case 24:
                        Texture2D rank7Texture = content.Load<Texture2D>("UI/Rank-7");
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower, 0, Vector3.Zero);
                        screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[105], 400, 350, Dialogs.ButtonStyle.Ok, null, rank7Texture);
                        break;
                    case 28:
                        Texture2D rank8Texture = content.Load<Texture2D>("UI/Rank-8");
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower, 0, Vector3.Zero);
                        screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[106], 400, 350, Dialogs.ButtonStyle.Ok, null, rank8Texture);
                        break;
                    case 34:
                        Texture2D rank9Texture = content.Load<Texture2D>("UI/Rank-9");
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower, 0, Vector3.Zero);
                        screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[107], 400, 350, Dialogs.ButtonStyle.Ok, null, rank9Texture);
                        break;

                }
                
            }
            // Won and lost cannot both hold in one frame: CheckWon needs population above 0, and
            // CheckLost needs it below 1.
            if (this.CheckLost())
            {
                this.isUpdateable = false;
                // Text entries 114 and 115, the first indented with spaces, go to the same handler
                // used for a win.
                string msg = "        " + StaticUtilities.GetGame().TextDescriptions[114] + System.Environment.NewLine;    //The Alien Menace has taken over
                msg += StaticUtilities.GetGame().TextDescriptions[115]; //this planet. Further foray's required
                screenManager.dialogManager.AddDialog(msg, 500, 300, Dialogs.ButtonStyle.Ok, this.WinLoss_Dialog_Handler);
                
            }
        }

        /// <summary>
        /// Reached only after the final congratulations dialog and moves on to the credits screen.
        /// </summary>
        private void WonGame_Dialog_Handler(bool res)
        {
            screenManager.SwitchScreen(ScreenType.Level, ScreenType.Credits, "");
        }
        /// <summary>
        /// Below level 34, both outcomes return to level select. On level 34, a completed level 34
        /// shows TextMessages[35], which leads on to the credits, and otherwise play returns to
        /// level select.
        /// </summary>
        private void WinLoss_Dialog_Handler(bool res)
        {
            // The level 34 completion flag is set in Playing_Update before the win dialog is
            // queued, so it is already true when this handler runs after a win.
            if (commons.levelID < 34)
                screenManager.SwitchScreen(ScreenType.Level, ScreenType.LevelSelect, "");
            else
            {
                //need to check if we have beaten the last planet
                if (StaticUtilities.GetGame().Stats.LevelStats[34].LevelComplete)
                {
                    //we win
                    string congratsMessage = this.TextMessages[35];
                    // TextMessages must contain key 35 for this dialog to open.
                    screenManager.dialogManager.AddDialog(congratsMessage, 500, 300, Dialogs.ButtonStyle.Ok, WonGame_Dialog_Handler);
                }
                else
                {
                    //back to Level select
                    screenManager.SwitchScreen(ScreenType.Level, ScreenType.LevelSelect, "");
                }
            }
        }
        /// <summary>
        /// A win needs no live enemies, none left to spawn and a population above zero; with 0
        /// live, 0 remaining and population 3 it returns true, but with population 0 it is false
        /// and CheckLost reports a loss instead.
        /// </summary>
        public bool CheckWon()
        {
            if (this.enemyManager.liveEnemies.Count == 0 && this.spawnPointsController.RemainingEnemies == 0 && this.commons.population > 0)
            {
                
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Any population below 1 counts as lost, including negative values if the population is
        /// driven past zero.
        /// </summary>
        public bool CheckLost()
        {
            if (this.commons.population < 1)
            {
                return true;
            }
            else
                return false;
        }


        #endregion
        #region Playing Draws

        /// <summary>
        /// Public so other code can pause play and show a message; ResistanceMessageDialogHandler
        /// sets isUpdateable back to true when the dialog is dismissed.
        /// </summary>
        public void AddTowerResistanceMessage(string message)
        {
            isUpdateable = false;
            screenManager.dialogManager.AddDialog(message, 500, 300, Dialogs.ButtonStyle.Ok, this.ResistanceMessageDialogHandler);        
        }

        private void ResistanceMessageDialogHandler(bool res)
        {
            isUpdateable = true;
                
        }

        #endregion

        #region LevelWon Methods


        /// <summary>
        /// Enter, or A on pad 1, leaves for level select.
        /// </summary>
        public void LevelWon_Update()
        {

            if (input.WasKeyPressed(Keys.Enter) || input.WasButtonPressed(1, InputManager.ButtonType.A))
            {

                screenManager.SwitchScreen(ScreenType.Level, ScreenType.LevelSelect,"");
            }
        }
        #endregion
        #region LevelWon Draw Methods

        public void LevelWon_Draw()
        {
        }
        #endregion

        #region LevelLost Draws

        public void LevelLost_Draw()
        {
        }
        #endregion
 
        #region LevelLost Methods
        public void LevelLost_Update()
        {


        }
        #endregion
        public override void Update(ref GameTime gametime)
        {
            // Stored before dispatch because the state handlers pass this field by ref to the
            // managers, so each manager sees the current frame's time.
            gameTime = gametime;

            switch (this.screenState)
            {

                case ScreenState.StartingUp:
                    StartingUp_Update(); break;
                case ScreenState.Playing:
                    Playing_Update(); break;
                case ScreenState.LevelWon:
                    LevelWon_Update(); break;
                case ScreenState.LevelLost:
                    // ShuttingDown and Paused have no case, so in those states only base.Update
                    // runs.
                    LevelLost_Update(); break;
            }
            base.Update(ref gametime);
        }

        /// <summary>
        /// Draw dispatches on the same state as Update, then lets the base class draw.
        /// </summary>
        public override void Draw(ref GameTime gametime)
        {
            switch (this.screenState)
            {

                case ScreenState.StartingUp:
                    StartingUp_Draw(); break;
                case ScreenState.Playing:
                    Playing_Draw(); break;
                case ScreenState.LevelWon:
                    LevelWon_Draw(); break;
                case ScreenState.LevelLost:
                    LevelLost_Draw(); break;
            }
            base.Draw(ref gametime);
        }
        /// <summary>
        /// Draw order matters: the planet writes depth first, so the skybox drawn after it without
        /// depth writes is hidden behind the planet; range rings also skip depth writes, while
        /// enemies, transports, towers, spawn points and bases write depth; lasers and particles
        /// blend additively on top, and the 2D interface comes last.
        /// </summary>
        public void Playing_Draw()
        {
         
            // For a camera 25000 units from the origin this stores 15000.
            cameraDistanceToPlanet = (Vector3.Distance(camera.Position, Vector3.Zero) - 10000.0f);

            // Colour and depth are both cleared, with depth reset to 1.0, the far plane.
            graphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);
            this.renderState.DepthBufferWriteEnable = false;
            
            
            

            this.renderState.DepthBufferWriteEnable = true;
            this.renderState.DepthBufferEnable = true;
            // Depth testing and writing are on so that later 3D passes are hidden where the planet
            // is in front of them.
            DrawPlanetNormals();
                        
            this.renderState.DepthBufferWriteEnable = false;
                        
            // The skybox follows the camera and draws with depth writes off, so it never hides
            // anything drawn after it.
            this.DrawSkyBox();

            // The range finder, the selected ring and all rings are drawn without depth writes so
            // they do not block the models drawn after them.
            this.towerManager.DrawRangeFinder(ref gameTime);
            this.towerManager.DrawRangeRing(ref gameTime);
            this.towerManager.DrawAllRangeRings(ref gameTime);


            this.renderState.DepthBufferWriteEnable = true;
            
            // Depth writes are back on for solid models, so enemies, transports, towers, spawn
            // points and bases hide each other correctly.
            this.enemyManager.DrawEnemies(ref graphicsDevice, ref camera, ref gameTime);
            this.transportManager.Draw(ref gameTime, ref camera);

            this.towerManager.DrawTowers(ref gameTime);
            this.renderState.DepthBias = 0;
            this.DrawSpawnPoints();
            this.DrawUserBases();
            
            // Destination blend One makes the laser and bouncing betty passes add their colour to
            // what is already drawn, and depth writes are off so overlapping effects do not cut
            // each other out.
            this.renderState.DestinationBlend = Blend.One;
            this.renderState.DepthBufferWriteEnable = false;


            //Draw Laser and Bouncing Betty
            this.xxparticlesManager.DrawLasers(ref gameTime);
            this.xxparticlesManager.DrawBouncingBettys(ref gameTime);
            
           
            // Point sprite and bias settings are set and then reset straight away, leaving point
            // sprites off, bias 0 and depth writes off for the passes that follow.
            this.renderState.PointSpriteEnable = true;
            this.renderState.PointSizeMax = 256;
            this.renderState.DepthBias = -0.002f;

                      
            this.renderState.DepthBias = 0;
            this.renderState.PointSpriteEnable = false;
            this.renderState.DepthBufferWriteEnable = false;
            this.renderState.DepthBias = 0;
            this.DrawCollisionSpheres();

            // The particle manager takes the camera matrices on each frame before drawing, so
            // particles line up with the moved camera.
            this.particlesSystemManager.SetCamera(camera.View, camera.Projection);
            this.particlesSystemManager.Draw(ref gameTime);

           
            // One SpriteBatch holds the whole interface under the resolution scale matrix; the
            // message pane is both updated and drawn here, so its timing follows Draw calls.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, StaticUtilities.GetResolutionScale());
            this.buttonManager.Draw(ref gameTime, ref sb);
            this.messagePane.Update(ref gameTime);
            this.messagePane.Draw(ref gameTime, ref sb);
            this.DrawPopulation_Credits();
            this.superWeapon.Draw(ref gameTime, ref sb);
            this.DrawCrossHairs(ref sb);

            // The warning indicator draws with the message pane's font.
            this.warningIdicator.Draw(ref gameTime, ref sb, this.messagePane.spriteFont);

            sb.End();
        }
        /// <summary>
        /// Draws the reticle through the camera's graphics device into the SpriteBatch already
        /// begun in Playing_Draw.
        /// </summary>
        private void DrawCrossHairs(ref SpriteBatch sb)
        {
            this.reticle.Draw(ref camera.graphicsDevice, ref sb, ref gameTime);

        }
        /// <summary>
        /// Sets alpha blending with additive alpha, then feeds the shader the camera matrices, the
        /// baked world matrix, the light direction and the three textures. The light direction runs
        /// from the origin toward a point 9000 units along the camera's up vector from the camera,
        /// so the light follows the view.
        /// </summary>
        private void DrawPlanetNormals()
        {

            this.renderState.AlphaBlendEnable = true;
            this.renderState.AlphaBlendOperation = BlendFunction.Add;
            this.renderState.AlphaDestinationBlend = Blend.Zero;
            
            this.renderState.AlphaFunction = CompareFunction.Always;
            this.renderState.SourceBlend = Blend.SourceAlpha;
            this.renderState.AlphaTestEnable = false;
       

            planetEffect.Parameters["View"].SetValue(camera.View);
            planetEffect.Parameters["Projection"].SetValue(camera.Projection);
            planetEffect.Parameters["World"].SetValue(PlanetWorldMatrix);

            // Camera at (0, 0, -25000) with up (0, 1, 0): the point is (0, 9000, -25000), about
            // 26571 units away, so the direction is roughly (0, 0.339, -0.941); w is 0 to mark a
            // direction.
            Vector4 lightDirection = new Vector4(Vector3.Normalize(camera.Position + (camera.Up*9000) - Vector3.Zero), 0);
            planetEffect.Parameters["vecLightDir"].SetValue(lightDirection);

            Vector4 cameraPosition = new Vector4(this.camera.Position, 0);
            planetEffect.Parameters["vecEye"].SetValue(cameraPosition);

            planetEffect.Parameters["PathMap"].SetValue(pathTexture);
            planetEffect.Parameters["PlanetMap"].SetValue(PlanetTexture);
            planetEffect.Parameters["NormalMap"].SetValue(normalTexture);
            planetEffect.CurrentTechnique = planetEffect.Techniques["Technique1"];

            // Uses the effect assigned to the first mesh part at load, so the parameters set above
            // apply.
            planetModel.Meshes[0].Draw();

        }

        /// <summary>
        /// Draws the planet with its vertex and index buffers bound by hand for each mesh part,
        /// passing light, textures, repeat counts from Commons, and a detail fade value that
        /// depends on how far the camera is.
        /// </summary>
        private void DrawPlanetShader()
        {
            planetEffect.Parameters["World"].SetValue(PlanetWorldMatrix);
            planetEffect.Parameters["View"].SetValue(camera.View);
            planetEffect.Parameters["Projection"].SetValue(camera.Projection);
            planetEffect.Parameters["lightDirection"].SetValue(Vector3.Normalize(Vector3.Transform(-camera.Position, Matrix.CreateRotationX(MathHelper.ToRadians(-75)))));
            planetEffect.Parameters["diffuseTexture"].SetValue(this.PlanetTexture);
            planetEffect.Parameters["diffuseRepeat"].SetValue(this.commons.planetTextureRepeat);
            planetEffect.Parameters["detailRepeat"].SetValue(this.commons.planetDetailTextureRepeat);
            planetEffect.Parameters["pathTexture"].SetValue(this.pathTexture);
            // This distance defines when the detail texture fades in and out
            float distance = Vector3.Distance(camera.Position, Vector3.Zero) - 10000.0f;
            // Fade example: a camera 25000 units out gives distance 15000, so 1 - 0.6 = 0.4, then
            // times 0.1 is 0.04; a camera 45000 units out gives 1 - 1.4 = -0.4, which clamps to 0.
            float alpha = 1 - (distance / (25000));
            alpha *= 0.1f;

            alpha = MathHelper.Clamp(alpha, 0.0f, 0.5f);
            planetEffect.Parameters["distance"].SetValue(alpha);
         

            foreach (ModelMesh mesh in planetModel.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // Each part binds its own vertex range, declaration and indices; the
                    // parameters are all set before Begin so they are in place for the pass.
                    camera.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
                    camera.graphicsDevice.VertexDeclaration = part.VertexDeclaration;
                    camera.graphicsDevice.Indices = mesh.IndexBuffer;

                    planetEffect.Begin();
                    planetEffect.CurrentTechnique.Passes[0].Begin();


                    camera.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0, part.NumVertices, part.StartIndex, part.PrimitiveCount);

                    planetEffect.CurrentTechnique.Passes[0].End();
                    planetEffect.End();

                }
            }

            
        }

        /// <summary>
        /// Draws every player base with the shared lighting shader at full brightness; each world
        /// matrix is scale, then rotation, then translation, with the scale of 10 set in
        /// SetupUserBases.
        /// </summary>
        private void DrawUserBases()
        {
            foreach (UserBases ub in this.Bases)
            {
                this.SimpleLightEffect.Parameters["brightness"].SetValue(1.0f);
                this.SimpleLightEffect.Parameters["World"].SetValue(Matrix.Identity * Matrix.CreateScale(ub.Scale) * Matrix.CreateFromQuaternion(ub.Rotation) * Matrix.CreateTranslation(ub.Position));
                this.SimpleLightEffect.Parameters["View"].SetValue(camera.View);
                this.SimpleLightEffect.Parameters["Projection"].SetValue(camera.Projection);
                this.SimpleLightEffect.Parameters["diffuseTexture"].SetValue(this.baseTexture);

                foreach (ModelMesh mesh in baseModel.Meshes)
                {
                    foreach (ModelMeshPart part in mesh.MeshParts)
                    {
                        // The same per-part bind, Begin, draw, End sequence as the planet's manual
                        // draw, repeated for every base and every part of the model.
                        this.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
                        this.graphicsDevice.VertexDeclaration = part.VertexDeclaration;
                        this.graphicsDevice.Indices = mesh.IndexBuffer;

                        this.SimpleLightEffect.Begin();
                        this.SimpleLightEffect.CurrentTechnique.Passes[0].Begin();


                        this.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0, part.NumVertices, part.StartIndex, part.PrimitiveCount);

                        this.SimpleLightEffect.CurrentTechnique.Passes[0].End();
                        this.SimpleLightEffect.End();

                    }
                }
            }
        }
        /// <summary>
        /// Draws every spawn point with the alien base model and texture, using each point's own
        /// scale, rotation and position.
        /// </summary>
        private void DrawSpawnPoints()
        {
            foreach (SpawnPoint sp in this.spawnPointsController.SpawnPoints)
            {
                this.SimpleLightEffect.Parameters["brightness"].SetValue(1.0f);
                this.SimpleLightEffect.Parameters["World"].SetValue(Matrix.Identity * Matrix.CreateScale(sp.Scale) * Matrix.CreateFromQuaternion(sp.Rotation) * Matrix.CreateTranslation(sp.Position));
                this.SimpleLightEffect.Parameters["View"].SetValue(camera.View);
                this.SimpleLightEffect.Parameters["Projection"].SetValue(camera.Projection);
                this.SimpleLightEffect.Parameters["diffuseTexture"].SetValue(this.alienBaseTexture);

                foreach (ModelMesh mesh in alienBase.Meshes)
                {
                    foreach (ModelMeshPart part in mesh.MeshParts)
                    {
                        this.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
                        this.graphicsDevice.VertexDeclaration = part.VertexDeclaration;
                        this.graphicsDevice.Indices = mesh.IndexBuffer;

                        this.SimpleLightEffect.Begin();
                        this.SimpleLightEffect.CurrentTechnique.Passes[0].Begin();


                        this.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0, part.NumVertices, part.StartIndex, part.PrimitiveCount);

                        this.SimpleLightEffect.CurrentTechnique.Passes[0].End();
                        this.SimpleLightEffect.End();

                    }
                }
            }
        }

        /// <summary>
        /// Centres three numbers in their bars: population, credits, and the percentage of enemies
        /// no longer waiting to spawn. Each is placed at half the bar size minus half the text
        /// size, plus the bar's screen position.
        /// </summary>
        private void DrawPopulation_Credits()
        {
            int w = this.buttonManager.popBarTextureLocation.Width;
            int h = this.buttonManager.popBarTextureLocation.Height;
            Vector2 textSize = this.messagePane.spriteFont.MeasureString(this.commons.population.ToString());
            // A 200 by 40 bar and a 30 by 20 number give an offset of (85, 10) from the bar's
            // top-left corner.
            float x = w / 2f - textSize.X / 2;
            float y = h / 2f - textSize.Y / 2;
            x += this.buttonManager.popBarLocation.X;
            y += this.buttonManager.popBarLocation.Y;

            this.sb.DrawString(this.messagePane.spriteFont, this.commons.population.ToString(), new Vector2(x, y), Color.White);

            //Credits
            int cw = this.buttonManager.creditsBarTextureLocation.Width;
            // Credits use the same centring, with the credits bar size and position.
            int ch = this.buttonManager.creditsBarTextureLocation.Height;
            Vector2 ctextSize = this.messagePane.spriteFont.MeasureString(this.commons.credits.ToString());
            float cx = cw / 2f - ctextSize.X / 2;
            float cy = ch / 2f - ctextSize.Y / 2;
            cx += this.buttonManager.creditsBarLocation.X;
            cy += this.buttonManager.creditsBarLocation.Y;

            this.sb.DrawString(this.messagePane.spriteFont, this.commons.credits.ToString(), new Vector2(cx, cy), Color.White);

            int ccw = this.buttonManager.completedBarTextureLocation.Width;
            int cch = this.buttonManager.completedBarTextureLocation.Height;


            // Percentage is 1 minus remaining over total, times 100, truncated: 25 of 100
            // remaining shows 75%, and 1 of 3 remaining gives 66.67, shown as 66%.
            string completed = ((int)(((float)(1 - ((float)this.spawnPointsController.RemainingEnemies / (float)this.spawnPointsController.TotalEnemies))) * 100)).ToString() + "%";
            Vector2 ccTextSize = this.messagePane.spriteFont.MeasureString(completed);

            // Centred using the completed bar texture's size, but offset from completedScaledBar's
            // position.
            float ccx = ccw / 2f - ccTextSize.X / 2;
            float ccy = cch / 2f - ccTextSize.Y / 2;
            ccx += this.buttonManager.completedScaledBar.X;
            ccy += this.buttonManager.completedScaledBar.Y;

            this.sb.DrawString(this.messagePane.spriteFont, completed, new Vector2(ccx, ccy), Color.White);
        }


        /// <summary>
        /// Centres the sky cube on the camera at scale 1.5 on each draw, so it moves with the
        /// camera and keeps the same apparent size.
        /// </summary>
        private void DrawSkyBox()
        {
            SkyBoxEffect.Parameters["World"].SetValue(Matrix.CreateScale(1.5f) * Matrix.CreateTranslation(camera.Position));
            SkyBoxEffect.Parameters["View"].SetValue(camera.View);
            SkyBoxEffect.Parameters["Projection"].SetValue(camera.Projection);
            SkyBoxEffect.Parameters["skyBoxTexture"].SetValue(SkyBoxTexture);

            SkyBoxEffect.CurrentTechnique = SkyBoxEffect.Techniques["Technique1"];

            SkyBoxModel.Meshes[0].Draw();
        }

        /// <summary>
        /// Configures each BasicEffect on the planet meshes with default lighting and the camera
        /// matrices, rebuilding the world matrix from PlanetActor on each call, then draws each
        /// mesh.
        /// </summary>
        private void DrawPlanet()
        {
            foreach (ModelMesh mesh in planetModel.Meshes)
            {
                foreach (BasicEffect be in mesh.Effects)
                {
                    be.EnableDefaultLighting();
                    be.View = camera.View;
                    be.Projection = camera.Projection;
                    be.World = Matrix.Identity * Matrix.CreateScale(PlanetActor.Scale)
                                    * Matrix.CreateFromQuaternion(PlanetActor.Rotation)
                                    * Matrix.CreateTranslation(PlanetActor.Position);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws every tower's collision sphere in white, then a second pass draws every tower's AI
        /// sphere in white.
        /// </summary>
        private void DrawTowerBoundingSpheres()
        {
            foreach (Tower t in this.towerManager.Towers)
            {
                BoundingSphere bs = t.collisionSphere;
                BoundingSphereRenderer.Render(bs, graphicsDevice, camera.View, camera.Projection, Color.White);
            }

            foreach (Tower t in this.towerManager.Towers)
            {
                BoundingSphere bs = t.aiSphere;
                BoundingSphereRenderer.Render(bs, graphicsDevice, camera.View, camera.Projection, Color.White);
            }
        }

        private void DrawCollisionSpheres()
        {
        }
        public void DrawCollisionMesh()
        {
        }



        /// <summary>
        /// Update and Draw handle StartingUp, Playing, LevelWon and LevelLost; ShuttingDown and
        /// Paused have no handler in either.
        /// </summary>
        enum ScreenState
        {
            StartingUp,
            Playing,
            ShuttingDown,
            LevelWon,
            LevelLost,
            Paused,
        }
    }
}
