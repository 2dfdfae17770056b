/*
 * Shows a box with a centred picture, wrapped text and either one OK button or OK and Cancel
 * buttons, all drawn from border and button textures held by a DialogManager. SetText splits the
 * message and word-wraps it through ProcessLines, sizes the box and centres it on screen, then
 * calls SetSize, which lays out the border pieces, background and button rectangles. Update polls
 * the manager's input for gamepad, keyboard or mouse answers, passes true or false to the response
 * delegate and sets removeMe. Draw paints that layout with the lines wrapped by SetText, so
 * imageTexture must be assigned and SetText called before drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    internal class DialogImageBased : IDialog
    {
        /// <summary>
        /// Selects where DrawString places text: the bottom cases anchor the block to the bottom
        /// edge, Left and Right centre it vertically, and Top, Middle and Bottom centre each line
        /// horizontally while the Left and Right variants align each line to that side.
        /// </summary>
        public enum TextAlignment
        {
            Top = 0,
            Left = 1,
            Middle = 2,
            Right = 3,
            Bottom = 4,
            TopLeft = 5,
            TopRight = 6,
            BottomLeft = 7,
            BottomRight = 8,
        }

        public DialogManager dialogManager;
        /// <summary>
        /// Set once the dialog has been answered; GetRemoveMe reports it.
        /// </summary>
        public bool removeMe;

        public Dialogs.ButtonStyle buttonStyle;

        private Rectangle LocationRectangle;
        private Vector2 LocationVector;

        private Rectangle BackGroundRectangle;

        private Rectangle TopLeftRectangle;
        private Rectangle TopRectangle;
        private Rectangle TopRightRectangle;

        private Rectangle RightRectangle;

        private Rectangle BottomRightRectangle;
        private Rectangle BottomRectangle;
        private Rectangle BottomLeftRectangle;

        private Rectangle LeftRectangle;

        private Vector2 textOffset;
        private Rectangle textRectangle;

        private Vector2 OkButtonSize;
        private Rectangle okLocation;

        private Vector2 CancelButtonSize;
        private Rectangle cancelLocation;

        private Vector2 OkTextSize;
        private Vector2 CancelTextSize;

        private SpriteFont spriteFont;
        public string Text;
        /// <summary>
        /// Message lines after splitting on newlines and word wrapping; ProcessLines edits this
        /// list in place and DrawString draws one entry per LineSpacing.
        /// </summary>
        private List<string> lines;
        private bool wordWrap;

        private int ScreenWidth;
        private int ScreenHeight;
        private Dialogs.DialogResponseDelegate responseDelegate;

        /// <summary>
        /// Picture shown above the text; SetText and Draw read its size, so it must be set before
        /// SetText is called.
        /// </summary>
        public Texture2D imageTexture;

        /// <summary>
        /// Takes the button sizes from the manager's OK and Cancel textures and measures the two
        /// caption strings once with the large font, so Draw can centre them each frame without
        /// measuring again.
        /// </summary>
        public DialogImageBased(int screenWidth, int screenHeight, DialogManager _dialogManager, SpriteFont sf, Dialogs.ButtonStyle style, Dialogs.DialogResponseDelegate del)
        {
            this.responseDelegate = del;
            ScreenWidth = screenWidth;
            ScreenHeight = screenHeight;
            dialogManager = _dialogManager;
            spriteFont = sf;
            buttonStyle = style;
            OkButtonSize = new Vector2(dialogManager.Ok.Width, dialogManager.Ok.Height);
            CancelButtonSize = new Vector2(dialogManager.Cancel.Width, dialogManager.Cancel.Height);
            okLocation = new Rectangle();
            this.cancelLocation = new Rectangle();
            OkTextSize = dialogManager.largeSpriteFont.MeasureString(StaticUtilities.GetGame().TextDescriptions[163]);
            CancelTextSize = dialogManager.largeSpriteFont.MeasureString(StaticUtilities.GetGame().TextDescriptions[127]);
        }

        public bool GetRemoveMe()
        {
            return removeMe;
        }

        /// <summary>
        /// Lays out every piece from one outer rectangle: corner pieces keep their texture size and
        /// edge pieces stretch between the corners, e.g. an outer width of 400 with 16-pixel top
        /// corners gives a top strip 368 wide starting 16 pixels in.
        /// </summary>
        public void SetSize(Rectangle _locationRectangle)
        {
            LocationRectangle = _locationRectangle;
            LocationVector = new Vector2(LocationRectangle.X, LocationRectangle.Y);

            // The background is inset 18 pixels on the left, 17 on the right and 10 at top and
            // bottom: an outer box (100, 50, 400, 300) gives (118, 60, 365, 280).
            BackGroundRectangle = new Rectangle(LocationRectangle.X + 18, LocationRectangle.Y + 10, LocationRectangle.Width - 10 - 25, LocationRectangle.Height - 10 - 10);

            TopLeftRectangle = new Rectangle(LocationRectangle.X, LocationRectangle.Y, dialogManager.TopLeft.Width, dialogManager.TopLeft.Height);
            TopRectangle = new Rectangle(LocationRectangle.X + dialogManager.TopLeft.Width, LocationRectangle.Y, LocationRectangle.Width - dialogManager.TopLeft.Width - dialogManager.TopRight.Width, dialogManager.Top.Height);
            TopRightRectangle = new Rectangle(LocationRectangle.X + LocationRectangle.Width - dialogManager.TopRight.Width, LocationRectangle.Y, dialogManager.TopRight.Width, dialogManager.TopRight.Height);

            RightRectangle = new Rectangle(LocationRectangle.X + LocationRectangle.Width - dialogManager.Right.Width, LocationRectangle.Y + dialogManager.TopRight.Height, dialogManager.Right.Width, LocationRectangle.Height - dialogManager.TopRight.Height - dialogManager.BottomRight.Height);

            BottomRightRectangle = new Rectangle(LocationRectangle.X + LocationRectangle.Width - dialogManager.BottomRight.Width, LocationRectangle.Y + LocationRectangle.Height - dialogManager.BottomRight.Height, dialogManager.BottomRight.Width, dialogManager.BottomRight.Height);
            BottomRectangle = new Rectangle(LocationRectangle.X + dialogManager.BottomLeft.Width, LocationRectangle.Y + LocationRectangle.Height - dialogManager.Bottom.Height, LocationRectangle.Width - dialogManager.BottomLeft.Width - dialogManager.BottomRight.Width, dialogManager.Bottom.Height);
            BottomLeftRectangle = new Rectangle(LocationRectangle.X, LocationRectangle.Y + LocationRectangle.Height - dialogManager.BottomLeft.Height, dialogManager.BottomLeft.Width, dialogManager.BottomLeft.Height);

            LeftRectangle = new Rectangle(LocationRectangle.X, LocationRectangle.Y + dialogManager.TopLeft.Height, dialogManager.Left.Width, LocationRectangle.Height - dialogManager.TopLeft.Height - dialogManager.BottomLeft.Height);

            textOffset = new Vector2(dialogManager.Left.Width, dialogManager.Top.Height);

            // With two buttons, OK sits just inside the bottom-left corner and Cancel just inside
            // the bottom-right, both resting on the bottom border strip.
            if (buttonStyle == Dialogs.ButtonStyle.OkCancel)
            {
                okLocation.X = LocationRectangle.X + dialogManager.BottomLeft.Width;
                okLocation.Y = LocationRectangle.Bottom - dialogManager.Bottom.Height - dialogManager.Ok.Height;
                okLocation.Width = dialogManager.Ok.Width;
                okLocation.Height = dialogManager.Ok.Height;

                cancelLocation.X = LocationRectangle.Right - dialogManager.BottomRight.Width - dialogManager.Cancel.Width;
                cancelLocation.Y = LocationRectangle.Bottom - dialogManager.Bottom.Height - dialogManager.Cancel.Height;
                cancelLocation.Width = dialogManager.Cancel.Width;
                cancelLocation.Height = dialogManager.Cancel.Height;
            }
            else
            {
                // A lone OK button is centred with integer halves: a width of 400 at X 100 and a
                // 120-wide button give X = 200 - 60 + 100 = 240.
                okLocation.X = LocationRectangle.Width / 2 - dialogManager.Ok.Width / 2 + LocationRectangle.X;
                okLocation.Y = LocationRectangle.Bottom - dialogManager.Bottom.Height - dialogManager.Ok.Height;
                okLocation.Width = dialogManager.Ok.Width;
                okLocation.Height = dialogManager.Ok.Height;
            }
        }

        /// <summary>
        /// The width argument is the wrap limit; textRectangle starts as a placeholder whose X and
        /// Y survive ProcessLines until they are replaced by the box's corner below.
        /// </summary>
        public void SetText(string msg, bool _wordWrap, int width)
        {
            textRectangle = new Rectangle(100, 100, width, 100);

            wordWrap = _wordWrap;
            lines = new List<string>();
            // Each newline starts a separate line, and an empty message still yields one empty
            // line, which ProcessLines counts as one LineSpacing of height.
            lines.AddRange(msg.Split('\n'));
            textRectangle = ProcessLines(spriteFont, textRectangle, wordWrap, lines);
            // Centres the dialog on the screen. Its size is the measured text plus the border
            // thicknesses on each side; its height also holds the picture, the 20-pixel gap below
            // it and the button row.
            var boundingBox = new Rectangle(ScreenWidth / 2 - (textRectangle.Width + dialogManager.Left.Width + dialogManager.Right.Width) / 2,
                                        ScreenHeight / 2 - (textRectangle.Height + imageTexture.Height + 20 + dialogManager.Ok.Height + dialogManager.Top.Height + dialogManager.Bottom.Height) / 2,
                                        textRectangle.Width + dialogManager.Left.Width + dialogManager.Right.Width,
                                        textRectangle.Height + imageTexture.Height + 20 + dialogManager.Ok.Height + dialogManager.Top.Height + dialogManager.Bottom.Height);
            // For a 1280x720 screen, 300x60 text, 16-pixel borders, a 128-pixel picture and a
            // 40-pixel OK button, the box is 332 wide and 60 + 128 + 20 + 40 + 32 = 280 high at
            // (474, 220).
            SetSize(boundingBox);
            // textRectangle keeps the measured size but now sits at the box's top-left corner.
            textRectangle.X = LocationRectangle.X;
            textRectangle.Y = LocationRectangle.Y;
        }

        /// <summary>
        /// For each matching answer it refreshes the input, plays the select or cancel sound,
        /// reports true for OK or false for Cancel to the delegate when one was given, and flags
        /// the dialog for removal.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            switch (buttonStyle)
            {
                case Dialogs.ButtonStyle.Ok:
                    if (dialogManager.input.WasButtonPressed(1, InputManager.ButtonType.A) || dialogManager.input.WasKeyPressed(Keys.Enter) || GetMouseClick(OkButtonSize, okLocation))
                    {
                        dialogManager.input.Update(gameTime);
                        SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);

                        if (responseDelegate != null)
                        {
                            responseDelegate.Invoke(true);
                        }

                        removeMe = true;
                    }
                    break;
                case Dialogs.ButtonStyle.OkCancel:
                    if (dialogManager.input.WasButtonPressed(1, InputManager.ButtonType.A) || dialogManager.input.WasKeyPressed(Keys.Enter) || GetMouseClick(OkButtonSize, okLocation))
                    {
                        dialogManager.input.Update(gameTime);
                        SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
                        if (responseDelegate != null)
                        {
                            responseDelegate.Invoke(true);
                        }

                        removeMe = true;
                    }

                    // Cancel answers come from the B button, Escape or a click on the Cancel
                    // rectangle, and only the OkCancel style checks them.
                    if (dialogManager.input.WasButtonPressed(1, InputManager.ButtonType.B) || dialogManager.input.WasKeyPressed(Keys.Escape) || GetMouseClick(CancelButtonSize, cancelLocation))
                    {
                        dialogManager.input.Update(gameTime);
                        SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
                        if (responseDelegate != null)
                        {
                            responseDelegate.Invoke(false);
                        }

                        removeMe = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Transforms the button's corner and size by the resolution matrix before testing the
        /// mouse position against them; for a plain 1.5 scale, a button at (100, 200) sized 80x40
        /// is tested as (150, 300, 120, 60). Only a left click inside that area counts.
        /// </summary>
        private bool GetMouseClick(Vector2 size, Rectangle location)
        {
            if (dialogManager.input.IsMouseClick(InputManager.MouseButtonType.Left))
            {
                var pos = Vector2.Transform(new Vector2(location.X, location.Y), StaticUtilities.GetResolutionScale());
                var size2 = Vector2.Transform(new Vector2(size.X, size.Y), StaticUtilities.GetResolutionScale());
                Rectangle bounds = new Rectangle((int)pos.X, (int)pos.Y, (int)size2.X, (int)size2.Y);

                if (bounds.Contains(dialogManager.input.MouseX, dialogManager.input.MouseY))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Paints back to front: the background tinted black, the border pieces, the buttons with
        /// centred captions, the left edge, the picture and then the text, so later items cover
        /// earlier ones where they overlap.
        /// </summary>
        public void Draw(ref SpriteBatch sb)
        {
            sb.Draw(dialogManager.BackGround, BackGroundRectangle, Color.Black);

            sb.Draw(dialogManager.TopLeft, TopLeftRectangle, Color.White);
            sb.Draw(dialogManager.Top, TopRectangle, Color.White);
            sb.Draw(dialogManager.TopRight, TopRightRectangle, Color.White);

            sb.Draw(dialogManager.Right, RightRectangle, Color.White);

            sb.Draw(dialogManager.BottomRight, BottomRightRectangle, Color.White);
            sb.Draw(dialogManager.Bottom, BottomRectangle, Color.White);
            sb.Draw(dialogManager.BottomLeft, BottomLeftRectangle, Color.White);

            if (buttonStyle == Dialogs.ButtonStyle.OkCancel)
            {
                sb.Draw(dialogManager.Ok, okLocation, Color.White);
                // Captions are centred in their button: a 120x40 button at (240, 300) with a 50x20
                // caption puts the text at (275, 310).
                sb.DrawString(dialogManager.largeSpriteFont, StaticUtilities.GetGame().TextDescriptions[163], new Vector2(OkButtonSize.X / 2.0f - OkTextSize.X / 2.0f + okLocation.X, OkButtonSize.Y / 2.0f - OkTextSize.Y / 2 + okLocation.Y), Color.White);

                sb.Draw(dialogManager.Cancel, cancelLocation, Color.White);
                // The Cancel caption sits a further 10 pixels right of centre.
                sb.DrawString(dialogManager.largeSpriteFont, StaticUtilities.GetGame().TextDescriptions[127], new Vector2(CancelButtonSize.X / 2.0f - CancelTextSize.X / 2.0f + cancelLocation.X + 10, CancelButtonSize.Y / 2.0f - CancelTextSize.Y / 2.0f + cancelLocation.Y), Color.White);
            }
            else
            {
                sb.Draw(dialogManager.Ok, okLocation, Color.White);
                sb.DrawString(dialogManager.largeSpriteFont, StaticUtilities.GetGame().TextDescriptions[163], new Vector2(OkButtonSize.X / 2.0f - OkTextSize.X / 2.0f + okLocation.X, OkButtonSize.Y / 2.0f - OkTextSize.Y / 2 + okLocation.Y), Color.White);
            }
            sb.Draw(dialogManager.Left, LeftRectangle, Color.White);

            // The picture is centred horizontally and placed directly below the top border strip.
            sb.Draw(imageTexture, new Vector2(LocationVector.X + (LocationRectangle.Width / 2 - (imageTexture.Width / 2)), LocationRectangle.Top + TopRectangle.Height), Color.White);

            // The text area is the whole box moved 10 pixels right and down; DrawString then adds
            // the picture height plus 20 so the text starts beneath the picture.
            var shiftedRect = LocationRectangle;
            shiftedRect.X += 10;
            shiftedRect.Y += 10;

            DrawString(sb, spriteFont, shiftedRect, Color.White, TextAlignment.Middle, true, textOffset);
        }

        /// <summary>
        /// Starts the text block below the picture, lets the alignment replace the vertical start
        /// or choose a horizontal anchor, then draws each wrapped line at its own X and steps down
        /// one LineSpacing. Vertical centring and bottom anchoring use the height ProcessLines
        /// stored in textRectangle.
        /// </summary>
        private void DrawString(SpriteBatch sb, SpriteFont fnt, Rectangle r, Color col, TextAlignment align, bool performWordWrap, Vector2 offsett)
        {
            // The 20-pixel gap here matches the gap SetText reserves between picture and text.
            Vector2 pos = new Vector2(r.X, r.Y + imageTexture.Height + 20);
            // hori picks the per-line anchor: 0 is the left edge, 1 centres on the line's own
            // width, 2 is the right edge.
            int hori = 0;

            switch (align)
            {
                case TextAlignment.Bottom:
                    pos.Y = r.Bottom - textRectangle.Height;
                    hori = 1;
                    break;
                case TextAlignment.BottomLeft:
                    pos.Y = r.Bottom - textRectangle.Height;
                    hori = 0;
                    break;
                case TextAlignment.BottomRight:
                    pos.Y = r.Bottom - textRectangle.Height;
                    hori = 2;
                    break;
                case TextAlignment.Left:
                    pos.Y = r.Y + (r.Height / 2 - textRectangle.Height / 2);
                    hori = 0;
                    break;
                case TextAlignment.Middle:
                    pos.X = r.X + (r.Width / 2 - textRectangle.Width / 2);
                    hori = 1;
                    break;
                case TextAlignment.Right:
                    pos.Y = r.Y + (r.Height / 2 - textRectangle.Height / 2);
                    hori = 2;
                    break;
                case TextAlignment.Top:
                    hori = 1;
                    break;
                case TextAlignment.TopLeft:
                    hori = 0;
                    break;
                case TextAlignment.TopRight:
                    hori = 2;
                    break;
                default:
                    break;
            }

            for (int i = 0; i < lines.Count; i++)
            {
                string str = lines[i];
                Vector2 size = fnt.MeasureString(str);

                switch (hori)
                {
                    case 0:
                        pos.X = r.X;
                        break;
                    case 1:
                        // Centring uses each line's measured width: r.X 110, r.Width 400 and a
                        // 100-wide line give X = 110 + 200 - 50 = 260.
                        pos.X = r.X + (r.Width / 2 - size.X / 2);
                        break;
                    case 2:
                        pos.X = r.Right - size.X;
                        break;
                    default:
                        break;
                }

                sb.DrawString(fnt, str, pos, col);
                pos.Y += fnt.LineSpacing;
            }
        }

        /// <summary>
        /// Wraps the list in place and measures it: an over-wide line hands its last word to a
        /// following line and is measured again without advancing, until it fits or has no space
        /// left. The returned rectangle keeps r's position, takes the widest final line as its
        /// width and adds one LineSpacing per line as its height.
        /// </summary>
        private Rectangle ProcessLines(SpriteFont fnt, Rectangle r, bool performWordWrap, List<string> lines)
        {
            Rectangle ret = r;
            ret.Width = 0;
            ret.Height = 0;
            int i = 0;
            // hasNext is true while the line after i is a carry line made by splitting line i, so
            // further words from that line are prepended to it rather than opening another line or
            // merging into a line from the message itself.
            bool hasNext = false;
            while (i < lines.Count)
            {
                string next = lines[i];
                Vector2 size = fnt.MeasureString(next);
                if (performWordWrap && size.X > r.Width)
                {
                    string end = string.Empty;
                    // A trailing space left by an earlier cut is removed before searching for the
                    // last space and kept in end, so the moved word stays separated from the words
                    // already carried.
                    if (next.EndsWith(" "))
                    {
                        end = " ";
                        next = next.TrimEnd();
                    }
                    int split = next.LastIndexOf(" ");
                    if (split != -1)
                    {
                        string rem = next.Substring(split + 1);
                        // For "hello there world" that is one word too wide, "world" is appended
                        // as a new last line and "hello there " is measured again; if it now fits,
                        // the result is two lines, two LineSpacings high.
                        if (i == lines.Count - 1)
                        {
                            lines.Add(rem);
                            hasNext = true;
                        }
                        else if (hasNext)
                        {
                            lines[i + 1] = rem + end + lines[i + 1];
                        }
                        else
                        {
                            lines.Insert(i + 1, rem);
                            hasNext = true;
                        }
                        // The cut keeps the space, so the shortened line's measured width includes
                        // it.
                        lines[i] = next.Substring(0, split + 1);
                    }
                    else
                    {
                        // A single word wider than the limit cannot be split, so it is kept whole
                        // and the box widens to hold it.
                        hasNext = false;
                        size = fnt.MeasureString(lines[i]);
                        if (size.X > ret.Width)
                            ret.Width = (int)size.X;
                        ret.Height += fnt.LineSpacing;
                        i++;
                    }
                }
                else
                {
                    hasNext = false;
                    size = fnt.MeasureString(lines[i]);
                    if (size.X > ret.Width)
                        ret.Width = (int)size.X;
                    ret.Height += fnt.LineSpacing;
                    i++;
                }
            }
            return ret;
        }
    }
}
