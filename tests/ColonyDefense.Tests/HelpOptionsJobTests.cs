/*
 * Drives the help, tutorial, controls, credits and options screens through GameDriver the way a
 * player would, then checks which screen is live and what the in-memory preferences, prefs.dat and
 * the sound categories hold. Each test builds its own GameDriver with a fresh home folder, so no
 * prefs carry over between tests, except in the last test, which reuses the folder to model a
 * second launch. Navigation depends on menu focus order and fixed button coordinates, and
 * OpenOptions is built on OpenHelp, which starts from ToMainMenu.
 */
using ColonyDefense;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ColonyDefense.Tests
{
    public class HelpOptionsJobTests
    {
        // Main menu → "Help" (button at 185,568, 300x50).
        private static HelpScreen OpenHelp(GameDriver d)
        {
            d.ToMainMenu();
            // This is the centre of the Help button: 185 + 300/2 = 335 and 568 + 50/2 = 593.
            d.Click(335, 593);
            return d.WaitFor<HelpScreen>();
        }

        // Help → "Options" (185,512), then the given keys on the options main column.
        internal static OptionsScreen OpenOptions(GameDriver d, params Keys[] keys)
        {
            OpenHelp(d);
            // This is the centre of the Options button: 185 + 150 = 335 and 512 + 25 = 537.
            d.Click(335, 537);
            OptionsScreen o = d.WaitFor<OptionsScreen>();
            // Each Press spends one frame down and one frame up, so repeated keys such as Down,
            // Down count as separate presses.
            foreach (Keys k in keys)
                d.Press(k);
            return o;
        }

        [Fact]
        public void HelpOpensFromMainMenuAndPadBGoesBack()
        {
            GameDriver d = new GameDriver();
            OpenHelp(d);
            d.Pad(Buttons.B);
            d.WaitFor<MainMenuScreen>();
            Assert.Null(d.Screen<HelpScreen>());
        }

        [Fact]
        public void TutorialPagesOnePerPressAndExitsToLevelSelect()
        {
            GameDriver d = new GameDriver();
            OpenHelp(d);
            d.Press(Keys.Enter);
            TutorialScreen t = d.WaitFor<TutorialScreen>();
            // Each A press advances one page, so six presses from the first page reach page 6,
            // where the Next button is hidden.
            for (int i = 0; i < 6; i++)
                d.Pad(Buttons.A);
            Assert.Equal(6, (int)GameDriver.Field(t, "currentPage"));
            Assert.False(((ButtonActionable)GameDriver.Field(t, "ButtonNext")).GetVisible());
            t.Unload(); // loaded again, it opens on the first page
            t.Load();
            d.Pad(Buttons.A);
            // A single press after reloading lands on page 1, which shows that Load reset the
            // page.
            Assert.Equal(1, (int)GameDriver.Field(t, "currentPage"));
            d.Pad(Buttons.B);
            d.WaitFor<LevelSelectScreen>();
            Assert.Null(d.Screen<TutorialScreen>());
        }

        [Fact]
        public void ControlsShowPadPageThenKeyboardPageThenHelp()
        {
            GameDriver d = new GameDriver();
            OpenHelp(d);
            d.Press(Keys.Down);
            d.Press(Keys.Enter);
            ControllerScreen c = d.WaitFor<ControllerScreen>();
            // The first Escape only switches the page to the keyboard layout on the same screen
            // instance. The second Escape closes it.
            d.Press(Keys.Escape);
            Assert.Same(c, d.Screen<ControllerScreen>());
            Assert.Equal("KEYBOARD", GameDriver.Field(c, "currentState").ToString());
            d.Press(Keys.Escape);
            d.WaitFor<HelpScreen>();
            Assert.Null(d.Screen<ControllerScreen>());
        }

        [Fact]
        public void CreditsFromHelpGoBackToMainMenu()
        {
            GameDriver d = new GameDriver();
            OpenHelp(d);
            // On the Help screen, the point that opened Help from the main menu hits the Credits
            // button.
            d.Click(335, 593);
            d.WaitFor<CreditsScreen>();
            d.Press(Keys.Enter);
            d.WaitFor<MainMenuScreen>();
            Assert.Null(d.Screen<CreditsScreen>());
        }

        [Fact]
        public void DifficultyChoiceIsSavedAtOnce()
        {
            GameDriver d = new GameDriver();
            // The first Enter enters the difficulty choice and the second picks its focused entry,
            // which is written to prefs.dat at once rather than on leaving.
            OpenOptions(d, Keys.Enter, Keys.Enter);
            Assert.Equal(0.5f, d.Game.preferences.Difficulty);
            Assert.Equal(0.5f, d.ReadPrefs().Difficulty);
            d.Press(Keys.Down);
            d.Press(Keys.Enter);
            Assert.Equal(1.0f, d.ReadPrefs().Difficulty);
        }

        [Fact]
        public void DifficultyCanBeChosenAfterTheVideoListCloses()
        {
            GameDriver d = new GameDriver();
            // The video list is opened and then shut with Escape, and the Up presses move focus
            // back to difficulty before choosing.
            OpenOptions(d, Keys.Down, Keys.Down, Keys.Down, Keys.Enter, Keys.Escape, Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Enter, Keys.Enter);
            Assert.Equal(0.5f, d.ReadPrefs().Difficulty);
        }

        [Fact]
        public void BOnTheFullscreenToggleClosesTheVideoPanel()
        {
            GameDriver d = new GameDriver();
            OptionsScreen o = OpenOptions(d, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            // Clicking 840,145 hits the centre of the fullscreen toggle at 690,120.
            d.Click(840, 145);
            d.Press(Keys.Escape);
            Assert.False(((ResolutionListBox)GameDriver.Field(o, "listBox")).visable);
            foreach (Keys k in new[] { Keys.Up, Keys.Up, Keys.Up, Keys.Enter, Keys.Enter })
                d.Press(k);
            Assert.Equal(0.5f, d.ReadPrefs().Difficulty);
        }

        [Fact]
        public void VolumeStepsApplyToTheSoundCategoriesAtOnce()
        {
            GameDriver d = new GameDriver();
            // Down and Enter reach the volume controls. Left lowers SFX one step, from 1.0 to 0.9,
            // compared to four decimals because of float steps.
            OpenOptions(d, Keys.Down, Keys.Enter, Keys.Left);
            Assert.Equal(0.9f, d.Game.preferences.SFXVolume, 4);
            Assert.Equal(0.9f, d.CategoryVolume("sfxCategory"), 4);
            d.Press(Keys.Down);
            d.Press(Keys.Right);
            Assert.Equal(0.9f, d.Game.preferences.MusicVolume, 4);
            Assert.Equal(0.9f, d.CategoryVolume("musicCategory"), 4);
        }

        [Fact]
        public void VolumeIsClampedAtZeroAndOne()
        {
            GameDriver d = new GameDriver();
            // Right at the top leaves SFX at exactly 1.0.
            OpenOptions(d, Keys.Down, Keys.Enter, Keys.Right);
            Assert.Equal(1.0f, d.Game.preferences.SFXVolume);
            Assert.Equal(1.0f, d.CategoryVolume("sfxCategory"));
            d.Press(Keys.Down);
            // Nine Left presses are enough to pin music at the floor of exactly 0.0.
            for (int i = 0; i < 9; i++)
                d.Press(Keys.Left);
            Assert.Equal(0.0f, d.Game.preferences.MusicVolume);
            Assert.Equal(0.0f, d.CategoryVolume("musicCategory"));
        }

        [Fact]
        public void InvertTogglesAreStored()
        {
            GameDriver d = new GameDriver();
            // The first Enter enters the invert toggles and the second flips Y.
            OpenOptions(d, Keys.Down, Keys.Down, Keys.Enter, Keys.Enter);
            Assert.True(d.Game.preferences.PadInvertY);
            d.Press(Keys.Down);
            d.Press(Keys.Enter);
            Assert.True(d.Game.preferences.PadInvertX);
            d.Press(Keys.Enter);
            Assert.False(d.Game.preferences.PadInvertX);
        }

        [Fact]
        public void VideoListAndFullscreenApplyToTheBackBuffer()
        {
            GameDriver d = new GameDriver();
            OpenOptions(d, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            // Fullscreen toggle at 690,120; list rows 399x37 from 690,206: 1024x768, 1280x720, 1280x960, 1920x1080.
            d.Click(840, 145);
            Assert.True(d.Game.preferences.FullScreen);
            Assert.True(d.Game.graphics.GraphicsDevice.PresentationParameters.IsFullScreen);
            // y = 206 + 3 × 37 + 18 = 335 is the middle of the fourth row, 1920x1080.
            d.Click(890, 206 + 3 * 37 + 18);
            Assert.Equal(1920, d.Game.preferences.ScreenWidth);
            Assert.Equal(1920, d.Game.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(1080, d.Game.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.True(d.Game.graphics.IsFullScreen);
        }

        [Fact]
        public void OptionsAreSavedOnLeavingAndReadOnNextLaunch()
        {
            GameDriver d = new GameDriver();
            // Left lowers SFX, then two Escapes leave the volume controls and the options screen,
            // which writes prefs.dat.
            OpenOptions(d, Keys.Down, Keys.Enter, Keys.Left, Keys.Escape, Keys.Escape);
            d.WaitFor<HelpScreen>();
            Assert.Equal(0.9f, d.ReadPrefs().SFXVolume, 4);

            // Reusing d.Home points the second game at the same save folder, so it loads the
            // prefs.dat written above.
            GameDriver again = new GameDriver(d.Home);
            again.ToMainMenu();
            Assert.Equal(0.9f, again.Game.preferences.SFXVolume, 4);
            Assert.Equal(0.9f, again.CategoryVolume("sfxCategory"), 4);
        }
    }
}
