using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ColonyDefense
{
    /// <summary>
    /// A menu button that polls the input itself and calls one delegate per kind of input. It draws
    /// nothing: screens draw it from its location, size, focus and MouseOver. Location and size
    /// are in the 1280x720 layout.
    /// </summary>
    public class ButtonActionable
    {
        public delegate void OnLeftClick(ButtonActionable btn);
        public delegate void OnMouseOver(ButtonActionable btn);
        public delegate void OnButtonA(ButtonActionable btn);
        public delegate void OnButtonB(ButtonActionable btn);
        public delegate void OnButtonY(ButtonActionable btn);
        public delegate void OnUpArrow(ButtonActionable btn);
        public delegate void OnDownArrow(ButtonActionable btn);
        public delegate void OnLeftArrow(ButtonActionable btn);
        public delegate void OnRightArrow(ButtonActionable btn);
        public delegate void OnDPadUp(ButtonActionable btn);
        public delegate void OnDPadDown(ButtonActionable btn);
        public delegate void OnDPadLeft(ButtonActionable btn);
        public delegate void OnDPadRight(ButtonActionable btn);
        public delegate void OnLeftStickUp(ButtonActionable btn);
        public delegate void OnLeftStickDown(ButtonActionable btn);
        public delegate void OnLeftStickLeft(ButtonActionable btn);
        public delegate void OnLeftStickRight(ButtonActionable btn);

        public OnLeftClick LeftClickDelegate;
        public OnMouseOver MouseOverDelegate;
        public OnButtonA ButtonADelegate;
        public OnButtonB ButtonBDelegate;
        public OnButtonY ButtonYDelegate;
        public OnUpArrow UpArrowDelegate;
        public OnDownArrow DownArrowDelegate;
        public OnLeftArrow LeftArrowDelegate;
        public OnRightArrow RightArrowDelegate;
        public OnDPadUp DpadUpDelegate;
        public OnDPadDown DpadDownDelegate;
        public OnDPadLeft DpadLeftDelegate;
        public OnDPadRight DpadRightDelegate;
        public OnLeftStickUp LeftStickUpDelegate;
        public OnLeftStickDown LeftStickDownDelegate;
        public OnLeftStickLeft LeftStickLeftDelegate;
        public OnLeftStickRight LeftStickRightDelegate;

        /// <summary>
        /// Neighbours for focus moves; null at the edges. The screens' handlers follow them.
        /// </summary>
        public ButtonActionable Up, Down, Left, Right;
        public ButtonActionable myParent;
        public string Text;
        public object Tag;
        /// <summary>
        /// True while the cursor is over an enabled, visible button.
        /// </summary>
        public bool MouseOver;

        Vector2 location;
        Rectangle size;
        bool enabled;
        bool visible;
        bool focus;
        Texture2D image;
        InputManager input;

        public ButtonActionable()
        {
        }

        public void SetButtonLocation(Vector2 _location) { location = _location; }
        public Vector2 GetButtonLocation() { return location; }
        public void SetButtonSize(Rectangle _size) { size = _size; }
        public Rectangle GetButtonSize() { return size; }
        public void SetEnabled(bool _enabled) { enabled = _enabled; }
        public bool GetEnabled() { return enabled; }
        public void SetVisible(bool _visible) { visible = _visible; }
        public bool GetVisible() { return visible; }
        public void SetFocus(bool _focus) { focus = _focus; }
        public bool GetFocus() { return focus; }
        public void SetImage(ref Texture2D _image) { image = _image; }
        public Texture2D GetImage() { return image; }
        public void SetInput(InputManager _input) { input = _input; }

        /// <summary>
        /// Disabled or hidden buttons ignore input. The hover delegate fires once, when the cursor
        /// enters the button; a left click inside fires the click delegate; a focused button takes
        /// pad A/B/Y (Enter as A, Escape as B, the Y key as Y), arrow keys, D-pad and left stick.
        /// At most one delegate fires per update, and after it the input is updated again, so the
        /// same press is not seen by a button updated later in this frame (one that the handler
        /// just focused, or a second focused one) nor by a dialog the handler opened.
        /// </summary>
        public void Update(ref GameTime gameTime)
        {
            if (!enabled || !visible)
            {
                MouseOver = false;
                return;
            }

            // The mouse is in screen pixels, so the layout box is scaled as the screens draw it.
            Matrix scale = StaticUtilities.GetResolutionScale();
            Vector2 topLeft = Vector2.Transform(location, scale);
            Vector2 extent = Vector2.Transform(new Vector2(size.Width, size.Height), scale);
            Rectangle box = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)extent.X, (int)extent.Y);
            bool over = box.Contains(input.MouseX, input.MouseY);

            if (over && !MouseOver && MouseOverDelegate != null)
            {
                MouseOverDelegate(this);
            }
            MouseOver = over;

            bool fired = false;
            if (over && input.IsMouseClick(InputManager.MouseButtonType.Left) && LeftClickDelegate != null)
            {
                LeftClickDelegate(this);
                fired = true;
            }
            else if (focus)
            {
                fired = FireFocused();
            }

            if (fired)
            {
                input.Update(gameTime);
            }
        }

        /// <summary>
        /// Calls the first delegate whose input was just pressed; false if none fired.
        /// </summary>
        bool FireFocused()
        {
            if ((input.WasButtonPressed(1, InputManager.ButtonType.A) || input.WasKeyPressed(Keys.Enter)) && ButtonADelegate != null)
            { ButtonADelegate(this); return true; }
            if ((input.WasButtonPressed(1, InputManager.ButtonType.B) || input.WasKeyPressed(Keys.Escape)) && ButtonBDelegate != null)
            { ButtonBDelegate(this); return true; }
            if ((input.WasButtonPressed(1, InputManager.ButtonType.Y) || input.WasKeyPressed(Keys.Y)) && ButtonYDelegate != null)
            { ButtonYDelegate(this); return true; }

            if (input.WasKeyPressed(Keys.Up) && UpArrowDelegate != null) { UpArrowDelegate(this); return true; }
            if (input.WasKeyPressed(Keys.Down) && DownArrowDelegate != null) { DownArrowDelegate(this); return true; }
            if (input.WasKeyPressed(Keys.Left) && LeftArrowDelegate != null) { LeftArrowDelegate(this); return true; }
            if (input.WasKeyPressed(Keys.Right) && RightArrowDelegate != null) { RightArrowDelegate(this); return true; }

            if (input.WasButtonPressed(1, InputManager.ButtonType.D_Up) && DpadUpDelegate != null) { DpadUpDelegate(this); return true; }
            if (input.WasButtonPressed(1, InputManager.ButtonType.D_Down) && DpadDownDelegate != null) { DpadDownDelegate(this); return true; }
            if (input.WasButtonPressed(1, InputManager.ButtonType.D_Left) && DpadLeftDelegate != null) { DpadLeftDelegate(this); return true; }
            if (input.WasButtonPressed(1, InputManager.ButtonType.D_Right) && DpadRightDelegate != null) { DpadRightDelegate(this); return true; }

            if (input.WasLeftStickPushed(1, InputManager.ButtonType.D_Up) && LeftStickUpDelegate != null) { LeftStickUpDelegate(this); return true; }
            if (input.WasLeftStickPushed(1, InputManager.ButtonType.D_Down) && LeftStickDownDelegate != null) { LeftStickDownDelegate(this); return true; }
            if (input.WasLeftStickPushed(1, InputManager.ButtonType.D_Left) && LeftStickLeftDelegate != null) { LeftStickLeftDelegate(this); return true; }
            if (input.WasLeftStickPushed(1, InputManager.ButtonType.D_Right) && LeftStickRightDelegate != null) { LeftStickRightDelegate(this); return true; }

            return false;
        }
    }
}
