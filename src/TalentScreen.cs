/*
 * Shows a grid of twelve talents where the player spends talent points on a working copy, then
 * either saves or discards it. Load builds the Save and Cancel buttons and twelve TalentButton
 * tiles in four columns of three. It links the tiles into an up/down/left/right focus grid,
 * registers them in TalentButtons by TalentType, and clones the stored talents and point count
 * into CopyOfTalents and CopyOfTalentPointsAvailable. The input handlers move focus along those
 * links and spend points on the copy; a tile below another in its column stays locked until the
 * tile above reaches level 5. Save and Cancel each open a confirmation dialog, and only a
 * confirmed save writes the copy back to the game stats before the screen switches to level
 * select.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using System.Collections.Generic;

using ColonyDefense.Audio;

namespace ColonyDefense
{
    /// <summary>
    /// Screen that runs the talent allocation UI. The handlers share three pieces of state: the
    /// working copy (CopyOfTalents and CopyOfTalentPointsAvailable), the TalentButtons lookup that
    /// they search to change focus, and drawColor, which dims parts of the screen while a dialog is
    /// open.
    /// </summary>
    class TalentScreen : Screen, IActionListener
    {
        /// <summary>
        /// A talent tile: a clickable area tied to one TalentType, plus five pip positions. Only
        /// the pips' locations are read, by Draw, to place the filled pip images.
        /// </summary>
        class TalentButton : ButtonActionable
        {
            /// <summary>
            /// Key into CopyOfTalents for this tile. It must equal the key under which the tile is
            /// stored in TalentButtons, because the handlers and Draw look up the working talent by
            /// this field.
            /// </summary>
            public TalentType talentType;
            /// <summary>
            /// Index i marks level i + 1. Five slots means levels above 5 have no pip, which
            /// matches the exact level-5 test that unlocks a child tile.
            /// </summary>
            public ButtonActionable[] Pips = new ButtonActionable[5];
            public TalentButton()
            {
                // Fills every slot so Load can set each pip location without a null check.
                for (int i = 0; i < 5; i++)
                    Pips[i] = new ButtonActionable();
            }
        }

        /// <summary>
        /// Device passed in by the constructor; Load builds the SpriteBatch from it and Draw clears
        /// it each frame.
        /// </summary>
        GraphicsDevice graphics;
        InputManager input;
        /// <summary>
        /// Used for both button labels and the points line; the labels are measured with it once in
        /// Load.
        /// </summary>
        SpriteFont sf;
        SpriteBatch sb;

        Texture2D backGround;
        Texture2D unCheckedPip;
        Texture2D checkedPip;
        Texture2D saveTexture;
        /// <summary>
        /// Pixel size of the Save label, taken in Load and used by Draw to centre the label on the
        /// button.
        /// </summary>
        Vector2 saveTextSize;
        Texture2D cancelTexture;
        /// <summary>
        /// Pixel size of the Cancel label, used the same way as saveTextSize.
        /// </summary>
        Vector2 cancelTextSize;
        Texture2D highLight;
        /// <summary>
        /// Origin passed to the highlight draw, which shifts the enlarged frame up and to the left
        /// relative to the tile's top-left corner.
        /// </summary>
        Vector2 highLightOffset;

        /// <summary>
        /// The twelve tiles, declared column by column with the top row first, matching their
        /// placement and links in Load.
        /// </summary>
        TalentButton GenericUpgrade1;
        TalentButton GenericUpgrade2;
        TalentButton GenericUpgrade3;
        TalentButton LandDamage;
        TalentButton AirDamage;
        TalentButton StunDuration;
        TalentButton FireRate;
        TalentButton RangeUpgrade;
        TalentButton DamageUpgrade;
        TalentButton Special1;
        TalentButton Special2;
        TalentButton Special3;

        /// <summary>
        /// Save and Cancel are updated through UIButtons and drawn directly. They are not in
        /// TalentButtons, so the talent focus handlers never change their focus.
        /// </summary>
        ButtonActionable SaveButton;
        ButtonActionable CancelButton;

        /// <summary>
        /// Lookup from TalentType to its tile. Update, Draw and the hover and click focus resets
        /// iterate its values.
        /// </summary>
        Dictionary<TalentType, TalentButton> TalentButtons;
        /// <summary>
        /// Working clones of the stored talents. Every point spent on this screen changes only
        /// these until the player confirms a save.
        /// </summary>
        Dictionary<TalentType, Talent> CopyOfTalents;
        /// <summary>
        /// Working copy of the stored unspent points. It drops by one for each successful AddPoint,
        /// and the counter is an int, so changing it here never alters Stats directly.
        /// </summary>
        int CopyOfTalentPointsAvailable;

        /// <summary>
        /// Holds only Save and Cancel. Update runs them after the talent tiles on every call.
        /// </summary>
        List<ButtonActionable> UIButtons;

        /// <summary>
        /// Tint for the background, pips and points text. It is Gray while a confirmation dialog is
        /// open and White otherwise.
        /// </summary>
        Color drawColor = Color.White;

        /// <summary>
        /// Only stores the shared device, screen manager and input; fonts, textures and buttons are
        /// created in Load. The ref parameters are read once into fields, so reassigning the
        /// caller's variables later has no effect here.
        /// </summary>
        public TalentScreen(ref ContentManager _content, ref GraphicsDevice _graphicsDevice, ref ScreenManager _screenManager, ref InputManager _input, string nothing)
        {
            // ScreenType.Talents is also the source type passed in both SwitchScreen calls below.
            myType = ScreenType.Talents;
            graphics = _graphicsDevice;
            screenManager = _screenManager;
            input = _input;
        }

        public override void Load()
        {
            // The screen owns this ContentManager, so Unload can release exactly what Load brought
            // in without affecting other screens' content.
            content = new ContentManager(screenManager.game.Services, "Content");
            sb = new SpriteBatch(graphics);

            sf = content.Load<SpriteFont>("UI/Futura-Bold");
            // The labels are measured from the same TextDescriptions entries that Draw prints, 165
            // for Save and 127 for Cancel. Changing one index without the other misplaces the
            // label.
            saveTextSize = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[165]);
            cancelTextSize = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[127]);
            // Only the background name goes through GetLocalizedName; the other textures use fixed
            // asset names.
            backGround = content.Load<Texture2D>(StaticUtilities.GetLocalizedName("UI/TalentScreen"));
            unCheckedPip = content.Load<Texture2D>("UI/Slider-End");
            checkedPip = content.Load<Texture2D>("UI/Checked-PIP");
            highLight = content.Load<Texture2D>("UI/Talent-Hightlight");
            highLightOffset = new Vector2(9, 9);
            saveTexture = content.Load<Texture2D>("UI/Dialogs/Button-Save");
            cancelTexture = content.Load<Texture2D>("UI/Dialogs/Button-Cancel");

            TalentButtons = new Dictionary<TalentType, TalentButton>();
            CopyOfTalents = new Dictionary<TalentType, Talent>();
            UIButtons = new List<ButtonActionable>();

            // Setup Save/Cancel buttons.
            SaveButton = new ButtonActionable();
            // The clickable size is taken from the texture, so the hit area matches the drawn
            // image.
            SaveButton.SetButtonSize(new Rectangle(0, 0, saveTexture.Width, saveTexture.Height));
            SaveButton.SetButtonLocation(new Vector2(383, 606));
            SaveButton.SetEnabled(true);
            SaveButton.SetVisible(true);
            SaveButton.SetFocus(true);
            SaveButton.SetImage(ref saveTexture);
            SaveButton.SetInput(input);
            // On the Save button, Y and a left click open the save confirmation, while B opens the
            // cancel confirmation.
            SaveButton.ButtonYDelegate = new ButtonActionable.OnButtonY(Button_Handle_Y);
            SaveButton.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_Y);
            SaveButton.ButtonBDelegate = new ButtonActionable.OnButtonB(Button_Handle_B);

            CancelButton = new ButtonActionable();
            CancelButton.SetButtonSize(new Rectangle(0, 0, cancelTexture.Width, cancelTexture.Height));
            CancelButton.SetButtonLocation(new Vector2(768, 606));
            CancelButton.SetEnabled(true);
            CancelButton.SetVisible(true);
            CancelButton.SetFocus(true);
            CancelButton.SetImage(ref cancelTexture);
            CancelButton.SetInput(input);
            // Cancel wires no Y handler; a left click or B opens the cancel confirmation.
            CancelButton.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_B);
            CancelButton.ButtonBDelegate = new ButtonActionable.OnButtonB(Button_Handle_B);

            UIButtons.Add(SaveButton);
            UIButtons.Add(CancelButton);

            // Top-left tile, and the only tile focused at the start, so keyboard and gamepad
            // navigation begins here. Each tile wires only the directions in which it has a
            // neighbour. This one sits in the top row and left column, so it handles Down and
            // Right but not Up or Left.
            GenericUpgrade1 = new TalentButton();
            GenericUpgrade1.talentType = TalentType.TowerCost;
            // Tiles are 150 high and stacked 150 apart (y 112, 262, 412). The columns start at x
            // 127, 383, 640 and 895 with widths 256, 257, 255 and 258, so 127 + 256 = 383 and so
            // on, and the tiles abut without gaps.
            GenericUpgrade1.SetButtonSize(new Rectangle(0, 0, 256, 150));
            GenericUpgrade1.SetButtonLocation(new Vector2(127, 112));
            GenericUpgrade1.SetEnabled(true);
            GenericUpgrade1.SetVisible(true);
            GenericUpgrade1.SetFocus(true);
            GenericUpgrade1.SetInput(input);
            GenericUpgrade1.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            GenericUpgrade1.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            GenericUpgrade1.DpadDownDelegate = new ButtonActionable.OnDPadDown(Button_Handle_ArrowDown);
            GenericUpgrade1.DownArrowDelegate = new ButtonActionable.OnDownArrow(Button_Handle_ArrowDown);
            GenericUpgrade1.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Button_Handle_ArrowDown);
            GenericUpgrade1.DpadRightDelegate = new ButtonActionable.OnDPadRight(Button_Handle_ArrowRight);
            GenericUpgrade1.RightArrowDelegate = new ButtonActionable.OnRightArrow(Button_Handle_ArrowRight);
            GenericUpgrade1.LeftStickRightDelegate = new ButtonActionable.OnLeftStickRight(Button_Handle_ArrowRight);
            GenericUpgrade1.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            // Pips sit 103 pixels below the tile top (215 - 112) at steps of about 45 pixels. The
            // other rows use y 364 and 515, which are 102 and 103 below their tiles.
            GenericUpgrade1.Pips[0].SetButtonLocation(new Vector2(145, 215));
            GenericUpgrade1.Pips[1].SetButtonLocation(new Vector2(189, 215));
            GenericUpgrade1.Pips[2].SetButtonLocation(new Vector2(234, 215));
            GenericUpgrade1.Pips[3].SetButtonLocation(new Vector2(279, 215));
            GenericUpgrade1.Pips[4].SetButtonLocation(new Vector2(325, 215));

            GenericUpgrade2 = new TalentButton();
            GenericUpgrade2.talentType = TalentType.UpgradeCost;
            // Setting myParent locks this tile until its parent reaches level 5 in the working
            // copy. Button_Handle_A enforces the lock and Draw reflects it in the highlight
            // colour.
            GenericUpgrade2.myParent = GenericUpgrade1;
            GenericUpgrade2.SetButtonSize(new Rectangle(0, 0, 256, 150));
            GenericUpgrade2.SetButtonLocation(new Vector2(127, 262));
            GenericUpgrade2.SetEnabled(true);
            GenericUpgrade2.SetVisible(true);
            GenericUpgrade2.SetFocus(false);
            GenericUpgrade2.SetInput(input);
            GenericUpgrade2.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            GenericUpgrade2.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            GenericUpgrade2.DpadDownDelegate = new ButtonActionable.OnDPadDown(Button_Handle_ArrowDown);
            GenericUpgrade2.DownArrowDelegate = new ButtonActionable.OnDownArrow(Button_Handle_ArrowDown);
            GenericUpgrade2.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Button_Handle_ArrowDown);
            GenericUpgrade2.DpadUpDelegate = new ButtonActionable.OnDPadUp(Button_Handle_ArrowUp);
            GenericUpgrade2.UpArrowDelegate = new ButtonActionable.OnUpArrow(Button_Handle_ArrowUp);
            GenericUpgrade2.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Button_Handle_ArrowUp);
            GenericUpgrade2.DpadRightDelegate = new ButtonActionable.OnDPadRight(Button_Handle_ArrowRight);
            GenericUpgrade2.RightArrowDelegate = new ButtonActionable.OnRightArrow(Button_Handle_ArrowRight);
            GenericUpgrade2.LeftStickRightDelegate = new ButtonActionable.OnLeftStickRight(Button_Handle_ArrowRight);
            GenericUpgrade2.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            GenericUpgrade2.Pips[0].SetButtonLocation(new Vector2(144, 364));
            GenericUpgrade2.Pips[1].SetButtonLocation(new Vector2(189, 364));
            GenericUpgrade2.Pips[2].SetButtonLocation(new Vector2(234, 364));
            GenericUpgrade2.Pips[3].SetButtonLocation(new Vector2(279, 364));
            GenericUpgrade2.Pips[4].SetButtonLocation(new Vector2(325, 364));

            GenericUpgrade3 = new TalentButton();
            GenericUpgrade3.talentType = TalentType.CreditsPerKill;
            GenericUpgrade3.myParent = GenericUpgrade2;
            GenericUpgrade3.SetButtonSize(new Rectangle(0, 0, 256, 150));
            GenericUpgrade3.SetButtonLocation(new Vector2(127, 412));
            GenericUpgrade3.SetEnabled(true);
            GenericUpgrade3.SetVisible(true);
            GenericUpgrade3.SetFocus(false);
            GenericUpgrade3.SetInput(input);
            GenericUpgrade3.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            GenericUpgrade3.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            GenericUpgrade3.DpadUpDelegate = new ButtonActionable.OnDPadUp(Button_Handle_ArrowUp);
            GenericUpgrade3.UpArrowDelegate = new ButtonActionable.OnUpArrow(Button_Handle_ArrowUp);
            GenericUpgrade3.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Button_Handle_ArrowUp);
            GenericUpgrade3.DpadRightDelegate = new ButtonActionable.OnDPadRight(Button_Handle_ArrowRight);
            GenericUpgrade3.RightArrowDelegate = new ButtonActionable.OnRightArrow(Button_Handle_ArrowRight);
            GenericUpgrade3.LeftStickRightDelegate = new ButtonActionable.OnLeftStickRight(Button_Handle_ArrowRight);
            GenericUpgrade3.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            GenericUpgrade3.Pips[0].SetButtonLocation(new Vector2(144, 515));
            GenericUpgrade3.Pips[1].SetButtonLocation(new Vector2(189, 515));
            GenericUpgrade3.Pips[2].SetButtonLocation(new Vector2(234, 515));
            GenericUpgrade3.Pips[3].SetButtonLocation(new Vector2(279, 515));
            GenericUpgrade3.Pips[4].SetButtonLocation(new Vector2(325, 515));

            LandDamage = new TalentButton();
            LandDamage.talentType = TalentType.DamageLandEnemies;
            // No parent: the top tile of a column can take a point whenever any points remain.
            LandDamage.myParent = null;
            LandDamage.SetButtonSize(new Rectangle(0, 0, 257, 150));
            LandDamage.SetButtonLocation(new Vector2(383, 112));
            LandDamage.SetEnabled(true);
            LandDamage.SetVisible(true);
            LandDamage.SetFocus(false);
            LandDamage.SetInput(input);
            LandDamage.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            LandDamage.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            LandDamage.DpadLeftDelegate = new ButtonActionable.OnDPadLeft(Button_Handle_ArrowLeft);
            LandDamage.LeftArrowDelegate = new ButtonActionable.OnLeftArrow(Button_Handle_ArrowLeft);
            LandDamage.LeftStickLeftDelegate = new ButtonActionable.OnLeftStickLeft(Button_Handle_ArrowLeft);
            LandDamage.DpadRightDelegate = new ButtonActionable.OnDPadRight(Button_Handle_ArrowRight);
            LandDamage.RightArrowDelegate = new ButtonActionable.OnRightArrow(Button_Handle_ArrowRight);
            LandDamage.LeftStickRightDelegate = new ButtonActionable.OnLeftStickRight(Button_Handle_ArrowRight);
            LandDamage.DpadDownDelegate = new ButtonActionable.OnDPadDown(Button_Handle_ArrowDown);
            LandDamage.DownArrowDelegate = new ButtonActionable.OnDownArrow(Button_Handle_ArrowDown);
            LandDamage.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Button_Handle_ArrowDown);
            LandDamage.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            LandDamage.Pips[0].SetButtonLocation(new Vector2(399, 215));
            LandDamage.Pips[1].SetButtonLocation(new Vector2(445, 215));
            LandDamage.Pips[2].SetButtonLocation(new Vector2(490, 215));
            LandDamage.Pips[3].SetButtonLocation(new Vector2(535, 215));
            LandDamage.Pips[4].SetButtonLocation(new Vector2(581, 215));

            AirDamage = new TalentButton();
            AirDamage.talentType = TalentType.DamageAirEnemies;
            // Chain LandDamage, AirDamage, StunDuration: each lower tile needs the tile directly
            // above it at level 5, so StunDuration opens only after both tiles above are maxed.
            AirDamage.myParent = LandDamage;
            AirDamage.SetButtonSize(new Rectangle(0, 0, 257, 150));
            AirDamage.SetButtonLocation(new Vector2(383, 262));
            AirDamage.SetEnabled(true);
            AirDamage.SetVisible(true);
            AirDamage.SetFocus(false);
            AirDamage.SetInput(input);
            AirDamage.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            AirDamage.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            AirDamage.DpadUpDelegate = new ButtonActionable.OnDPadUp(Button_Handle_ArrowUp);
            AirDamage.UpArrowDelegate = new ButtonActionable.OnUpArrow(Button_Handle_ArrowUp);
            AirDamage.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Button_Handle_ArrowUp);
            AirDamage.DpadDownDelegate = new ButtonActionable.OnDPadDown(Button_Handle_ArrowDown);
            AirDamage.DownArrowDelegate = new ButtonActionable.OnDownArrow(Button_Handle_ArrowDown);
            AirDamage.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Button_Handle_ArrowDown);
            AirDamage.DpadLeftDelegate = new ButtonActionable.OnDPadLeft(Button_Handle_ArrowLeft);
            AirDamage.LeftArrowDelegate = new ButtonActionable.OnLeftArrow(Button_Handle_ArrowLeft);
            AirDamage.LeftStickLeftDelegate = new ButtonActionable.OnLeftStickLeft(Button_Handle_ArrowLeft);
            AirDamage.DpadRightDelegate = new ButtonActionable.OnDPadRight(Button_Handle_ArrowRight);
            AirDamage.RightArrowDelegate = new ButtonActionable.OnRightArrow(Button_Handle_ArrowRight);
            AirDamage.LeftStickRightDelegate = new ButtonActionable.OnLeftStickRight(Button_Handle_ArrowRight);
            AirDamage.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            AirDamage.Pips[0].SetButtonLocation(new Vector2(399, 364));
            AirDamage.Pips[1].SetButtonLocation(new Vector2(445, 364));
            AirDamage.Pips[2].SetButtonLocation(new Vector2(490, 364));
            AirDamage.Pips[3].SetButtonLocation(new Vector2(535, 364));
            AirDamage.Pips[4].SetButtonLocation(new Vector2(581, 364));

            StunDuration = new TalentButton();
            StunDuration.talentType = TalentType.StunDuration;
            StunDuration.myParent = AirDamage;
            StunDuration.SetButtonSize(new Rectangle(0, 0, 257, 150));
            StunDuration.SetButtonLocation(new Vector2(383, 412));
            StunDuration.SetEnabled(true);
            StunDuration.SetVisible(true);
            StunDuration.SetFocus(false);
            StunDuration.SetInput(input);
            StunDuration.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            StunDuration.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            StunDuration.DpadUpDelegate = new ButtonActionable.OnDPadUp(Button_Handle_ArrowUp);
            StunDuration.UpArrowDelegate = new ButtonActionable.OnUpArrow(Button_Handle_ArrowUp);
            StunDuration.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Button_Handle_ArrowUp);
            StunDuration.DpadLeftDelegate = new ButtonActionable.OnDPadLeft(Button_Handle_ArrowLeft);
            StunDuration.LeftArrowDelegate = new ButtonActionable.OnLeftArrow(Button_Handle_ArrowLeft);
            StunDuration.LeftStickLeftDelegate = new ButtonActionable.OnLeftStickLeft(Button_Handle_ArrowLeft);
            StunDuration.DpadRightDelegate = new ButtonActionable.OnDPadRight(Button_Handle_ArrowRight);
            StunDuration.RightArrowDelegate = new ButtonActionable.OnRightArrow(Button_Handle_ArrowRight);
            StunDuration.LeftStickRightDelegate = new ButtonActionable.OnLeftStickRight(Button_Handle_ArrowRight);
            StunDuration.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            StunDuration.Pips[0].SetButtonLocation(new Vector2(399, 515));
            StunDuration.Pips[1].SetButtonLocation(new Vector2(445, 515));
            StunDuration.Pips[2].SetButtonLocation(new Vector2(490, 515));
            StunDuration.Pips[3].SetButtonLocation(new Vector2(535, 515));
            StunDuration.Pips[4].SetButtonLocation(new Vector2(581, 515));

            FireRate = new TalentButton();
            FireRate.talentType = TalentType.FireRate;
            FireRate.myParent = null;
            FireRate.SetButtonSize(new Rectangle(0, 0, 255, 150));
            FireRate.SetButtonLocation(new Vector2(640, 112));
            FireRate.SetEnabled(true);
            FireRate.SetVisible(true);
            FireRate.SetFocus(false);
            FireRate.SetInput(input);
            FireRate.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            FireRate.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            FireRate.DpadLeftDelegate = new ButtonActionable.OnDPadLeft(Button_Handle_ArrowLeft);
            FireRate.LeftArrowDelegate = new ButtonActionable.OnLeftArrow(Button_Handle_ArrowLeft);
            FireRate.LeftStickLeftDelegate = new ButtonActionable.OnLeftStickLeft(Button_Handle_ArrowLeft);
            FireRate.DpadRightDelegate = new ButtonActionable.OnDPadRight(Button_Handle_ArrowRight);
            FireRate.RightArrowDelegate = new ButtonActionable.OnRightArrow(Button_Handle_ArrowRight);
            FireRate.LeftStickRightDelegate = new ButtonActionable.OnLeftStickRight(Button_Handle_ArrowRight);
            FireRate.DpadDownDelegate = new ButtonActionable.OnDPadDown(Button_Handle_ArrowDown);
            FireRate.DownArrowDelegate = new ButtonActionable.OnDownArrow(Button_Handle_ArrowDown);
            FireRate.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Button_Handle_ArrowDown);
            FireRate.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            FireRate.Pips[0].SetButtonLocation(new Vector2(658, 215));
            FireRate.Pips[1].SetButtonLocation(new Vector2(703, 215));
            FireRate.Pips[2].SetButtonLocation(new Vector2(748, 215));
            FireRate.Pips[3].SetButtonLocation(new Vector2(793, 215));
            FireRate.Pips[4].SetButtonLocation(new Vector2(839, 215));

            RangeUpgrade = new TalentButton();
            RangeUpgrade.talentType = TalentType.RangeIncrease;
            // Chain FireRate, RangeUpgrade, DamageUpgrade, with the same level-5 unlock rule as
            // the other columns.
            RangeUpgrade.myParent = FireRate;
            RangeUpgrade.SetButtonSize(new Rectangle(0, 0, 255, 150));
            RangeUpgrade.SetButtonLocation(new Vector2(640, 262));
            RangeUpgrade.SetEnabled(true);
            RangeUpgrade.SetVisible(true);
            RangeUpgrade.SetFocus(false);
            RangeUpgrade.SetInput(input);
            RangeUpgrade.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            RangeUpgrade.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            RangeUpgrade.DpadUpDelegate = new ButtonActionable.OnDPadUp(Button_Handle_ArrowUp);
            RangeUpgrade.UpArrowDelegate = new ButtonActionable.OnUpArrow(Button_Handle_ArrowUp);
            RangeUpgrade.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Button_Handle_ArrowUp);
            RangeUpgrade.DpadDownDelegate = new ButtonActionable.OnDPadDown(Button_Handle_ArrowDown);
            RangeUpgrade.DownArrowDelegate = new ButtonActionable.OnDownArrow(Button_Handle_ArrowDown);
            RangeUpgrade.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Button_Handle_ArrowDown);
            RangeUpgrade.DpadLeftDelegate = new ButtonActionable.OnDPadLeft(Button_Handle_ArrowLeft);
            RangeUpgrade.LeftArrowDelegate = new ButtonActionable.OnLeftArrow(Button_Handle_ArrowLeft);
            RangeUpgrade.LeftStickLeftDelegate = new ButtonActionable.OnLeftStickLeft(Button_Handle_ArrowLeft);
            RangeUpgrade.DpadRightDelegate = new ButtonActionable.OnDPadRight(Button_Handle_ArrowRight);
            RangeUpgrade.RightArrowDelegate = new ButtonActionable.OnRightArrow(Button_Handle_ArrowRight);
            RangeUpgrade.LeftStickRightDelegate = new ButtonActionable.OnLeftStickRight(Button_Handle_ArrowRight);
            RangeUpgrade.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            RangeUpgrade.Pips[0].SetButtonLocation(new Vector2(658, 364));
            RangeUpgrade.Pips[1].SetButtonLocation(new Vector2(703, 364));
            RangeUpgrade.Pips[2].SetButtonLocation(new Vector2(748, 364));
            RangeUpgrade.Pips[3].SetButtonLocation(new Vector2(793, 364));
            RangeUpgrade.Pips[4].SetButtonLocation(new Vector2(839, 364));

            DamageUpgrade = new TalentButton();
            DamageUpgrade.talentType = TalentType.DamageIncrease;
            DamageUpgrade.myParent = RangeUpgrade;
            DamageUpgrade.SetButtonSize(new Rectangle(0, 0, 255, 150));
            DamageUpgrade.SetButtonLocation(new Vector2(640, 412));
            DamageUpgrade.SetEnabled(true);
            DamageUpgrade.SetVisible(true);
            DamageUpgrade.SetFocus(false);
            DamageUpgrade.SetInput(input);
            DamageUpgrade.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            DamageUpgrade.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            DamageUpgrade.DpadUpDelegate = new ButtonActionable.OnDPadUp(Button_Handle_ArrowUp);
            DamageUpgrade.UpArrowDelegate = new ButtonActionable.OnUpArrow(Button_Handle_ArrowUp);
            DamageUpgrade.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Button_Handle_ArrowUp);
            DamageUpgrade.DpadLeftDelegate = new ButtonActionable.OnDPadLeft(Button_Handle_ArrowLeft);
            DamageUpgrade.LeftArrowDelegate = new ButtonActionable.OnLeftArrow(Button_Handle_ArrowLeft);
            DamageUpgrade.LeftStickLeftDelegate = new ButtonActionable.OnLeftStickLeft(Button_Handle_ArrowLeft);
            DamageUpgrade.DpadRightDelegate = new ButtonActionable.OnDPadRight(Button_Handle_ArrowRight);
            DamageUpgrade.RightArrowDelegate = new ButtonActionable.OnRightArrow(Button_Handle_ArrowRight);
            DamageUpgrade.LeftStickRightDelegate = new ButtonActionable.OnLeftStickRight(Button_Handle_ArrowRight);
            DamageUpgrade.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            DamageUpgrade.Pips[0].SetButtonLocation(new Vector2(658, 515));
            DamageUpgrade.Pips[1].SetButtonLocation(new Vector2(703, 515));
            DamageUpgrade.Pips[2].SetButtonLocation(new Vector2(748, 515));
            DamageUpgrade.Pips[3].SetButtonLocation(new Vector2(793, 515));
            DamageUpgrade.Pips[4].SetButtonLocation(new Vector2(839, 515));

            Special1 = new TalentButton();
            Special1.talentType = TalentType.SpecialCoolDown;
            // Rightmost column: no Right handlers are wired on Special1 to Special3 because no
            // tile lies to their right.
            Special1.myParent = null;
            Special1.SetButtonSize(new Rectangle(0, 0, 258, 150));
            Special1.SetButtonLocation(new Vector2(895, 112));
            Special1.SetEnabled(true);
            Special1.SetVisible(true);
            Special1.SetFocus(false);
            Special1.SetInput(input);
            Special1.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            Special1.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            Special1.DpadLeftDelegate = new ButtonActionable.OnDPadLeft(Button_Handle_ArrowLeft);
            Special1.LeftArrowDelegate = new ButtonActionable.OnLeftArrow(Button_Handle_ArrowLeft);
            Special1.LeftStickLeftDelegate = new ButtonActionable.OnLeftStickLeft(Button_Handle_ArrowLeft);
            Special1.DpadDownDelegate = new ButtonActionable.OnDPadDown(Button_Handle_ArrowDown);
            Special1.DownArrowDelegate = new ButtonActionable.OnDownArrow(Button_Handle_ArrowDown);
            Special1.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Button_Handle_ArrowDown);
            Special1.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            Special1.Pips[0].SetButtonLocation(new Vector2(914, 215));
            Special1.Pips[1].SetButtonLocation(new Vector2(959, 215));
            Special1.Pips[2].SetButtonLocation(new Vector2(1004, 215));
            Special1.Pips[3].SetButtonLocation(new Vector2(1049, 215));
            Special1.Pips[4].SetButtonLocation(new Vector2(1095, 215));

            Special2 = new TalentButton();
            Special2.talentType = TalentType.SpecialDamageRadius;
            // Chain Special1, Special2, Special3, unlocked top to bottom.
            Special2.myParent = Special1;
            Special2.SetButtonSize(new Rectangle(0, 0, 258, 150));
            Special2.SetButtonLocation(new Vector2(895, 262));
            Special2.SetEnabled(true);
            Special2.SetVisible(true);
            Special2.SetFocus(false);
            Special2.SetInput(input);
            Special2.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            Special2.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            Special2.DpadUpDelegate = new ButtonActionable.OnDPadUp(Button_Handle_ArrowUp);
            Special2.UpArrowDelegate = new ButtonActionable.OnUpArrow(Button_Handle_ArrowUp);
            Special2.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Button_Handle_ArrowUp);
            Special2.DpadDownDelegate = new ButtonActionable.OnDPadDown(Button_Handle_ArrowDown);
            Special2.DownArrowDelegate = new ButtonActionable.OnDownArrow(Button_Handle_ArrowDown);
            Special2.LeftStickDownDelegate = new ButtonActionable.OnLeftStickDown(Button_Handle_ArrowDown);
            Special2.DpadLeftDelegate = new ButtonActionable.OnDPadLeft(Button_Handle_ArrowLeft);
            Special2.LeftArrowDelegate = new ButtonActionable.OnLeftArrow(Button_Handle_ArrowLeft);
            Special2.LeftStickLeftDelegate = new ButtonActionable.OnLeftStickLeft(Button_Handle_ArrowLeft);
            Special2.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            Special2.Pips[0].SetButtonLocation(new Vector2(914, 364));
            Special2.Pips[1].SetButtonLocation(new Vector2(959, 364));
            Special2.Pips[2].SetButtonLocation(new Vector2(1004, 364));
            Special2.Pips[3].SetButtonLocation(new Vector2(1049, 364));
            Special2.Pips[4].SetButtonLocation(new Vector2(1095, 364));

            Special3 = new TalentButton();
            Special3.talentType = TalentType.SpecialDamageIncrease;
            Special3.myParent = Special2;
            Special3.SetButtonSize(new Rectangle(0, 0, 258, 150));
            Special3.SetButtonLocation(new Vector2(895, 412));
            Special3.SetEnabled(true);
            Special3.SetVisible(true);
            Special3.SetFocus(false);
            Special3.SetInput(input);
            Special3.LeftClickDelegate = new ButtonActionable.OnLeftClick(Button_Handle_LeftClick);
            Special3.ButtonADelegate = new ButtonActionable.OnButtonA(Button_Handle_A);
            Special3.DpadUpDelegate = new ButtonActionable.OnDPadUp(Button_Handle_ArrowUp);
            Special3.UpArrowDelegate = new ButtonActionable.OnUpArrow(Button_Handle_ArrowUp);
            Special3.LeftStickUpDelegate = new ButtonActionable.OnLeftStickUp(Button_Handle_ArrowUp);
            Special3.DpadLeftDelegate = new ButtonActionable.OnDPadLeft(Button_Handle_ArrowLeft);
            Special3.LeftArrowDelegate = new ButtonActionable.OnLeftArrow(Button_Handle_ArrowLeft);
            Special3.LeftStickLeftDelegate = new ButtonActionable.OnLeftStickLeft(Button_Handle_ArrowLeft);
            Special3.MouseOverDelegate = new ButtonActionable.OnMouseOver(Button_Handle_MouseOver);
            Special3.Pips[0].SetButtonLocation(new Vector2(914, 515));
            Special3.Pips[1].SetButtonLocation(new Vector2(959, 515));
            Special3.Pips[2].SetButtonLocation(new Vector2(1004, 515));
            Special3.Pips[3].SetButtonLocation(new Vector2(1049, 515));
            Special3.Pips[4].SetButtonLocation(new Vector2(1095, 515));

            // build the tripple linked list of buttons
            GenericUpgrade1.Down = GenericUpgrade2;
            // Neighbours are linked in both directions. For example, GenericUpgrade1.Right is
            // LandDamage and LandDamage.Left is GenericUpgrade1, so moving right and then left
            // returns to the starting tile. The arrow handlers move focus only along a non-null
            // link.
            GenericUpgrade1.Right = LandDamage;

            GenericUpgrade2.Up = GenericUpgrade1;
            GenericUpgrade2.Down = GenericUpgrade3;
            GenericUpgrade2.Right = AirDamage;

            GenericUpgrade3.Up = GenericUpgrade2;
            GenericUpgrade3.Right = StunDuration;

            LandDamage.Left = GenericUpgrade1;
            LandDamage.Right = FireRate;
            LandDamage.Down = AirDamage;

            AirDamage.Up = LandDamage;
            AirDamage.Left = GenericUpgrade2;
            AirDamage.Right = RangeUpgrade;
            AirDamage.Down = StunDuration;

            StunDuration.Up = AirDamage;
            StunDuration.Left = GenericUpgrade3;
            StunDuration.Right = DamageUpgrade;

            FireRate.Left = LandDamage;
            FireRate.Down = RangeUpgrade;
            FireRate.Right = Special1;

            RangeUpgrade.Up = FireRate;
            RangeUpgrade.Left = AirDamage;
            RangeUpgrade.Right = Special2;
            RangeUpgrade.Down = DamageUpgrade;

            DamageUpgrade.Left = StunDuration;
            DamageUpgrade.Up = RangeUpgrade;
            DamageUpgrade.Right = Special3;

            Special1.Left = FireRate;
            Special1.Down = Special2;

            Special2.Up = Special1;
            Special2.Left = RangeUpgrade;
            Special2.Down = Special3;

            Special3.Up = Special2;
            Special3.Left = DamageUpgrade;

            // Once the tripple linked list is built for up down and left right
            // the individual buttons can now be added to the dictionary

            TalentButtons.Add(TalentType.TowerCost, GenericUpgrade1);
            // Dictionary.Add throws on a repeated key, so each TalentType can map to only one
            // tile. Each key here equals the talentType field of the tile it is paired with.
            TalentButtons.Add(TalentType.UpgradeCost, GenericUpgrade2);
            TalentButtons.Add(TalentType.CreditsPerKill, GenericUpgrade3);

            TalentButtons.Add(TalentType.DamageLandEnemies, LandDamage);
            TalentButtons.Add(TalentType.DamageAirEnemies, AirDamage);
            TalentButtons.Add(TalentType.StunDuration, StunDuration);

            TalentButtons.Add(TalentType.FireRate, FireRate);
            TalentButtons.Add(TalentType.RangeIncrease, RangeUpgrade);
            TalentButtons.Add(TalentType.DamageIncrease, DamageUpgrade);

            TalentButtons.Add(TalentType.SpecialCoolDown, Special1);
            TalentButtons.Add(TalentType.SpecialDamageRadius, Special2);
            TalentButtons.Add(TalentType.SpecialDamageIncrease, Special3);
            // Runs after all tiles exist. Draw and Button_Handle_A index CopyOfTalents by every
            // tile's talentType, so the stored talent dictionary needs an entry for each of the
            // twelve types, or those lookups throw KeyNotFoundException.
            CreateTalentsCopy();
            // Snapshot of unspent points. It reaches Stats only when Handle_Save_Dialog writes it
            // back.
            CopyOfTalentPointsAvailable = screenManager.game.Stats.talentPointsAvailable;
            // Marked active only after every asset, button and copy has been built.
            screenActive = true;
            return;
        }

        /// <summary>
        /// Opens the save confirmation. isUpdateable and drawColor are changed here and restored in
        /// Handle_Save_Dialog: drawColor on either answer, and isUpdateable only when the player
        /// declines, since a confirmed save leaves the screen.
        /// </summary>
        void Button_Handle_Y(ButtonActionable caller)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
            isUpdateable = false;

            screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[181], 450, 150, Dialogs.ButtonStyle.OkCancel, Handle_Save_Dialog);
            this.drawColor = Color.Gray;

        }

        /// <summary>
        /// Opens the discard confirmation. As with saving, Handle_Cancel_Dialog restores drawColor
        /// on either answer and isUpdateable only on a decline.
        /// </summary>
        void Button_Handle_B(ButtonActionable caller)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
            isUpdateable = false;

            screenManager.dialogManager.AddDialog(StaticUtilities.GetGame().TextDescriptions[182], 450, 100, Dialogs.ButtonStyle.OkCancel, Handle_Cancel_Dialog);
            this.drawColor = Color.Gray;

        }

        /// <summary>
        /// Hover moves focus to the hovered tile. Every tile is unfocused first, so only one tile
        /// carries the highlight in Draw.
        /// </summary>
        void Button_Handle_MouseOver(ButtonActionable btn)
        {

            foreach (TalentButton b in TalentButtons.Values)
            {
                b.SetFocus(false);
            }
            btn.SetFocus(true);
        }

        /// <summary>
        /// A click applies the same focus change as hovering, then spends a point exactly as the A
        /// button does.
        /// </summary>
        void Button_Handle_LeftClick(ButtonActionable caller)
        {

            foreach (TalentButton b in TalentButtons.Values)
            {
                b.SetFocus(false);
            }

            caller.SetFocus(true);
            Button_Handle_A(caller);
        }

        /// <summary>
        /// Spends one point from the working copy on the tile's talent. A tile without a parent
        /// needs only a remaining point; a tile with a parent also needs the parent's working level
        /// to equal 5. The count drops only when AddPoint reports success, so a refused point costs
        /// nothing. Example: 2 points left, AirDamage chosen, LandDamage at level 5, AddPoint
        /// returns true; AirDamage gains a level and 1 point remains.
        /// </summary>
        void Button_Handle_A(ButtonActionable caller)
        {
            // Every tile wired to this handler in Load is a TalentButton, so the cast matches.
            TalentButton talentButton = (TalentButton)caller;

            // The select sound plays even when no point is spent.
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
            bool ret;
            if (talentButton.myParent == null)
            {
                if (CopyOfTalentPointsAvailable > 0)
                {
                    ret = CopyOfTalents[talentButton.talentType].AddPoint();
                    if (ret)
                    {

                        CopyOfTalentPointsAvailable--;

                    }

                }
            }
            else
            {

                // In Load, myParent is assigned only TalentButton tiles or null, so this cast
                // matches what was stored.
                TalentButton parentTalentButton = (TalentButton)talentButton.myParent;

                // The test is an exact match with 5, the highest level the pips show. With the
                // parent at level 4 the child refuses points and nothing is spent.
                if (CopyOfTalents[parentTalentButton.talentType].GetCurrentLevel() == 5)
                {
                    if (CopyOfTalentPointsAvailable > 0)
                    {
                        ret = CopyOfTalents[talentButton.talentType].AddPoint();
                        if (ret)
                        {
                            CopyOfTalentPointsAvailable--;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Moves focus one tile up when an Up link exists. The navigate sound plays even at the top
        /// edge, where focus stays put.
        /// </summary>
        void Button_Handle_ArrowUp(ButtonActionable caller)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            if (caller.Up != null)
            {
                caller.SetFocus(false);
                caller.Up.SetFocus(true);
            }
        }

        /// <summary>
        /// Same as Button_Handle_ArrowUp but follows the Down link. At the bottom row focus stays
        /// put while the sound still plays.
        /// </summary>
        void Button_Handle_ArrowDown(ButtonActionable caller)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            TalentButton talentButton = (TalentButton)caller;
            if (caller.Down != null)
            {
                caller.SetFocus(false);
                caller.Down.SetFocus(true);
            }
        }

        /// <summary>
        /// Same as Button_Handle_ArrowUp but follows the Left link to the same row of the previous
        /// column.
        /// </summary>
        void Button_Handle_ArrowLeft(ButtonActionable caller)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            if (caller.Left != null)
            {
                caller.SetFocus(false);
                caller.Left.SetFocus(true);
            }
        }

        /// <summary>
        /// Same as Button_Handle_ArrowUp but follows the Right link to the same row of the next
        /// column.
        /// </summary>
        void Button_Handle_ArrowRight(ButtonActionable caller)
        {
            SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_Navigate);
            if (caller.Right != null)
            {
                caller.SetFocus(false);
                caller.Right.SetFocus(true);
            }
        }

        /// <summary>
        /// Callback for the save confirmation. On OK, the working point count and a Clone of each
        /// working talent replace the entries in the game stats, fileUtility.SaveStats is called,
        /// and the screen switches to level select. The stats must be written before SaveStats so
        /// the saved state holds the new values.
        /// </summary>
        void Handle_Save_Dialog(bool res)
        {
            if (res)
            {
                // here is the save code now
                screenManager.game.Stats.talentPointsAvailable = CopyOfTalentPointsAvailable;
                foreach (TalentType type in CopyOfTalents.Keys)
                {
                    // Indexer assignment replaces an existing entry or adds a missing one, so
                    // every type in the working copy ends up in the stats dictionary.
                    screenManager.game.Stats.talents.TalentDictionary[type] = CopyOfTalents[type].Clone();
                }

                screenManager.game.fileUtility.SaveStats();

                screenManager.SwitchScreen(ScreenType.Talents, ScreenType.LevelSelect, "");
            }
            else
            {
                isUpdateable = true;
            }
            // Runs on both answers so the background, pips and points text are no longer dimmed.
            this.drawColor = Color.White;
        }

        /// <summary>
        /// Callback for the cancel confirmation. OK leaves for level select without touching the
        /// stats, so every point spent on this screen is discarded with the working copy; declining
        /// re-enables updates so the player can keep editing.
        /// </summary>
        void Handle_Cancel_Dialog(bool res)
        {
            if (res)
            {
                screenManager.SwitchScreen(ScreenType.Talents, ScreenType.LevelSelect, "");                
            }
            else
            {
                isUpdateable = true;
            }
            this.drawColor = Color.White;
        }

        // don't change the talent screen talents unless the player agrees to the save
        void CreateTalentsCopy()
        {
            // Each stored talent is cloned into CopyOfTalents under the same key. Add throws on a
            // key already present, so CopyOfTalents must be empty here; Load recreates it just
            // before calling this.
            foreach (TalentType tt in screenManager.game.Stats.talents.TalentDictionary.Keys)
            {
                Talent tempTalent = screenManager.game.Stats.talents.TalentDictionary[tt].Clone();
                CopyOfTalents.Add(tt, tempTalent);
            }
        }

        /// <summary>
        /// Tiles are updated only while enabled, and all tiles are enabled in Load. Save and Cancel
        /// are updated on every call, after the tiles.
        /// </summary>
        public override void Update(ref GameTime gametime)
        {

            foreach (TalentButton talentButton in TalentButtons.Values)
            {
                if (talentButton.GetEnabled())
                {
                    talentButton.Update(ref gametime);
                }
            }

            foreach (ButtonActionable button in UIButtons)
            {
                button.Update(ref gametime);
            }
        }

        /// <summary>
        /// Draws everything in one sprite batch: background, then the highlight and pips for each
        /// tile, then the buttons, their labels and the remaining points. Later draws cover earlier
        /// ones.
        /// </summary>
        public override void Draw(ref GameTime gametime)
        {
            // Red by default, switched to green when the focused tile could accept a point, using
            // the same tests as Button_Handle_A.
            Color highLightTint = Color.Red;
            graphics.Clear(Color.Black);

            // Deferred sorting keeps submission order. The resolution scale matrix maps the fixed
            // layout coordinates used throughout this screen to the actual output.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, StaticUtilities.GetResolutionScale());

            sb.Draw(backGround, Vector2.Zero, this.drawColor);

            foreach (TalentButton talentButton in TalentButtons.Values)
            {

                // Only the focused tile gets a highlight, and the focus handlers leave a single
                // tile focused.
                if (talentButton.GetFocus())
                {

                    if (talentButton.myParent == null)
                    {
                        // A top tile turns green whenever any point is left.
                        if (CopyOfTalentPointsAvailable > 0)
                        {
                            highLightTint = Color.Green;
                        }
                    }
                    else
                    {
                        TalentButton parentTalentButton = (TalentButton)talentButton.myParent;

                        // A child tile turns green only when both the parent is at exactly level 5
                        // and a point is left, matching the spend rule.
                        if (CopyOfTalents[parentTalentButton.talentType].GetCurrentLevel() == 5 && CopyOfTalentPointsAvailable > 0)
                        {
                            highLightTint = Color.Green;
                        }
                    }

                    // The frame is the tile rectangle grown by 20 in each dimension, placed at the
                    // tile's top-left and shifted by highLightOffset. For example, a 256x150 tile
                    // at (127,112) gets a 276x170 frame.
                    sb.Draw(highLight, new Rectangle((int)talentButton.GetButtonLocation().X, (int)talentButton.GetButtonLocation().Y, talentButton.GetButtonSize().Width + 20, talentButton.GetButtonSize().Height + 20), null, highLightTint, 0, highLightOffset, SpriteEffects.None, 0);

                }

                // Pip i-1 is filled when the working level is at least i. At level 3, pips 0, 1
                // and 2 are drawn checked and pips 3 and 4 get no image.
                for (int i = 1; i < 6; i++)
                {
                    if (CopyOfTalents[talentButton.talentType].GetCurrentLevel() >= i)
                    {
                        // Filled pips use drawColor, so they dim with the background while a
                        // dialog is open; the Save and Cancel buttons below always use White.
                        sb.Draw(checkedPip, talentButton.Pips[i - 1].GetButtonLocation(), this.drawColor);
                    }
                }
            }

            // Draw Save und Cancel buttons
            sb.Draw(SaveButton.GetImage(), SaveButton.GetButtonLocation(), Color.White);
            // The Save label is centred on the button, then nudged right: subtracting 35 from the
            // text width before halving moves it 17.5 pixels right of centre.
            sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[165], new Vector2((SaveButton.GetButtonSize().Width / 2 - (saveTextSize.X - 35) / 2) + SaveButton.GetButtonLocation().X, SaveButton.GetButtonSize().Height / 2 - saveTextSize.Y / 2 + SaveButton.GetButtonLocation().Y), Color.White);
            sb.Draw(CancelButton.GetImage(), CancelButton.GetButtonLocation(), Color.White);
            // The Cancel label is centred the same way, plus a fixed 10 pixels to the right.
            sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[127], new Vector2(CancelButton.GetButtonSize().Width / 2 - cancelTextSize.X / 2 + CancelButton.GetButtonLocation().X + 10, CancelButton.GetButtonSize().Height / 2 - cancelTextSize.Y / 2 + CancelButton.GetButtonLocation().Y), Color.White);

            // The count comes from the working copy, so the number falls as points are spent,
            // before anything is saved.
            sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[166] + CopyOfTalentPointsAvailable.ToString() + StaticUtilities.GetGame().TextDescriptions[167], new Vector2(850, 78), this.drawColor);
            sb.End();
        }

        /// <summary>
        /// Releases everything Load loaded through this screen's ContentManager and disposes the
        /// SpriteBatch; a later Load creates both again.
        /// </summary>
        public override void Unload()
        {
            content.Unload();
            sb.Dispose();
        }

        /// <summary>
        /// Required by IActionListener; this screen ignores action events.
        /// </summary>
        public void CallBack(IActionEvent e)
        {
        }
    }
}
