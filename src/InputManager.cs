using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Keeps the previous and the current state of the keyboard, the mouse and the four pads, and
/// answers held and just-pressed queries from them. Game1 updates it once per frame; updating it
/// again in the same frame makes previous equal current, so a press already handled is consumed.
/// Players are numbered 1 to 4.
/// </summary>
public class InputManager
{
    public enum ButtonType
    {
        A,
        B,
        X,
        Y,
        Start,
        D_Up,
        D_Down,
        D_Left,
        D_Right,
        MouseLeft,
        MouseRight
    }

    public enum MouseButtonType
    {
        Left,
        Right
    }

    KeyboardState previousKeyboard, currentKeyboard;
    MouseState previousMouse, currentMouse;
    GamePadState[] previousPads = new GamePadState[4];
    GamePadState[] currentPads = new GamePadState[4];

    /// <summary>
    /// Becomes true, and stays true, once someone has asked to play: Start or A on a connected
    /// pad, any key, or a left click.
    /// </summary>
    public bool IsPlayerOneSet { get; private set; }

    public void Update(GameTime gameTime)
    {
        previousKeyboard = currentKeyboard;
        currentKeyboard = Keyboard.GetState();
        previousMouse = currentMouse;
        currentMouse = Mouse.GetState();
        for (int i = 0; i < 4; i++)
        {
            previousPads[i] = currentPads[i];
            currentPads[i] = GamePad.GetState((PlayerIndex)i);
        }

        if (!IsPlayerOneSet)
        {
            for (int player = 1; player <= 4; player++)
            {
                if (currentPads[player - 1].IsConnected
                    && (WasButtonPressed(player, ButtonType.Start) || WasButtonPressed(player, ButtonType.A)))
                {
                    IsPlayerOneSet = true;
                }
            }
            if (currentKeyboard.GetPressedKeys().Length > 0 || IsMouseClick(MouseButtonType.Left))
            {
                IsPlayerOneSet = true;
            }
        }
    }

    public bool WasKeyPressed(Keys key)
    {
        return currentKeyboard.IsKeyDown(key) && previousKeyboard.IsKeyUp(key);
    }

    public bool IsKeyDown(Keys key)
    {
        return currentKeyboard.IsKeyDown(key);
    }

    /// <summary>
    /// True on the frame the pad button or D-pad direction goes down.
    /// </summary>
    public bool WasButtonPressed(int player, ButtonType button)
    {
        return IsButtonDown(currentPads[player - 1], button) && !IsButtonDown(previousPads[player - 1], button);
    }

    static bool IsButtonDown(GamePadState pad, ButtonType button)
    {
        switch (button)
        {
            case ButtonType.A: return pad.IsButtonDown(Buttons.A);
            case ButtonType.B: return pad.IsButtonDown(Buttons.B);
            case ButtonType.X: return pad.IsButtonDown(Buttons.X);
            case ButtonType.Y: return pad.IsButtonDown(Buttons.Y);
            case ButtonType.Start: return pad.IsButtonDown(Buttons.Start);
            case ButtonType.D_Up: return pad.IsButtonDown(Buttons.DPadUp);
            case ButtonType.D_Down: return pad.IsButtonDown(Buttons.DPadDown);
            case ButtonType.D_Left: return pad.IsButtonDown(Buttons.DPadLeft);
            case ButtonType.D_Right: return pad.IsButtonDown(Buttons.DPadRight);
        }
        return false;
    }

    /// <summary>
    /// True on the frame the left stick crosses half way in the direction given as a D_* value,
    /// so a held stick counts once, like a D-pad press.
    /// </summary>
    public bool WasLeftStickPushed(int player, ButtonType direction)
    {
        return IsStickPushed(currentPads[player - 1].ThumbSticks.Left, direction) && !IsStickPushed(previousPads[player - 1].ThumbSticks.Left, direction);
    }

    static bool IsStickPushed(Vector2 stick, ButtonType direction)
    {
        switch (direction)
        {
            case ButtonType.D_Up: return stick.Y > 0.5f;
            case ButtonType.D_Down: return stick.Y < -0.5f;
            case ButtonType.D_Left: return stick.X < -0.5f;
            case ButtonType.D_Right: return stick.X > 0.5f;
        }
        return false;
    }

    /// <summary>
    /// True on the frame the mouse button goes down.
    /// </summary>
    public bool IsMouseClick(MouseButtonType button)
    {
        return IsMouseButtonDown(currentMouse, button) && !IsMouseButtonDown(previousMouse, button);
    }

    public bool IsMouseDown(MouseButtonType button)
    {
        return IsMouseButtonDown(currentMouse, button);
    }

    static bool IsMouseButtonDown(MouseState mouse, MouseButtonType button)
    {
        if (button == MouseButtonType.Left)
            return mouse.LeftButton == ButtonState.Pressed;
        return mouse.RightButton == ButtonState.Pressed;
    }

    /// <summary>
    /// Cursor position in screen pixels.
    /// </summary>
    public int MouseX
    {
        get { return currentMouse.X; }
    }

    public int MouseY
    {
        get { return currentMouse.Y; }
    }

    /// <summary>
    /// Wheel notches turned since the last update: one notch is 120 units of ScrollWheelValue,
    /// positive away from the user.
    /// </summary>
    public int MouseWheel
    {
        get { return (currentMouse.ScrollWheelValue - previousMouse.ScrollWheelValue) / 120; }
    }

    public Vector2 LeftStickValue(int player)
    {
        return currentPads[player - 1].ThumbSticks.Left;
    }

    public Vector2 RightStickValue(int player)
    {
        return currentPads[player - 1].ThumbSticks.Right;
    }

    public float LeftTriggerValue(int player)
    {
        return currentPads[player - 1].Triggers.Left;
    }

    public float RightTriggerValue(int player)
    {
        return currentPads[player - 1].Triggers.Right;
    }
}
