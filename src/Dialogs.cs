/*
 * Shows a box built from nine frame textures held by the DialogManager, sized around word-wrapped
 * text and centred on the screen, with either an OK button or OK and Cancel buttons. SetText
 * splits and wraps the message, measures it, and calls SetSize to place the frame pieces and
 * buttons. Draw then paints the background, frame, buttons and lines, and it relies on SetText
 * having filled the line list first. Update checks gamepad, keyboard and mouse each frame; on an
 * answer it sets removeMe, plays a menu sound and hands true or false to the response delegate.
 * Mouse tests scale button rectangles by the resolution scale matrix so they line up with
 * screen-space mouse coordinates.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    /// <summary>
    /// Gets its textures, fonts and input from the DialogManager passed in and holds no textures of
    /// its own.
    /// </summary>
    class Dialogs : IDialog
    {
        public enum ButtonStyle
        {
            Ok,
            OkCancel,
        }

        public enum TextAlignment
        {
            Top,
            Left,
            Middle,
            Right,
            Bottom,
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }

        public DialogManager dialogManager;  
        /// <summary>
        /// Set true once the dialog has been answered; GetRemoveMe exposes it to the owner.
        /// </summary>
        public bool removeMe;

        public ButtonStyle buttonStyle;       

        /// <summary>
        /// Outer bounds of the whole dialog in unscaled coordinates, set by SetSize.
        /// </summary>
        Rectangle LocationRectangle;
        Vector2 LocationVector;

        Rectangle BackGroundRectangle;
        Rectangle TopLeftRectangle;
        Rectangle TopRectangle;
        Rectangle TopRightRectangle;
        Rectangle RightRectangle;
        Rectangle BottomRightRectangle;
        Rectangle BottomRectangle;
        Rectangle BottomLeftRectangle;
        Rectangle LeftRectangle;

        /// <summary>
        /// Inset of the text inside the frame: the left border width and the top border height.
        /// </summary>
        Vector2 textOffset;
        
        /// <summary>
        /// Size of the wrapped text block from ProcessLines; its position is moved to the dialog
        /// corner after layout, and DrawString uses its height for vertical alignment.
        /// </summary>
        Rectangle textRectangle;

        /// <summary>
        /// Button sizes are the native texture sizes, used both for hit tests and for centring
        /// labels.
        /// </summary>
        Vector2 OkButtonSize;
        Rectangle okLocation;

        Vector2 CancelButtonSize;
        Rectangle cancelLocation;

        SpriteFont spriteFont;

        Vector2 OkTextSize;
        Vector2 CancelTextSize;

        public string Text;
        /// <summary>
        /// Message split into display lines. SetText fills it and DrawString reads it, so it stays
        /// null until SetText runs.
        /// </summary>
        private List<string> lines;
        private bool wordWrap;

        private int ScreenWidth;
        private int ScreenHeight;

        public delegate void DialogResponseDelegate(bool response);

        /// <summary>
        /// Called once per answer, with true for OK and false for Cancel.
        /// </summary>
        private DialogResponseDelegate responseDelegate;

        /// <summary>
        /// Takes button sizes from the DialogManager's OK and Cancel textures and measures their
        /// labels in the large font, using the same text-table entries that Draw prints.
        /// </summary>
        public Dialogs(int screenWidth, int screenHeight, DialogManager _dialogManager, SpriteFont sf, ButtonStyle style, DialogResponseDelegate del)
        {
            responseDelegate = del;
            ScreenWidth = screenWidth;
            ScreenHeight = screenHeight;
                        
            dialogManager = _dialogManager;
            spriteFont = sf;
            buttonStyle = style;

            OkButtonSize = new Vector2(dialogManager.Ok.Width,dialogManager.Ok.Height);
            CancelButtonSize = new Vector2(dialogManager.Cancel.Width,dialogManager.Cancel.Height);

            okLocation = new Rectangle();
            cancelLocation = new Rectangle();
            OkTextSize = dialogManager.largeSpriteFont.MeasureString(StaticUtilities.GetGame().TextDescriptions[163]);
            CancelTextSize = dialogManager.largeSpriteFont.MeasureString(StaticUtilities.GetGame().TextDescriptions[127]);
        }

        public bool GetRemoveMe()
        {
            return removeMe;
        }
               

        /// <summary>
        /// Lays out a nine-slice frame in the given rectangle. Corners keep their texture sizes,
        /// the top and bottom edges stretch between the corners, and the side edges stretch between
        /// the top and bottom corners.
        /// </summary>
        public void SetSize(Rectangle _locationRectangle)
        {
            LocationRectangle = _locationRectangle;
         
            LocationVector = new Vector2(LocationRectangle.X,LocationRectangle.Y);

            // Inset 18 on the left and 10 at the top, and shrunk by 35 in width and 20 in height:
            // a 440x160 box at (420, 280) gives a 405x140 background at (438, 290).
            BackGroundRectangle = new Rectangle(LocationRectangle.X + 18, LocationRectangle.Y + 10, LocationRectangle.Width - 10 - 25, LocationRectangle.Height - 10 - 10);

            TopLeftRectangle = new Rectangle(LocationRectangle.X, LocationRectangle.Y, dialogManager.TopLeft.Width, dialogManager.TopLeft.Height);

            // Width leaves out both top corners; a 440-wide box with 20-pixel corners leaves 400
            // pixels for the stretched top texture.
            TopRectangle = new Rectangle(LocationRectangle.X+ dialogManager.TopLeft.Width, LocationRectangle.Y, LocationRectangle.Width - dialogManager.TopLeft.Width - dialogManager.TopRight.Width, dialogManager.Top.Height);

            TopRightRectangle = new Rectangle(LocationRectangle.X + LocationRectangle.Width - dialogManager.TopRight.Width, LocationRectangle.Y, dialogManager.TopRight.Width, dialogManager.TopRight.Height);

            RightRectangle = new Rectangle(LocationRectangle.X + LocationRectangle.Width - dialogManager.Right.Width, LocationRectangle.Y + dialogManager.TopRight.Height, dialogManager.Right.Width, LocationRectangle.Height - dialogManager.TopRight.Height - dialogManager.BottomRight.Height);

            BottomRightRectangle = new Rectangle(LocationRectangle.X + LocationRectangle.Width - dialogManager.BottomRight.Width,LocationRectangle.Y + LocationRectangle.Height - dialogManager.BottomRight.Height,dialogManager.BottomRight.Width, dialogManager.BottomRight.Height);

            BottomRectangle = new Rectangle(LocationRectangle.X + dialogManager.BottomLeft.Width, LocationRectangle.Y + LocationRectangle.Height - dialogManager.Bottom.Height, LocationRectangle.Width - dialogManager.BottomLeft.Width - dialogManager.BottomRight.Width, dialogManager.Bottom.Height);

            BottomLeftRectangle = new Rectangle(LocationRectangle.X,LocationRectangle.Y+LocationRectangle.Height-dialogManager.BottomLeft.Height,dialogManager.BottomLeft.Width,dialogManager.BottomLeft.Height);
            
            LeftRectangle = new Rectangle(LocationRectangle.X,LocationRectangle.Y + dialogManager.TopLeft.Height,dialogManager.Left.Width,LocationRectangle.Height - dialogManager.TopLeft.Height-dialogManager.BottomLeft.Height);


            textOffset = new Vector2(dialogManager.Left.Width,dialogManager.Top.Height);

            // OK sits at the bottom left inside the frame and Cancel at the bottom right, both
            // directly above the bottom edge; cancelLocation stays empty in the single-button
            // style.
            if (buttonStyle == ButtonStyle.OkCancel)
            {
                okLocation.X = LocationRectangle.X + dialogManager.BottomLeft.Width;
                okLocation.Y = LocationRectangle.Bottom - dialogManager.Bottom.Height - dialogManager.Ok.Height;
                okLocation.Width = dialogManager.Ok.Width;
                okLocation.Height = dialogManager.Ok.Height;

                cancelLocation.X=LocationRectangle.Right - dialogManager.BottomRight.Width - dialogManager.Cancel.Width;
                cancelLocation.Y= LocationRectangle.Bottom - dialogManager.Bottom.Height - dialogManager.Cancel.Height;
                cancelLocation.Width = dialogManager.Cancel.Width;
                cancelLocation.Height = dialogManager.Cancel.Height;
            }
            else
            {
                // Centres OK horizontally: a 440-wide box at X 420 with an 80-wide button puts it
                // at 220 - 40 + 420 = 600.
                okLocation.X = LocationRectangle.Width / 2 - dialogManager.Ok.Width / 2 + LocationRectangle.X; ;
                okLocation.Y = LocationRectangle.Bottom - dialogManager.Bottom.Height - dialogManager.Ok.Height;
                okLocation.Width = dialogManager.Ok.Width;
                okLocation.Height = dialogManager.Ok.Height;
            }
        }

        /// <summary>
        /// Wraps msg at width pixels, sizes the dialog to fit the wrapped text plus its borders,
        /// centres it on the screen and lays it out.
        /// </summary>
        public void SetText(String msg, bool _wordWrap,int width)
        {
            // Only the width matters to ProcessLines; the position is replaced after layout and
            // the height is recomputed from the line count.
            textRectangle = new Rectangle(100, 100, width, 100);
            
            wordWrap = _wordWrap;
             lines = new List<string>();
             // Each '\n' starts a new line before any wrapping is done.
             lines.AddRange(msg.Split('\n'));

             textRectangle = ProcessLines(spriteFont, textRectangle, wordWrap, lines);

             // Centres the frame on the screen: on a 1280x720 screen, 400x120 text with 20-pixel
             // borders on every side gives a 440x160 box at (420, 280).
             Rectangle LR = new Rectangle(ScreenWidth / 2 - (textRectangle.Width + dialogManager.Left.Width + dialogManager.Right.Width) / 2, ScreenHeight / 2 - (textRectangle.Height + dialogManager.Top.Height + dialogManager.Bottom.Height) / 2, textRectangle.Width + dialogManager.Left.Width + dialogManager.Right.Width, textRectangle.Height + dialogManager.Top.Height + dialogManager.Bottom.Height);
             SetSize(LR);

             // Done after SetSize so the text block follows the dialog's top-left corner.
             textRectangle.X = LocationRectangle.X;
             textRectangle.Y = LocationRectangle.Y;             
        }

        /// <summary>
        /// Checks the answer inputs once per frame. Each accepted answer sets removeMe, plays a
        /// sound, calls the delegate and then updates the input manager.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            switch(buttonStyle)
            {
                case ButtonStyle.Ok:
                // Button A on gamepad index 1, Enter, or a left click inside the scaled OK button
                // all count as OK.
                if (dialogManager.input.WasButtonPressed(1, InputManager.ButtonType.A) || dialogManager.input.WasKeyPressed(Keys.Enter) || GetMouseClick(OkButtonSize, okLocation)) 
                {
                    removeMe = true;                    
                    SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
                    responseDelegate(true);
                    // The input refresh sits inside the branch, so input is only updated here when
                    // an answer was taken, and only after the delegate has run.
                    dialogManager.input.Update(gameTime);
                }
                    break;
                


                case ButtonStyle.OkCancel:
                if (dialogManager.input.WasButtonPressed(1, InputManager.ButtonType.A) || dialogManager.input.WasKeyPressed(Keys.Enter) || GetMouseClick(OkButtonSize,okLocation))
                {
                    removeMe = true;
                    SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonSelect);
                    responseDelegate(true);
                    dialogManager.input.Update(gameTime);
                }
                
                
                // The Cancel check runs after the OK branch in the same frame and reads input
                // after that branch may have updated it; B, Escape or a click on Cancel count.
                if (dialogManager.input.WasButtonPressed(1, InputManager.ButtonType.B) || dialogManager.input.WasKeyPressed(Keys.Escape) || GetMouseClick(CancelButtonSize, cancelLocation))                                    
                {
                    removeMe = true;                    
                    SoundInterface.PlayMenuSFX(MenuSfx.SFX_Menu_ButtonCancel);
                    responseDelegate(false);
                    dialogManager.input.Update(gameTime);
                }

                break; 
            }
        }

        /// <summary>
        /// True only for a left click inside the button once its corner and size are scaled by the
        /// resolution matrix. With a matrix that scales by 1.5, a button at (600, 400) sized 80x30
        /// is tested as (900, 600) sized 120x45.
        /// </summary>
        private bool GetMouseClick(Vector2 size, Rectangle location)
        {

            if (dialogManager.input.IsMouseClick(InputManager.MouseButtonType.Left))
            {
                Vector2 converted = Vector2.Transform(new Vector2(location.X,location.Y), StaticUtilities.GetResolutionScale());
                Vector2 rconverted = Vector2.Transform(new Vector2(size.X,size.Y), StaticUtilities.GetResolutionScale());
                Rectangle r = new Rectangle((int)converted.X, (int)converted.Y, (int)rconverted.X, (int)rconverted.Y);

                if (r.Contains(dialogManager.input.MouseX, dialogManager.input.MouseY))
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Paints in this order: the background tinted black, seven frame pieces, the buttons with
        /// their labels, the left edge, then the text lines. Later items overlap earlier ones.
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

            if (buttonStyle == ButtonStyle.OkCancel)
            {
                // A button turns light gray while the mouse is over its scaled rectangle; its
                // label is centred on the button using the sizes measured in the constructor.
                sb.Draw(dialogManager.Ok, okLocation, ButtonPressed(dialogManager.input.MouseX, dialogManager.input.MouseY, new Rectangle(okLocation.X, okLocation.Y, (int)OkButtonSize.X, (int)OkButtonSize.Y), new Vector2(okLocation.X, okLocation.Y)) ? Color.LightGray : Color.White);
                sb.DrawString(dialogManager.largeSpriteFont, StaticUtilities.GetGame().TextDescriptions[163], new Vector2(OkButtonSize.X / 2 - OkTextSize.X / 2 + okLocation.X, OkButtonSize.Y / 2 - OkTextSize.Y / 2 + okLocation.Y), Color.White);

                sb.Draw(dialogManager.Cancel, cancelLocation, ButtonPressed(dialogManager.input.MouseX, dialogManager.input.MouseY, new Rectangle(cancelLocation.X, cancelLocation.Y, (int)CancelButtonSize.X, (int)CancelButtonSize.Y), new Vector2(cancelLocation.X, cancelLocation.Y)) ? Color.LightGray : Color.White);
                // The Cancel label is centred the same way as OK's, then shifted 10 pixels right.
                sb.DrawString(dialogManager.largeSpriteFont, StaticUtilities.GetGame().TextDescriptions[127], new Vector2(CancelButtonSize.X / 2 - CancelTextSize.X / 2 + cancelLocation.X + 10, CancelButtonSize.Y / 2 - CancelTextSize.Y / 2 + cancelLocation.Y), Color.White);
            }
            else
            {
                sb.Draw(dialogManager.Ok, okLocation, ButtonPressed(dialogManager.input.MouseX, dialogManager.input.MouseY, new Rectangle(okLocation.X, okLocation.Y, (int)OkButtonSize.X, (int)OkButtonSize.Y), new Vector2(okLocation.X, okLocation.Y)) ? Color.LightGray : Color.White);
                sb.DrawString(dialogManager.largeSpriteFont, StaticUtilities.GetGame().TextDescriptions[163], new Vector2(OkButtonSize.X / 2 - OkTextSize.X / 2 + okLocation.X, OkButtonSize.Y / 2 - OkTextSize.Y / 2 + okLocation.Y), Color.White);
            }
            sb.Draw(dialogManager.Left, LeftRectangle, Color.White);

            // Text starts 10 pixels in from the dialog corner; textOffset is added to each line in
            // DrawString.
            Rectangle textLocation = LocationRectangle;

            textLocation.X += 10;
            textLocation.Y += 10;
            
            DrawString(sb, spriteFont, textLocation, Color.White, TextAlignment.TopLeft , true,textOffset);
        }

        /// <summary>
        /// Draws the stored lines inside r. Vertical placement uses the block height from
        /// textRectangle, and horizontal placement uses each line's own measured width.
        /// </summary>
        private void DrawString(SpriteBatch sb, SpriteFont fnt, Rectangle r, Color col, TextAlignment align, bool performWordWrap,Vector2 offsett)
        {
            Vector2 linelocation = new Vector2(r.X, r.Y);        
            
            // 0 is left, 1 is centred and 2 is right; each alignment below sets it.
            int halign = 0;

            switch(align)
            {

                case TextAlignment.Bottom:    
                        // Bottom alignments start the block so that its last line ends at
                        // r.Bottom.
                        linelocation.Y = r.Bottom - textRectangle.Height;
                        halign = 1 ;
                break;
                case TextAlignment.BottomLeft:
                        linelocation.Y = r.Bottom - textRectangle.Height;
                        break;
                case TextAlignment.BottomRight:                        
                        linelocation.Y = r.Bottom - textRectangle.Height; 
                        halign = 2;
                break;
                case TextAlignment.Left:
                        // Left, Middle and Right centre the block vertically in r.
                        linelocation.Y = r.Y + (r.Height / 2 - (textRectangle.Height / 2)); 
                        break;
                case TextAlignment.Middle:
                        linelocation.Y = r.Y + (r.Height / 2 - (textRectangle.Height / 2)); 
                        halign = 1; 
                        break;
                case TextAlignment.Right:                    
                        linelocation.Y = r.Y + (r.Height / 2 - (textRectangle.Height / 2)); 
                        halign = 2; 
                        break;
                case TextAlignment.Top:                    
                        halign = 1; 
                        break;
                case TextAlignment.TopLeft:                    
                        break;
                case TextAlignment.TopRight:                    
                        halign = 2; 
                    break;
            }
            
            for (int i = 0; i < lines.Count; i++)
            {
                string s = lines[i];
                Vector2 size = fnt.MeasureString(s);
                switch (halign)
                {
                    case 0: linelocation.X = r.X; break;
                    // Centred example: with r at X 100 and 400 wide, a 120-wide line starts at 100
                    // + 200 - 60 = 240.
                    case 1: linelocation.X = r.X + (r.Width / 2 - size.X / 2); break;
                    case 2: linelocation.X = r.Right - size.X; break;
                }
                
                sb.DrawString(fnt,s,linelocation+offsett,col);

                // Each line moves down by the font's LineSpacing, the same step ProcessLines
                // counted for the height.
                linelocation.Y += fnt.LineSpacing;          
            }
        }

        /// <summary>
        /// Word-wraps the list in place to r.Width. It returns a rectangle at r's position whose
        /// width is the widest final line and whose height is LineSpacing times the line count. A
        /// too-wide line gives up its last word and is measured again without advancing i, so it
        /// keeps shedding words until it fits or has no space left.
        /// </summary>
        private Rectangle ProcessLines(SpriteFont fnt, Rectangle r, bool performWordWrap, List<string> lines)
        {
            Rectangle rr = r;
            rr.Width = 0;
            rr.Height = 0;

            int i = 0;
            // True while the next line holds words spilled from the current one; further spilled
            // words are then prepended to it instead of being put on a new line.
            bool inserted = false;
            while (i < lines.Count)
            {
                string s = lines[i];
                Vector2 size = fnt.MeasureString(s);
                if ((performWordWrap) && (size.X > r.Width))
                {
                    string extraSpaces = string.Empty;
                    // A trailing space left by an earlier split is removed so LastIndexOf finds
                    // the space before the last word; it is put back between the carried word and
                    // the next line's text.
                    if (s.EndsWith(" "))
                    {
                        extraSpaces = " ";
                        s = s.TrimEnd();
                    }
                    // Example at width 100: "aa bb cc" becomes "aa bb " plus a new line "cc"; if
                    // "aa bb " is still too wide it becomes "aa " and the next line becomes "bb
                    // cc".
                    int index = s.LastIndexOf(" ");
                    if (index != -1)
                    {
                        string toWrap = s.Substring(index + 1);
                        // On the last line, the carried word becomes a new final line.
                        if (i == lines.Count - 1)
                        {
                            lines.Add(toWrap);
                            inserted = true;
                        }
                        else
                        {
                            if (inserted)
                            {
                                lines[i + 1] = toWrap + extraSpaces + lines[i + 1];
                            }
                            else
                            {
                                lines.Insert(i + 1, toWrap);
                                inserted = true;
                            }
                        }
                        // The kept part ends with the space it was split at.
                        lines[i] = s.Substring(0, index + 1); ;
                    }
                    else
                    {
                        // A line with no space cannot be broken. It is kept whole and counted for
                        // width and height.
                        inserted = false;

                        size = fnt.MeasureString(lines[i]);
                        if (size.X > rr.Width) { rr.Width = (int)size.X; }
                        rr.Height += fnt.LineSpacing;
                        i++;
                    }
                }
                else
                {
                    // A line that fits ends any carry, so words spilled from the next line go into
                    // a newly inserted line.
                    inserted = false;
                    size = fnt.MeasureString(lines[i]);
                    // Width tracks the widest accepted line, truncated to whole pixels.
                    if (size.X > rr.Width) { rr.Width = (int)size.X; }
                    rr.Height += fnt.LineSpacing;

                    i++;
                }
            }
            return rr;
        }

        /// <summary>
        /// Hover test only: true when the mouse lies inside the button rectangle scaled by the
        /// resolution matrix, whether or not a mouse button is held. Draw uses it to choose the
        /// tint.
        /// </summary>
        private bool ButtonPressed(int mousePositionX, int mousePositionY, Rectangle buttonSize, Vector2 buttonLocation)
        {
            Vector2 converted = Vector2.Transform(buttonLocation, StaticUtilities.GetResolutionScale());
            Vector2 rconverted = Vector2.Transform(new Vector2(buttonSize.Width, buttonSize.Height), StaticUtilities.GetResolutionScale());
            
            Rectangle r = new Rectangle((int)converted.X, (int)converted.Y, (int)rconverted.X, (int)rconverted.Y);

            if (r.Contains(mousePositionX, mousePositionY))
            {
                return true;
            }

            return false;
        }
    }
}
