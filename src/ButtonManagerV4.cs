/*
 * Builds and runs the in-game tower toolbar. It lays out a left column of ten tower buttons, with
 * Upgrade and Sell buttons to its right, and three status trays (completion, credits, population)
 * at the top right of the title-safe area. SetTowerManager triggers SetUpButtons, which creates
 * the tray tiles and the buttons with their tower tags, cost labels and navigation links, then
 * unlocks towers by the current level. SetMessages and SetSpawnController must also run before
 * Update and Draw use those collaborators. Update handles Escape and F-key shortcuts first, then
 * updates each button, and button presses arrive in CallBack, which moves focus, posts messages
 * and asks the tower manager to build, upgrade or sell. HandledInput is the shared flag that stops
 * further handling once a press is consumed, and LastButtonFocused keeps at least one button
 * focused.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
namespace ColonyDefense
{
    /// <summary>
    /// Serves both as a drawable UI element and as the action listener registered on every button
    /// it creates, so all button presses it builds funnel into CallBack.
    /// </summary>
    class ButtonManagerV4 : IUi, IActionListener
	{
        /// <summary>
        /// Time from the latest Update, kept so CallBack, which receives no time of its own, can
        /// pass it to input.Update.
        /// </summary>
        private GameTime _gameTime;
        /// <summary>
        /// Read by Draw for the remaining and total enemy counts, so SetSpawnController must be
        /// called before the first Draw.
        /// </summary>
        private SpawnPointsController spawnController;
        /// <summary>
        /// Message strings keyed by integer, loaded in SetUpButtons; every key read here must
        /// exist, or the Dictionary indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, string> TextDescriptions;
        /// <summary>
        /// Marks that a press has been consumed: Update clears it before the button loop and stops
        /// updating the remaining buttons as soon as it turns true.
        /// </summary>
        private bool HandledInput;
        /// <summary>
        /// Shared input state; handed to every button and refreshed here before each build, upgrade
        /// or sell request.
        /// </summary>
        private InputManager input;
        private GraphicsDevice graphics;
        private ContentManager content;
        /// <summary>
        /// Pane for descriptions and prompts; Update and CallBack use it without a null check, so
        /// SetMessages must run before either.
        /// </summary>
        public MessagePane messages;         
        /// <summary>
        /// The twelve gameplay buttons in a fixed order: the ten towers from top to bottom, then
        /// Upgrade and Sell. This order decides which focused button Update records first and the
        /// order in which Draw paints glows and icons.
        /// </summary>
        private List<Button> Buttons;
        /// <summary>
        /// Recomputed on each non-hotkey Update; true when any button in Buttons has focus.
        /// </summary>
        private Boolean buttonIsFocused;
        public Texture2D SpriteSheetv4, TowerTwinkle;
        /// <summary>
        /// Source rectangle of the focus glow, which at 159x112 is larger than a 62x52 tray, so it
        /// spreads around the focused slot.
        /// </summary>
        public Rectangle highlightTextureLocation;
        public Rectangle highlightTextureSize;
        /// <summary>
        /// Added after the glow is centered on a button, moving it 6 px right and 3 px down.
        /// </summary>
        private Vector2 highlightOffset;
        /// <summary>
        /// Same 62x52 size as a tray; drawn on top of the focused button's tray.
        /// </summary>
        public Rectangle FocusOverlayTextureLocation;
        public Rectangle popBarTextureLocation;
        public Vector2 popBarLocation;
        public Rectangle creditsBarTextureLocation;
        public Vector2 creditsBarLocation;
        public Rectangle completedBarTextureLocation;
        public Vector2 completedBarLocation;
        public Rectangle trayTextureLocation;
        /// <summary>
        /// SetUpButtons gives these constant positions, but Draw replaces them every frame with
        /// positions derived from the title-safe area.
        /// </summary>
        public Vector2 popTrayLocation, creditsTrayLocation, completedTrayLocation;
        public Rectangle popIconTextureLocation;
        public Vector2 popIconLocation;
        public Rectangle creditsIconTextureLocation;
        public Vector2 creditsIconLocation;
        public Rectangle completedIconTextureLocation;
        public Vector2 completedIconLocation;
        /// <summary>
        /// Destination rectangle for the completion bar; Draw rewrites its position and width every
        /// frame, so the bar grows as enemies are cleared.
        /// </summary>
        public Rectangle completedScaledBar;
        /// <summary>
        /// Set on each Draw to the Laser button's position, so the F-key strip lines up with the
        /// top of the tower column.
        /// </summary>
        public Vector2 FkeysLocation; 
        public Rectangle FkeysTextureLocation;

        /// <summary>
        /// Source of tower costs and affordability, and the target of build, upgrade and sell
        /// requests; assigned only through SetTowerManager.
        /// </summary>
        public TowerManager towerManager; 
        /// <summary>
        /// Button that gets focus back when no button holds it. It starts as the Laser button, and
        /// each non-hotkey Update sets it to the first focused button in Buttons.
        /// </summary>
        public Button LastButtonFocused;       
        public ButtonGameplay UpgradeButton;
        public ButtonGameplay SellButton;
        /// <summary>
        /// Each tower button carries its TowerTypes value in Tag, which Draw uses to check
        /// affordability; Upgrade and Sell have no Tag.
        /// </summary>
        public ButtonGameplay LaserTowerButton;
        public ButtonGameplay StasisTowerButton;
        public ButtonGameplay FireTowerButton;
        public ButtonGameplay ArtilleryButton;
        public ButtonGameplay AirTowerButton;
        public ButtonGameplay WarpTowerButton;
        public ButtonGameplay BouncingBettyButton;
        public ButtonGameplay RangeTowerButton;
        public ButtonGameplay SpeedTowerButton;
        public ButtonGameplay DamageTowerButton;
        /// <summary>
        /// Background tiles behind each button. All of them share one sprite rectangle and differ
        /// only in position, and the buttons copy their hit size and location from them.
        /// </summary>
        private Button LaserTray;
        private Button BBTray;
        private Button FireTray;
        private Button StasisTray;
        private Button ArtilleryTray;
        private Button AirTray;
        private Button WarpTray;
        private Button RangeTray;
        private Button SpeedTray;
        private Button DamageTray;
        private Button UpgradeTray;
        private Button SellTray;
        /// <summary>
        /// All twelve tray tiles, which Draw paints behind the buttons.
        /// </summary>
        private List<Button> TowerTrays;
        /// <summary>
        /// Top-left margin, (10,10), added to every tray position.
        /// </summary>
        private Vector2 ViewportOffset;
        /// <summary>
        /// Font for the cost labels, measured and drawn in Draw.
        /// </summary>
        private SpriteFont sf;
        /// <summary>
        /// Scratch value reused for each cost-label measurement in Draw.
        /// </summary>
        private Vector2 TextSize = Vector2.Zero;
        /// <summary>
        /// Sprite for the small cost-label background pinned to a tray's lower-right corner.
        /// </summary>
        private Rectangle TextTrayTextureLocation; 
        /// <summary>
        /// Only Width and Height (33x15) are used: to pin the label corner and to center its text.
        /// </summary>
        private Rectangle TextTraySize; 

        /// <summary>
        /// Only stores the shared input, graphics device and content manager and creates an empty
        /// button list. Nothing can be drawn or updated until SetTowerManager builds the buttons.
        /// The ref parameters are only read, so the fields refer to the same objects the caller
        /// passed.
        /// </summary>
        public ButtonManagerV4(ref InputManager _input, ref GraphicsDevice _graphics, ref ContentManager _content)
        {
            input = _input;
            graphics = _graphics;
            content = _content;
            Buttons = new List<Button>();
        }

        /// <summary>
        /// Must be called before Update, because both Update and CallBack write to the pane without
        /// checking it.
        /// </summary>
        public void SetMessages(MessagePane msgPane)
        {
            messages = msgPane;
        }

        /// <summary>
        /// Stores the tower manager, then builds every button at once, because SetUpButtons reads
        /// tower costs from it. Each call runs SetUpButtons again: new buttons are created and
        /// twelve more are appended to Buttons, which is never cleared.
        /// </summary>
        public void SetTowerManager(ref TowerManager _towerManager)
        {
            towerManager = _towerManager;
            SetUpButtons();
        }

        public void SetSpawnController(ref SpawnPointsController _spController)
        {
            spawnController = _spController;
        }

        /// <summary>
        /// Builds all trays, loads content, creates the twelve buttons with their sprites,
        /// descriptions, tags and cost labels, links them for d-pad navigation, and finally enables
        /// towers by level. The Upgrade and Sell buttons must be created before the tower buttons
        /// link Right to UpgradeButton.
        /// </summary>
        private void SetUpButtons()
        {
            // Every tray position below is offset by this margin.
            ViewportOffset = new Vector2(10, 10);
            TowerTrays = new List<Button>();
             
            // Tower trays stack in one column 53 px apart, one more than the 52 px tray height,
            // which leaves a 1 px gap. The Laser tray sits at (10,10), Bouncing Betty at (10,63),
            // and Damage, the tenth, at (10,487).
            LaserTray = new Button();
            LaserTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            LaserTray.SetButtonLocation(new Vector2(0, 0) + ViewportOffset);
            LaserTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            BBTray = new Button();
            BBTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            BBTray.SetButtonLocation(new Vector2(0, 53) + ViewportOffset);
            BBTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            FireTray = new Button();
            FireTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            FireTray.SetButtonLocation(new Vector2(0, 2 * 53) + ViewportOffset);
            FireTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            StasisTray = new Button();
            StasisTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            StasisTray.SetButtonLocation(new Vector2(0, 3 * 53) + ViewportOffset);
            StasisTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            ArtilleryTray = new Button();
            ArtilleryTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            ArtilleryTray.SetButtonLocation(new Vector2(0, 4 * 53) + ViewportOffset);
            ArtilleryTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            AirTray = new Button();
            AirTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            AirTray.SetButtonLocation(new Vector2(0, 5 * 53) + ViewportOffset);
            AirTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            WarpTray = new Button();
            WarpTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            WarpTray.SetButtonLocation(new Vector2(0, 6 * 53) + ViewportOffset);
            WarpTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            RangeTray = new Button();
            RangeTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            RangeTray.SetButtonLocation(new Vector2(0, 7 * 53) + ViewportOffset);
            RangeTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            SpeedTray = new Button();
            SpeedTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            SpeedTray.SetButtonLocation(new Vector2(0, 8 * 53) + ViewportOffset);
            SpeedTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            DamageTray = new Button();
            DamageTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            DamageTray.SetButtonLocation(new Vector2(0, 9 * 53) + ViewportOffset);
            DamageTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            // Upgrade and Sell trays form a row to the right of the Laser tray, 67 px apart:
            // Upgrade at (77,10) and Sell at (144,10).
            UpgradeTray = new Button();
            UpgradeTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            UpgradeTray.SetButtonLocation(new Vector2(67, 0) + ViewportOffset);
            UpgradeTray.SetButtonSize(new Rectangle(0, 0, 62, 52));

            SellTray = new Button();
            SellTray.SetTextureLocation(new Rectangle(0, 340, 62, 52));
            SellTray.SetButtonLocation(new Vector2(134, 0) + ViewportOffset);
            SellTray.SetButtonSize(new Rectangle(0, 0, 62, 52));
            
            // Added in column order, then Upgrade and Sell; Draw paints every one of them.
            TowerTrays.Add(LaserTray);
            TowerTrays.Add(BBTray);
            TowerTrays.Add(FireTray);
            TowerTrays.Add(StasisTray);
            TowerTrays.Add(ArtilleryTray);
            TowerTrays.Add(AirTray);
            TowerTrays.Add(WarpTray);
            TowerTrays.Add(RangeTray);
            TowerTrays.Add(SpeedTray);
            TowerTrays.Add(DamageTray);
            TowerTrays.Add(UpgradeTray);
            TowerTrays.Add(SellTray);

            // Font and textures load here, so these assets must exist before SetTowerManager is
            // first called, or ContentManager.Load throws.
            sf = content.Load<SpriteFont>("UI/Futura_10");
            FkeysTextureLocation = new Rectangle(843, 17, 20, 577);
            highlightOffset = new Vector2(6,3);

            // This class reads keys 1 to 11, 63 and 65 to 67 from this table.
            TextDescriptions = StaticUtilities.GetTextMessages();
            
            SpriteSheetv4 = content.Load<Texture2D>("UI/PackedSpriteSheet");
            TowerTwinkle = content.Load<Texture2D>("UI/Tower-Twinkle");
            // The cost-label sprite is 33x15, and TextTraySize repeats those dimensions for the
            // layout helpers.
            TextTrayTextureLocation = new Rectangle(54,430,33,15);
            TextTraySize = new Rectangle( 0, 0, 33, 15);
            highlightTextureLocation = new Rectangle(0, 192, 159, 112);
            highlightTextureSize = new Rectangle(0, 0, 159, 112);
            
            // One 189x29 tray sprite serves all three status rows, and its height sets their
            // vertical spacing in Draw.
            trayTextureLocation = new Rectangle(0, 163, 189, 29);

            // Each status bar sprite is 152x12; Draw places it 25 px right of and 5 px below its
            // tray.
            popBarTextureLocation = new Rectangle(0, 316, 152, 12);
            popTrayLocation = new Vector2(1034, 110);
            popBarLocation = new Vector2(1035, 111);
            popIconTextureLocation = new Rectangle(152, 304, 7, 18);
            popIconLocation = new Vector2(1019, 110);

            creditsBarTextureLocation = new Rectangle(0, 328, 152, 12);
            creditsBarLocation = new Vector2(1035, 93);
            creditsTrayLocation = new Vector2(1034, 91);
            creditsIconTextureLocation = new Rectangle(209, 282, 15, 15);
            creditsIconLocation = new Vector2(1014, 93);

            completedBarTextureLocation = new Rectangle(0, 304, 152, 12);
            completedBarLocation = new Vector2(1035, 73);
            // Starts at the full sprite width; Draw narrows it to the cleared fraction every
            // frame.
            completedScaledBar = new Rectangle((int)completedBarLocation.X, (int)completedBarLocation.Y, 
                completedBarTextureLocation.Width, completedBarTextureLocation.Height);
            completedTrayLocation = new Vector2(1034, 72);
            completedIconTextureLocation = new Rectangle(0, 485, 17, 16);
            completedIconLocation = new Vector2(1014, 73);
            
            FocusOverlayTextureLocation = new Rectangle(159, 192, 62, 52);
            
            
            // Each button takes its hit area and location from its tray, while DrawLocation
            // centers the icon inside it. For the 54x54 Upgrade icon in the 62x52 tray at (77,10):
            // x = 77 + (31 − 27) = 81 and y = 10 + (26 − 27) = 9, so the icon overhangs the tray
            // by 1 px at top and bottom.
            UpgradeButton = new ButtonGameplay();
            UpgradeButton.SetTextureLocation(new Rectangle(0,392,54,54));                 
            UpgradeButton.SetButtonSize(UpgradeTray.GetButtonSize());
            UpgradeButton.SetButtonLocation(UpgradeTray.GetButtonLocation());
            UpgradeButton.DrawLocation = GetCenteredLocation(UpgradeTray.GetButtonLocation(), 
                        UpgradeTray.GetButtonSize(), new Rectangle(0, 0, (int)54, (int)54));
            UpgradeButton.SetEnabled(true);
            UpgradeButton.SetVisible(true);
            // Registering this object as listener is what routes this button's presses to
            // CallBack; every button below does the same.
            UpgradeButton.SetListener(this);
            UpgradeButton.SetInput(input);
            UpgradeButton.SetFocus(false);
            // Upgrade and Sell get an empty OverlayText, so Draw skips their cost label, which
            // also keeps Draw from casting their null Tag.
            UpgradeButton.DescriptionText = TextDescriptions[1];
            UpgradeButton.OverlayText = "";

            SellButton = new ButtonGameplay();
            SellButton.SetTextureLocation(new Rectangle(62, 340, 54, 52));
            SellButton.SetButtonSize(SellTray.GetButtonSize());
            SellButton.SetButtonLocation(SellTray.GetButtonLocation());
            SellButton.DrawLocation = GetCenteredLocation(SellTray.GetButtonLocation(), 
                        SellTray.GetButtonSize(), new Rectangle(0, 0, (int)54, (int)52));
            SellButton.SetEnabled(true);
            SellButton.SetVisible(true);
            SellButton.SetListener(this);
            SellButton.SetInput(input);
            SellButton.SetFocus(false);
            SellButton.DescriptionText = TextDescriptions[2];
            SellButton.OverlayText = "";

            // Laser is the only button created with focus, and it becomes the first
            // LastButtonFocused, so a button is focused from the first frame.
            LaserTowerButton = new ButtonGameplay();
            LaserTowerButton.SetTextureLocation(new Rectangle(116, 340, 50, 38));
            LaserTowerButton.SetButtonSize(LaserTray.GetButtonSize());
            LaserTowerButton.SetButtonLocation(LaserTray.GetButtonLocation());
            // For the 50x38 Laser icon in the tray at (10,10): x = 10 + (31 − 25) = 16 and y = 10
            // + (26 − 19) = 17.
            LaserTowerButton.DrawLocation = GetCenteredLocation(LaserTray.GetButtonLocation(), 
                        LaserTray.GetButtonSize(), new Rectangle(0, 0, (int)50, (int)38));
            LaserTowerButton.SetEnabled(true);
            LaserTowerButton.SetVisible(true);
            LaserTowerButton.SetListener(this);
            LaserTowerButton.SetInput(input);
            LaserTowerButton.SetFocus(true);
            LaserTowerButton.DescriptionText = TextDescriptions[3];
            // Draw reads this Tag to gray the icon and turn the cost text red when the tower
            // manager reports the tower is unaffordable.
            LaserTowerButton.Tag = TowerTypes.Laser;
            // The cost is turned into a string once, here; Draw shows this stored text and only
            // re-queries affordability, not the cost.
            LaserTowerButton.OverlayText = towerManager.GetTowerCost(TowerTypes.Laser).ToString();
            LastButtonFocused = LaserTowerButton;

            BouncingBettyButton = new ButtonGameplay();
            BouncingBettyButton.SetTextureLocation(new Rectangle(54, 392, 50, 38));
            BouncingBettyButton.SetButtonSize(BBTray.GetButtonSize());
            BouncingBettyButton.SetButtonLocation(BBTray.GetButtonLocation());
            BouncingBettyButton.DrawLocation = GetCenteredLocation(BBTray.GetButtonLocation(), 
                        BBTray.GetButtonSize(), new Rectangle(0, 0, (int)50, (int)38));
            BouncingBettyButton.SetEnabled(true);
            BouncingBettyButton.SetVisible(true);
            BouncingBettyButton.SetListener(this);
            BouncingBettyButton.SetInput(input);
            BouncingBettyButton.SetFocus(false);
            BouncingBettyButton.DescriptionText = TextDescriptions[9];
            BouncingBettyButton.Tag = TowerTypes.BouncingBetty;
            BouncingBettyButton.OverlayText = towerManager.GetTowerCost(TowerTypes.BouncingBetty).ToString();
            
            FireTowerButton = new ButtonGameplay();
            FireTowerButton.SetTextureLocation(new Rectangle(221, 163, 54, 38));
            FireTowerButton.SetButtonSize(FireTray.GetButtonSize());
            FireTowerButton.SetButtonLocation(FireTray.GetButtonLocation());
            FireTowerButton.DrawLocation = GetCenteredLocation(FireTray.GetButtonLocation(), 
                 FireTray.GetButtonSize(), new Rectangle(0, 0, (int)54, (int)38));
            FireTowerButton.SetEnabled(true);
            FireTowerButton.SetVisible(true);
            FireTowerButton.SetListener(this);
            FireTowerButton.SetInput(input);
            FireTowerButton.SetFocus(false);
            FireTowerButton.DescriptionText = TextDescriptions[5];
            FireTowerButton.Tag = TowerTypes.FlameThrower;
            FireTowerButton.OverlayText = towerManager.GetTowerCost(TowerTypes.FlameThrower).ToString(); 

            // The 54x35 Stasis icon has an odd height, so integer halving rounds down: 26 − 17 = 9
            // px below its tray top at y = 169, giving y = 178.
            StasisTowerButton = new ButtonGameplay();
            StasisTowerButton.SetTextureLocation(new Rectangle(221, 201, 54, 35));
            StasisTowerButton.SetButtonSize(StasisTray.GetButtonSize());
            StasisTowerButton.SetButtonLocation(StasisTray.GetButtonLocation());
            StasisTowerButton.DrawLocation = GetCenteredLocation(StasisTray.GetButtonLocation(), 
                StasisTray.GetButtonSize(), new Rectangle(0, 0, (int)54, (int)35));
            StasisTowerButton.SetEnabled(true);
            StasisTowerButton.SetVisible(true);
            StasisTowerButton.SetListener(this);
            StasisTowerButton.SetInput(input);
            StasisTowerButton.SetFocus(false);
            StasisTowerButton.DescriptionText = TextDescriptions[4];
            StasisTowerButton.Tag = TowerTypes.Stasis;
            StasisTowerButton.OverlayText = towerManager.GetTowerCost(TowerTypes.Stasis).ToString(); 
            
            ArtilleryButton = new ButtonGameplay();
            ArtilleryButton.SetTextureLocation(new Rectangle(221, 236, 50, 36));
            ArtilleryButton.SetButtonSize(ArtilleryTray.GetButtonSize());
            ArtilleryButton.SetButtonLocation(ArtilleryTray.GetButtonLocation());
            ArtilleryButton.DrawLocation = GetCenteredLocation(ArtilleryTray.GetButtonLocation(),
                ArtilleryTray.GetButtonSize(), new Rectangle(0, 0, (int)50, (int)36));
            ArtilleryButton.SetEnabled(true);
            ArtilleryButton.SetVisible(true);
            ArtilleryButton.SetListener(this);
            ArtilleryButton.SetInput(input);
            ArtilleryButton.SetFocus(false);
            ArtilleryButton.DescriptionText = TextDescriptions[6];
            ArtilleryButton.Tag = TowerTypes.Artillery;
            ArtilleryButton.OverlayText = towerManager.GetTowerCost(TowerTypes.Artillery).ToString();
            
            AirTowerButton = new ButtonGameplay();
            AirTowerButton.SetTextureLocation(new Rectangle(159, 244, 54, 38));
            AirTowerButton.SetButtonSize(AirTray.GetButtonSize());
            AirTowerButton.SetButtonLocation(AirTray.GetButtonLocation());
            AirTowerButton.DrawLocation = GetCenteredLocation(AirTray.GetButtonLocation(), 
                AirTray.GetButtonSize(), new Rectangle(0, 0, (int)54, (int)38));
            AirTowerButton.SetEnabled(true);
            AirTowerButton.SetVisible(true);
            AirTowerButton.SetListener(this);
            AirTowerButton.SetInput(input);
            AirTowerButton.SetFocus(false);
            AirTowerButton.DescriptionText = TextDescriptions[7];
            AirTowerButton.Tag = TowerTypes.AirToAir;
            AirTowerButton.OverlayText = towerManager.GetTowerCost(TowerTypes.AirToAir).ToString(); 
            
            WarpTowerButton = new ButtonGameplay();
            WarpTowerButton.SetTextureLocation(new Rectangle(159, 282, 50, 44));
            WarpTowerButton.SetButtonSize(WarpTray.GetButtonSize());
            WarpTowerButton.SetButtonLocation(WarpTray.GetButtonLocation());
            WarpTowerButton.DrawLocation = GetCenteredLocation(WarpTray.GetButtonLocation(), 
                WarpTray.GetButtonSize(), new Rectangle(0, 0, (int)50, (int)44));
            WarpTowerButton.SetEnabled(true);
            WarpTowerButton.SetVisible(true);
            WarpTowerButton.SetListener(this);
            WarpTowerButton.SetInput(input);
            WarpTowerButton.SetFocus(false);
            WarpTowerButton.DescriptionText = TextDescriptions[8];
            WarpTowerButton.Tag = TowerTypes.Warp;
            WarpTowerButton.OverlayText = towerManager.GetTowerCost(TowerTypes.Warp).ToString(); 
            
            RangeTowerButton = new ButtonGameplay();
            RangeTowerButton.SetTextureLocation(new Rectangle(275, 197, 40, 42));
            RangeTowerButton.SetButtonSize(RangeTray.GetButtonSize());
            RangeTowerButton.SetButtonLocation(RangeTray.GetButtonLocation());
            RangeTowerButton.DrawLocation = GetCenteredLocation(RangeTray.GetButtonLocation(), 
                RangeTray.GetButtonSize(), new Rectangle(0, 0, (int)40, (int)42));
            RangeTowerButton.SetEnabled(true);
            RangeTowerButton.SetVisible(true);
            RangeTowerButton.SetListener(this);
            RangeTowerButton.SetInput(input);
            RangeTowerButton.SetFocus(false);
            // The last three towers use description keys 65, 66 and 67.
            RangeTowerButton.DescriptionText = TextDescriptions[65];
            RangeTowerButton.Tag = TowerTypes.Range;
            RangeTowerButton.OverlayText = towerManager.GetTowerCost(TowerTypes.Range).ToString(); 
            
            SpeedTowerButton = new ButtonGameplay();
            SpeedTowerButton.SetTextureLocation(new Rectangle(0, 446, 50, 39));
            SpeedTowerButton.SetButtonSize(SpeedTray.GetButtonSize());
            SpeedTowerButton.SetButtonLocation(SpeedTray.GetButtonLocation());
            SpeedTowerButton.DrawLocation = GetCenteredLocation(SpeedTray.GetButtonLocation(), 
                SpeedTray.GetButtonSize(), new Rectangle(0, 0, (int)50, (int)39));
            SpeedTowerButton.SetEnabled(true);
            SpeedTowerButton.SetVisible(true);
            SpeedTowerButton.SetListener(this);
            SpeedTowerButton.SetInput(input);
            SpeedTowerButton.SetFocus(false);
            SpeedTowerButton.DescriptionText = TextDescriptions[66];
            SpeedTowerButton.Tag = TowerTypes.Speed;
            SpeedTowerButton.OverlayText = towerManager.GetTowerCost(TowerTypes.Speed).ToString(); 
            
            DamageTowerButton = new ButtonGameplay();
            DamageTowerButton.SetTextureLocation(new Rectangle(275, 163, 54, 34));
            DamageTowerButton.SetButtonSize(DamageTray.GetButtonSize());
            DamageTowerButton.SetButtonLocation(DamageTray.GetButtonLocation());
            DamageTowerButton.DrawLocation = GetCenteredLocation(DamageTray.GetButtonLocation(), 
                DamageTray.GetButtonSize(), new Rectangle(0, 0, (int)54, (int)34));
            DamageTowerButton.SetEnabled(true);
            DamageTowerButton.SetVisible(true);
            DamageTowerButton.SetListener(this);
            DamageTowerButton.SetInput(input);
            DamageTowerButton.SetFocus(false);
            DamageTowerButton.DescriptionText = TextDescriptions[67];
            DamageTowerButton.Tag = TowerTypes.Damage;
            DamageTowerButton.OverlayText = towerManager.GetTowerCost(TowerTypes.Damage).ToString(); 
            
            // Navigation links: tower buttons link Up and Down to their neighbours in the column
            // and Right to Upgrade, Upgrade links Left to Laser and Right to Sell, and Sell links
            // Left to Upgrade. Laser has no Up, Damage no Down and Sell no Right, and CallBack
            // handles no move in those directions.
            LaserTowerButton.Down = BouncingBettyButton; 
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
            // This Left link is only the fallback; CallBack prefers UpgradeButton.Last, the tower
            // button the player came from.
            UpgradeButton.Left = LaserTowerButton;
            UpgradeButton.Right = SellButton;
            SellButton.Left = UpgradeButton;

            // The casts change only the static type; the list holds the ButtonGameplay objects
            // themselves, which the later foreach loops over ButtonGameplay depend on.
            Buttons.Add((Button)LaserTowerButton);
            Buttons.Add((Button)BouncingBettyButton);
            Buttons.Add((Button)FireTowerButton);
            Buttons.Add((Button)StasisTowerButton);
            Buttons.Add((Button)ArtilleryButton);
            Buttons.Add((Button)AirTowerButton);
            Buttons.Add((Button)WarpTowerButton);
            Buttons.Add((Button)RangeTowerButton);
            Buttons.Add((Button)SpeedTowerButton);
            Buttons.Add((Button)DamageTowerButton);
            Buttons.Add((Button)UpgradeButton);
            Buttons.Add((Button)SellButton);

            // Every tower from Stasis down starts hidden and disabled and is turned back on by
            // level below; Laser, Bouncing Betty and Fire are never disabled here.
            StasisTowerButton.SetVisible(false); StasisTowerButton.SetEnabled(false);
            ArtilleryButton.SetVisible(false); ArtilleryButton.SetEnabled(false);
            AirTowerButton.SetVisible(false); AirTowerButton.SetEnabled(false);
            WarpTowerButton.SetVisible(false); WarpTowerButton.SetEnabled(false);
            RangeTowerButton.SetVisible(false); RangeTowerButton.SetEnabled(false);
            SpeedTowerButton.SetVisible(false); SpeedTowerButton.SetEnabled(false);
            DamageTowerButton.SetVisible(false); DamageTowerButton.SetEnabled(false);
            
            // Unlocks use strict greater-than tests. At level 7, Stasis, Artillery and Air are
            // available, while Warp needs level 10, Range 12, Speed 14 and Damage 16.
            int lvl = StaticUtilities.GetCurrentLevel();
            if (lvl > 3)
            {   StasisTowerButton.SetVisible(true); StasisTowerButton.SetEnabled(true); }
            if (lvl > 4)//Artillery
            { ArtilleryButton.SetVisible(true); ArtilleryButton.SetEnabled(true); }
            if (lvl > 5)//A-to-A
            { AirTowerButton.SetVisible(true); AirTowerButton.SetEnabled(true); }
            if (lvl > 9)
            { WarpTowerButton.SetVisible(true); WarpTowerButton.SetEnabled(true); }
            if (lvl > 11)
            { RangeTowerButton.SetVisible(true); RangeTowerButton.SetEnabled(true); }
            if (lvl > 13)
            { SpeedTowerButton.SetVisible(true); SpeedTowerButton.SetEnabled(true); }
            if (lvl > 15)
            { DamageTowerButton.SetVisible(true); DamageTowerButton.SetEnabled(true); }
        }

        /// <summary>
        /// Returns the top-left position that centers an inner rectangle in a background one. Only
        /// Width and Height are read, and each is halved with integer division, so odd sizes round
        /// down. A larger inner rectangle gets a negative offset, as with the 159x112 glow on a
        /// tray at (10,10): (10 + 31 − 79, 10 + 26 − 56) = (−38, −20).
        /// </summary>
        public Vector2 GetCenteredLocation(Vector2 bgLocation, Rectangle bgSize, Rectangle innerSize)
        {
            return new Vector2(
                bgLocation.X + (bgSize.Width / 2 - innerSize.Width / 2),
                bgLocation.Y + (bgSize.Height / 2 - innerSize.Height / 2));
        }

        /// <summary>
        /// Returns the top-left position that aligns an inner rectangle's bottom-right corner with
        /// the container's. For the 33x15 cost label on a 62x52 tray at (10,10): (10 + 29, 10 + 37)
        /// = (39, 47).
        /// </summary>
        public Vector2 GetLowerRight(Vector2 containerPosition, Rectangle containerSize, Rectangle thisSize)
        {            
            float x = containerPosition.X + (containerSize.Width-thisSize.Width);
            float y = containerPosition.Y + (containerSize.Height - thisSize.Height);
            Vector2 temp = new Vector2( x, y);
            return temp;
        }

        /// <summary>
        /// Escape and F1 to F12 are tested in that order, and the first key pressed ends the update
        /// after acting, so buttons are not updated in that frame. Otherwise the buttons update in
        /// list order until one consumes the press, and focus then returns to LastButtonFocused if
        /// no button holds it.
        /// </summary>
        public void Update(ref GameTime gameTime)
        {
            // Stored before anything else so that CallBack, which can run during the button
            // updates below, has this frame's time.
            _gameTime = gameTime;
            #region HotKeys
            // Escape only clears every message and ends this frame's handling, with focus left as
            // it was.
            if (input.WasKeyPressed(Keys.Escape))
            {
                HandledInput = true;
                messages.ClearAllMessages();
                return;
            }
            // F1 to F3 check only affordability, since their buttons are never disabled. An
            // unaffordable press returns without setting HandledInput or changing focus.
            if (input.WasKeyPressed(Keys.F1))//LaserTowerButton
            {
                if (!towerManager.CanAfford(TowerTypes.Laser))
                    return;
                // Focus is cleared everywhere first, so the hotkey's button ends up as the only
                // focused one.
                CancelAllFocus();
                LaserTowerButton.SetFocus(true);
                messages.ClearAllMessages();
                // Key 11 is the prompt every tower placement shows, whether it starts from a
                // hotkey or from CallBack.
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                // Input is refreshed before CreateTower is called; every build, upgrade and sell
                // path in this class follows this same order.
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.Laser);
                return;
            }
            if (input.WasKeyPressed(Keys.F2))//BouncingBettyButton
            {
                if (!towerManager.CanAfford(TowerTypes.BouncingBetty))
                    return;
                CancelAllFocus();
                BouncingBettyButton.SetFocus(true);
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.BouncingBetty);
                return;
            }
            if (input.WasKeyPressed(Keys.F3))//FireTowerButton
            {
                if (!towerManager.CanAfford(TowerTypes.FlameThrower))
                    return;
                CancelAllFocus();
                FireTowerButton.SetFocus(true);
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.FlameThrower);
                return;
            }
            // From F4 on, the button must also be enabled, which is how a locked tower refuses its
            // hotkey. Affordability is checked first, and either failure returns without any
            // effect.
            if (input.WasKeyPressed(Keys.F4))//StasisTowerButton
            {
                if (!towerManager.CanAfford(TowerTypes.Stasis))
                    return;
                if (!StasisTowerButton.GetEnabled())
                    return;
                CancelAllFocus();
                StasisTowerButton.SetFocus(true);
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.Stasis);
                return;
            }
            if (input.WasKeyPressed(Keys.F5))//ArtilleryButton
            {
                if (!towerManager.CanAfford(TowerTypes.Artillery))
                    return;
                if ( !ArtilleryButton.GetEnabled())//if not unlocked return
                    return;
                CancelAllFocus();
                ArtilleryButton.SetFocus(true);
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.Artillery);
                return;
            }
            if (input.WasKeyPressed(Keys.F6))//AirTowerButton
            {
                if (!towerManager.CanAfford(TowerTypes.AirToAir))
                    return;
                if (!AirTowerButton.GetEnabled())//if not unlocked return
                    return;
                CancelAllFocus();
                AirTowerButton.SetFocus(true);
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.AirToAir);
                return;
            }
            if (input.WasKeyPressed(Keys.F7))//WarpTowerButton
            {
                if (!towerManager.CanAfford(TowerTypes.Warp))
                    return;
                if (!WarpTowerButton.GetEnabled())//if not unlocked return
                    return;
                CancelAllFocus();
                WarpTowerButton.SetFocus(true);
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.Warp);
                return;
            }
            if (input.WasKeyPressed(Keys.F8))//RangeTowerButton
            {
                if (!towerManager.CanAfford(TowerTypes.Range))
                    return;
                if (!RangeTowerButton.GetEnabled())//if not unlocked return
                    return;
                CancelAllFocus();
                RangeTowerButton.SetFocus(true);
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.Range);
                return;
            }
            if (input.WasKeyPressed(Keys.F9))//SpeedTowerButton
            {
                if (!towerManager.CanAfford(TowerTypes.Speed))
                    return;
                if (!SpeedTowerButton.GetEnabled())//if not unlocked return
                    return;
                CancelAllFocus();
                SpeedTowerButton.SetFocus(true);
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.Speed);
                return;
            }
            if (input.WasKeyPressed(Keys.F10))//DamageTowerButton
            {
                if (!towerManager.CanAfford(TowerTypes.Damage))
                    return;
                if (!DamageTowerButton.GetEnabled())//if not unlocked return
                    return;
                CancelAllFocus();
                DamageTowerButton.SetFocus(true);
                messages.ClearAllMessages();
                messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.CreateTower(TowerTypes.Damage);
                return;
            }
          
            // The Upgrade and Sell hotkeys have no cost check, and they clear only the current
            // message with ClearMessage instead of ClearAllMessages.
            if (input.WasKeyPressed(Keys.F11))//UpgradeButton
            {
                CancelAllFocus();
                UpgradeButton.SetFocus(true);
                messages.ClearMessage();
                messages.AddMessage(TextDescriptions[63], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.UpgradeTower(); ;             
                return;
            }
            if (input.WasKeyPressed(Keys.F12))//SellButton
            {
                CancelAllFocus();
                SellButton.SetFocus(true);
                messages.ClearMessage();
                messages.AddMessage(TextDescriptions[10], MessagePane.MsgOptions.SelectCancel);
                HandledInput = true;
                input.Update(gameTime);
                towerManager.SellTower();
                return;
            }
            #endregion
            // Reached only when no hotkey fired in this frame.
            HandledInput = false;
            // Records the first focused button in list order before the updates can move focus, so
            // a frame that ends with nothing focused can fall back to it.
            foreach (Button button in Buttons)
            {
                if (button.GetFocus()){
                    LastButtonFocused = button;
                    break;
                }
            }
            // If a callback during a button's update sets HandledInput, the loop stops, so later
            // buttons in the list do not also react to the same press.
            foreach (Button button in Buttons)
            {
                button.Update(ref gameTime);
                if (HandledInput)
                    break;
            }
            // Makes sure a button holds focus after every non-hotkey frame: if the updates left
            // none focused, the recorded button is focused again.
            buttonIsFocused = false;
            foreach (Button button in Buttons)
            {
                if (button.GetFocus())
                {
                    buttonIsFocused = true;
                    break;
                }
            }
            if (!buttonIsFocused)
            {
                LastButtonFocused.SetFocus(true); 
            }
        }

        /// <summary>
        /// Draws in layers: first the three status trays with their bars and icons, then the focus
        /// glow, the tray tiles, and finally each button's focus overlay, icon and cost label.
        /// Later calls cover earlier ones when the batch draws in call order, so the glow sits
        /// behind the trays. Begin and End are not called here, so the caller's SpriteBatch must
        /// already be begun.
        /// </summary>
        public void Draw(ref GameTime gameTime, ref SpriteBatch sb)
        {
            // Right-aligns the 189 px tray in the title-safe area on every frame, so the layout
            // follows any change to that rectangle.
            completedTrayLocation.X = StaticUtilities.TitleSafeRectangle.Right - trayTextureLocation.Width;
            completedTrayLocation.Y = StaticUtilities.TitleSafeRectangle.Top;
            sb.Draw(SpriteSheetv4, completedTrayLocation, trayTextureLocation, Color.White);

            //Update the length of the completed rectangle - pop remaining
            completedScaledBar.X = (int)completedTrayLocation.X + 25;
            completedScaledBar.Y = (int)completedTrayLocation.Y + 5;
            // The completion fraction is 1 − remaining/total, computed in float. With 30 of 40
            // enemies remaining, the width is (int)(152 × 0.25) = 38 px, and with none remaining
            // it is the full 152 px. The whole source bar is stretched into this width, not
            // cropped.
            completedScaledBar.Width = (int)(completedBarTextureLocation.Width * (1.0f - 
                (float)spawnController.RemainingEnemies / (float)spawnController.TotalEnemies));
            //Draw Completed 
            sb.Draw(SpriteSheetv4, completedScaledBar, completedBarTextureLocation, Color.White);
            // The credits and population trays stack directly below, one tray height apart, so the
            // three rows sit at Top, Top + 29 and Top + 58.
            creditsTrayLocation = completedTrayLocation;
            creditsTrayLocation.Y += trayTextureLocation.Height;
            sb.Draw(SpriteSheetv4, creditsTrayLocation, trayTextureLocation, Color.White);
            
            creditsBarLocation.X = creditsTrayLocation.X + 25;
            creditsBarLocation.Y = creditsTrayLocation.Y + 5;
            // Unlike the completion bar, the credits and population bars are always drawn at their
            // full source width.
            sb.Draw(SpriteSheetv4, creditsBarLocation, creditsBarTextureLocation, Color.White);
            popTrayLocation = creditsTrayLocation;
            popTrayLocation.Y += trayTextureLocation.Height;            
            sb.Draw(SpriteSheetv4, popTrayLocation, trayTextureLocation, Color.White);
            
            popBarLocation.X = popTrayLocation.X + 25;
            popBarLocation.Y = popTrayLocation.Y + 5;
            sb.Draw(SpriteSheetv4, popBarLocation, popBarTextureLocation, Color.White);

            // Icons sit 5 px right of and 3 px below their tray corner; the population icon is
            // inset 10 px instead.
            completedIconLocation = completedTrayLocation;
            completedIconLocation.X += 5;
            completedIconLocation.Y += 3;
            sb.Draw(SpriteSheetv4, completedIconLocation, completedIconTextureLocation, Color.White);

            creditsIconLocation = creditsTrayLocation;
            creditsIconLocation.X += 5;
            creditsIconLocation.Y += 3;
            sb.Draw(SpriteSheetv4, creditsIconLocation, creditsIconTextureLocation, Color.White);

            popIconLocation = popTrayLocation;
            popIconLocation.X += 10;
            popIconLocation.Y += 3;
            sb.Draw(SpriteSheetv4, popIconLocation, popIconTextureLocation, Color.White);

            // Every focused button gets a glow centered on its tray and shifted by
            // highlightOffset. On the Laser tray at (10,10) the glow starts at (−38 + 6, −20 + 3)
            // = (−32, −17).
            foreach (Button button in Buttons)
            {                
                if (button.GetFocus())
                {          
                    
                    sb.Draw(SpriteSheetv4, 
                        GetCenteredLocation(
                        button.GetButtonLocation(), 
                        button.GetButtonSize(), 
                        highlightTextureSize)+highlightOffset, 
                        highlightTextureLocation, Color.White);
                }
            }            
            // Tray tiles cover the glow in all twelve slots, whether or not the button on top is
            // visible, so locked towers still show an empty tray.
            foreach (Button button in TowerTrays)
            {
                sb.Draw(SpriteSheetv4, button.GetButtonLocation(), button.GetTextureLocation(), Color.White);
            }             
            Color textColor = Color.White;
            // Iterating as ButtonGameplay casts each element, and every entry added in
            // SetUpButtons is one; DrawLocation, Tag and OverlayText depend on that.
            foreach (ButtonGameplay button in Buttons)
            {    
                if (button.GetFocus())
                {
                    // The focus overlay does not depend on visibility; only the icon and the cost
                    // label below do.
                    sb.Draw(SpriteSheetv4, button.GetButtonLocation(), FocusOverlayTextureLocation, Color.White);
                }
                if (button.GetVisible())
                {
                    // A null Tag (Upgrade, Sell) always draws white, and a tower icon turns gray
                    // when the tower manager says it cannot be afforded.
                    if (button.Tag != null &&
                        !towerManager.CanAfford((TowerTypes)button.Tag))
                    {
                        sb.Draw(SpriteSheetv4, button.DrawLocation, button.GetTextureLocation(), Color.Gray);
                    }
                    else
                    {
                        sb.Draw(SpriteSheetv4, button.DrawLocation, button.GetTextureLocation(), Color.White);
                    }
                    // Only tower buttons have cost text, so the Tag cast below runs only for
                    // buttons that carry a TowerTypes value.
                    if (button.OverlayText != "")
                    {
                        // The label background is pinned to the tray's lower-right corner, for
                        // example (39,47) on the Laser tray.
                        sb.Draw(SpriteSheetv4,
                            GetLowerRight(button.GetButtonLocation(), button.GetButtonSize(), TextTraySize),
                            TextTrayTextureLocation, Color.White);
                        // textColor is shared across loop passes but is set on both branches
                        // before each use: red when unaffordable, white otherwise.
                        if (towerManager.CanAfford((TowerTypes)button.Tag))
                            textColor = Color.White;
                        else
                            textColor = Color.Red;
                        
                        // The text is centered in the 33x15 label using its measured size
                        // truncated to whole pixels. A 20x14 measurement on the label at (39,47)
                        // gives (39 + 16 − 10, 47 + 7 − 7) = (45, 47).
                        TextSize = sf.MeasureString(button.OverlayText);
                        sb.DrawString(sf, button.OverlayText, GetCenteredLocation(
                            GetLowerRight(button.GetButtonLocation(), button.GetButtonSize(), TextTraySize),
                            TextTraySize, new Rectangle(0, 0, (int)TextSize.X,
                            (int)TextSize.Y)), textColor);
                    }
                }
            }
            // The 20x577 F-key strip is anchored to the Laser button's top-left corner and drawn
            // last, so it lies over the column.
            FkeysLocation = LaserTowerButton.GetButtonLocation();
            sb.Draw(SpriteSheetv4, FkeysLocation, FkeysTextureLocation, Color.White);
        }

        /// <summary>
        /// Handles a press reported by one of this class's buttons. Each block matches the event to
        /// one button with Equals, then branches on that button's buttonPressed value. A or left
        /// mouse acts, B or right mouse clears the message, and d-pad directions move focus along
        /// the links from SetUpButtons and post the new button's description. Consumed paths set
        /// HandledInput so Update stops passing the press on.
        /// </summary>
        public void CallBack(IActionEvent e)
        {
            //Ignore if the game is in pause, and just pass through
            if (towerManager.GetCurrentState() != TowerManager.CurrentState.Normal)
            {
                HandledInput = true;
                return;
            }
            if (e.Equals(UpgradeButton))
            {
                // B or right mouse on Upgrade clears the current message and consumes the press
                // without changing focus.
                if (UpgradeButton.buttonPressed == InputManager.ButtonType.B ||
                    UpgradeButton.buttonPressed == InputManager.ButtonType.MouseRight)
                {
                    messages.ClearMessage();
                    HandledInput = true;
                    return;
                }
                if (UpgradeButton.buttonPressed == InputManager.ButtonType.A ||
                    UpgradeButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    // A or left mouse shows prompt key 63, refreshes input, then asks the tower
                    // manager to upgrade; no cost is checked here.
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[63], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
                    towerManager.UpgradeTower();
                }
                // Moving left returns focus to the tower button the player last left by moving
                // Right, which the tower blocks record in UpgradeButton.Last. Before any such move
                // it falls back to UpgradeButton.Left, the Laser button. For example, Fire, then
                // Right, then Left lands on Fire again.
                if (UpgradeButton.buttonPressed == InputManager.ButtonType.D_Left)
                {
                    messages.ClearMessage();
                    UpgradeButton.SetFocus(false);
                    if (UpgradeButton.Last != null)
                    {
                        UpgradeButton.Last.SetFocus(true);
                        messages.AddMessage(UpgradeButton.Last.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }
                    else
                    {
                        UpgradeButton.Left.SetFocus(true);
                        messages.AddMessage(UpgradeButton.Left.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }
                }
                // Moving right from Upgrade always lands on Sell.
                if (UpgradeButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    messages.ClearMessage();
                    UpgradeButton.SetFocus(false);
                    UpgradeButton.Right.SetFocus(true);
                    messages.AddMessage(UpgradeButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
            }
            if (e.Equals(SellButton))
            {
                if (SellButton.buttonPressed == InputManager.ButtonType.B ||
                    SellButton.buttonPressed == InputManager.ButtonType.MouseRight)
                {
                    messages.ClearMessage();
                    HandledInput = true;
                    return;
                }
                // A or left mouse shows prompt key 10 and asks the tower manager to sell, with no
                // condition checked here.
                if (SellButton.buttonPressed == InputManager.ButtonType.A ||
                    SellButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[10], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
                    towerManager.SellTower();
                }
                // From Sell, only a move left, back to Upgrade, is handled.
                if (SellButton.buttonPressed == InputManager.ButtonType.D_Left)
                {
                    SellButton.SetFocus(false);
                    SellButton.Left.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(SellButton.Left.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
            }
            if (e.Equals(LaserTowerButton))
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
                    // An unaffordable A press returns before HandledInput is set, leaving focus
                    // and messages unchanged; every tower block behaves the same way.
                    if (!towerManager.CanAfford(TowerTypes.Laser))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
                    towerManager.CreateTower(TowerTypes.Laser);
                }
                // Moving right stores this button in UpgradeButton.Last before focus moves, so
                // Left from Upgrade can come back here; every tower block does this.
                if (LaserTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    LaserTowerButton.SetFocus(false);
                    UpgradeButton.Last = LaserTowerButton;
                    LaserTowerButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(LaserTowerButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                // Laser's Down is Bouncing Betty, which SetUpButtons never disables, so no enabled
                // check precedes the move.
                if (LaserTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
                {
                    LaserTowerButton.SetFocus(false);
                    LaserTowerButton.Down.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(LaserTowerButton.Down.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
            }
            if (e.Equals(StasisTowerButton))
            {
                if (StasisTowerButton.buttonPressed == InputManager.ButtonType.A ||
                    StasisTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    // Same affordability gate as the Stasis hotkey, but with no enabled check,
                    // since a locked button is not expected to report presses.
                    if (!towerManager.CanAfford(TowerTypes.Stasis))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
                    towerManager.CreateTower(TowerTypes.Stasis);
                }
                if (StasisTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    StasisTowerButton.SetFocus(false);
                    UpgradeButton.Last = StasisTowerButton; 
                    StasisTowerButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(StasisTowerButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                // Up from Stasis is Fire, which SetUpButtons never disables, so this move is
                // unguarded.
                if (StasisTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
                {
                    StasisTowerButton.SetFocus(false);
                    StasisTowerButton.Up.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(StasisTowerButton.Up.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                // Down moves only when the target is enabled, so focus cannot land on a locked
                // tower. The press is consumed either way, and focus stays here when the move is
                // refused.
                if (StasisTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
                {
                    if (StasisTowerButton.Down.GetEnabled())
                    {
                        StasisTowerButton.SetFocus(false);
                        StasisTowerButton.Down.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(StasisTowerButton.Down.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }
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
            if (e.Equals(FireTowerButton))
            {
                // Fire's Up is Bouncing Betty, never disabled by SetUpButtons, so the move is
                // unguarded.
                if (FireTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
                {
                    FireTowerButton.SetFocus(false);
                    FireTowerButton.Up.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(FireTowerButton.Up.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                // Down from Fire leads to Stasis, the first tower that can be locked, so the
                // target's enabled state is checked.
                if (FireTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
                {
                    if (FireTowerButton.Down.GetEnabled())
                    {
                        FireTowerButton.SetFocus(false);
                        FireTowerButton.Down.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(FireTowerButton.Down.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (FireTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    FireTowerButton.SetFocus(false);
                    UpgradeButton.Last = FireTowerButton;
                    FireTowerButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(FireTowerButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                if (FireTowerButton.buttonPressed == InputManager.ButtonType.A ||
                    FireTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    if (!towerManager.CanAfford(TowerTypes.FlameThrower))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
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
            if (e.Equals(ArtilleryButton))
            {
                // Artillery guards both vertical moves, Up to Stasis and Down to Air, with enabled
                // checks.
                if (ArtilleryButton.buttonPressed == InputManager.ButtonType.D_Up)
                {
                    if (ArtilleryButton.Up.GetEnabled())
                    {
                        ArtilleryButton.SetFocus(false);
                        ArtilleryButton.Up.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(ArtilleryButton.Up.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (ArtilleryButton.buttonPressed == InputManager.ButtonType.D_Down)
                {
                    if (ArtilleryButton.Down.GetEnabled())
                    {
                        ArtilleryButton.SetFocus(false);
                        ArtilleryButton.Down.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(ArtilleryButton.Down.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (ArtilleryButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    ArtilleryButton.SetFocus(false);
                    UpgradeButton.Last = ArtilleryButton;
                    ArtilleryButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(ArtilleryButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                // The build request follows the same order as the other towers: affordability
                // check, prompt key 11, HandledInput, input refresh, then CreateTower.
                if (ArtilleryButton.buttonPressed == InputManager.ButtonType.A ||
                    ArtilleryButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    if (!towerManager.CanAfford(TowerTypes.Artillery))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
                    towerManager.CreateTower(TowerTypes.Artillery);
                }
                // Cancel clears only the current message; focus stays on Artillery.
                if (ArtilleryButton.buttonPressed == InputManager.ButtonType.B ||
                    ArtilleryButton.buttonPressed == InputManager.ButtonType.MouseRight)
                {
                    messages.ClearMessage();
                    HandledInput = true;
                    return;
                }
            }
            if (e.Equals(AirTowerButton))
            {
                // Air moves Up to Artillery and Down to Warp, and each move needs the target to be
                // enabled.
                if (AirTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
                {
                    if (AirTowerButton.Up.GetEnabled())
                    {
                        AirTowerButton.SetFocus(false);
                        AirTowerButton.Up.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(AirTowerButton.Up.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (AirTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
                {
                    if (AirTowerButton.Down.GetEnabled())
                    {
                        AirTowerButton.SetFocus(false);
                        AirTowerButton.Down.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(AirTowerButton.Down.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    } 
                    HandledInput = true;
                    return;
                }
                if (AirTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    AirTowerButton.SetFocus(false);
                    UpgradeButton.Last = AirTowerButton;
                    AirTowerButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(AirTowerButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                if (AirTowerButton.buttonPressed == InputManager.ButtonType.A ||
                    AirTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    if (!towerManager.CanAfford(TowerTypes.AirToAir))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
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
            // Warp moves Down to Range and Up to Air. The order of these checks does not change
            // the result, because each navigation branch returns.
            if (e.Equals(WarpTowerButton))
            {
                if (WarpTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
                {
                    if (WarpTowerButton.Down.GetEnabled())
                    {
                        WarpTowerButton.SetFocus(false);
                        WarpTowerButton.Down.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(WarpTowerButton.Down.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (WarpTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
                {
                    if (WarpTowerButton.Up.GetEnabled())
                    {
                        WarpTowerButton.SetFocus(false);
                        WarpTowerButton.Up.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(WarpTowerButton.Up.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (WarpTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    WarpTowerButton.SetFocus(false);
                    UpgradeButton.Last = WarpTowerButton;
                    WarpTowerButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(WarpTowerButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                // An unaffordable Warp press returns without consuming it, as in the other tower
                // blocks.
                if (WarpTowerButton.buttonPressed == InputManager.ButtonType.A ||
                    WarpTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    if (!towerManager.CanAfford(TowerTypes.Warp))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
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
            // Bouncing Betty moves Up to Laser and Down to Fire, both guarded by enabled checks on
            // buttons that SetUpButtons never disables.
            if (e.Equals(BouncingBettyButton))
            {
                if (BouncingBettyButton.buttonPressed == InputManager.ButtonType.D_Up)
                {
                    if (BouncingBettyButton.Up.GetEnabled())
                    {
                        BouncingBettyButton.SetFocus(false);
                        BouncingBettyButton.Up.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(BouncingBettyButton.Up.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (BouncingBettyButton.buttonPressed == InputManager.ButtonType.D_Down)
                {
                    if (BouncingBettyButton.Down.GetEnabled())
                    {
                        BouncingBettyButton.SetFocus(false);
                        BouncingBettyButton.Down.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(BouncingBettyButton.Down.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (BouncingBettyButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    BouncingBettyButton.SetFocus(false);
                    UpgradeButton.Last = BouncingBettyButton;
                    BouncingBettyButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(BouncingBettyButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                if (BouncingBettyButton.buttonPressed == InputManager.ButtonType.A ||
                    BouncingBettyButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {   
                    // Affordability is checked against the Bouncing Betty type before the
                    // placement prompt is shown.
                    if (!towerManager.CanAfford(TowerTypes.BouncingBetty))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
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

            // Range moves Up to Warp and Down to Speed, each only when the target is enabled.
            if (e.Equals(RangeTowerButton))
            {
                if (RangeTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
                {
                    if (RangeTowerButton.Up.GetEnabled())
                    {
                        RangeTowerButton.SetFocus(false);
                        RangeTowerButton.Up.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(RangeTowerButton.Up.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (RangeTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
                {
                    if (RangeTowerButton.Down.GetEnabled())
                    {
                        RangeTowerButton.SetFocus(false);
                        RangeTowerButton.Down.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(RangeTowerButton.Down.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (RangeTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    RangeTowerButton.SetFocus(false);
                    UpgradeButton.Last = RangeTowerButton;
                    RangeTowerButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(RangeTowerButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                if (RangeTowerButton.buttonPressed == InputManager.ButtonType.A ||
                    RangeTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    // An unaffordable Range press leaves HandledInput untouched, so Update goes on
                    // to the next buttons.
                    if (!towerManager.CanAfford(TowerTypes.Range))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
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


            // Speed moves Up to Range and Down to Damage, each only when the target is enabled.
            if (e.Equals(SpeedTowerButton))
            {
                if (SpeedTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
                {
                    if (SpeedTowerButton.Up.GetEnabled())
                    {
                        SpeedTowerButton.SetFocus(false);
                        SpeedTowerButton.Up.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(SpeedTowerButton.Up.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (SpeedTowerButton.buttonPressed == InputManager.ButtonType.D_Down)
                {
                    if (SpeedTowerButton.Down.GetEnabled())
                    {
                        SpeedTowerButton.SetFocus(false);
                        SpeedTowerButton.Down.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(SpeedTowerButton.Down.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }                    
                    HandledInput = true;
                    return;
                }
                if (SpeedTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    SpeedTowerButton.SetFocus(false);
                    UpgradeButton.Last = SpeedTowerButton;
                    SpeedTowerButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(SpeedTowerButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                if (SpeedTowerButton.buttonPressed == InputManager.ButtonType.A ||
                    SpeedTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    // Same build sequence as the other towers, keyed to the Speed type.
                    if (!towerManager.CanAfford(TowerTypes.Speed))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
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

            // Damage is the bottom of the column: it has no Down link and no Down branch, so only
            // Up, Right, build and cancel are handled.
            if (e.Equals(DamageTowerButton))
            {
                if (DamageTowerButton.buttonPressed == InputManager.ButtonType.D_Up)
                {
                    if (DamageTowerButton.Up.GetEnabled())
                    {
                        DamageTowerButton.SetFocus(false);
                        DamageTowerButton.Up.SetFocus(true);
                        messages.ClearMessage();
                        messages.AddMessage(DamageTowerButton.Up.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    }
                    HandledInput = true;
                    return;
                }                
                if (DamageTowerButton.buttonPressed == InputManager.ButtonType.D_Right)
                {
                    DamageTowerButton.SetFocus(false);
                    UpgradeButton.Last = DamageTowerButton;
                    DamageTowerButton.Right.SetFocus(true);
                    messages.ClearMessage();
                    messages.AddMessage(DamageTowerButton.Right.DescriptionText, MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    return;
                }
                if (DamageTowerButton.buttonPressed == InputManager.ButtonType.A ||
                    DamageTowerButton.buttonPressed == InputManager.ButtonType.MouseLeft)
                {
                    // Same build sequence as the other towers, keyed to the Damage type.
                    if (!towerManager.CanAfford(TowerTypes.Damage))
                        return;
                    messages.ClearMessage();
                    messages.AddMessage(TextDescriptions[11], MessagePane.MsgOptions.SelectCancel);
                    HandledInput = true;
                    input.Update(_gameTime);
                    towerManager.CreateTower(TowerTypes.Damage);
                }
                if (DamageTowerButton.buttonPressed == InputManager.ButtonType.B ||
                    DamageTowerButton.buttonPressed == InputManager.ButtonType.MouseRight)
                {
                    // This cancel branch sets HandledInput without a return, and the method ends
                    // right after it.
                    messages.ClearMessage();
                    HandledInput = true;
                }
            }
        }

        /// <summary>
        /// For each button with a parent, hands focus to the parent and hides the child. Buttons
        /// without a parent are left as they are, and no button built in SetUpButtons is given a
        /// parent there.
        /// </summary>
        private void CancelAll()
        {
            for (int i = 0; i < Buttons.Count; i++)
            {
                Button parent = Buttons[i].GetParent();
                if (parent != null)
                {
                    // The parent is focused before the child loses focus; a parent shared by
                    // several children is simply focused again.
                    parent.SetFocus(true);
                    Buttons[i].SetFocus(false);
                    Buttons[i].SetVisible(false);
                }
            }
        }

        /// <summary>
        /// Clears focus on every button so a hotkey handler can then focus exactly one. The foreach
        /// casts each element to ButtonGameplay, which holds for every entry added in SetUpButtons.
        /// </summary>
        private void CancelAllFocus()
        {
            foreach (ButtonGameplay button in Buttons)
            {
                button.SetFocus(false);
            }
        }

        /// <summary>
        /// Single-button form of CancelAll: moves focus to btn's parent and hides btn, and does
        /// nothing when btn has no parent.
        /// </summary>
        private void CancelOut(Button btn)
        {
            Button parent = btn.GetParent();
            if (parent != null)
            {
                parent.SetFocus(true);
                btn.SetFocus(false);
                btn.SetVisible(false);
            }
        }
    }
}
