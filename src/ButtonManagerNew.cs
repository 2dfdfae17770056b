/*
 * Builds and runs the tower-selection HUD: a column of tower buttons on a left panel, Upgrade and
 * Sell buttons beside it, and three progress trays at the top right of the screen. SetUpButtons
 * loads the sprite sheets once and wires every button with a source rectangle, a panel-relative
 * base position, a description text and its up, down, left and right neighbours, then hides towers
 * the current level has not unlocked. Each frame Update re-anchors the buttons to the title-safe
 * area and handles F-key shortcuts. If no shortcut fired, it lets each button process its own
 * input, which reaches CallBack to move focus, show cost text or ask the TowerManager to build,
 * upgrade or sell. CallBack reports back through the shared HandledInput flag, which stops further
 * buttons acting that frame. SetMessages, SetTowerManager and SetSpawnController must be called
 * before Update, Draw or CallBack, since those dereference what they store.
 */
using System;
using System.Collections.Generic;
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
    /// Implements IUi for the per-frame update and draw cycle, and IActionListener so that each
    /// Button can report its events to CallBack. Every button built here is given this instance as
    /// its listener.
    /// </summary>
    class ButtonManagerNew : IUi, IActionListener
    {
        /// <summary>
        /// Read only in Draw, where its remaining and total enemy counts set the width of the
        /// completion bar. Stays null until SetSpawnController is called.
        /// </summary>
        private SpawnPointsController spawnController;
        /// <summary>
        /// Message table from StaticUtilities, keyed by number. SetUpButtons and every message call
        /// index it directly, so each key used here (1 to 11, 63 and 65 to 67) must exist, or the
        /// Dictionary indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, string> TextDescriptions;
        /// <summary>
        /// Per-frame flag shared between Update and CallBack. Update clears it before running the
        /// buttons, and CallBack sets it when a button's input has been consumed. Once it is true,
        /// Update stops visiting further buttons that frame.
        /// </summary>
        private Boolean HandledInput;
        /// <summary>
        /// Kept from the constructor. input is handed to every button and polled directly for the
        /// Escape and F-key shortcuts. content is used while SetUpButtons loads textures.
        /// </summary>
        private InputManager input;
        private GraphicsDevice graphics;
        private ContentManager content;
        /// <summary>
        /// Public and assigned through SetMessages. It is cleared or refilled whenever focus moves
        /// or an action is taken, and the F-key and Escape paths call it without a null check.
        /// </summary>
        public MessagePane messages;

        /// <summary>
        /// Sets the order for the focus search, input handling and drawing. The ten tower buttons
        /// come first in column order, with Upgrade and Sell last, so a tower button gets the first
        /// chance to handle a frame's input.
        /// </summary>
        private List<Button> Buttons;
        /// <summary>
        /// Recomputed at the end of every Update. False means no button held focus after the
        /// buttons ran, which triggers handing focus back to LastButtonFocused.
        /// </summary>
        private Boolean buttonIsFocused;

        /// <summary>
        /// SpriteSheet supplies only the focus highlight. Every other HUD sprite, including the
        /// button images, the panel, the trays and the F-key strip, is cut from SpriteSheetv3.
        /// </summary>
        public Texture2D SpriteSheet;
        public Texture2D SpriteSheetv3;
        public Texture2D TowerTwinkle;
        /// <summary>
        /// 146×139 source rectangle on SpriteSheet for the focus glow. It is drawn shifted by
        /// highlightOffset so that it surrounds the focused button.
        /// </summary>
        public Rectangle highlightLocation;
        /// <summary>
        /// (-38, -38) moves the glow up and to the left. For example, a button at (86, 53) has its
        /// highlight drawn from (48, 15).
        /// </summary>
        private Vector2 highlightOffset;
        /// <summary>
        /// Source rectangles and screen positions for the three top-right trays, their bars and
        /// their icons. The positions assigned in SetUpButtons are overwritten by Draw on every
        /// frame from the title-safe rectangle, so editing them there has no visible effect.
        /// </summary>
        public Rectangle popBarTextureLocation;
        public Vector2 popBarLocation;
        public Rectangle creditsBarTextureLocation;
        public Vector2 creditsBarLocation;
        public Rectangle completedBarTextureLocation;
        public Vector2 completedBarLocation;
        public Rectangle trayTextureLocation;
        public Vector2 popTrayLocation;
        public Vector2 creditsTrayLocation;
        public Vector2 completedTrayLocation;
        public Rectangle popIconTextureLocation;
        public Vector2 popIconLocation;
        public Rectangle creditsIconTextureLocation;
        public Vector2 creditsIconLocation;
        public Rectangle completedIconTextureLocation;
        public Vector2 completedIconLocation;
        /// <summary>
        /// Destination rectangle for the completion bar. Draw resets its position each frame and
        /// shrinks its width to the share of enemies already gone, while its height stays at the
        /// texture's 13 pixels.
        /// </summary>
        public Rectangle completedScaledBar;
        /// <summary>
        /// Top-left corner of the left button panel. Update sets it to the title-safe corner every
        /// frame, and every tower button position is an offset from it.
        /// </summary>
        public Vector2 buttonBackgroundLocation;
        public Rectangle buttonBackgroundTextureLocation;
        /// <summary>
        /// Position of the 20×577 strip taken from FkeysTextureLocation. Draw sets it to the Laser
        /// button's position each frame, so the strip lines up with the tower column.
        /// </summary>
        public Vector2 FkeysLocation;
        public Rectangle FkeysTextureLocation;

        /// <summary>
        /// Receives build, upgrade and sell requests, and answers affordability, cost and state
        /// queries. Stays null until SetTowerManager is called.
        /// </summary>
        public TowerManager towerManager;


        //used to set the decayed focus of the buttons
        public Button LastButtonFocused;
        // all the buttons
        public Button UpgradeButton;
        public Button SellButton;
        /// <summary>
        /// Tower buttons carry their TowerTypes value in Tag, which CallBack casts back to ask the
        /// tower manager for a cost. Upgrade and Sell are given no Tag here.
        /// </summary>
        public Button LaserTowerButton;
        public Button StasisTowerButton;
        public Button FireTowerButton;
        public Button ArtilleryButton;
        public Button AirTowerButton;
        public Button WarpTowerButton;
        public Button BouncingBettyButton;

        /// <summary>
        /// These three unlock last, at levels 12, 14 and 16, and sit at the bottom of the column.
        /// </summary>
        public Button RangeTowerButton;
        public Button SpeedTowerButton;
        public Button DamageTowerButton;

        /// <summary>
        /// The arguments arrive by ref, but only the references they hold at this moment are
        /// stored, so later reassignment of the caller's variables is not seen here. Buttons must
        /// exist before SetUpButtons runs, because that method fills the list. The ContentManager
        /// must also be ready to load, since SetUpButtons loads three textures during construction.
        /// </summary>
        public ButtonManagerNew(ref InputManager _input, ref GraphicsDevice _graphics, 
            ref ContentManager _content)
        {
            input = _input;
            graphics = _graphics;
            content = _content;

            Buttons = new List<Button>();
            
            SetUpButtons();
        }

        /// <summary>
        /// Must be called before Update, because the Escape and F-key paths use messages without a
        /// null check.
        /// </summary>
        public void SetMessages(MessagePane msgPane)
        {
            messages = msgPane;
        }

        /// <summary>
        /// Required before Update or CallBack, because the F-key shortcuts and every callback
        /// branch query or command the tower manager.
        /// </summary>
        public void SetTowerManager(ref TowerManager _towerManager)
        {
            towerManager = _towerManager;
        }

        /// <summary>
        /// Required before Draw, which reads the enemy counts on every frame to size the completion
        /// bar.
        /// </summary>
        public void SetSpawnController(ref SpawnPointsController _spController)
        {
            spawnController = _spController;
        }

        /// <summary>
        /// Configures every HUD sprite and button, once. Each button gets a source rectangle on
        /// SpriteSheetv3, a base location, a size matching its sprite, this class as listener and
        /// the shared input. Tower buttons also get a Tag and a description, which CallBack later
        /// combines with a cost. The method then links the neighbours, fills Buttons in column
        /// order and hides the towers the current level has not unlocked.
        /// </summary>
        private void SetUpButtons()
        {
            FkeysTextureLocation = new Rectangle(843, 17, 20, 577);
            highlightOffset = new Vector2(-38, -38);
            // Loaded before any button is built, so that the DescriptionText lookups below can
            // index it.
            TextDescriptions = StaticUtilities.GetTextMessages();
            // Asset names are relative to the ContentManager's root directory. A missing asset
            // makes Load throw ContentLoadException here, during construction.
            SpriteSheet = content.Load<Texture2D>("UI/Buttons-Sprite-Sheet-New");
            SpriteSheetv3 = content.Load<Texture2D>("UI/GamePlay-SpriteSheetv3");
            TowerTwinkle = content.Load<Texture2D>("UI/Tower-Twinkle");
            highlightLocation = new Rectangle(651, 0, 146, 139);

            // A single 186×26 tray sprite is reused for all three trays. Draw uses its width to
            // right-align the trays and its height to stack them.
            trayTextureLocation = new Rectangle(164, 163, 186, 26);

            popBarTextureLocation = new Rectangle(655, 163, 152, 13);
            popTrayLocation = new Vector2(1034, 110 );
            popBarLocation = new Vector2(1035, 111);

            // The icon rectangles differ in size (7×18, 15×15 and 16×17), which is why Draw places
            // the narrow population icon further into its tray than the other two.
            popIconTextureLocation = new Rectangle(231,189,7,18);
            popIconLocation = new Vector2(1019, 110);

            creditsBarTextureLocation = new Rectangle(503, 163, 152, 13);
            creditsBarLocation = new Vector2(1035, 93 );
            creditsTrayLocation = new Vector2(1034, 91 );

            creditsIconTextureLocation = new Rectangle(238, 189, 15, 15);
            creditsIconLocation = new Vector2(1014, 93);

            completedBarTextureLocation = new Rectangle(350, 163, 153, 13);
            completedBarLocation = new Vector2(1035, 73);
            // Starts at the full 153-pixel texture width. Draw replaces its X, Y and Width every
            // frame.
            completedScaledBar = new Rectangle((int)completedBarLocation.X, (int)completedBarLocation.Y, completedBarTextureLocation.Width, completedBarTextureLocation.Height);
            completedTrayLocation = new Vector2(1034, 72 );

            completedIconTextureLocation = new Rectangle(253,189,16,17);
            completedIconLocation = new Vector2(1014 , 73 );

            // The 103-pixel width of the panel decides where Upgrade starts, because Update places
            // Upgrade at the panel's X plus this width.
            buttonBackgroundTextureLocation = new Rectangle(0, 0, 103, 615);
            buttonBackgroundLocation = Vector2.Zero;
          
            // Upgrade and Sell get a zero base location because Update recomputes it from the
            // panel position each frame, instead of adding a fixed offset. The screen locations
            // given here match that layout when the panel sits at the origin: 103 for Upgrade and
            // 103 + 67 = 170 for Sell.
            UpgradeButton = new Button();
            //SPRITE SHEET PIX
            UpgradeButton.SetTextureLocation(new Rectangle(164, 189, 67, 67));
            UpgradeButton.SetButtonLocation(new Vector2(103, 0));
            UpgradeButton.baseLocation = Vector2.Zero;
            UpgradeButton.SetButtonSize(new Rectangle(0, 0, 67, 67));
            // Enabled and visible are set separately. Only visibility is read by Draw and by the
            // F-key checks, so locked towers are hidden later rather than disabled.
            UpgradeButton.SetEnabled(true);
            UpgradeButton.SetVisible(true);
            // Registering this class as listener is what routes the button's events to CallBack.
            // The shared input lets the button read the same per-frame state that the F-key checks
            // use.
            UpgradeButton.SetListener(this);
            UpgradeButton.SetInput(input);
            UpgradeButton.SetFocus(false);
            UpgradeButton.DescriptionText = TextDescriptions[1];

            SellButton = new Button();
            SellButton.SetTextureLocation(new Rectangle(164, 424, 67, 64));
            SellButton.SetButtonLocation(new Vector2(170, 0));
            SellButton.baseLocation = Vector2.Zero;
            SellButton.SetButtonSize(new Rectangle(0, 0, 67, 64));
            SellButton.SetEnabled(true);
            SellButton.SetVisible(true);
            SellButton.SetListener(this);
            SellButton.SetInput(input);
            SellButton.SetFocus(false);
            SellButton.DescriptionText = TextDescriptions[2];

            // Laser is the only button created with focus, and LastButtonFocused starts on it.
            // That gives Update's refocus step a button to fall back to from the very first frame.
            LaserTowerButton = new Button();
            LaserTowerButton.SetTextureLocation(new Rectangle(103, 17, 61, 45));
            // Tower base locations are offsets inside the panel, all at X 22, with Y growing down
            // the column. Update adds the panel's title-safe position to them every frame.
            LaserTowerButton.baseLocation = new Vector2(22, 17);
            LaserTowerButton.SetButtonLocation(new Vector2(22, 17));
            LaserTowerButton.SetButtonSize(new Rectangle(0, 0, 61, 45));
            LaserTowerButton.SetEnabled(true);
            LaserTowerButton.SetVisible(true);
            LaserTowerButton.SetListener(this);
            LaserTowerButton.SetInput(input);
            LaserTowerButton.SetFocus(true);
            LaserTowerButton.DescriptionText = TextDescriptions[3];
            // Tag records the tower type. CallBack casts a neighbour's Tag back to TowerTypes to
            // fetch the cost it shows when focus moves onto that button.
            LaserTowerButton.Tag = TowerTypes.Laser;
            LastButtonFocused = LaserTowerButton;

            // Bouncing Betty sits second in the column, although its description key is 9. The
            // description keys do not follow the column order.
            BouncingBettyButton = new Button();
            BouncingBettyButton.SetTextureLocation(new Rectangle(103, 61, 61, 56));
            BouncingBettyButton.baseLocation = new Vector2(22, 61);
            BouncingBettyButton.SetButtonLocation(new Vector2(22, 61));
            BouncingBettyButton.SetButtonSize(new Rectangle(0, 0, 61, 56));
            BouncingBettyButton.SetEnabled(true);
            BouncingBettyButton.SetVisible(true);
            BouncingBettyButton.SetListener(this);
            BouncingBettyButton.SetInput(input);
            BouncingBettyButton.SetFocus(false);
            BouncingBettyButton.DescriptionText = TextDescriptions[9];
            BouncingBettyButton.Tag = TowerTypes.BouncingBetty;

            FireTowerButton = new Button();
            FireTowerButton.SetTextureLocation(new Rectangle(103, 117, 61, 56));
            FireTowerButton.SetButtonLocation(new Vector2(22 , 117));
            FireTowerButton.baseLocation = new Vector2(22 , 117);
            FireTowerButton.SetButtonSize(new Rectangle(0, 0, 61, 56));
            FireTowerButton.SetEnabled(true);
            FireTowerButton.SetVisible(true);
            FireTowerButton.SetListener(this);
            FireTowerButton.SetInput(input);
            FireTowerButton.SetFocus(false);
            FireTowerButton.DescriptionText = TextDescriptions[5];
            FireTowerButton.Tag = TowerTypes.FlameThrower;

            StasisTowerButton = new Button();
            StasisTowerButton.SetTextureLocation(new Rectangle(103, 172, 61, 60));
            StasisTowerButton.SetButtonLocation(new Vector2(22, 173));
            StasisTowerButton.baseLocation = new Vector2(22,173);
            StasisTowerButton.SetButtonSize(new Rectangle(0, 0, 61, 60));
            StasisTowerButton.SetEnabled(true);
            StasisTowerButton.SetVisible(true);
            StasisTowerButton.SetListener(this);
            StasisTowerButton.SetInput(input);
            StasisTowerButton.SetFocus(false);
            StasisTowerButton.DescriptionText = TextDescriptions[4];
            StasisTowerButton.Tag = TowerTypes.Stasis;

            ArtilleryButton = new Button();
            ArtilleryButton.SetTextureLocation(new Rectangle(103, 232, 61, 73));
            ArtilleryButton.SetButtonLocation(new Vector2(22, 232));
            ArtilleryButton.baseLocation = new Vector2(22, 232);
            ArtilleryButton.SetButtonSize(new Rectangle(0, 0, 61, 73));
            ArtilleryButton.SetEnabled(true);
            ArtilleryButton.SetVisible(true);
            ArtilleryButton.SetListener(this);
            ArtilleryButton.SetInput(input);
            ArtilleryButton.SetFocus(false);
            ArtilleryButton.DescriptionText = TextDescriptions[6];
            ArtilleryButton.Tag = TowerTypes.Artillery;

            AirTowerButton = new Button();
            AirTowerButton.SetTextureLocation(new Rectangle(103, 304, 61, 56));
            AirTowerButton.SetButtonLocation(new Vector2(22, 304));
            AirTowerButton.baseLocation = new Vector2(22 , 304 );
            AirTowerButton.SetButtonSize(new Rectangle(0, 0, 61, 56));
            AirTowerButton.SetEnabled(true);
            AirTowerButton.SetVisible(true);
            AirTowerButton.SetListener(this);
            AirTowerButton.SetInput(input);
            AirTowerButton.SetFocus(false);
            AirTowerButton.DescriptionText = TextDescriptions[7];
            AirTowerButton.Tag = TowerTypes.AirToAir;

            WarpTowerButton = new Button();
            WarpTowerButton.SetTextureLocation(new Rectangle(103, 359, 61, 66));
            WarpTowerButton.SetButtonLocation(new Vector2(22, 359));
            WarpTowerButton.baseLocation = new Vector2(22, 359);
            WarpTowerButton.SetButtonSize(new Rectangle(0, 0, 61, 66));
            WarpTowerButton.SetEnabled(true);
            WarpTowerButton.SetVisible(true);
            WarpTowerButton.SetListener(this);
            WarpTowerButton.SetInput(input);
            WarpTowerButton.SetFocus(false);
            WarpTowerButton.DescriptionText = TextDescriptions[8];
            WarpTowerButton.Tag = TowerTypes.Warp;

            // Range, Speed and Damage take description keys 65, 66 and 67 from the same table as
            // the other towers.
            RangeTowerButton = new Button();
            RangeTowerButton.SetTextureLocation(new Rectangle(103, 424, 61, 78));
            RangeTowerButton.SetButtonLocation(new Vector2(22, 424));
            RangeTowerButton.baseLocation = new Vector2(22, 424);
            RangeTowerButton.SetButtonSize(new Rectangle(0, 0, 61, 78));
            RangeTowerButton.SetEnabled(true);
            RangeTowerButton.SetVisible(true);
            RangeTowerButton.SetListener(this);
            RangeTowerButton.SetInput(input);
            RangeTowerButton.SetFocus(false);
            RangeTowerButton.DescriptionText = TextDescriptions[65];
            RangeTowerButton.Tag = TowerTypes.Range;

            SpeedTowerButton = new Button();
            SpeedTowerButton.SetTextureLocation(new Rectangle(103, 502, 61, 45));
            SpeedTowerButton.SetButtonLocation(new Vector2(22, 502));
            SpeedTowerButton.baseLocation = new Vector2(22, 502);
            SpeedTowerButton.SetButtonSize(new Rectangle(0, 0, 61, 45));
            SpeedTowerButton.SetEnabled(true);
            SpeedTowerButton.SetVisible(true);
            SpeedTowerButton.SetListener(this);
            SpeedTowerButton.SetInput(input);
            SpeedTowerButton.SetFocus(false);
            SpeedTowerButton.DescriptionText = TextDescriptions[66];
            SpeedTowerButton.Tag = TowerTypes.Speed;

            DamageTowerButton = new Button();
            DamageTowerButton.SetTextureLocation(new Rectangle(103, 547, 61, 53));
            DamageTowerButton.SetButtonLocation(new Vector2(22, 546));
            DamageTowerButton.baseLocation = new Vector2(22, 546);
            DamageTowerButton.SetButtonSize(new Rectangle(0, 0, 61, 53));
            DamageTowerButton.SetEnabled(true);
            DamageTowerButton.SetVisible(true);
            DamageTowerButton.SetListener(this);
            DamageTowerButton.SetInput(input);
            DamageTowerButton.SetFocus(false);
            DamageTowerButton.DescriptionText = TextDescriptions[67];
            DamageTowerButton.Tag = TowerTypes.Damage;

            // Setup buttons to point to other buttons
            LaserTowerButton.Down = BouncingBettyButton;
            // The neighbours form a vertical chain down the tower column, from Laser to Damage,
            // and every tower's Right points at Upgrade. A horizontal chain links Laser, Upgrade
            // and Sell. Laser has no Up, Damage has no Down and Sell has no Right, and CallBack's
            // handlers for those buttons check only the directions that have a neighbour.
            LaserTowerButton.Right = UpgradeButton;
            
            BouncingBettyButton.Up = LaserTowerButton;
            BouncingBettyButton.Right = UpgradeButton;
            BouncingBettyButton.Down = FireTowerButton;

            FireTowerButton.Up = BouncingBettyButton;
            FireTowerButton.Right = UpgradeButton;
            FireTowerButton.Down = StasisTowerButton;

            StasisTowerButton.Up = FireTowerButton;
            StasisTowerButton.Right = UpgradeButton;
            StasisTowerButton.Down = ArtilleryButton;

            ArtilleryButton.Up = StasisTowerButton;
            ArtilleryButton.Right = UpgradeButton;
            ArtilleryButton.Down = AirTowerButton;

            AirTowerButton.Up = ArtilleryButton;
            AirTowerButton.Right = UpgradeButton;
            AirTowerButton.Down = WarpTowerButton;

            WarpTowerButton.Up = AirTowerButton;
            WarpTowerButton.Right = UpgradeButton;
            WarpTowerButton.Down = RangeTowerButton;

            RangeTowerButton.Up = WarpTowerButton;
            RangeTowerButton.Right = UpgradeButton;
            RangeTowerButton.Down = SpeedTowerButton;

            SpeedTowerButton.Up = RangeTowerButton;
            SpeedTowerButton.Right = UpgradeButton;
            SpeedTowerButton.Down = DamageTowerButton;

            DamageTowerButton.Up = SpeedTowerButton;
            DamageTowerButton.Right = UpgradeButton;

            // Upgrade's Left is only a fallback. CallBack prefers UpgradeButton.Last, the tower
            // that focus came from, whenever it is set.
            UpgradeButton.Left = LaserTowerButton;
            UpgradeButton.Right = SellButton;

            SellButton.Left = UpgradeButton;

            // add buttons
            Buttons.Add(LaserTowerButton);
            Buttons.Add(BouncingBettyButton);
            Buttons.Add(FireTowerButton);
            Buttons.Add(StasisTowerButton);
            Buttons.Add(ArtilleryButton);
            Buttons.Add(AirTowerButton);
            Buttons.Add(WarpTowerButton);

            Buttons.Add(RangeTowerButton);
            Buttons.Add(SpeedTowerButton);
            Buttons.Add(DamageTowerButton);

            // Upgrade and Sell are added after every tower. In Update's loop, a tower button
            // therefore gets to act on input first, and in Draw their sprites come last.
            Buttons.Add(UpgradeButton);
            Buttons.Add(SellButton);

            // set some buttons to not active until they unlock
            StasisTowerButton.SetVisible(false);
            ArtilleryButton.SetVisible(false);
            AirTowerButton.SetVisible(false);
            WarpTowerButton.SetVisible(false);
            RangeTowerButton.SetVisible(false);
            SpeedTowerButton.SetVisible(false);
            DamageTowerButton.SetVisible(false);

            // Visibility here stands for the unlock state. A tower button shows from level 4
            // (Stasis), 5 (Artillery), 6 (Air), 10 (Warp), 12 (Range), 14 (Speed) and 16 (Damage).
            // At level 6, for example, Stasis, Artillery and Air are shown, and Warp, Range, Speed
            // and Damage stay hidden. The level is read once, here, and nothing else in this class
            // checks it again.
            int level = StaticUtilities.GetCurrentLevel();
            if (level > 3)
            {
                StasisTowerButton.SetVisible(true);
            }
            if (level > 4)
            {
                ArtilleryButton.SetVisible(true);
            }
            if (level > 5)
            {
                AirTowerButton.SetVisible(true);
            }
            if (level > 9)
            {
                WarpTowerButton.SetVisible(true);
            }
             if (level > 11)
            {
                RangeTowerButton.SetVisible(true);
            }
              if (level > 13)
            {
                SpeedTowerButton.SetVisible(true);
            }
              if (level > 15)
            {
                DamageTowerButton.SetVisible(true);
            }
            
        }

        /// <summary>
        /// Runs once per frame in a fixed order. It re-anchors every button to the title-safe area,
        /// then handles Escape, then the F1 to F12 shortcuts, each of which returns at once. Only
        /// when no shortcut fired does it run the buttons' own input and repair focus. Because the
        /// shortcuts return early, a frame that uses one of them skips Button.Update for every
        /// button.
        /// </summary>
        public void Update(ref GameTime gameTime)
        {
  

            // Button positions are rebuilt from their base locations every frame, so a change to
            // the title-safe rectangle moves the whole panel without touching SetUpButtons. With a
            // safe area starting at (64, 36), Laser lands at (22 + 64, 17 + 36) = (86, 53).
            Vector2 buttonLocation = Vector2.Zero;
            buttonBackgroundLocation.X = StaticUtilities.TitleSafeRectangle.Left;
            buttonBackgroundLocation.Y = StaticUtilities.TitleSafeRectangle.Top;

            buttonLocation = LaserTowerButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            LaserTowerButton.SetButtonLocation(buttonLocation);

            buttonLocation = BouncingBettyButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            BouncingBettyButton.SetButtonLocation(buttonLocation);

            buttonLocation = FireTowerButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            FireTowerButton.SetButtonLocation(buttonLocation);

            buttonLocation = StasisTowerButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            StasisTowerButton.SetButtonLocation(buttonLocation);

            buttonLocation = ArtilleryButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            ArtilleryButton.SetButtonLocation(buttonLocation);

            buttonLocation = AirTowerButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            AirTowerButton.SetButtonLocation(buttonLocation);

            buttonLocation = WarpTowerButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            WarpTowerButton.SetButtonLocation(buttonLocation);

            buttonLocation = RangeTowerButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            RangeTowerButton.SetButtonLocation(buttonLocation);

            buttonLocation = SpeedTowerButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            SpeedTowerButton.SetButtonLocation(buttonLocation);

            buttonLocation = DamageTowerButton.baseLocation;
            buttonLocation += buttonBackgroundLocation;
            DamageTowerButton.SetButtonLocation(buttonLocation);

            // Upgrade's base location is recomputed here, not offset, which places it just right
            // of the 103-pixel panel. With the panel at X 64, Upgrade sits at X 167, level with
            // the panel's top.
            UpgradeButton.baseLocation.X = buttonBackgroundLocation.X + buttonBackgroundTextureLocation.Width;
            UpgradeButton.baseLocation.Y = buttonBackgroundLocation.Y;
            UpgradeButton.SetButtonLocation(UpgradeButton.baseLocation);

            // Sell follows Upgrade by the width of Upgrade's sprite, which is 67 pixels. In the
            // same example that gives 64 + 103 + 67 = 234.
            SellButton.baseLocation.X = buttonBackgroundLocation.X + buttonBackgroundTextureLocation.Width + UpgradeButton.GetTextureLocation().Width ;
            SellButton.baseLocation.Y = buttonBackgroundLocation.Y;
            SellButton.SetButtonLocation(SellButton.baseLocation);



           // Escape clears every message and returns before any shortcut or button runs, so focus
           // does not change that frame.
           if (input.WasKeyPressed(Keys.Escape))
           {
               HandledInput = true;
               messages.ClearAllMessages();
               return;
           }

           // F1–F10 map to the towers in column order: Laser, Bouncing Betty, Flame Thrower,
           // Stasis, Artillery, Air, Warp, Range, Speed, Damage. Each shortcut checks affordability,
           // and from F4 on that the level has unlocked the button, before asking the tower manager
           // to create the tower.
           if (input.WasKeyPressed(Keys.F1))
           {
               // If the tower is unaffordable, the method returns without setting HandledInput or
               // showing anything. Because of the early return, the buttons also get no input this
               // frame.
               if (towerManager.CanAfford(TowerTypes.Laser) == false)
               {
                   return;
               }

               // ClearAllMessages followed by message 11 accompanies the placement. The input is
               // updated a second time this frame before CreateTower is called, and the return
               // keeps the buttons from handling this frame's input.
               messages.ClearAllMessages();
               messages.AddMessage(TextDescriptions[11],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.CreateTower(TowerTypes.Laser);
               return;
           }

           if (input.WasKeyPressed(Keys.F2))
           {
               if (towerManager.CanAfford(TowerTypes.BouncingBetty)==false)
               {
                   return;
               }

               messages.ClearAllMessages();
               messages.AddMessage(TextDescriptions[11],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.CreateTower(TowerTypes.BouncingBetty);
               return;
           }

           if (input.WasKeyPressed(Keys.F3))
           {
               if (towerManager.CanAfford(TowerTypes.FlameThrower)==false)
               {
                   return;
               }
               messages.ClearAllMessages();
               messages.AddMessage(TextDescriptions[11],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.CreateTower(TowerTypes.FlameThrower);
               return;
           }
           if (input.WasKeyPressed(Keys.F4))
           {
               // From F4 on, a hidden (still locked) tower is refused as well as an unaffordable
               // one. F1 to F3 need no visibility check because SetUpButtons never hides their
               // buttons.
               if (towerManager.CanAfford(TowerTypes.Stasis)==false || !StasisTowerButton.GetVisible())
               {
                   return;
               }
                   
               messages.ClearAllMessages();
               messages.AddMessage(TextDescriptions[11],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.CreateTower(TowerTypes.Stasis);
               return;
           }
           if (input.WasKeyPressed(Keys.F5))
           {
               if (towerManager.CanAfford(TowerTypes.Artillery) == false || !ArtilleryButton.GetVisible())
               {
                   return;
               }
               messages.ClearAllMessages();
               messages.AddMessage(TextDescriptions[11],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.CreateTower(TowerTypes.Artillery);
               return;
           }
           if (input.WasKeyPressed(Keys.F6))
           {
               if (towerManager.CanAfford(TowerTypes.AirToAir) == false || !AirTowerButton.GetVisible())
               {
                   return;
               }
               messages.ClearAllMessages();
               messages.AddMessage(TextDescriptions[11],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.CreateTower(TowerTypes.AirToAir);
               return;
           }
           if (input.WasKeyPressed(Keys.F7))
           {
               if (towerManager.CanAfford(TowerTypes.Warp) == false || !WarpTowerButton.GetVisible())
               {
                   return;
               }
               messages.ClearAllMessages();
               messages.AddMessage(TextDescriptions[11],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.CreateTower(TowerTypes.Warp);
               return;
           }
            if (input.WasKeyPressed(Keys.F8))
           {
               if (towerManager.CanAfford(TowerTypes.Range) == false || !RangeTowerButton.GetVisible())
               {
                   return;
               }
               messages.ClearAllMessages();
               messages.AddMessage(TextDescriptions[11],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.CreateTower(TowerTypes.Range);
               return;
           }
            if (input.WasKeyPressed(Keys.F9))
            {
                if (towerManager.CanAfford(TowerTypes.Speed) == false || !SpeedTowerButton.GetVisible())
                {
                    return;
                }
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11],
                    MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.Speed);
                return;
            }
            if (input.WasKeyPressed(Keys.F10))
            {
                if (towerManager.CanAfford(TowerTypes.Damage) == false || !DamageTowerButton.GetVisible())
                {
                    return;
                }
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11],
                    MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.Damage);
                return;
            }

           // F11 and F12 go straight to the tower manager with no affordability check. They clear
           // only the current message (ClearMessage) rather than all of them. Message 63
           // accompanies upgrading and message 10 selling, the same texts CallBack uses for the
           // Upgrade and Sell buttons.
           if (input.WasKeyPressed(Keys.F11))
           {
               messages.ClearMessage();
               messages.AddMessage(TextDescriptions[63],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.UpgradeTower();
               return;
           }
           if (input.WasKeyPressed(Keys.F12))
           {
               messages.ClearMessage();
               messages.AddMessage(TextDescriptions[10],
                   MessagePane.MsgOptions.SelectCancel);
               HandledInput = true;
               input.Update(gameTime);
               towerManager.SellTower();
               return;
           }

            #region This code deals with unfocusing and focusing buttons

            // Reset before the buttons run, so that only a CallBack made during the loop below can
            // set it.
            HandledInput = false;

            // Records which button held focus before any input is processed. If several buttons
            // report focus, the first in Buttons order wins; if none does, LastButtonFocused keeps
            // its older value.
            foreach (Button btn in Buttons)
            {
                if (btn.GetFocus())
                {
                    LastButtonFocused = btn;
                    break;
                }
            }

            // Buttons run in list order, and the loop stops at the first one whose callback
            // consumes the input, so two buttons never both act on one press.
            foreach (Button btn in Buttons)
            {
                btn.Update(ref gameTime);  // this will run the callback function if the button gets alerted
                if (HandledInput)
                {
                    break;
                }
            }

            // The buttons are scanned again after they have acted, because a callback may have
            // moved focus or dropped it.
            buttonIsFocused = false;
            foreach (Button btn in Buttons)
            {
                if (btn.GetFocus())
                {
                    buttonIsFocused = true;
                    break;
                }
            }

            // No button holds focus, so focus goes back to the one remembered before this frame's
            // input. This keeps one button highlighted.
            if (buttonIsFocused == false)
            {
                LastButtonFocused.SetFocus(true);
            }
            #endregion

        }

        /// <summary>
        /// Draws the HUD in order: the three trays stacked down from the top-right of the
        /// title-safe area, with their bars and icons, then the left panel, the focus glows, the
        /// buttons and the F-key strip. Tray, bar and icon positions are computed here from the
        /// title-safe rectangle. The buttons and the panel use the positions Update last set.
        /// </summary>
        public void Draw(ref GameTime gameTime, ref SpriteBatch sb)
        {
            // Right-aligns the tray. With a safe area whose right edge is at 1216, the 186-pixel
            // tray starts at X 1030.
            completedTrayLocation.X = StaticUtilities.TitleSafeRectangle.Right - trayTextureLocation.Width;
            completedTrayLocation.Y = StaticUtilities.TitleSafeRectangle.Top;
            sb.Draw(SpriteSheetv3, completedTrayLocation, trayTextureLocation, Color.White);

            // Each bar sits 25 pixels right and 5 pixels down inside its tray.
            completedScaledBar.X = (int)completedTrayLocation.X + 25;
            completedScaledBar.Y = (int)completedTrayLocation.Y + 5;
            // Width is the texture width times the fraction of enemies already gone. With 30 of
            // 120 enemies remaining, 153 × (1 − 0.25) = 114.75, which truncates to 114. Drawing
            // into this rectangle squeezes the 153-pixel bar texture into that width.
            completedScaledBar.Width = (int)(completedBarTextureLocation.Width * (1.0f-((float)spawnController.RemainingEnemies /(float)spawnController.TotalEnemies)));
            sb.Draw(SpriteSheetv3, completedScaledBar, completedBarTextureLocation, Color.White);


            // Each further tray copies the position of the one above and drops by the tray height
            // of 26. Credits therefore sits at the top plus 26, and population at the top plus 52.
            creditsTrayLocation = completedTrayLocation;
            creditsTrayLocation.Y += trayTextureLocation.Height ;
            sb.Draw(SpriteSheetv3, creditsTrayLocation, trayTextureLocation, Color.White);

            creditsBarLocation.X = creditsTrayLocation.X + 25;
            creditsBarLocation.Y = creditsTrayLocation.Y + 5;
            // The credits and population bars are drawn at full texture width; only the completion
            // bar is scaled.
            sb.Draw(SpriteSheetv3, creditsBarLocation , creditsBarTextureLocation, Color.White);
            popTrayLocation = creditsTrayLocation;
            popTrayLocation.Y += trayTextureLocation.Height ;
            sb.Draw(SpriteSheetv3, popTrayLocation, trayTextureLocation, Color.White);

            popBarLocation.X = popTrayLocation.X + 25;
            popBarLocation.Y = popTrayLocation.Y + 5;
            sb.Draw(SpriteSheetv3, popBarLocation, popBarTextureLocation, Color.White);

            
            // Icons sit 5 pixels in and 3 pixels down from their tray's corner. The narrower
            // population icon, 7 pixels wide, is placed 10 pixels in instead.
            completedIconLocation = completedTrayLocation;
            completedIconLocation.X += 5;
            completedIconLocation.Y += 3;
            sb.Draw(SpriteSheetv3, completedIconLocation, completedIconTextureLocation, Color.White);
            creditsIconLocation = creditsTrayLocation;
            creditsIconLocation.X += 5;
            creditsIconLocation.Y += 3;
            sb.Draw(SpriteSheetv3, creditsIconLocation, creditsIconTextureLocation, Color.White);
            popIconLocation = popTrayLocation;
            popIconLocation.X += 10;
            popIconLocation.Y += 3;
            sb.Draw(SpriteSheetv3, popIconLocation, popIconTextureLocation, Color.White);

            // The panel is drawn before the highlights and buttons, which are then laid over it in
            // that order.
            sb.Draw(SpriteSheetv3, buttonBackgroundLocation, buttonBackgroundTextureLocation, Color.White);
            foreach (Button btn in Buttons)
            {
                // Every focused button gets a glow, drawn 38 pixels up and to the left of its
                // position.
                if (btn.GetFocus())
                {
                    sb.Draw(SpriteSheet, btn.GetButtonLocation() + highlightOffset, highlightLocation, Color.White);
                }
            }
            foreach (Button btn in Buttons)
            {
                // Visibility does not remove a button from the screen. Locked towers are drawn
                // with a black tint, as silhouettes in the same place, and they stay in Buttons.
                if (btn.GetVisible())
                {
                    sb.Draw(SpriteSheetv3, btn.GetButtonLocation(), btn.GetTextureLocation(), Color.White);
                }
                else
                {
                    sb.Draw(SpriteSheetv3, btn.GetButtonLocation(), btn.GetTextureLocation(), Color.Black);
                }
            }

            // The F-key strip follows the Laser button, whose position Update keeps tied to the
            // title-safe area.
            FkeysLocation = LaserTowerButton.GetButtonLocation();
            sb.Draw(SpriteSheetv3, FkeysLocation, FkeysTextureLocation, Color.White);

        }


        /// <summary>
        /// Receives the event from whichever button fired and compares it with each button field
        /// using Equals, then branches on that button's buttonPressed. Direction presses move focus
        /// to the linked neighbour and post its text: towers show "Cost=" plus the tower manager's
        /// cost and their description, while Upgrade and Sell show their description only. A or
        /// left mouse builds, upgrades or sells, and B or right mouse clears the current message.
        /// Setting HandledInput tells Update to stop visiting buttons this frame.
        /// </summary>
        public void CallBack(IActionEvent e)
        {
            #region switch for callback
           // While the tower manager is in any state other than Normal, every button event is
           // swallowed. HandledInput stops Update's loop, and nothing else changes.
           if (towerManager.GetCurrentState() != TowerManager.CurrentState.Normal)
           {
               HandledInput = true;
               return;
           }

           if(e.Equals(UpgradeButton))
           {
               // B and right mouse act as cancel on every button: they clear the current message
               // and consume the input.
               if (UpgradeButton.buttonPressed == InputManager.ButtonType.B ||
                   UpgradeButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }

               // Upgrade has no affordability check here. The request goes straight to the tower
               // manager, together with message 63.
               if (UpgradeButton.buttonPressed == InputManager.ButtonType.A||
                   UpgradeButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   
                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[63],
                     MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.UpgradeTower();
               }
               // D_Left returns to the tower that focus came from. Last is set whenever a tower
               // button moves right onto Upgrade; until then it is null, and Left (Laser) is used
               // instead. For example, moving right from Artillery and then left again refocuses
               // Artillery and shows its cost.
               if (UpgradeButton.buttonPressed == InputManager.ButtonType.D_Left)
               {
                   messages.ClearMessage();

                   UpgradeButton.SetFocus(false);
                   if (UpgradeButton.Last != null)
                   {
                       UpgradeButton.Last.SetFocus(true);
                       // Last is only ever assigned tower buttons, so its Tag casts to a
                       // TowerTypes value for the cost lookup.
                       messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)UpgradeButton.Last.Tag).ToString() + ". " + UpgradeButton.Last.DescriptionText,
                        MessagePane.MsgOptions.SelectCancel);
                   }
                   else
                   {
                       UpgradeButton.Left.SetFocus(true);
                       messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)UpgradeButton.Left.Tag).ToString() + ". " + UpgradeButton.Left.DescriptionText,
                        MessagePane.MsgOptions.SelectCancel);
                   }
               }
               // Moving right from Upgrade reaches Sell, whose description is shown without a
               // cost.
               if (UpgradeButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   messages.ClearMessage();
                   UpgradeButton.SetFocus(false);
                   UpgradeButton.Right.SetFocus(true);
                   
                   messages.AddMessage(UpgradeButton.Right.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
           }

           // Sell mirrors Upgrade but offers only Left, back to Upgrade. Selling goes straight to
           // the tower manager, together with message 10.
           if(e.Equals(SellButton))
           {
               if (SellButton.buttonPressed == InputManager.ButtonType.B ||
                   SellButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }

               if (SellButton.buttonPressed == InputManager.ButtonType.A ||
                   SellButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   
                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[10],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.SellTower();
               }
               if (SellButton.buttonPressed == InputManager.ButtonType.D_Left)
               {
                   SellButton.SetFocus(false);
                   SellButton.Left.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage(SellButton.Left.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
           }

           // Laser, at the top of the column, handles Down and Right only. On A or left mouse, an
           // unaffordable tower returns without setting HandledInput, so Update's loop goes on to
           // the following buttons.
           if(e.Equals(LaserTowerButton))
           {
               if (LaserTowerButton.buttonPressed == InputManager.ButtonType.B ||
                   LaserTowerButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }

               if (LaserTowerButton.buttonPressed == InputManager.ButtonType.A ||
                   LaserTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   if (towerManager.CanAfford(TowerTypes.Laser) == false)
                   {
                       return;
                   }
                   
                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   // HandledInput is set before CreateTower is called, so Update's loop stops once
                   // this callback returns.
                   HandledInput = true;
                   towerManager.CreateTower(TowerTypes.Laser);
               }
               if (LaserTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   LaserTowerButton.SetFocus(false);
                   // Recording Laser as Last lets Upgrade's Left send focus back here, instead of
                   // to its fixed Left neighbour.
                   UpgradeButton.Last = LaserTowerButton;
                   LaserTowerButton.Right.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage(LaserTowerButton.Right.DescriptionText,
                     MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               // Moving down shows the next tower's cost. Laser's Down is Bouncing Betty, so the
               // message becomes "Cost=" plus its cost, ". " and description 9.
               if (LaserTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
               {
                   LaserTowerButton.SetFocus(false);
                   LaserTowerButton.Down.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)LaserTowerButton.Down.Tag).ToString() + ". "  + LaserTowerButton.Down.DescriptionText ,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
           }

           // The middle tower handlers (Stasis, Fire, Artillery, Air, Warp, Bouncing Betty, Range
           // and Speed) share one pattern. Up and Down move within the column, Right moves to
           // Upgrade and records Last, A or left mouse builds if the tower is affordable, and B or
           // right mouse cancels. Only the order of the checks differs, and each press matches at
           // most one branch.
           if(e.Equals(StasisTowerButton))
           {
               if (StasisTowerButton.buttonPressed == InputManager.ButtonType.A ||
                   StasisTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   // An unaffordable press leaves the message pane and HandledInput untouched and
                   // asks the tower manager for nothing.
                   if (towerManager.CanAfford(TowerTypes.Stasis) == false)
                   {
                       return;
                   }
                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   // Building does not return, but the later checks compare the same buttonPressed
                   // value, so none of them matches after A or left mouse.
                   towerManager.CreateTower(TowerTypes.Stasis);
               }
               if (StasisTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   StasisTowerButton.SetFocus(false);
                   UpgradeButton.Last = StasisTowerButton;
                   StasisTowerButton.Right.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage(StasisTowerButton.Right.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (StasisTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
               {
                   StasisTowerButton.SetFocus(false);
                   StasisTowerButton.Up.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)StasisTowerButton.Up.Tag).ToString() + ". " + StasisTowerButton.Up.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (StasisTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
               {
                   StasisTowerButton.SetFocus(false);
                   StasisTowerButton.Down.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)StasisTowerButton.Down.Tag).ToString() + ". " + StasisTowerButton.Down.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (StasisTowerButton.buttonPressed == InputManager.ButtonType.B ||
                   StasisTowerButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }


           }

           // Fire's creation uses TowerTypes.FlameThrower. Its Up is Bouncing Betty and its Down
           // is Stasis, so the costs shown come from those buttons' Tags.
           if(e.Equals(FireTowerButton))
           {
               if (FireTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
               {
                   FireTowerButton.SetFocus(false);
                   FireTowerButton.Up.SetFocus(true);
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)FireTowerButton.Up.Tag).ToString() + ". " + FireTowerButton.Up.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (FireTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
               {
                   FireTowerButton.SetFocus(false);
                   FireTowerButton.Down.SetFocus(true);
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)FireTowerButton.Down.Tag).ToString() + ". " + FireTowerButton.Down.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (FireTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   FireTowerButton.SetFocus(false);
                   UpgradeButton.Last = FireTowerButton;
                   FireTowerButton.Right.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage(FireTowerButton.Right.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (FireTowerButton.buttonPressed == InputManager.ButtonType.A ||
                   FireTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   if (towerManager.CanAfford(TowerTypes.FlameThrower) == false)
                   {
                       return;
                   }
                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.CreateTower(TowerTypes.FlameThrower);
               }
               if (FireTowerButton.buttonPressed == InputManager.ButtonType.B ||
                   FireTowerButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }
           }

           // Artillery links to Stasis above and Air below, and builds TowerTypes.Artillery when
           // the player can afford it.
           if(e.Equals(ArtilleryButton))
           {
               if (ArtilleryButton.buttonPressed == InputManager.ButtonType.D_Up)
               {
                   ArtilleryButton.SetFocus(false);
                   ArtilleryButton.Up.SetFocus(true);
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)ArtilleryButton.Up.Tag).ToString() + ". " + ArtilleryButton.Up.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (ArtilleryButton.buttonPressed == InputManager.ButtonType.D_Down)
               {
                   ArtilleryButton.SetFocus(false);
                   ArtilleryButton.Down.SetFocus(true);
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)ArtilleryButton.Down.Tag).ToString() + ". " + ArtilleryButton.Down.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (ArtilleryButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   ArtilleryButton.SetFocus(false);
                   UpgradeButton.Last = ArtilleryButton;
                   ArtilleryButton.Right.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage(ArtilleryButton.Right.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (ArtilleryButton.buttonPressed == InputManager.ButtonType.A ||
                   ArtilleryButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   if (towerManager.CanAfford(TowerTypes.Artillery) == false)
                   {
                       return;
                   }
                   
                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.CreateTower(TowerTypes.Artillery);
               }

               if (ArtilleryButton.buttonPressed == InputManager.ButtonType.B ||
                   ArtilleryButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }
           }

           // Air builds TowerTypes.AirToAir. Its Up leads to Artillery and its Down to Warp.
           if(e.Equals(AirTowerButton))
           {
               if (AirTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
               {
                   AirTowerButton.SetFocus(false);
                   AirTowerButton.Up.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)AirTowerButton.Up.Tag).ToString() + ". " + AirTowerButton.Up.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (AirTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
               {
                   AirTowerButton.SetFocus(false);
                   AirTowerButton.Down.SetFocus(true);
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)AirTowerButton.Down.Tag).ToString() + ". " + AirTowerButton.Down.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (AirTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   AirTowerButton.SetFocus(false);
                   UpgradeButton.Last = AirTowerButton;
                   AirTowerButton.Right.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage(AirTowerButton.Right.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (AirTowerButton.buttonPressed == InputManager.ButtonType.A ||
                   AirTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   if (towerManager.CanAfford(TowerTypes.AirToAir) == false)
                   {
                       return;
                   }
                   
                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.CreateTower(TowerTypes.AirToAir);
               }

               if (AirTowerButton.buttonPressed == InputManager.ButtonType.B ||
                   AirTowerButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }
           }

           // Warp checks Down before Up. Its Down leads to Range, whose cost is looked up through
           // Range's Tag.
           if(e.Equals(WarpTowerButton))
           {
               if( WarpTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
               {
                   WarpTowerButton.SetFocus(false);
                   WarpTowerButton.Down.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)WarpTowerButton.Down.Tag).ToString() + ". " + WarpTowerButton.Down.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (WarpTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
               {
                   WarpTowerButton.SetFocus(false);
                   WarpTowerButton.Up.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)WarpTowerButton.Up.Tag).ToString() + ". " + WarpTowerButton.Up.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if(WarpTowerButton.buttonPressed == InputManager.ButtonType.D_Right )
               {
                   WarpTowerButton.SetFocus(false);
                   UpgradeButton.Last = WarpTowerButton;
                   WarpTowerButton.Right.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage(WarpTowerButton.Right.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (WarpTowerButton.buttonPressed == InputManager.ButtonType.A ||
                   WarpTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   if (towerManager.CanAfford(TowerTypes.Warp) == false)
                   {
                       return;
                   }
                   
                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.CreateTower(TowerTypes.Warp);
               }
               if (WarpTowerButton.buttonPressed == InputManager.ButtonType.B ||
                   WarpTowerButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }
           }

           // Bouncing Betty's Up is Laser, so moving up shows the Laser cost; its Down is Fire.
           if(e.Equals(BouncingBettyButton))
           {
               if (BouncingBettyButton.buttonPressed == InputManager.ButtonType.D_Up)
               {
                   BouncingBettyButton.SetFocus(false);
                   BouncingBettyButton.Up.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)BouncingBettyButton.Up.Tag).ToString() + ". " + BouncingBettyButton.Up.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (BouncingBettyButton.buttonPressed == InputManager.ButtonType.D_Down)
               {
                   BouncingBettyButton.SetFocus(false);
                   BouncingBettyButton.Down.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)BouncingBettyButton.Down.Tag).ToString() + ". " + BouncingBettyButton.Down.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (BouncingBettyButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   BouncingBettyButton.SetFocus(false);
                   UpgradeButton.Last = BouncingBettyButton;
                   BouncingBettyButton.Right.SetFocus(true);
                   messages.ClearMessage();
                   messages.AddMessage(BouncingBettyButton.Right.DescriptionText, 
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (BouncingBettyButton.buttonPressed == InputManager.ButtonType.A ||
                   BouncingBettyButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   if (towerManager.CanAfford(TowerTypes.BouncingBetty) == false)
                   {
                       return;
                   }

                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.CreateTower(TowerTypes.BouncingBetty);
               }
               if (BouncingBettyButton.buttonPressed == InputManager.ButtonType.B ||
                   BouncingBettyButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }
           }

           // Range follows the same pattern, with Warp above it and Speed below.
           if(e.Equals(RangeTowerButton))
           {
               if( RangeTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
               {
                   RangeTowerButton.SetFocus(false);
                   RangeTowerButton.Up.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)RangeTowerButton.Up.Tag).ToString() + ". " + RangeTowerButton.Up.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (RangeTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
               {
                   RangeTowerButton.SetFocus(false);
                   RangeTowerButton.Down.SetFocus(true);
                   
                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)RangeTowerButton.Down.Tag).ToString() + ". " + RangeTowerButton.Down.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (RangeTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   RangeTowerButton.SetFocus(false);
                   UpgradeButton.Last = RangeTowerButton;
                   RangeTowerButton.Right.SetFocus(true);

                   messages.ClearMessage();
                   messages.AddMessage(RangeTowerButton.Right.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (RangeTowerButton.buttonPressed == InputManager.ButtonType.A ||
                   RangeTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   if (towerManager.CanAfford(TowerTypes.Range) == false)
                   {
                       return;
                   }

                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.CreateTower(TowerTypes.Range);
               }
               if (RangeTowerButton.buttonPressed == InputManager.ButtonType.B ||
                   RangeTowerButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }
           }

           // Speed's Up is Range and its Down is Damage, the bottom of the column.
           if (e.Equals(SpeedTowerButton))
           {
               if (SpeedTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
               {
                   SpeedTowerButton.SetFocus(false);
                   SpeedTowerButton.Up.SetFocus(true);

                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)SpeedTowerButton.Up.Tag).ToString() + ". " + SpeedTowerButton.Up.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (SpeedTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
               {
                   SpeedTowerButton.SetFocus(false);
                   SpeedTowerButton.Down.SetFocus(true);

                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)SpeedTowerButton.Down.Tag).ToString() + ". " + SpeedTowerButton.Down.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (SpeedTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   SpeedTowerButton.SetFocus(false);
                   UpgradeButton.Last = SpeedTowerButton;
                   SpeedTowerButton.Right.SetFocus(true);

                   messages.ClearMessage();
                   messages.AddMessage(SpeedTowerButton.Right.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (SpeedTowerButton.buttonPressed == InputManager.ButtonType.A ||
                   SpeedTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   if (towerManager.CanAfford(TowerTypes.Speed) == false)
                   {
                       return;
                   }

                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.CreateTower(TowerTypes.Speed);
               }
               if (SpeedTowerButton.buttonPressed == InputManager.ButtonType.B ||
                   SpeedTowerButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
                   return;
               }
           }

           // Damage, last in the column, has no Down neighbour and handles only Up, Right, A or
           // left mouse, and B or right mouse. Its cancel branch is the final check, so the method
           // ends there without an explicit return.
           if (e.Equals(DamageTowerButton))
           {
               if (DamageTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
               {
                   DamageTowerButton.SetFocus(false);
                   DamageTowerButton.Up.SetFocus(true);

                   messages.ClearMessage();
                   messages.AddMessage("Cost=" + towerManager.GetTowerCost((TowerTypes)DamageTowerButton.Up.Tag).ToString() + ". " + DamageTowerButton.Up.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if (DamageTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
               {
                   DamageTowerButton.SetFocus(false);
                   UpgradeButton.Last = DamageTowerButton;
                   DamageTowerButton.Right.SetFocus(true);

                   messages.ClearMessage();
                   messages.AddMessage(DamageTowerButton.Right.DescriptionText,
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   return;
               }
               if( DamageTowerButton.buttonPressed ==InputManager.ButtonType.A ||
                   DamageTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
               {
                   if (towerManager.CanAfford(TowerTypes.Damage) == false)
                   {
                       return;
                   }

                   messages.ClearMessage();
                   messages.AddMessage(TextDescriptions[11],
                       MessagePane.MsgOptions.SelectCancel);
                   HandledInput = true;
                   towerManager.CreateTower(TowerTypes.Damage);
               }
               if (DamageTowerButton.buttonPressed == InputManager.ButtonType.B ||
                   DamageTowerButton.buttonPressed == InputManager.ButtonType.MouseRight)
               {
                   messages.ClearMessage();
                   HandledInput = true;
               }
           }
            #endregion

       }

        /// <summary>
        /// Walks every button. For each one that reports a parent, focus goes back to the parent,
        /// and the child is unfocused and hidden. Buttons whose GetParent returns null are left
        /// unchanged.
        /// </summary>
        void CancelAll()
        {
            for (int i = 0; i < Buttons.Count; i++)
            {
                Button btnParent;
                btnParent = Buttons[i].GetParent();

                if (btnParent != null)
                {
                    btnParent.SetFocus(true);
                    Buttons[i].SetFocus(false);
                    Buttons[i].SetVisible(false); // turn OFF again
                }
            } 


        }
        /// <summary>
        /// Single-button form of CancelAll. If btn has a parent, focus moves to the parent and btn
        /// is unfocused and hidden; with no parent, nothing happens. Hiding also makes Draw paint
        /// the button with a black tint, because visibility controls the tint there.
        /// </summary>
        void CancelOut(Button btn)
        {
            Button btnParent;
            btnParent = btn.GetParent();

            if (btnParent != null)
            {
                btnParent.SetFocus(true);
                btn.SetFocus(false);
                btn.SetVisible(false); // turn OFF again
            }
        }
    }
}
