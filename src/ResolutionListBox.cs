/*
 * Shows a scrollable list of selectable items, drawn from regions of one sprite sheet, with up and
 * down arrow buttons that move a window of at most eight visible rows. Callers assign sb, sf,
 * spriteSheet and input, then call Initialize, then AddItem for each entry, and each item's Tag is
 * expected to be a DisplayMode. Draw does layout as well as rendering: each frame it enables,
 * focuses and positions only the items inside the window, and Update then drives those buttons.
 * Choosing an item passes its Tag to ListBoxItemSelectedCallback, and pressing B on an item calls
 * ButtonBDelegate.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    class ResolutionListBox
    {
        /// <summary>
        /// Receives the chosen item's Tag unchanged, which Draw requires to be a DisplayMode.
        /// </summary>
        public delegate void ItemSelected(object o);
        public delegate void OnButtonB();

        /// <summary>
        /// Size of the visible window: items index through index + 7 are drawn, stacked 37 pixels
        /// apart (the item texture height), so a full window spans 296 pixels.
        /// </summary>
        private const int maxVisable = 8;

        // listeners
        public ItemSelected ListBoxItemSelectedCallback;
        public OnButtonB ButtonBDelegate;

        public SpriteBatch sb;
        public SpriteFont sf;
        public Texture2D spriteSheet;
        public InputManager input;

        /// <summary>
        /// enabled gates Update and visable gates Draw; they are separate flags, so either can be
        /// on while the other is off.
        /// </summary>
        public bool enabled = false;
        public bool visable = false;

        /// <summary>
        /// Index of the first item in the visible window; the arrow handlers keep it between 0 and
        /// buttons.Count - 1.
        /// </summary>
        private int index = 0;

        private List<ButtonActionable> buttons;

        private Rectangle buttonTextureLocation;
        private Rectangle buttonHighlightTextureLocation;
        private Rectangle backGroundTextureLocation;

        private Rectangle downArrowTextureLocation;
        private Rectangle downArrowHighlightTextureLocation;

        private Rectangle upArrowTextureLocation;
        private Rectangle upArrowHighlightTextureLocation;

        /// <summary>
        /// Screen positions set in Initialize; item row positions are derived from
        /// buttonStartLocation during Draw.
        /// </summary>
        private Vector2 buttonStartLocation = Vector2.Zero;
        private Vector2 backGroundLocation = Vector2.Zero;
        private Vector2 downArrowLocation = Vector2.Zero;
        private Vector2 upArrowLocation = Vector2.Zero;

        private ButtonActionable UpArrowButton = null;
        private ButtonActionable DownArrowButton = null;

        public ResolutionListBox()
        {

        }

        /// <summary>
        /// Must run after input is assigned, because the arrow buttons receive input's value here,
        /// and before AddItem, which adds to the list created on the next line.
        /// </summary>
        public void Initialize()
        {
            buttons = new List<ButtonActionable>();

            // Source rectangles within spriteSheet; the item rectangle's width and height also
            // give each item's clickable size and the row spacing in Draw.
            buttonTextureLocation = new Rectangle(0, 386, 399, 37);
            buttonHighlightTextureLocation = new Rectangle(0, 347, 400, 37);
            backGroundTextureLocation = new Rectangle(0, 0, 500, 345);

            upArrowTextureLocation = new Rectangle(0, 425, 50, 43);
            upArrowHighlightTextureLocation = new Rectangle(52, 425, 50, 43);

            downArrowTextureLocation = new Rectangle(104, 425, 50, 43);
            downArrowHighlightTextureLocation = new Rectangle(156, 425, 50, 43);

            backGroundLocation = new Vector2(640, 188);
            buttonStartLocation = new Vector2(690, 206);
            downArrowLocation = new Vector2(1100, 371);
            upArrowLocation = new Vector2(1100, 307);

            UpArrowButton = new ButtonActionable();
            UpArrowButton.SetButtonLocation(upArrowLocation);
            // Only width and height are taken from the texture region; the on-screen position
            // comes from SetButtonLocation.
            UpArrowButton.SetButtonSize(new Rectangle(0, 0, upArrowTextureLocation.Width, upArrowTextureLocation.Height));
            UpArrowButton.SetEnabled(true);
            UpArrowButton.SetFocus(false);
            UpArrowButton.SetInput(input);
            UpArrowButton.SetVisible(true);
            // Gamepad A and mouse left click scroll the window the same way.
            UpArrowButton.ButtonADelegate = Handle_Up_Arrow_A;
            UpArrowButton.LeftClickDelegate = Handle_Up_Arrow_A;

            DownArrowButton = new ButtonActionable();
            DownArrowButton.SetButtonLocation(downArrowLocation);
            DownArrowButton.SetButtonSize(new Rectangle(0, 0, downArrowTextureLocation.Width, downArrowTextureLocation.Height));
            DownArrowButton.SetEnabled(true);
            DownArrowButton.SetFocus(false);
            DownArrowButton.SetInput(input);
            DownArrowButton.SetVisible(true);
            DownArrowButton.ButtonADelegate = Handle_Down_Arrow_A;
            DownArrowButton.LeftClickDelegate = Handle_Down_Arrow_A;
        }

        /// <summary>
        /// Items get a size here but no location; their positions are only set once Draw lays them
        /// out inside the visible window.
        /// </summary>
        public void AddItem(string text, object item)
        {
            ButtonActionable btn = new ButtonActionable();
            btn.Text = text;
            btn.Tag = item;
            btn.SetButtonSize(new Rectangle(0, 0, buttonTextureLocation.Width, buttonTextureLocation.Height));
            btn.SetEnabled(true);
            btn.SetVisible(true);
            btn.SetInput(input);
            btn.SetFocus(false);
            // A and left click report the item's Tag, and B goes to ButtonBDelegate.
            btn.LeftClickDelegate = Handle_Button_A;
            btn.ButtonBDelegate = Handle_Button_B;
            btn.ButtonADelegate = Handle_Button_A;
            btn.UpArrowDelegate = Handle_Button_Up;
            btn.DownArrowDelegate = Handle_Button_Down;
            this.buttons.Add(btn);
        }

        #region Update and Draw        

        /// <summary>
        /// Which items are enabled is decided in Draw, so the input window used here is the one
        /// laid out by the most recent Draw.
        /// </summary>
        public void Update(ref GameTime gameTime)
        {
            if (enabled)
            {
                UpArrowButton.Update(ref gameTime);
                DownArrowButton.Update(ref gameTime);
                foreach (ButtonActionable b in buttons)
                {
                    b.Update(ref gameTime);
                }
            }
        }

        public void Draw(ref GameTime gameTime)
        {
            if (visable)
            {
                // draw bg
                this.sb.Draw(spriteSheet,
                   backGroundLocation,
                   backGroundTextureLocation,
                   Color.White);

                // draw double arrows

                if (this.UpArrowButton.GetFocus())
                {
                    // A focused arrow uses its highlight region; mouse-over tints either region
                    // light gray.
                    this.sb.Draw(spriteSheet,
                        upArrowLocation,
                        upArrowHighlightTextureLocation,
                        (this.UpArrowButton.MouseOver ? Color.LightGray : Color.White));
                }
                else
                {
                    this.sb.Draw(spriteSheet,
                        upArrowLocation,
                        upArrowTextureLocation,
                        (this.UpArrowButton.MouseOver ? Color.LightGray : Color.White));
                }

                if (this.DownArrowButton.GetFocus())
                {
                    this.sb.Draw(spriteSheet,
                        downArrowLocation,
                        downArrowHighlightTextureLocation,
                        (this.DownArrowButton.MouseOver ? Color.LightGray : Color.White));
                }
                else
                {
                    this.sb.Draw(spriteSheet,
                        downArrowLocation,
                        downArrowTextureLocation,
                        (this.DownArrowButton.MouseOver ? Color.LightGray : Color.White));
                }

                // this is supposed to determin the visable items and focus item
                int j = 0;
                // Every item is first disabled and unfocused, and only those inside the window are
                // re-enabled, so scrolling moves input as well as what is drawn.
                for (int i = 0; i < this.buttons.Count; i++)
                {
                    this.buttons[i].SetEnabled(false);
                    this.buttons[i].SetFocus(false);

                    // make sure we only draw the vissable buttons
                    if (i >= this.index && i <= (this.index + maxVisable - 1))
                    {
                        // this is a bit of hack-y, but oh well
                        // we store the actual resolution in the buttons tag
                        DisplayMode current = (DisplayMode)(this.buttons[i].Tag);
                        // The item whose Tag matches the current viewport width and height is
                        // focused and drawn with the highlight region; a Tag that is not a
                        // DisplayMode makes the cast above throw.
                        if (current.Width == StaticUtilities.GetGraphicsDevice().Viewport.Width)
                        {
                            if (current.Height == StaticUtilities.GetGraphicsDevice().Viewport.Height)
                            {
                                this.buttons[i].SetFocus(true);
                            }
                        }

                        // j counts drawn rows, so a row sits at y = 206 + j * 37: with index 3,
                        // item 3 is drawn at y 206 and item 10 at y 465, and the same position is
                        // stored on the button so clicks match the drawn row.
                        this.buttons[i].SetEnabled(true);

                        // write out vissable items
                        this.sb.Draw(spriteSheet,
                        new Vector2(buttonStartLocation.X, buttonStartLocation.Y + ((j) * buttonTextureLocation.Height)),
                        (buttons[i].GetFocus() ? buttonHighlightTextureLocation : buttonTextureLocation),
                        (buttons[i].MouseOver ? Color.LightGray : Color.White));

                        // update button locations as well, for later selection
                        this.buttons[i].SetButtonLocation(new Vector2(buttonStartLocation.X, buttonStartLocation.Y + ((j) * buttonTextureLocation.Height)));

                        // center the text
                        Vector2 v = sf.MeasureString(buttons[i].Text);
                        Rectangle measureRectangle = new Rectangle(0, 0, (int)v.X, (int)v.Y);
                        // GetCenteredLocation is given the row position stored just above, the
                        // measured text size and the item texture size.
                        Vector2 offSet = StaticUtilities.GetCenteredLocation(buttons[i].GetButtonLocation(), measureRectangle, new Rectangle(0, 0, buttonTextureLocation.Width, buttonTextureLocation.Height));
                        this.sb.DrawString(sf, buttons[i].Text,
                                           offSet,
                                           Color.White);

                        // j advances only for drawn items, so rows stay contiguous whatever index
                        // is.
                        j++;
                    }
                }
            }
        }
        #endregion

        #region Input Handling

        private void Handle_Up_Arrow_A(ButtonActionable btn)
        {
            // Stops at 0, so the first item is the top scroll limit.
            if (this.index > 0)
            {
                this.index = this.index - 1;
            }
        }

        private void Handle_Down_Arrow_A(ButtonActionable btn)
        {
            // index may rise to buttons.Count - 1, where only the final item remains in the
            // window; with an empty list the condition is false and index stays 0.
            if (this.index < (this.buttons.Count - 1))
            {
                this.index = this.index + 1;
            }
        }

        private void Handle_Button_A(ButtonActionable btn)
        {
            // Nothing happens when no listener is attached.
            if (this.ListBoxItemSelectedCallback != null)
            {
                this.ListBoxItemSelectedCallback(btn.Tag);
            }
        }

        private void Handle_Button_B(ButtonActionable btn)
        {
            // Ignored when no listener is attached.
            if (ButtonBDelegate != null)
            {
                ButtonBDelegate();
            }
        }

        private void Handle_Button_Up(ButtonActionable btn)
        {
            
        }

        private void Handle_Button_Down(ButtonActionable btn)
        {
           
        }
        #endregion
    }
}
