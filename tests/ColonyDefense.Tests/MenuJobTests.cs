/*
 * xUnit tests that drive the whole game through a GameDriver harness, which builds a game, runs
 * frames or seconds of play, feeds key, pad and mouse input, and reports the active screen.
 * Assertions check screen changes, focus, dialog answers, statistics and the XML files written to
 * the driver's save folder. Private fields such as the dialog queue, the menu's Buttons list and
 * dialog rectangles are read by reflection through GameDriver.Field. Input lives in static
 * Keyboard, Mouse and GamePad states set with SetState, so the tests that set them directly call
 * GameDriver.Release before they start and again when they finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using ColonyDefense;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ColonyDefense.Tests
{
    /// <summary>
    /// Each test builds its own GameDriver; a driver built from another's Home shares its save
    /// folder, which lets a test play a second launch.
    /// </summary>
    public class MenuJobTests
    {
        // Job 1: saved volumes and video mode are applied when the game starts.
        [Fact]
        public void LaunchAppliesSavedPreferences()
        {
            GameDriver d = new GameDriver();
            Preferences p = new Preferences();
            p.MusicVolume = 0.3f;
            p.SFXVolume = 0.4f;
            p.ScreenWidth = 1920;
            p.ScreenHeight = 1080;
            p.FullScreen = true;
            // The prefs file is written after the driver is built but before any frame runs, so
            // the game finds it when it starts.
            WritePrefs(d, p);
            d.WaitFor<LogoScreen>();
            Assert.Equal(0.3f, d.CategoryVolume("musicCategory"));
            // SFXVolume is checked on the ColonyHit category and MusicVolume on musicCategory.
            Assert.Equal(0.4f, d.CategoryVolume("ColonyHit"));
            Assert.Equal(1920, d.Game.GraphicsDevice.Viewport.Width);
            Assert.True(d.Game.graphics.IsFullScreen);
        }

        // Job 1: while the storage selector is showing, Update does not ask for it again.
        [Fact]
        public void StorageSelectorIsNotAskedForAgainWhileShowing()
        {
            GameDriver d = new GameDriver();
            d.WaitFor<LogoScreen>();
            FileUtility f = d.Game.fileUtility;
            // GuideInProgress is private, so it is forced true by reflection. If one Tick then
            // leaves storageDeviceValid false, Update started no new selection.
            typeof(FileUtility).GetField("GuideInProgress", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f, true);
            f.storageDeviceValid = false;
            d.Tick();
            Assert.False(f.storageDeviceValid);
        }

        // Job 2: the logo lets no one through before it has faded in, and waits for a player.
        [Fact]
        public void LogoWaitsForPlayerThenOpensMainMenu()
        {
            GameDriver d = new GameDriver();
            // Enter is held from the first frame. After 4.9 s the logo must still be up, so a held
            // key cannot skip the fade-in. It must then give way to the menu within 1.5 s more.
            Keyboard.SetState(new KeyboardState(Keys.Enter));
            d.Seconds(4.9);
            Assert.NotNull(d.Screen<LogoScreen>());
            Assert.Null(d.Screen<MainMenuScreen>());
            d.WaitFor<MainMenuScreen>(1.5);

            // With no input at all the logo is still showing after 12 s, so it never leaves by
            // itself; only the Space press opens the menu.
            d = new GameDriver();
            d.Seconds(12);
            Assert.NotNull(d.Screen<LogoScreen>());
            d.Press(Keys.Space);
            d.WaitFor<MainMenuScreen>(1.5);
            Assert.Null(d.Screen<LogoScreen>());
        }

        // Job 2: a logo screen opened by a switch leaves for the main menu as the first one does.
        [Fact]
        public void SwitchedToLogoLeavesForMainMenu()
        {
            GameDriver d = new GameDriver();
            d.ToMainMenu();
            d.Screens.SwitchScreen(ScreenType.MainMenu, ScreenType.Logo, "");
            d.WaitFor<LogoScreen>();
            Assert.Null(d.Screen<MainMenuScreen>());
            d.WaitFor<MainMenuScreen>(5);
            Assert.Null(d.Screen<LogoScreen>());
        }

        // Job 3: arrows, D-pad, stick and hover move one highlight; nothing lies above the top button.
        [Fact]
        public void MenuFocusMovesByKeysPadStickAndHover()
        {
            GameDriver d = new GameDriver();
            MainMenuScreen menu = d.ToMainMenu();
            // Up on the top button keeps index 0: focus does not wrap to the bottom.
            d.Press(Keys.Up);
            Assert.Equal(0, Focused(menu));
            d.Press(Keys.Down);
            Assert.Equal(1, Focused(menu));
            // The DPad arguments run up, down, left, right, so only down is pressed here, and
            // focus moves from 1 to 2.
            d.PadFrame(new GamePadDPad(ButtonState.Released, ButtonState.Pressed, ButtonState.Released, ButtonState.Released), Vector2.Zero);
            Assert.Equal(2, Focused(menu));
            // A stick Y of -1 points down and moves focus from 2 to 3, as the D-pad does.
            d.PadFrame(new GamePadDPad(), new Vector2(0, -1));
            Assert.Equal(3, Focused(menu));
            d.Press(Keys.Up);
            Assert.Equal(2, Focused(menu));
            // The cursor at (335, 480) lies over the first button, the same one that Click(335,
            // 481) presses for New Game below, so hovering pulls focus from 2 back to 0.
            Mouse.SetState(new MouseState(335, 480, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            d.Tick();
            Assert.Equal(0, Focused(menu));
        }

        // Job 4: Enter/Esc, pad A/B and clicks on OK/Cancel answer queued dialogs, first queued first.
        [Fact]
        public void DialogAnswersReachDelegatesInQueueOrder()
        {
            GameDriver d = new GameDriver();
            MainMenuScreen menu = d.ToMainMenu();
            // The menu is stopped so that Enter and Escape reach only the dialogs and cannot also
            // open something from the menu.
            menu.isUpdateable = false;
            List<string> answers = new List<string>();
            for (int i = 0; i < 6; i++)
            {
                // Each lambda captures its own copy. The loop variable is shared, so a lambda that
                // read i directly would see 6 by the time it runs.
                int n = i;
                d.Screens.dialogManager.AddDialog("Q" + n, 480, 100, Dialogs.ButtonStyle.OkCancel, r => answers.Add(n + ":" + r));
            }
            // Each input answers one dialog from the front: Enter gives Q0 True, Escape gives Q1
            // False, A gives Q2 True, B gives Q3 False, and the two clicks answer Q4 and Q5.
            d.Press(Keys.Enter);
            d.Press(Keys.Escape);
            d.Pad(Buttons.A);
            d.Pad(Buttons.B);
            ClickDialog(d, "okLocation");
            ClickDialog(d, "cancelLocation");
            Assert.Equal(new[] { "0:True", "1:False", "2:True", "3:False", "4:True", "5:False" }, answers);
        }

        // Job 4 (rank dialog after a win): the frame holds picture, text and OK, so the text ends above the button.
        [Fact]
        public void ImageDialogTextEndsAboveItsButton()
        {
            GameDriver d = new GameDriver();
            d.ToMainMenu();
            Texture2D rank = d.Screens.content.Load<Texture2D>("UI/Rank-1");
            // The callback is null because only the layout is checked. Passing the rank texture
            // makes the dialog draw a picture above its text.
            d.Screens.dialogManager.AddDialog(d.Game.TextDescriptions[99], 400, 200, Dialogs.ButtonStyle.Ok, null, rank);
            object dialog = ((Queue<IDialog>)GameDriver.Field(d.Screens.dialogManager, "dialogs")).Peek();
            Rectangle frame = (Rectangle)GameDriver.Field(dialog, "LocationRectangle");
            int lines = ((List<string>)GameDriver.Field(dialog, "lines")).Count;
            // The bottom of the text is the frame top, plus a 10 margin, plus the image height,
            // plus a 20 gap, plus one LineSpacing per wrapped line. For example, 300 + 10 + 128 +
            // 20 + 3 × 20 = 518, and that must not pass okLocation.Y.
            int textBottom = frame.Y + 10 + rank.Height + 20 + lines * ((SpriteFont)GameDriver.Field(dialog, "spriteFont")).LineSpacing;
            Assert.True(textBottom <= ((Rectangle)GameDriver.Field(dialog, "okLocation")).Y);
        }

        // Message pane: Zap clears and hides the pane, and the next Update keeps it hidden.
        [Fact]
        public void ZappedMessagePaneStaysHidden()
        {
            GameDriver d = new GameDriver();
            d.WaitFor<LogoScreen>();
            GraphicsDevice g = d.Game.GraphicsDevice;
            ContentManager c = d.Screens.content;
            // MessagePane takes the graphics device and content manager by ref, so they are copied
            // into locals first.
            MessagePane pane = new MessagePane(ref g, ref c);
            GameTime t = GameDriver.Frame(200);
            pane.AddMessage("a", MessagePane.MsgOptions.Select);
            pane.Update(ref t);
            pane.Zap();
            pane.Update(ref t);
            // After the second Update the pane must still sit at its hidden location, so Update
            // did not slide it back in after Zap.
            Assert.Equal(new Vector2(314, 700), (Vector2)GameDriver.Field(pane, "PaneLocation"));
        }

        // Job 5: over an existing save, Cancel keeps it; OK resets stats and file; tutorial Cancel goes to the map.
        [Fact]
        public void NewGameOverSaveAsksThenResets()
        {
            GameDriver d = new GameDriver();
            MainMenuScreen menu = d.ToMainMenu();
            // Progress is seeded and saved so that both the reset in memory and the reset on disk
            // can be seen below.
            d.Game.Stats.talentPointsAvailable = 4;
            d.Game.Stats.LevelStats[2].LevelLocked = false;
            d.Game.Stats.LevelStats[1].LevelComplete = true;
            d.Game.Stats.talents.TalentDictionary[TalentType.FireRate].currentLevel = 3;
            d.Game.fileUtility.SaveStats();

            // Enter on the focused New Game button opens the overwrite question, and Escape
            // cancels it. The menu must take input again, and the stats in memory and on disk must
            // still show 4.
            d.Press(Keys.Enter);
            d.Press(Keys.Escape);
            Assert.True(menu.isUpdateable);
            Assert.Equal(4, d.Game.Stats.talentPointsAvailable);
            Assert.Equal(4, d.ReadSave().talentPointsAvailable);

            // The first Enter opens the question again and the second confirms it, which resets
            // the stats and writes the save.
            d.Press(Keys.Enter);
            d.Press(Keys.Enter);
            Assert.True(d.Game.newGame);
            Statistics s = d.Game.Stats;
            // After the reset, level 1 is the only unlocked level, and 34 levels count as not
            // complete.
            Assert.Equal(new[] { 1 }, s.LevelStats.Where(l => !l.Value.LevelLocked).Select(l => l.Key));
            Assert.Equal(34, s.LevelStats.Count(l => !l.Value.LevelComplete));
            Assert.All(s.talents.TalentDictionary.Values, t => Assert.Equal(0, t.currentLevel));
            Assert.Equal(0, s.talentPointsAvailable);
            SaveFile saved = d.ReadSave();
            Assert.Equal(0, saved.talentPointsAvailable);
            // The save's own fields s2 and t7 show the reset on disk as well as in memory.
            Assert.True(saved.s2.LevelLocked);
            Assert.Equal(0, saved.t7.currentLevel);

            // This Escape answers the tutorial offer with Cancel, which leads to the level select.
            d.Press(Keys.Escape);
            d.WaitFor<LevelSelectScreen>(1);
        }

        // Job 6: Continue without a save starts a new game: file written, tutorial offered, OK opens it.
        [Fact]
        public void ContinueWithoutSaveStartsNewGame()
        {
            GameDriver d = new GameDriver();
            d.ToMainMenu();
            // Down moves focus from New Game to Continue.
            d.Press(Keys.Down);
            d.Press(Keys.Enter);
            // Continuing with no save writes a fresh file but leaves newGame false.
            Assert.True(File.Exists(d.SavePath));
            Assert.False(d.Game.newGame);
            d.Press(Keys.Enter);
            d.WaitFor<TutorialScreen>(1);
        }

        // Job 14: Quit shuts the game down and ends Run.
        [Fact]
        public void QuitStopsTheGame()
        {
            GameDriver d = new GameDriver();
            d.ToMainMenu();
            // (335, 648) lies on the Quit button.
            d.Click(335, 648);
            Assert.Equal(Game1.GameState.ShuttingDown, d.Game.gameState);
            // exiting is private to the game and is read through reflection.
            Assert.True((bool)GameDriver.Field(d.Game, "exiting"));
        }

        // Job 34 (and job 6 with a save): a later launch continues with every level's result and talent.
        [Fact]
        public void SecondLaunchContinuesSavedProgress()
        {
            GameDriver first = new GameDriver();
            first.ToMainMenu();
            Statistics s = first.Game.Stats;
            foreach (KeyValuePair<int, LevelStatistics> l in s.LevelStats)
            {
                // Each flag and count follows a different rule of the key, so a field lost or
                // swapped on the way through the save changes the Describe string.
                l.Value.LevelComplete = l.Key % 2 == 0;
                l.Value.LevelLocked = l.Key > 20;
                l.Value.TalentPointOne = l.Key % 3 == 0;
                l.Value.TalentPointTwo = l.Key % 5 == 0;
                l.Value.LevelCreditsRemaining = l.Key * 10;
                l.Value.LevelPopulationRemaining = l.Key;
            }
            int k = 0;
            foreach (Talent t in s.talents.TalentDictionary.Values)
                t.currentLevel = ++k % 6;
            s.talentPointsAvailable = 7;
            first.Game.fileUtility.SaveStats();
            string expected = Describe(s);

            // The second driver reuses the first one's Home, so it starts from the save written
            // above.
            GameDriver second = new GameDriver(first.Home);
            MainMenuScreen menu = second.ToMainMenu();
            // With a save present, focus starts on Continue (index 1) rather than New Game.
            Assert.Equal(1, Focused(menu));
            second.Press(Keys.Enter);
            second.WaitFor<LevelSelectScreen>(1);
            Assert.Equal(expected, Describe(second.Game.Stats));
        }

        // Unreadable prefs give defaults; a full-screen size the adapter lacks gives a 1024x768 window.
        [Fact]
        public void PreferencesThatCannotBeUsedFallBack()
        {
            GameDriver d = new GameDriver();
            Directory.CreateDirectory(d.SaveFolder);
            // Text that is not XML makes the prefs load fail.
            File.WriteAllText(d.PrefsPath, "not xml");
            d.WaitFor<LogoScreen>();
            // The failed load leaves the defaults in place: music at 0.8 and a width of 1280.
            Assert.Equal(0.8f, d.CategoryVolume("musicCategory"));
            Assert.Equal(1280, d.Game.GraphicsDevice.Viewport.Width);

            d = new GameDriver();
            Preferences p = new Preferences();
            // 1000×600 is not a mode the adapter offers. The game falls back to a 1024×768 window
            // and also clears FullScreen in the stored preferences.
            p.ScreenWidth = 1000;
            p.ScreenHeight = 600;
            p.FullScreen = true;
            WritePrefs(d, p);
            d.WaitFor<LogoScreen>();
            Assert.Equal(768, d.Game.GraphicsDevice.Viewport.Height);
            Assert.False(d.Game.graphics.IsFullScreen);
            Assert.False(d.Game.preferences.FullScreen);
        }

        // A failed load of prefs.dat or the save leaves neither file locked: the next write of each replaces it.
        [Fact]
        public void UnreadableFilesAreRewrittenAfterTheFailedLoad()
        {
            GameDriver d = new GameDriver();
            Directory.CreateDirectory(d.SaveFolder);
            File.WriteAllText(d.PrefsPath, "not xml");
            File.WriteAllText(d.SavePath, "not xml");
            // OpenOptions is shared with HelpOptionsJobTests. After it, the prefs on disk hold the
            // defaults, so the broken file was replaced.
            HelpOptionsJobTests.OpenOptions(d, Keys.Escape);
            d.WaitFor<HelpScreen>();
            Assert.Equal(0.8f, d.ReadPrefs().MusicVolume);

            d.Pad(Buttons.B);
            d.WaitFor<MainMenuScreen>();
            // (335, 537) is Continue, which opens the level select even though the save could not
            // be read.
            d.Click(335, 537);
            d.WaitFor<LevelSelectScreen>();
            d.Press(Keys.Escape);
            d.WaitFor<MainMenuScreen>();
            // (335, 481) is New Game, and Enter confirms it. The save must now read back with s2
            // locked, so the broken save was replaced.
            d.Click(335, 481);
            d.Press(Keys.Enter);
            Assert.True(d.ReadSave().s2.LevelLocked);
        }

        // InputManager: a press counts on its first frame only; held keys stay down; a second Update consumes it.
        [Fact]
        public void InputPressCountsOnceAndASecondUpdateConsumesIt()
        {
            // Input is released before the InputManager exists, so its first Update sees nothing
            // down and no player one is set yet.
            GameDriver.Release();
            InputManager input = new InputManager();
            GameTime t = new GameTime();
            input.Update(t);
            Assert.False(input.IsPlayerOneSet);
            Keyboard.SetState(new KeyboardState(Keys.Enter));
            Mouse.SetState(new MouseState(5, 5, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            GamePad.SetState(PlayerIndex.One, new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(Buttons.A), new GamePadDPad()));
            // Enter, the left mouse button and A all went down since the last Update, so each
            // counts as a fresh press, and this input also sets player one.
            input.Update(t);
            Assert.True(input.WasKeyPressed(Keys.Enter) && input.IsMouseClick(InputManager.MouseButtonType.Left) && input.WasButtonPressed(1, InputManager.ButtonType.A));
            Assert.True(input.IsPlayerOneSet);
            // A second Update with the same state clears every "pressed" result, while IsKeyDown
            // and IsMouseDown still report the keys held.
            input.Update(t);
            Assert.False(input.WasKeyPressed(Keys.Enter) || input.IsMouseClick(InputManager.MouseButtonType.Left) || input.WasButtonPressed(1, InputManager.ButtonType.A));
            Assert.True(input.IsKeyDown(Keys.Enter) && input.IsMouseDown(InputManager.MouseButtonType.Left));
            // Released again so that later tests do not start with these inputs held.
            GameDriver.Release();
        }

        // ButtonActionable: keys reach only a focused button, the first one consumes the press, disabled or hidden ones ignore all.
        [Fact]
        public void OnlyEnabledVisibleFocusedButtonsTakeInput()
        {
            new GameDriver().Tick();
            InputManager input = new InputManager();
            GameTime t = new GameTime();
            List<string> fired = new List<string>();
            ButtonActionable a = MakeButton(input, "a", fired);
            ButtonActionable b = MakeButton(input, "b", fired);
            // One frame sets the input, updates the manager, updates a and then b, then releases
            // and updates once more. That way each frame's press starts from an up state. The
            // cursor at (10, 10) lies inside both 50×50 buttons.
            Action<Keys, ButtonState> frame = (key, click) =>
            {
                Keyboard.SetState(new KeyboardState(key));
                Mouse.SetState(new MouseState(10, 10, 0, click, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
                input.Update(t);
                a.Update(ref t);
                b.Update(ref t);
                GameDriver.Release();
                input.Update(t);
            };
            // Neither button is focused yet, so Enter fires nothing.
            frame(Keys.Enter, ButtonState.Released);
            Assert.Empty(fired);
            a.SetFocus(true);
            b.SetFocus(true);
            // Both buttons are focused, but a is updated first and consumes the press, so b never
            // sees it.
            frame(Keys.Enter, ButtonState.Released);
            Assert.Equal(new[] { "a:A" }, fired);
            a.SetEnabled(false);
            // With a disabled, this frame fires only b's click handler, and a reports no MouseOver
            // even though the cursor is on it.
            frame(Keys.Enter, ButtonState.Pressed);
            Assert.Equal(new[] { "a:A", "b:click" }, fired);
            Assert.False(a.MouseOver);
            b.SetVisible(false);
            // Once b is hidden as well, nothing fires, and the count stays at 2.
            frame(Keys.Enter, ButtonState.Pressed);
            Assert.Equal(2, fired.Count);
            GameDriver.Release();
        }

        // DialogManager: only the front dialog answers, one press answers one dialog, an OK dialog has no
        // cancel, and a dialog queued by an answer waits behind those already queued.
        [Fact]
        public void DialogQueueAnswersFrontFirst()
        {
            GameDriver d = new GameDriver();
            MainMenuScreen menu = d.ToMainMenu();
            menu.isUpdateable = false;
            DialogManager dm = d.Screens.dialogManager;
            List<string> answers = new List<string>();
            // Answering a queues c, which must wait behind b.
            dm.AddDialog("a", 480, 100, Dialogs.ButtonStyle.Ok, r =>
            {
                answers.Add("a");
                dm.AddDialog("c", 480, 100, Dialogs.ButtonStyle.Ok, r2 => answers.Add("c"));
            });
            dm.AddDialog("b", 480, 100, Dialogs.ButtonStyle.OkCancel, r => answers.Add("b" + r));
            // Escape does nothing while the Ok-only dialog a is at the front.
            d.Press(Keys.Escape);
            Assert.Empty(answers);
            d.Press(Keys.Enter);
            Assert.Equal(new[] { "a" }, answers);
            // Escape cancels b, giving "bFalse", and only then does Enter reach c.
            d.Press(Keys.Escape);
            d.Press(Keys.Enter);
            Assert.Equal(new[] { "a", "bFalse", "c" }, answers);
        }

        // Job 8: two quick clicks on empty space are no double-click on the planet; two on the planet start it.
        [Fact]
        public void DoubleClickStartsOnlyTheClickedPlanet()
        {
            GameDriver d = new GameDriver();
            d.ToMainMenu();
            d.Press(Keys.Enter);
            d.Press(Keys.Escape);
            d.WaitFor<LevelSelectScreen>();
            d.Seconds(0.6);
            // Two clicks at (5, 5) land on empty space, and two more frames pass with no level
            // started.
            d.Click(5, 5);
            d.Click(5, 5);
            d.Tick(2);
            Assert.Null(d.Screen<GameLevel>());
            // The 0.5 s pause keeps the planet clicks apart from the earlier pair before the two
            // clicks at the centre.
            d.Seconds(0.5);
            d.Click(640, 360);
            d.Click(640, 360);
            d.WaitFor<GameLevel>(0.1);
        }

        /// <summary>
        /// The folder is created first, and the file is written with XmlSerializer, the same format
        /// the game reads back.
        /// </summary>
        private static void WritePrefs(GameDriver d, Preferences p)
        {
            Directory.CreateDirectory(d.SaveFolder);
            using (Stream w = File.Create(d.PrefsPath))
                new XmlSerializer(typeof(Preferences)).Serialize(w, p);
        }

        /// <summary>Index of the one focused main-menu button.</summary>
        private static int Focused(MainMenuScreen menu)
        {
            // Assert.Single fails if no button or more than one button is focused, so each caller
            // also checks that only one highlight exists.
            List<ButtonActionable> buttons = (List<ButtonActionable>)GameDriver.Field(menu, "Buttons");
            return buttons.IndexOf(Assert.Single(buttons, b => b.GetFocus()));
        }

        private static void ClickDialog(GameDriver d, string button)
        {
            // Peek reads the front dialog without removing it. The click lands at the centre of
            // the named rectangle: for example (400, 300, 80, 40) gives (440, 320).
            object front = ((Queue<IDialog>)GameDriver.Field(d.Screens.dialogManager, "dialogs")).Peek();
            Rectangle r = (Rectangle)GameDriver.Field(front, button);
            d.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        /// <summary>
        /// The button covers (0, 0)–(50, 50), is enabled and visible, but is not focused. Each
        /// delegate records the button's name and whether A or a click fired it.
        /// </summary>
        private static ButtonActionable MakeButton(InputManager input, string name, List<string> fired)
        {
            ButtonActionable b = new ButtonActionable();
            b.SetButtonSize(new Rectangle(0, 0, 50, 50));
            b.SetEnabled(true);
            b.SetVisible(true);
            b.SetInput(input);
            b.ButtonADelegate = x => fired.Add(name + ":A");
            b.LeftClickDelegate = x => fired.Add(name + ":click");
            return b;
        }

        /// <summary>
        /// Levels and talents are sorted by key so that dictionary order cannot change the string.
        /// For example, level 6 from the test above reads "6:TrueFalseTrueFalse60/6".
        /// </summary>
        private static string Describe(Statistics s)
        {
            return s.talentPointsAvailable + "|" + string.Join(",", s.LevelStats.OrderBy(l => l.Key).Select(l => l.Key + ":" + l.Value.LevelComplete + l.Value.LevelLocked
                + l.Value.TalentPointOne + l.Value.TalentPointTwo + l.Value.LevelCreditsRemaining + "/" + l.Value.LevelPopulationRemaining))
                + "|" + string.Join(",", s.talents.TalentDictionary.OrderBy(t => t.Key).Select(t => t.Key + "=" + t.Value.currentLevel));
        }
    }
}
