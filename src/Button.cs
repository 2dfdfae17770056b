using Microsoft.Xna.Framework;

namespace ColonyDefense
{
    /// <summary>
    /// A HUD button. It draws nothing itself; its manager draws it from the sprite sheet. Update
    /// records which input fired it in buttonPressed and calls the listener: pad A, B and D-pad
    /// while focused, or a left or right click inside its box. The keyboard is left to the
    /// manager's hot keys (arrow keys move the camera).
    /// </summary>
    public class Button : IActionEvent
    {
        public Button Up, Down, Left, Right;
        // The button that last moved focus onto this one.
        public Button Last;
        public string DescriptionText = "";
        public object Tag;
        public InputManager.ButtonType buttonPressed;
        public Vector2 baseLocation;

        protected Vector2 buttonLocation;
        protected Rectangle buttonSize;
        protected Rectangle textureLocation;
        protected bool focus;
        protected bool visible = true;
        protected bool enabled = true;
        protected InputManager input;
        protected IActionListener listener;
        protected Button parent;

        public Button()
        {
        }

        public void Update(ref GameTime gameTime)
        {
            if (!visible || !enabled)
                return;

            bool fired = true;
            if (focus && input.WasButtonPressed(1, InputManager.ButtonType.A))
                buttonPressed = InputManager.ButtonType.A;
            else if (focus && input.WasButtonPressed(1, InputManager.ButtonType.B))
                buttonPressed = InputManager.ButtonType.B;
            else if (focus && input.WasButtonPressed(1, InputManager.ButtonType.D_Up))
                buttonPressed = InputManager.ButtonType.D_Up;
            else if (focus && input.WasButtonPressed(1, InputManager.ButtonType.D_Down))
                buttonPressed = InputManager.ButtonType.D_Down;
            else if (focus && input.WasButtonPressed(1, InputManager.ButtonType.D_Left))
                buttonPressed = InputManager.ButtonType.D_Left;
            else if (focus && input.WasButtonPressed(1, InputManager.ButtonType.D_Right))
                buttonPressed = InputManager.ButtonType.D_Right;
            else if (input.IsMouseClick(InputManager.MouseButtonType.Left) && IsMouseOver())
                buttonPressed = InputManager.ButtonType.MouseLeft;
            else if (input.IsMouseClick(InputManager.MouseButtonType.Right) && IsMouseOver())
                buttonPressed = InputManager.ButtonType.MouseRight;
            else
                fired = false;

            if (fired && listener != null)
                listener.CallBack(this);
        }

        /// <summary>
        /// The box is in 1280x720 layout coordinates and the mouse in screen pixels, so the box
        /// goes through the resolution scale first, as in Dialogs.
        /// </summary>
        private bool IsMouseOver()
        {
            Vector2 location = Vector2.Transform(buttonLocation, StaticUtilities.GetResolutionScale());
            Vector2 size = Vector2.Transform(new Vector2(buttonSize.Width, buttonSize.Height), StaticUtilities.GetResolutionScale());
            Rectangle r = new Rectangle((int)location.X, (int)location.Y, (int)size.X, (int)size.Y);
            return r.Contains(input.MouseX, input.MouseY);
        }

        public void SetButtonLocation(Vector2 location) { buttonLocation = location; }
        public Vector2 GetButtonLocation() { return buttonLocation; }

        public void SetButtonSize(Rectangle size) { buttonSize = size; }
        public Rectangle GetButtonSize() { return buttonSize; }

        // The source rectangle on the sprite sheet.
        public void SetTextureLocation(Rectangle location) { textureLocation = location; }
        public Rectangle GetTextureLocation() { return textureLocation; }

        public void SetFocus(bool f) { focus = f; }
        public bool GetFocus() { return focus; }

        public void SetVisible(bool v) { visible = v; }
        public bool GetVisible() { return visible; }

        public void SetEnabled(bool e) { enabled = e; }
        public bool GetEnabled() { return enabled; }

        public void SetInput(InputManager _input) { input = _input; }

        public void SetParent(Button _parent) { parent = _parent; }
        public Button GetParent() { return parent; }

        public void SetListener(IActionListener _listener) { listener = _listener; }
        public IActionListener GetListener() { return listener; }

        public bool IsActive() { return enabled; }
    }
}
