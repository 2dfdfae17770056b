// Plain stand-in for Microsoft.Xna.Framework.Input of XNA Framework 3.1: no devices are read; GetState returns
// what was last set through the stand-in calls Keyboard.SetState, Mouse.SetState and GamePad.SetState.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// In this stub every player index reads the same single stored keyboard state, unlike XNA,
    /// where this overload reads that player's chatpad.
    /// </summary>
    public enum Keys
    {
        None = 0, Back = 8, Tab = 9, Enter = 13, Pause = 19, CapsLock = 20, Kana = 21, Kanji = 25, Escape = 27,
        ImeConvert = 28, ImeNoConvert = 29, Space = 32, PageUp = 33, PageDown = 34, End = 35, Home = 36,
        Left = 37, Up = 38, Right = 39, Down = 40, Select = 41, Print = 42, Execute = 43, PrintScreen = 44,
        Insert = 45, Delete = 46, Help = 47,
        D0 = 48, D1 = 49, D2 = 50, D3 = 51, D4 = 52, D5 = 53, D6 = 54, D7 = 55, D8 = 56, D9 = 57,
        A = 65, B = 66, C = 67, D = 68, E = 69, F = 70, G = 71, H = 72, I = 73, J = 74, K = 75, L = 76, M = 77,
        N = 78, O = 79, P = 80, Q = 81, R = 82, S = 83, T = 84, U = 85, V = 86, W = 87, X = 88, Y = 89, Z = 90,
        LeftWindows = 91, RightWindows = 92, Apps = 93, Sleep = 95,
        NumPad0 = 96, NumPad1 = 97, NumPad2 = 98, NumPad3 = 99, NumPad4 = 100, NumPad5 = 101, NumPad6 = 102,
        NumPad7 = 103, NumPad8 = 104, NumPad9 = 105,
        Multiply = 106, Add = 107, Separator = 108, Subtract = 109, Decimal = 110, Divide = 111,
        F1 = 112, F2 = 113, F3 = 114, F4 = 115, F5 = 116, F6 = 117, F7 = 118, F8 = 119, F9 = 120, F10 = 121,
        F11 = 122, F12 = 123, F13 = 124, F14 = 125, F15 = 126, F16 = 127, F17 = 128, F18 = 129, F19 = 130,
        F20 = 131, F21 = 132, F22 = 133, F23 = 134, F24 = 135,
        NumLock = 144, Scroll = 145,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165,
        BrowserBack = 166, BrowserForward = 167, BrowserRefresh = 168, BrowserStop = 169, BrowserSearch = 170,
        BrowserFavorites = 171, BrowserHome = 172, VolumeMute = 173, VolumeDown = 174, VolumeUp = 175,
        MediaNextTrack = 176, MediaPreviousTrack = 177, MediaStop = 178, MediaPlayPause = 179, LaunchMail = 180,
        SelectMedia = 181, LaunchApplication1 = 182, LaunchApplication2 = 183,
        OemSemicolon = 186, OemPlus = 187, OemComma = 188, OemMinus = 189, OemPeriod = 190, OemQuestion = 191,
        OemTilde = 192, ChatPadGreen = 202, ChatPadOrange = 203, OemOpenBrackets = 219, OemPipe = 220,
        OemCloseBrackets = 221, OemQuotes = 222, Oem8 = 223, OemBackslash = 226, ProcessKey = 229,
        OemCopy = 242, OemAuto = 243, OemEnlW = 244, Attn = 246, Crsel = 247, Exsel = 248, EraseEof = 249,
        Play = 250, Zoom = 251, Pa1 = 253, OemClear = 254
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32,
        LeftStick = 64, RightStick = 128, LeftShoulder = 256, RightShoulder = 512, BigButton = 2048,
        A = 4096, B = 8192, X = 16384, Y = 32768,
        LeftThumbstickLeft = 2097152, RightTrigger = 4194304, LeftTrigger = 8388608,
        RightThumbstickUp = 16777216, RightThumbstickDown = 33554432, RightThumbstickRight = 67108864,
        RightThumbstickLeft = 134217728, LeftThumbstickUp = 268435456, LeftThumbstickDown = 536870912,
        LeftThumbstickRight = 1073741824
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct KeyboardState
    {
        Keys[] keys;

        /// <summary>
        /// The stub keeps the passed array itself, without copying it, and keeps any duplicates. A
        /// later change to that array therefore shows in IsKeyDown, and GetPressedKeys lists a
        /// repeated key once per entry. XNA instead packs the keys into bit fields when the state
        /// is built.
        /// </summary>
        public KeyboardState(params Keys[] keys)
        {
            this.keys = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return keys != null && Array.IndexOf(keys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }

        public Keys[] GetPressedKeys()
        {
            return keys == null ? new Keys[0] : (Keys[])keys.Clone();
        }
    }

    public static class Keyboard
    {
        static KeyboardState state;

        public static KeyboardState GetState()
        {
            return state;
        }

        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return state;
        }

        // Stand-in call: the state the next GetState returns.
        public static void SetState(KeyboardState keyboardState)
        {
            state = keyboardState;
        }
    }

    public struct MouseState
    {
        int x, y, scrollWheel;
        ButtonState left, middle, right, xButton1, xButton2;

        public MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState middleButton,
            ButtonState rightButton, ButtonState xButton1, ButtonState xButton2)
        {
            this.x = x;
            this.y = y;
            this.scrollWheel = scrollWheel;
            left = leftButton;
            middle = middleButton;
            right = rightButton;
            this.xButton1 = xButton1;
            this.xButton2 = xButton2;
        }

        public int X { get { return x; } }
        public int Y { get { return y; } }
        public int ScrollWheelValue { get { return scrollWheel; } }
        public ButtonState LeftButton { get { return left; } }
        public ButtonState MiddleButton { get { return middle; } }
        public ButtonState RightButton { get { return right; } }
        public ButtonState XButton1 { get { return xButton1; } }
        public ButtonState XButton2 { get { return xButton2; } }
    }

    public static class Mouse
    {
        static MouseState state;

        public static MouseState GetState()
        {
            return state;
        }

        // Stand-in call: the state the next GetState returns.
        public static void SetState(MouseState mouseState)
        {
            state = mouseState;
        }
    }

    public struct GamePadButtons
    {
        Buttons buttons;

        public GamePadButtons(Buttons buttons)
        {
            this.buttons = buttons;
        }

        internal Buttons Flags { get { return buttons; } }

        ButtonState Get(Buttons b)
        {
            return (buttons & b) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }

        public ButtonState A { get { return Get(Buttons.A); } }
        public ButtonState B { get { return Get(Buttons.B); } }
        public ButtonState X { get { return Get(Buttons.X); } }
        public ButtonState Y { get { return Get(Buttons.Y); } }
        public ButtonState Start { get { return Get(Buttons.Start); } }
        public ButtonState Back { get { return Get(Buttons.Back); } }
        public ButtonState LeftShoulder { get { return Get(Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Get(Buttons.RightShoulder); } }
        public ButtonState LeftStick { get { return Get(Buttons.LeftStick); } }
        public ButtonState RightStick { get { return Get(Buttons.RightStick); } }
        public ButtonState BigButton { get { return Get(Buttons.BigButton); } }
    }

    public struct GamePadDPad
    {
        ButtonState up, down, left, right;

        public GamePadDPad(ButtonState upValue, ButtonState downValue, ButtonState leftValue, ButtonState rightValue)
        {
            up = upValue;
            down = downValue;
            left = leftValue;
            right = rightValue;
        }

        public ButtonState Up { get { return up; } }
        public ButtonState Down { get { return down; } }
        public ButtonState Left { get { return left; } }
        public ButtonState Right { get { return right; } }
    }

    public struct GamePadThumbSticks
    {
        Vector2 left, right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = leftThumbstick;
            right = rightThumbstick;
        }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    public struct GamePadTriggers
    {
        float left, right;

        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            left = leftTrigger;
            right = rightTrigger;
        }

        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }

    public struct GamePadState
    {
        bool connected;
        GamePadThumbSticks thumbSticks;
        GamePadTriggers triggers;
        GamePadButtons buttons;
        GamePadDPad dPad;

        // A state made here is a connected pad; default(GamePadState) is a pad that is not connected.
        public GamePadState(GamePadThumbSticks thumbSticks, GamePadTriggers triggers, GamePadButtons buttons, GamePadDPad dPad)
        {
            connected = true;
            this.thumbSticks = thumbSticks;
            this.triggers = triggers;
            this.buttons = buttons;
            this.dPad = dPad;
        }

        public bool IsConnected { get { return connected; } }
        public GamePadButtons Buttons { get { return buttons; } }
        public GamePadDPad DPad { get { return dPad; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
        public GamePadTriggers Triggers { get { return triggers; } }

        // Flags of every button and d-pad direction held.
        Input.Buttons Held()
        {
            Input.Buttons held = buttons.Flags & ~(Input.Buttons.DPadUp | Input.Buttons.DPadDown | Input.Buttons.DPadLeft | Input.Buttons.DPadRight);
            if (dPad.Up == ButtonState.Pressed) held |= Input.Buttons.DPadUp;
            if (dPad.Down == ButtonState.Pressed) held |= Input.Buttons.DPadDown;
            if (dPad.Left == ButtonState.Pressed) held |= Input.Buttons.DPadLeft;
            if (dPad.Right == ButtonState.Pressed) held |= Input.Buttons.DPadRight;
            return held;
        }

        public bool IsButtonDown(Input.Buttons button)
        {
            return (Held() & button) == button;
        }

        public bool IsButtonUp(Input.Buttons button)
        {
            return (Held() & button) != button;
        }
    }

    public static class GamePad
    {
        static Dictionary<PlayerIndex, GamePadState> states = new Dictionary<PlayerIndex, GamePadState>();

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            GamePadState state;
            states.TryGetValue(playerIndex, out state);
            return state;
        }

        // Stand-in call: the state the next GetState for that player returns.
        public static void SetState(PlayerIndex playerIndex, GamePadState gamePadState)
        {
            states[playerIndex] = gamePadState;
        }
    }
}
