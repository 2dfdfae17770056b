/*
 * Shows the level-select map: 34 levels laid out as a 3D lattice, a camera that glides to the
 * chosen level, an info pane for that level and three buttons. Load builds the lattice through
 * SetLevelDescriptors, copies saved progress onto each descriptor and starts a flight to the last
 * unlocked level before the first locked one. Each Update reads mouse picks, keys, pad buttons and
 * the stick, moves currentSelectedLevel, and while the state is Flying eases the camera and grows
 * the reticle. Draw shows the info pane only once a flight has ended. Starting a level, going back
 * and opening talents all leave through screenManager.SwitchScreen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ColonyDefense.Audio;
using Microsoft.Xna.Framework.Storage;

namespace ColonyDefense
{
    /// <summary>
    /// Holds both the screen state and the level graph. Load must run before Update or Draw, since
    /// LevelList, Buttons, the camera and every texture are created there.
    /// </summary>
    class LevelSelectScreen : Screen, IActionListener
    {
        /// <summary>
        /// Normal accepts diagonal and arrow-key navigation. Flying means the camera is easing
        /// toward a newly selected level, and that navigation is ignored until it lands.
        /// </summary>
        enum UpdateState { Normal, Flying };

        /// <summary>
        /// One descriptor per level, filled in and linked to each other in SetLevelDescriptors. The
        /// rest of the screen reaches them through LevelList by level number.
        /// </summary>
        LevelDescriptor l1;
        LevelDescriptor l2;
        LevelDescriptor l3;
        LevelDescriptor l4;
        LevelDescriptor l5;
        LevelDescriptor l6;
        LevelDescriptor l7;
        LevelDescriptor l8;
        LevelDescriptor l9;
        LevelDescriptor l10;
        LevelDescriptor l11;
        LevelDescriptor l12;
        LevelDescriptor l13;
        LevelDescriptor l14;
        LevelDescriptor l15;
        LevelDescriptor l16;
        LevelDescriptor l17;
        LevelDescriptor l18;
        LevelDescriptor l19;
        LevelDescriptor l20;
        LevelDescriptor l21;
        LevelDescriptor l22;
        LevelDescriptor l23;
        LevelDescriptor l24;
        LevelDescriptor l25;
        LevelDescriptor l26;
        LevelDescriptor l27;
        LevelDescriptor l28;
        LevelDescriptor l29;
        LevelDescriptor l30;
        LevelDescriptor l31;
        LevelDescriptor l32;
        LevelDescriptor l33;
        LevelDescriptor l34;
        /// <summary>
        /// Keyed 1 through 34 by level number. The arrow-key moves, the saved-stats copy in Load
        /// and the ball-mesh loop in Draw all index it by number, so any other key throws
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<int, LevelDescriptor> LevelList;
        UpdateState updateState;
        InputManager input;
        GraphicsDevice graphics;
        Camera camera;
        Model LevelMapBars;
        Model LevelMapBalls;
        /// <summary>
        /// Seconds since the current flight started. It is reset to 0 on every new selection and
        /// compared with targetTime.
        /// </summary>
        float elapsedTime;
        /// <summary>
        /// Null only until SetLevelDescriptors runs. After that it points into LevelList, and it is
        /// the level that A, Enter, a double click or the Load button starts.
        /// </summary>
        LevelDescriptor currentSelectedLevel;
        MessagePane messagePane;
        SpriteBatch sb;
        Texture2D BackGroundTexture;
        Texture2D MouseTexture;
        Texture2D reticleOuter;
        Vector2 reticlePosition;
        Vector2 reticleOrigin;
        Texture2D infoPaneTexture;
        float reticleScale;
        Vector2 LevelSelectInfoPaneOrigin;
        /// <summary>
        /// Localized UI strings. Entries 13–46 name levels 1–34, and 118–120 give the locked,
        /// completed and open status lines.
        /// </summary>
        Dictionary<int, string> TextDescriptions;
        /// <summary>
        /// Loaded from the localized ReconReports asset; entry 0 is the text of the new-game
        /// dialog.
        /// </summary>
        Dictionary<int, string> TextMessages;
        string levelStatus;
        /// <summary>
        /// Fixed seed, so the same sequence of spin axes is produced each time the screen is built.
        /// </summary>
        Random rnd;
        /// <summary>
        /// Milliseconds since the click that armed isDoubleClick. Update clears the flag once this
        /// reaches doubleClickTargetTime.
        /// </summary>
        double doubleClickElapsedTime;
        bool isDoubleClick;
        double doubleClickTargetTime = 300.0;
        List<ButtonActionable> Buttons;
        ButtonActionable ButtonLoad;
        ButtonActionable ButtonCancel;
        ButtonActionable ButtonTalents;
        Texture2D ButtonTexture;
        Texture2D ButtonHighlight;
        Texture2D ATexture;
        Texture2D BTexture;
        Texture2D YTexture;
        Rectangle ARectangle;
        Rectangle BRectangle;
        Rectangle YRectangle;
        SpriteFont sf;

        /// <summary>
        /// Only stores references and fixed layout values; anything that needs content or text
        /// waits for Load. The reticle sits at 640,360 in the sprite space that Draw scales by
        /// GetResolutionScale, and the info pane and level name are centred on the same x.
        /// </summary>
        public LevelSelectScreen(ref Microsoft.Xna.Framework.Content.ContentManager _content, 
            ref Microsoft.Xna.Framework.Graphics.GraphicsDevice _graphicsDevice, 
            ref ScreenManager _screenManager, ref InputManager _input, string nothing)
        {
            myType = ScreenType.LevelSelect;
            updateState = UpdateState.Normal;
            graphics = _graphicsDevice;
            screenManager = _screenManager;
            input = _input;
            reticlePosition = new Vector2(640f, 360f);
            reticleOrigin = new Vector2(256f, 256f);
            LevelSelectInfoPaneOrigin = new Vector2(140f, 299f);
            rnd = new Random(256);
        }

        public override void Load()
        {
            // Creates a ContentManager of its own for this screen's assets, rooted at "Content".
            content = new ContentManager(screenManager.game.Services, "Content");
            screenActive = true;
            
            // Load the text
            TextDescriptions = StaticUtilities.GetTextMessages();

            string dFile = "Common/XML/ReconReports";
            dFile = StaticUtilities.GetLocalizedName(dFile);
            TextMessages = content.Load<Dictionary<int, string>>(dFile);
            
            LevelMapBars = content.Load<Model>("LevelSelect/levelSelect-bars");
            LevelMapBalls = content.Load<Model>("LevelSelect/levelSelect-balls");
            // The camera starts at cameraOffset looking at the origin, which is where level 1
            // sits. The Flying state set later in Load then glides it from level 1 to the chosen
            // start level.
            camera = new Camera(CameraTypes.ArcBall, ref graphics);
            camera.NearClip = 1.0f;
            camera.Position = cameraOffset;
            camera.Target = Vector3.Zero;
            camera.Orbit(Vector3.UnitX, 0f);

            // Needs TextDescriptions, loaded above, for the level names. It must also run before
            // the MessagePane below, which reads currentSelectedLevel, and this call sets that to
            // level 1.
            SetLevelDescriptors();

            messagePane = new MessagePane(ref graphics, ref content);
            messagePane.AddMessage(currentSelectedLevel.levelName, MessagePane.MsgOptions.SelectCancel);

            sb = new SpriteBatch(graphics);
            sf = content.Load<SpriteFont>("UI/Futura-Bold");
            
            BackGroundTexture = content.Load<Texture2D>("UI/Space-NoPlanets");
            MouseTexture = content.Load<Texture2D>("Common/Textures/Pointer");
            reticleOuter = content.Load<Texture2D>("Common/Textures/Planet-Reticle-Outer");
            infoPaneTexture = content.Load<Texture2D>("LevelSelect/infoPane");

            // Copies saved progress onto the matching descriptors. The numbers become strings here
            // so Draw can print them directly. Every stats key must be a level number from 1 to
            // 34.
            foreach (int x in screenManager.game.Stats.LevelStats.Keys)
            {
                LevelList[x].completed = screenManager.game.Stats.LevelStats[x].LevelComplete;
                LevelList[x].creditsRemaining = screenManager.game.Stats.LevelStats[x].LevelCreditsRemaining.ToString();
                LevelList[x].locked = screenManager.game.Stats.LevelStats[x].LevelLocked;
                LevelList[x].popRemaining = screenManager.game.Stats.LevelStats[x].LevelPopulationRemaining.ToString();
            }

            // Walks the stats in level order, stops at the first locked level and keeps the last
            // unlocked one before it. Example: levels 1–3 unlocked and 4 locked gives firstFree =
            // 3. If level 1 is locked the loop breaks at once and firstFree stays 1. The stats
            // keys must run from 1 to Count without gaps.
            int firstFree = 1;
            for (int i = 1; i <= screenManager.game.Stats.LevelStats.Count; i++)
            {
                if(!screenManager.game.Stats.LevelStats[i].LevelLocked)
                {
                    firstFree = i;
                }
                if (screenManager.game.Stats.LevelStats[i].LevelLocked)
                {
                    break;
                }
            }

            // Starts a flight rather than placing the camera, so the player sees it move from
            // level 1 to this level over targetTime.
            cameraPositionTarget = LevelList[firstFree].levelPosition + cameraOffset;
            cameraTargetTarget = LevelList[firstFree].levelPosition;
            updateState = UpdateState.Flying;
            elapsedTime = 0f;
            currentSelectedLevel = LevelList[firstFree];
            
            SetMessage();

            SoundInterface.PlayGamePlayMusic(GamePlayMusic.Music_PlanetSelectionScreen);

            // For a new game the screen stops updating until the dialog is dismissed;
            // NewGameResponseCallback turns updates back on.
            if (screenManager.game.newGame)
            {
                isUpdateable = false;
                screenManager.dialogManager.AddDialog(TextMessages[0], 1000, 650, Dialogs.ButtonStyle.Ok, new Dialogs.DialogResponseDelegate(NewGameResponseCallback));
            }

            ButtonTexture = content.Load<Texture2D>("UI/MenuButton");
            ButtonHighlight = content.Load<Texture2D>("UI/MenuButtonHighLight");
            ATexture = content.Load<Texture2D>("UI/A");
            BTexture = content.Load<Texture2D>("UI/B");
            YTexture = content.Load<Texture2D>("UI/Y");
            // Small glyph icons placed inside the left end of each button. The A icon at x 147
            // sits 38 pixels into ButtonLoad, which spans x 109 to 463 and y 611 to 649.
            ARectangle = new Rectangle(147, 619, 24, 24);
            BRectangle = new Rectangle(499, 619, 24, 24);
            YRectangle = new Rectangle(854, 619, 24, 24);

            // Three buttons in one row, each 354 by 38, at x 109, 462 and 817. Each sends a left
            // click to the same handler as the matching pad button, and all share Handle_MouseOver
            // for focus.
            Buttons = new List<ButtonActionable>();

            ButtonLoad = new ButtonActionable();
            ButtonLoad.SetButtonSize(new Rectangle(0, 0, 354, 38));
            ButtonLoad.SetButtonLocation(new Vector2(109, 611));
            ButtonLoad.SetInput(input);
            ButtonLoad.Text = "Load Level";
            ButtonLoad.SetEnabled(true);
            ButtonLoad.SetVisible(true);
            ButtonLoad.SetFocus(false);
            ButtonLoad.LeftClickDelegate = new ButtonActionable.OnLeftClick(Handle_A);
            ButtonLoad.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);
            
            ButtonCancel = new ButtonActionable();
            ButtonCancel.SetButtonSize(new Rectangle(0, 0, 354, 38));
            ButtonCancel.SetButtonLocation(new Vector2(462, 611));
            ButtonCancel.SetInput(input);
            ButtonCancel.Text = "Back to Main";
            ButtonCancel.SetEnabled(true);
            ButtonCancel.SetVisible(true);
            ButtonCancel.SetFocus(false);
            ButtonCancel.LeftClickDelegate = new ButtonActionable.OnLeftClick(Handle_B);
            ButtonCancel.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);
            
            ButtonTalents = new ButtonActionable();
            ButtonTalents.SetButtonSize(new Rectangle(0, 0, 354, 38));
            ButtonTalents.SetButtonLocation(new Vector2(817, 611));
            ButtonTalents.SetInput(input);
            ButtonTalents.Text = "Spend Talent Points";
            ButtonTalents.SetEnabled(true);
            ButtonTalents.SetVisible(true);
            ButtonTalents.SetFocus(false);
            ButtonTalents.LeftClickDelegate = new ButtonActionable.OnLeftClick(Handle_Y);
            ButtonTalents.MouseOverDelegate = new ButtonActionable.OnMouseOver(Handle_MouseOver);

            Buttons.Add(ButtonLoad);
            Buttons.Add(ButtonCancel);
            Buttons.Add(ButtonTalents);
        }

        /// <summary>
        /// Clears focus on every button before focusing the hovered one, so at most one button gets
        /// the highlight that Draw paints over focused buttons.
        /// </summary>
        void Handle_MouseOver(ButtonActionable btn)
        {
            foreach (ButtonActionable b in Buttons)
            {
                b.SetFocus(false);
            }

            btn.SetFocus(true);

            ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_Navigate);
        }

        /// <summary>
        /// Same start path as the A key and a double click. A locked or missing selection does
        /// nothing here. An unlocked one is passed to the Level screen as "Level" plus its number,
        /// e.g. "Level7".
        /// </summary>
        void Handle_A(ButtonActionable b)
        {
            if (currentSelectedLevel != null && !currentSelectedLevel.locked)
            {
                ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_ButtonSelect);
                ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_StartLevel);
                screenManager.SwitchScreen(ScreenType.LevelSelect, ScreenType.Level, "Level" + currentSelectedLevel.levelNumber.ToString());
            }
        }

        void Handle_B(ButtonActionable b)
        {
            ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_ButtonCancel);
            screenManager.SwitchScreen(ScreenType.LevelSelect, ScreenType.MainMenu, "");
        }

        void Handle_Y(ButtonActionable b)
        {
            ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_ButtonSelect);
            screenManager.SwitchScreen(ScreenType.LevelSelect, ScreenType.Talents, "");
        }

        /// <summary>
        /// The response is ignored. Dismissing the dialog re-enables updates and clears newGame, so
        /// the dialog is not shown again on a later Load.
        /// </summary>
        private void NewGameResponseCallback(bool response)
        {
            isUpdateable = true;
            screenManager.game.newGame = false;
        }

        /// <summary>
        /// Flight length in seconds, shared by the camera easing and the reticle growth.
        /// </summary>
        const float targetTime = 0.5f;
        /// <summary>
        /// Added to a level's position to get the camera position: 300 units up and 300 toward +Z,
        /// so the camera looks down at the level at 45 degrees.
        /// </summary>
        Vector3 cameraOffset = new Vector3(0.0f, 300f, 300f);

        /// <summary>
        /// Targets of the current flight. The camera eases toward them while Flying and snaps onto
        /// them when the flight ends.
        /// </summary>
        Vector3 cameraTargetTarget = Vector3.Zero;
        Vector3 cameraPositionTarget = Vector3.Zero;
        

        float reticleInTransitScale = 0.2f;
        /// <summary>
        /// Reticle scale once a flight is done. Draw compares reticleScale with this exactly to
        /// decide whether to show the info pane. That works because the end of a flight assigns
        /// this value directly.
        /// </summary>
        float reticleTargetedScale = 0.5f;

        public override void Update(ref GameTime gametime)
        {
            // Double-click window: 300 ms after the arming click, the flag and timer reset, so a
            // later click counts as a first click again.
            if (isDoubleClick)
            {
                doubleClickElapsedTime += gametime.ElapsedGameTime.TotalMilliseconds;

                if (doubleClickElapsedTime >= doubleClickTargetTime)
                {
                    isDoubleClick = false;
                    doubleClickElapsedTime = 0.0;
                }
            }

            // Spin advances by a fixed 0.005 radians per Update, not scaled by time. At 60 updates
            // a second that is 0.3 radians a second.
            foreach (LevelDescriptor l in LevelList.Values)
            {
                l.rotation += 0.005f;
            }

            foreach (ButtonActionable b in Buttons)
            {
                b.Update(ref gametime);
            }

            // Builds a pick ray from the mouse. The screen point is unprojected at depths 0 and
            // 0.99 with an identity world matrix, and the ray runs from the near point toward the
            // far one in world space.
            if (input.IsMouseClick(InputManager.MouseButtonType.Left))
            {
                Vector3 lineStart = new Vector3(input.MouseX, input.MouseY, 0);
                Vector3 lineEnd = new Vector3(input.MouseX, input.MouseY, 0.99f);
                Vector3 nearVector = graphics.Viewport.Unproject(lineStart, camera.Projection, camera.View, Matrix.CreateTranslation(0, 0, 0));
                Vector3 farVector = graphics.Viewport.Unproject(lineEnd, camera.Projection, camera.View, Matrix.CreateTranslation(0, 0, 0));
                Vector3 direction = farVector - nearVector;
                direction.Normalize();
                Ray ray = new Ray(nearVector, direction);
                
                float? distance = null;

                // The first click arms isDoubleClick; a second click within doubleClickTargetTime
                // (300 ms) that lands on the already selected level starts it. Any other click
                // arms it and goes on to the pick below.
                if (currentSelectedLevel != null)
                    ray.Intersects(ref currentSelectedLevel.boundingSphere, out distance);
                // Uses distance from the test against the current selection just above. With no
                // selection, distance stays null and the click only arms the flag.
                if (isDoubleClick && distance != null)
                {
                    if (doubleClickElapsedTime <= doubleClickTargetTime)
                    {
                        if (!currentSelectedLevel.locked)
                        {
                            ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_ButtonSelect);
                            ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_StartLevel);
                            screenManager.SwitchScreen(ScreenType.LevelSelect, ScreenType.Level, "Level" + currentSelectedLevel.levelNumber.ToString());
                            return;
                        }
                        else
                        {
                            // A locked level is not started. The cancel sound plays and the click
                            // goes on to the pick below.
                            SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_HUD_TowerCancel, 0.0f, Vector3.Zero);
                        }
                    }
				}
				else
				{
                    isDoubleClick = true;
				}

                // Tests every level sphere. Each hit overwrites the selection and restarts a
                // flight, so when the ray passes through two spheres the later one in enumeration
                // wins, not the nearest. Clicking the current level again also restarts its
                // flight, which only replays the reticle growth.
                foreach (LevelDescriptor l in LevelList.Values)
                {
                    ray.Intersects(ref l.boundingSphere, out distance);
                    if (distance != null)
                    {
                        cameraPositionTarget = l.levelPosition + cameraOffset;
                        cameraTargetTarget = l.levelPosition;
                        updateState = UpdateState.Flying;
                        elapsedTime = 0f;
                        currentSelectedLevel = l;
                    }
                }
            }

            // Confirm input: A, Enter or pad A starts the selected level when it is unlocked.
            // Otherwise a cancel sound plays and the screen stays.
            if (currentSelectedLevel != null)
            {
                if (input.WasKeyPressed(Keys.A) || input.WasKeyPressed(Keys.Enter) || input.WasButtonPressed(1, InputManager.ButtonType.A))
                {
                    if (!currentSelectedLevel.locked)
                    {
                        ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_ButtonSelect);
                        ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_StartLevel);
                        screenManager.SwitchScreen(ScreenType.LevelSelect, ScreenType.Level, "Level" + currentSelectedLevel.levelNumber.ToString());
                        return;
                    }
                    else
                    {
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_HUD_TowerCancel, 0.0f, Vector3.Zero);
                    }
                }
            }

            // B, Escape or pad B returns to the main menu and ends this Update at once.
            if (input.WasKeyPressed(Keys.B) || input.WasKeyPressed(Keys.Escape) || input.WasButtonPressed(1, InputManager.ButtonType.B))
            {
                ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_ButtonCancel);
                screenManager.SwitchScreen(ScreenType.LevelSelect, ScreenType.MainMenu, "");
                return;
            }

            // Diagonal moves follow the lattice links and are taken only while not Flying, so a
            // held stick steps one level per flight, about every 0.5 s. Pad input needs both D-pad
            // directions pressed in the same frame. The stick counts by sign alone, so any X < 0
            // with Y > 0 means forward-left. A null link leaves the selection unchanged.
            if (updateState == UpdateState.Normal)
            {
                // LEFT
                if ((input.WasButtonPressed(1, InputManager.ButtonType.D_Up) && input.WasButtonPressed(1, InputManager.ButtonType.D_Left))
                    || ((input.LeftStickValue(1).X < 0) && (input.LeftStickValue(1).Y > 0)))
                {
                    if (currentSelectedLevel.FLeft != null)
                    {
                        ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_PlanetMove);
                        cameraPositionTarget = currentSelectedLevel.FLeft.levelPosition + cameraOffset;
                        cameraTargetTarget = currentSelectedLevel.FLeft.levelPosition;
                        updateState = UpdateState.Flying;
                        elapsedTime = 0f;
                        currentSelectedLevel = currentSelectedLevel.FLeft;
                    }
                }

                // RIGHT
                if ((input.WasButtonPressed(1, InputManager.ButtonType.D_Up) && input.WasButtonPressed(1, InputManager.ButtonType.D_Right))
                    || ((input.LeftStickValue(1).X > 0) && (input.LeftStickValue(1).Y > 0)))
                {
                    if (currentSelectedLevel.FRight != null)
                    {
                        ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_PlanetMove);
                        cameraPositionTarget = currentSelectedLevel.FRight.levelPosition + cameraOffset;
                        cameraTargetTarget = currentSelectedLevel.FRight.levelPosition;
                        updateState = UpdateState.Flying;
                        elapsedTime = 0f;
                        currentSelectedLevel = currentSelectedLevel.FRight;
                    }
                }

                //BACK LEFT
                if ((input.WasButtonPressed(1, InputManager.ButtonType.D_Down) && input.WasButtonPressed(1, InputManager.ButtonType.D_Left))
                    || ((input.LeftStickValue(1).X < 0) && (input.LeftStickValue(1).Y < 0)))
                {
                    if (currentSelectedLevel.BLeft != null)
                    {
                        ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_PlanetMove);
                        cameraPositionTarget = currentSelectedLevel.BLeft.levelPosition + cameraOffset;
                        cameraTargetTarget = currentSelectedLevel.BLeft.levelPosition;
                        updateState = UpdateState.Flying;
                        elapsedTime = 0f;
                        currentSelectedLevel = currentSelectedLevel.BLeft;
                    }
                }

                //BACK RIGHT
                if ((input.WasButtonPressed(1, InputManager.ButtonType.D_Down) && input.WasButtonPressed(1, InputManager.ButtonType.D_Right))
                    || ((input.LeftStickValue(1).X > 0) && (input.LeftStickValue(1).Y < 0)))
                {
                    if (currentSelectedLevel.BRight != null)
                    {
                        ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_PlanetMove);
                        cameraPositionTarget = currentSelectedLevel.BRight.levelPosition + cameraOffset;
                        cameraTargetTarget = currentSelectedLevel.BRight.levelPosition;
                        updateState = UpdateState.Flying;
                        elapsedTime = 0f;
                        currentSelectedLevel = currentSelectedLevel.BRight;
                    }
                }

                //FORWARD A.K.A. "UP"
                if (input.WasKeyPressed(Keys.Up) || input.WasKeyPressed(Keys.Right))
                {
                    // Arrow keys ignore the lattice links and step through level numbers in order,
                    // held at 34 here and at 1 below. For example, from level 10, Up or Right goes
                    // to 11, even though 11 is not linked to 10.
                    if (currentSelectedLevel.levelNumber < 34)
                    {
                        ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_PlanetMove);
                        cameraPositionTarget = LevelList[currentSelectedLevel.levelNumber + 1].levelPosition + cameraOffset;
                        cameraTargetTarget = LevelList[currentSelectedLevel.levelNumber + 1].levelPosition;
                        updateState = UpdateState.Flying;
                        elapsedTime = 0f;
                        currentSelectedLevel = LevelList[currentSelectedLevel.levelNumber + 1];
                    }
                }

                //BACK A.K.A. "DOWN"
                if (input.WasKeyPressed(Keys.Left) || input.WasKeyPressed(Keys.Down))
                {
                    if (currentSelectedLevel.levelNumber > 1)
                    {
                        ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_PlanetMove);
                        cameraPositionTarget = LevelList[currentSelectedLevel.levelNumber - 1].levelPosition + cameraOffset;
                        cameraTargetTarget = LevelList[currentSelectedLevel.levelNumber - 1].levelPosition;
                        updateState = UpdateState.Flying;
                        elapsedTime = 0f;
                        currentSelectedLevel = LevelList[currentSelectedLevel.levelNumber - 1];
                    }
                }
            }

            // Each frame eases from the camera's present position, not from where the flight
            // began, using the amount elapsedTime/targetTime. Because the start keeps moving, the
            // camera closes in faster than a single SmoothStep curve would. At 0.25 s the amount
            // is 0.5, which SmoothStep maps to half of the remaining distance.
            if (updateState == UpdateState.Flying)
            {
                elapsedTime += (float)gametime.ElapsedGameTime.TotalSeconds;
                if (elapsedTime >= targetTime)
                {
                    // At targetTime the camera snaps exactly onto the targets and the selection
                    // sound plays. reticleScale is set to exactly reticleTargetedScale, so Draw
                    // shows the info pane. The return skips the talents check for this one frame.
                    camera.Position = cameraPositionTarget;
                    camera.Target = cameraTargetTarget;
                    updateState = UpdateState.Normal;
                    ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_PlanetSelection);
                    reticleScale = reticleTargetedScale;
                    return;
                }
                else
                {
                    camera.Position = Vector3.SmoothStep(camera.Position, cameraPositionTarget, elapsedTime / targetTime);
                    camera.Target = Vector3.SmoothStep(camera.Target, cameraTargetTarget, elapsedTime / targetTime);
                    // The reticle grows linearly from 0 to 0.5 during the flight, e.g. 0.25 at
                    // 0.25 s.
                    reticleScale = reticleTargetedScale * elapsedTime / targetTime;
                }
            }

            // Y key or pad Y opens the talents screen. It is checked after the flight code, so it
            // can fire while Flying too.
            if (input.WasButtonPressed(1, InputManager.ButtonType.Y) || input.WasKeyPressed(Keys.Y))
            {
                ColonyDefense.Audio.SoundInterface.PlayMenuSFX(Audio.MenuSfx.SFX_Menu_ButtonSelect);
                screenManager.SwitchScreen(ScreenType.LevelSelect, ScreenType.Talents, "");
            }

        }

        public override void Draw(ref GameTime gametime)
        {
            graphics.Clear(Microsoft.Xna.Framework.Graphics.Color.CornflowerBlue);
            // camera.Update runs before the mesh loops copy camera.View and camera.Projection into
            // their effects.
            camera.Update();
            graphics.Clear(Microsoft.Xna.Framework.Graphics.Color.Black);

            // Sprites are drawn in a layout that StaticUtilities.GetResolutionScale scales to the
            // device. The background goes first, under the 3D pass.
            sb.Begin(SpriteBlendMode.AlphaBlend, Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred, Microsoft.Xna.Framework.Graphics.SaveStateMode.None, StaticUtilities.GetResolutionScale());
            sb.Draw(BackGroundTexture, Vector2.Zero, Microsoft.Xna.Framework.Graphics.Color.White);
            sb.End();

            // Level balls are drawn first with the 3D render state. The translucent bars follow
            // under Set3DTransparentModel so they blend over the balls.
            StaticUtilities.Set3DRenderState(ref graphics);

            int levelNum = 1;
            // Meshes whose parent bone name starts with "l" are treated as level balls and matched
            // to LevelList in mesh order, starting at 1. levelNum advances once per effect, not
            // per mesh, so the numbering lines up only when each level mesh has one effect. More
            // than 34 such effects would hit a missing key. Other meshes get only their bone
            // transform.
            foreach (ModelMesh mesh in LevelMapBalls.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    if (mesh.ParentBone.Parent.Name.Substring(0,1) == "l")
                    {
                        // Spins the ball about its own axis before the bone transform places it,
                        // so it turns in place.
                        effect.World = Matrix.CreateFromAxisAngle(LevelList[levelNum].rotationAxis, LevelList[levelNum].rotation) * mesh.ParentBone.Parent.Transform;
                        levelNum++;
                        effect.Alpha = 1.0f;
                    }
                    else
                    {
                        effect.World = Matrix.Identity * mesh.ParentBone.Parent.Transform;
                    }
                    effect.View = camera.View;
                    effect.Projection = camera.Projection;
                }
                mesh.Draw();
            }

            StaticUtilities.Set3DTransparentModel(ref graphics);

            // Draw the bars of the cube
            foreach (ModelMesh mesh in LevelMapBars.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = Matrix.Identity * mesh.ParentBone.Parent.Transform;
                    // Bars are drawn in yellow at 10% opacity, so the lattice frame stays faint
                    // around the balls.
                    effect.Alpha = 0.1f;
                    effect.DiffuseColor = Microsoft.Xna.Framework.Graphics.Color.Yellow.ToVector3();
                    effect.View = camera.View;
                    effect.Projection = camera.Projection;
                }
                mesh.Draw();
            }

            sb.Begin(SpriteBlendMode.AlphaBlend, Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred, Microsoft.Xna.Framework.Graphics.SaveStateMode.None, StaticUtilities.GetResolutionScale());
            // The reticle stays at a fixed screen point and turns at 2 radians per second of real
            // time about reticleOrigin. Its scale comes from Update.
            sb.Draw(reticleOuter, reticlePosition, null, Microsoft.Xna.Framework.Graphics.Color.LightBlue, (float)gametime.TotalRealTime.TotalSeconds * 2f, reticleOrigin, reticleScale, SpriteEffects.None, 0);

            // compose the text
            if (reticleScale == reticleTargetedScale)
            {
                // Runs only after a flight has finished. The pane is scaled 2.5 times reticleScale
                // in width and 2 times in height, i.e. 1.25 by 1.0 at 0.5. It is centred on x 640
                // at the top of the title-safe area: x = 640 - width*1.25/2.
                sb.Draw(infoPaneTexture, new Vector2(640-(infoPaneTexture.Width*reticleScale*2.5f)/2.0f, graphics.Viewport.TitleSafeArea.Top), null, Microsoft.Xna.Framework.Graphics.Color.White, 0, Vector2.Zero, new Vector2(reticleScale * 2.5f, reticleScale * 2.0f), SpriteEffects.None, 0);
                // The level name is centred on x 640, 20 pixels below the title-safe top. The
                // status line goes 110 below that top, and population and credits are left-aligned
                // at x 580 on the rows at 50 and 75.
                sb.DrawString(messagePane.spriteFont, currentSelectedLevel.levelName, new Vector2(640 - messagePane.spriteFont.MeasureString(currentSelectedLevel.levelName).X / 2.0f, graphics.Viewport.TitleSafeArea.Top + 20), Microsoft.Xna.Framework.Graphics.Color.White);
                // Locked wins over completed: entry 118 for locked, 119 for completed, 120 for
                // unlocked but not completed. The locked status is drawn in red.
                if (currentSelectedLevel.locked)
                {
                    levelStatus = TextDescriptions[118];
                }
                else
                {
                    if (currentSelectedLevel.completed)
                    {
                        levelStatus = TextDescriptions[119];
                    }
                    else
                    {
                        levelStatus = TextDescriptions[120];
                    }
                }

                sb.DrawString(messagePane.spriteFont, levelStatus, new Vector2(640 - messagePane.spriteFont.MeasureString(levelStatus).X / 2.0f, graphics.Viewport.TitleSafeArea.Top + 110f), currentSelectedLevel.locked ? Microsoft.Xna.Framework.Graphics.Color.Red : Microsoft.Xna.Framework.Graphics.Color.White );
                sb.DrawString(messagePane.spriteFont, currentSelectedLevel.popRemaining, new Vector2(580, graphics.Viewport.TitleSafeArea.Top + 50), Microsoft.Xna.Framework.Graphics.Color.White);
                sb.DrawString(messagePane.spriteFont, currentSelectedLevel.creditsRemaining, new Vector2(580, graphics.Viewport.TitleSafeArea.Top + 75), Microsoft.Xna.Framework.Graphics.Color.White);
            }
			
			// Draws each button's background at its rectangle, with the highlight texture over it
			// while the button has focus.
			foreach (ButtonActionable button in Buttons)
			{
				sb.Draw(ButtonTexture, new Rectangle((int)button.GetButtonLocation().X, (int)button.GetButtonLocation().Y, button.GetButtonSize().Width, button.GetButtonSize().Height), null, Microsoft.Xna.Framework.Graphics.Color.White);
				if (button.GetFocus())
				{
					sb.Draw(ButtonHighlight, new Rectangle((int)button.GetButtonLocation().X, (int)button.GetButtonLocation().Y, button.GetButtonSize().Width, button.GetButtonSize().Height), null, Microsoft.Xna.Framework.Graphics.Color.White);
				}
			}
            
            sb.Draw(ATexture, ARectangle, Microsoft.Xna.Framework.Graphics.Color.White);
            sb.Draw(BTexture, BRectangle, Microsoft.Xna.Framework.Graphics.Color.White);
            sb.Draw(YTexture, YRectangle, Microsoft.Xna.Framework.Graphics.Color.White);

            // Labels come from TextDescriptions entries 178–180 of StaticUtilities.GetGame(), not
            // from this screen's field, and are centred in each button. Width / 2 is integer
            // division, so for a 354-wide button at x 109 and a 100-pixel label the x is 109 + 177
            // - 50 = 236.
            Vector2 stringSize = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[178]);
            Vector2 dest1 = 
                new Vector2(ButtonLoad.GetButtonLocation().X + ((ButtonLoad.GetButtonSize().Width / 2) - (stringSize.X/2.0f)), 
                    ButtonLoad.GetButtonLocation().Y + ((ButtonLoad.GetButtonSize().Height / 2) - (stringSize.Y / 2.0f)));
            sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[178], dest1, Microsoft.Xna.Framework.Graphics.Color.White);

            Vector2 stringSize2 = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[179]);
            Vector2 dest2 =
                new Vector2(ButtonCancel.GetButtonLocation().X + ((ButtonCancel.GetButtonSize().Width / 2) - (stringSize2.X / 2.0f)),
                    ButtonCancel.GetButtonLocation().Y + ((ButtonCancel.GetButtonSize().Height / 2) - (stringSize2.Y / 2.0f)));
            sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[179], dest2, Microsoft.Xna.Framework.Graphics.Color.White);

            Vector2 stringSize3 = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[180]);
            Vector2 dest3 =
                new Vector2(ButtonTalents.GetButtonLocation().X + ((ButtonTalents.GetButtonSize().Width / 2) - (stringSize3.X / 2.0f)),
                    ButtonTalents.GetButtonLocation().Y + ((ButtonTalents.GetButtonSize().Height / 2) - (stringSize3.Y / 2.0f)));
            sb.DrawString(sf, StaticUtilities.GetGame().TextDescriptions[180], dest3, Microsoft.Xna.Framework.Graphics.Color.White);
            
            sb.End();
        }

        /// <summary>
        /// Builds the level lattice. Row r (0 to 8) lies at z = -200r, with levels 200 apart in x
        /// (400 in the last row). The rows hold 1, 2, 3, 4, 5, 6, 7, 4 and 2 levels. Init takes
        /// FLeft, FRight, Forward, BLeft, BRight and Back in that order. Forward links point into
        /// the next row and back links into the previous one; Forward and Back are always null
        /// here.
        /// </summary>
        void SetLevelDescriptors()
        {
            LevelList = new Dictionary<int, LevelDescriptor>(34);

            // All 34 objects are created before any Init, because each Init stores references to
            // neighbours that may come later in the numbering.
            l1 = new LevelDescriptor();
            l2 = new LevelDescriptor();
            l3 = new LevelDescriptor();
            l4 = new LevelDescriptor();
            l5 = new LevelDescriptor();
            l6 = new LevelDescriptor();
            l7 = new LevelDescriptor();
            l8 = new LevelDescriptor();
            l9 = new LevelDescriptor();
            l10 = new LevelDescriptor();
            l11 = new LevelDescriptor();
            l12 = new LevelDescriptor();
            l13 = new LevelDescriptor();
            l14 = new LevelDescriptor();
            l15 = new LevelDescriptor();
            l16 = new LevelDescriptor();
            l17 = new LevelDescriptor();
            l18 = new LevelDescriptor();
            l19 = new LevelDescriptor();
            l20 = new LevelDescriptor();
            l21 = new LevelDescriptor();
            l22 = new LevelDescriptor();
            l23 = new LevelDescriptor();
            l24 = new LevelDescriptor();
            l25 = new LevelDescriptor();
            l26 = new LevelDescriptor();
            l27 = new LevelDescriptor();
            l28 = new LevelDescriptor();
            l29 = new LevelDescriptor();
            l30 = new LevelDescriptor();
            l31 = new LevelDescriptor();
            l32 = new LevelDescriptor();
            l33 = new LevelDescriptor();
            l34 = new LevelDescriptor();
            
            // Level n is named by TextDescriptions[n + 12]. Each Init draws four values from the
            // shared rnd in call order, so reordering these calls changes the spin axis of every
            // later level.
            l1.Init(Vector3.Zero, l2, l3, null, null, null, null, 1, TextDescriptions[13], ref rnd);
            LevelList.Add(1, l1);
            l2.Init(new Vector3(-100.0f, 0f, -200f), l4, l5, null, null, l1, null, 2, TextDescriptions[14], ref rnd);
            LevelList.Add(2, l2);
            l3.Init(new Vector3(100f, 0f, -200f), l5, l6, null, l1, null, null, 3, TextDescriptions[15], ref rnd);
            LevelList.Add(3, l3);
            l4.Init(new Vector3(-200f, 0f, -400f), l7, l8, null, null, l2, null, 4, TextDescriptions[16], ref rnd);
            LevelList.Add(4, l4);
            l5.Init(new Vector3(0f, 0f, -400f), l8, l9, null, l2, l3, null, 5, TextDescriptions[17], ref rnd);
            LevelList.Add(5, l5);
            l6.Init(new Vector3(200f, 0f, -400f), l9, l10, null, l3, null, null, 6, TextDescriptions[18], ref rnd);
            LevelList.Add(6, l6);
            l7.Init(new Vector3(-300f, 0f, -600f), l11, l12, null, null, l4, null, 7, TextDescriptions[19], ref rnd);
            LevelList.Add(7, l7);
            l8.Init(new Vector3(-100f, 0f, -600f), l12, l13, null, l4, l5, null, 8, TextDescriptions[20], ref rnd);
            LevelList.Add(8, l8);
            l9.Init(new Vector3(100f, 0f, -600f), l13, l14, null, l5, l6, null, 9, TextDescriptions[21], ref rnd);
            LevelList.Add(9, l9);
            l10.Init(new Vector3(300f, 0f, -600f), l14, l15, null, l6, null, null, 10, TextDescriptions[22], ref rnd);
            LevelList.Add(10, l10);
            l11.Init(new Vector3(-400f, 0f, -800f), l16, l17, null, null, l7, null, 11, TextDescriptions[23], ref rnd);
            LevelList.Add(11, l11);
            l12.Init(new Vector3(-200f, 0f, -800f), l17, l18, null, l7, l8, null, 12, TextDescriptions[24], ref rnd);
            LevelList.Add(12, l12);
            l13.Init(new Vector3(0f, 0f, -800f), l18, l19, null, l8, l9, null, 13, TextDescriptions[25], ref rnd);
            LevelList.Add(13, l13);
            l14.Init(new Vector3(200f, 0f, -800f), l19, l20, null, l9, l10, null, 14, TextDescriptions[26], ref rnd);
            LevelList.Add(14, l14);
            l15.Init(new Vector3(400f, 0f, -800f), l20, l21, null, l10, null, null, 15, TextDescriptions[27], ref rnd);
            LevelList.Add(15, l15);
            l16.Init(new Vector3(-500f, 0f, -1000f), l22, l23, null, null, l11, null, 16, TextDescriptions[28], ref rnd);
            LevelList.Add(16, l16);
            l17.Init(new Vector3(-300f, 0f, -1000f), l23, l24, null, l11, l12, null, 17, TextDescriptions[29], ref rnd);
            LevelList.Add(17, l17);
            l18.Init(new Vector3(-100f, 0f, -1000f), l24, l25, null, l12, l13, null, 18, TextDescriptions[30], ref rnd);
            LevelList.Add(18, l18);
            l19.Init(new Vector3(100f, 0f, -1000f), l25, l26, null, l13, l14, null, 19, TextDescriptions[31], ref rnd);
            LevelList.Add(19, l19);
            l20.Init(new Vector3(300f, 0f, -1000f), l26, l27, null, l14, l15, null, 20, TextDescriptions[32], ref rnd);
            LevelList.Add(20, l20);
            l21.Init(new Vector3(500f, 0f, -1000f), l27, l28, null, l15, null, null, 21, TextDescriptions[33], ref rnd);
            LevelList.Add(21, l21);
            // From row 22–28 the lattice narrows. Levels 22 and 28 have no forward links, and 23
            // and 27 keep only the link toward the centre (29 and 32).
            l22.Init(new Vector3(-600f, 0f, -1200f), null, null, null, null, l16, null, 22, TextDescriptions[34], ref rnd);
            LevelList.Add(22, l22);
            l23.Init(new Vector3(-400f, 0f, -1200f), null, l29, null, l16, l17, null, 23, TextDescriptions[35], ref rnd);
            LevelList.Add(23, l23);
            l24.Init(new Vector3(-200f, 0f, -1200f), l29, l30, null, l17, l18, null, 24, TextDescriptions[36], ref rnd);
            LevelList.Add(24, l24);
            l25.Init(new Vector3(0f, 0f, -1200f), l30, l31, null, l18, l19, null, 25, TextDescriptions[37], ref rnd);
            LevelList.Add(25, l25);
            l26.Init(new Vector3(200f, 0f, -1200f), l31, l32, null, l19, l20, null, 26, TextDescriptions[38], ref rnd);
            LevelList.Add(26, l26);
            l27.Init(new Vector3(400f, 0f, -1200f), l32, null, null, l20, l21, null, 27, TextDescriptions[39], ref rnd);
            LevelList.Add(27, l27);
            l28.Init(new Vector3(600f, 0f, -1200f), null, null, null, l21, null, null, 28, TextDescriptions[40], ref rnd);
            LevelList.Add(28, l28);
            l29.Init(new Vector3(-300f, 0f, -1400f), null, l33, null, l23, l24, null, 29, TextDescriptions[41], ref rnd);
            LevelList.Add(29, l29);
            l30.Init(new Vector3(-100f, 0f, -1400f), l33, null, null, l24, l25, null, 30, TextDescriptions[42], ref rnd);
            LevelList.Add(30, l30);
            l31.Init(new Vector3(100f, 0f, -1400f), null, l34, null, l25, l26, null, 31, TextDescriptions[43], ref rnd);
            LevelList.Add(31, l31);
            l32.Init(new Vector3(300f, 0f, -1400f), l34, null, null, l26, l27, null, 32, TextDescriptions[44], ref rnd);
            LevelList.Add(32, l32);
            l33.Init(new Vector3(-200f, 0f, -1600f), null, null, null, l29, l30, null, 33, TextDescriptions[45], ref rnd);
            LevelList.Add(33, l33);
            l34.Init(new Vector3(200f, 0f, -1600f), null, null, null, l31, l32, null, 34, TextDescriptions[46], ref rnd);
            LevelList.Add(34, l34);

            // Default selection, so Load can build the MessagePane before the saved stats choose
            // the real start level.
            currentSelectedLevel = l1;
        }

        /// <summary>
        /// Clears before adding, so the pane holds only the current level's name.
        /// </summary>
        void SetMessage()
        {
            messagePane.ClearAllMessages();
            messagePane.AddMessage(currentSelectedLevel.levelName, MessagePane.MsgOptions.SelectCancel);
        }

        void DrawSkyBox()
        {
        }

        private void TrialModeCallback(bool resp)
        {
        }

        private void PurchaseFailedResponse(bool response)
        {
            isUpdateable = true;
        }

        public void CallBack(IActionEvent e)
        {
        }

        /// <summary>
        /// One node of the level map: where the level sits, how its ball spins, the saved progress
        /// shown in the info pane, and links to neighbouring levels.
        /// </summary>
        class LevelDescriptor
        {
            #region Fields

            public Vector3 levelPosition;
            public float rotation;
            public Vector3 rotationAxis;
            public int levelNumber;
            public string levelName;
            /// <summary>
            /// Kept as text. Load converts the saved numbers once, so Draw can print them without
            /// formatting them every frame.
            /// </summary>
            public string popRemaining;
            public string creditsRemaining;
            public bool completed;
            public bool locked;

            /// <summary>
            /// Lattice links, null where no neighbour exists. Update checks for null before
            /// following any of the four diagonal links.
            /// </summary>
            public LevelDescriptor FLeft;
            public LevelDescriptor FRight;
            public LevelDescriptor Forward;
            public LevelDescriptor BLeft;
            public LevelDescriptor BRight;
            public LevelDescriptor Back;
            /// <summary>
            /// Picking sphere of radius 80 at levelPosition. Levels in a row are at least 200
            /// apart, and levels in adjacent rows at least 223.6, e.g. level 1 at the origin and
            /// level 2 at (-100, 0, -200). Two spheres overlap only below 160, so no two overlap.
            /// </summary>
            public BoundingSphere boundingSphere;

            /// <summary>
            /// The screen's shared Random, passed in by reference; only Init draws from it.
            /// </summary>
            private Random rnd;
            #endregion // Fields
            #region Constructor
            public LevelDescriptor()
            {
                FLeft = null;
                FRight = null;
                Forward = null;
                BLeft = null;
                BRight = null;
                Back = null;
            }
            #endregion
            #region Init method
            /// <summary>
            /// rotation starts at 0.05 here, and Update adds to it every frame.
            /// </summary>
            public void Init(Vector3 pos, LevelDescriptor FL, LevelDescriptor FR, LevelDescriptor F, LevelDescriptor BL, LevelDescriptor BR, LevelDescriptor B, int lvlNumber, string lvlName, ref Random _rnd)
            {
                levelPosition = pos;
                FLeft = FL;
                FRight = FR;
                Forward = F;
                BLeft = BL;
                BRight = BR;
                Back = B;
                levelNumber = lvlNumber;
                levelName = lvlName;
                boundingSphere = new BoundingSphere(pos, 80.0f);
                rotation = 0.05f;
                rnd = _rnd;
                // Three values in [0, 1), with Y negated half the time, then normalized. X and Z
                // stay non-negative, so every axis leans toward +X and +Z.
                rotationAxis = new Vector3((float)rnd.NextDouble(), (float)rnd.NextDouble(), (float)rnd.NextDouble());
                if ((float)rnd.NextDouble() < 0.5f)
                { rotationAxis.Y *= -1f; }
                rotationAxis = Vector3.Normalize(rotationAxis);
            }
            #endregion
        }
    }
}
