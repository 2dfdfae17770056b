using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using ColonyDefense;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ColonyDefense.Tests
{
    /// <summary>
    /// Runs the real game on the XNA stand-in: a fresh Game1 with its own storage folder, frames stepped by Tick, and
    /// input given through the stand-in's setters.
    /// </summary>
    internal sealed class GameDriver
    {
        public readonly Game1 Game;
        public readonly string Home;

        public GameDriver(string home = null)
        {
            Home = home ?? Directory.CreateTempSubdirectory("colonydefense-").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
            Release();
            Game = new Game1();
        }

        public string SaveFolder
        {
            get { return System.IO.Path.Combine(Home, "SavedGames", "ColonyDefense", "ColonyDefense"); }
        }

        public string SavePath
        {
            get { return System.IO.Path.Combine(SaveFolder, "CD-SaveData.dat"); }
        }

        public string PrefsPath
        {
            get { return System.IO.Path.Combine(SaveFolder, "prefs.dat"); }
        }

        public SaveFile ReadSave()
        {
            using (Stream r = File.OpenRead(SavePath))
                return (SaveFile)new XmlSerializer(typeof(SaveFile)).Deserialize(r);
        }

        public Preferences ReadPrefs()
        {
            using (Stream r = File.OpenRead(PrefsPath))
                return (Preferences)new XmlSerializer(typeof(Preferences)).Deserialize(r);
        }

        /// <summary>The volume the game last gave one of its sound categories.</summary>
        public float CategoryVolume(string category)
        {
            return (float)Field(Field(Field(Game.soundManager, category), "state"), "Volume");
        }

        /// <summary>Moves a test-made GameTime on by one step, as a game tick does.</summary>
        public static void Advance(GameTime gameTime, TimeSpan step)
        {
            typeof(GameTime).GetMethod("Advance", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gameTime, new object[] { step });
        }

        /// <summary>A test-made GameTime whose last step took the given milliseconds.</summary>
        public static GameTime Frame(double ms)
        {
            GameTime t = new GameTime();
            Advance(t, TimeSpan.FromMilliseconds(ms));
            return t;
        }

        public ScreenManager Screens
        {
            get { return (ScreenManager)Field(Game, "screenManager"); }
        }

        public static object Field(object target, string name)
        {
            Type t = target.GetType();
            while (t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null)
                t = t.BaseType;
            return t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public T Screen<T>() where T : Screen
        {
            return Screens == null ? null : Screens.Screens.Values.OfType<T>().FirstOrDefault();
        }

        public void Tick(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.Tick();
        }

        public void Seconds(double seconds)
        {
            Tick((int)Math.Ceiling(seconds * 60));
        }

        /// <summary>Ticks until the screen of type T is live, failing after the given time.</summary>
        public T WaitFor<T>(double seconds = 10) where T : Screen
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                T s = Screen<T>();
                if (s != null)
                    return s;
                Tick();
            }
            throw new Xunit.Sdk.XunitException(typeof(T).Name + " never came up");
        }

        public static void Release()
        {
            Keyboard.SetState(new KeyboardState());
            Mouse.SetState(new MouseState());
            GamePad.SetState(PlayerIndex.One, new GamePadState());
        }

        /// <summary>Holds the keys down for one frame, then lets go for one frame.</summary>
        public void Press(params Keys[] keys)
        {
            Keyboard.SetState(new KeyboardState(keys));
            Tick();
            Release();
            Tick();
        }

        public void Pad(Buttons buttons)
        {
            GamePad.SetState(PlayerIndex.One, new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(buttons), new GamePadDPad()));
            Tick();
            Release();
            Tick();
        }

        /// <summary>Holds the D-pad and left stick for one frame, then lets go for one frame.</summary>
        public void PadFrame(GamePadDPad dpad, Vector2 stick)
        {
            GamePad.SetState(PlayerIndex.One, new GamePadState(new GamePadThumbSticks(stick, Vector2.Zero), new GamePadTriggers(), new GamePadButtons(), dpad));
            Tick();
            Release();
            Tick();
        }

        /// <summary>
        /// A left click at the given screen point: pressed for one frame, then let go with the mouse moved away from
        /// every button, so hovering doesn't take the focus afterwards.
        /// </summary>
        public void Click(int x, int y)
        {
            Mouse.SetState(new MouseState(x, y, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            Tick();
            Mouse.SetState(new MouseState(x, y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            Tick();
            Release();
            Tick();
        }

        /// <summary>From a fresh start through the logo to the main menu.</summary>
        public MainMenuScreen ToMainMenu()
        {
            WaitFor<LogoScreen>();
            Seconds(5);
            Keyboard.SetState(new KeyboardState(Keys.Enter));
            MainMenuScreen menu = WaitFor<MainMenuScreen>(10);
            Release();
            Tick(2);
            return menu;
        }
    }
}
