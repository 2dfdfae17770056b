using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// Holds the dialog art and a first-in first-out queue of dialogs. Only the front dialog is
    /// updated and drawn, and it is dropped once it asks to be removed. It does not pause the
    /// screens: callers turn off their own isUpdateable.
    /// </summary>
    internal class DialogManager
    {
        /// <summary>
        /// Dialogs are laid out in the 1280x720 layout; the sprite batch scales them to the screen.
        /// </summary>
        const int LayoutWidth = 1280;
        const int LayoutHeight = 720;

        public InputManager input;

        // Frame pieces: corners keep their size, edges stretch between them.
        public Texture2D TopLeft, Top, TopRight, Left, Right, BottomLeft, Bottom, BottomRight;
        public Texture2D BackGround;
        public Texture2D Ok, Cancel;
        /// <summary>
        /// Button labels.
        /// </summary>
        public SpriteFont largeSpriteFont;
        /// <summary>
        /// Dialog text.
        /// </summary>
        SpriteFont textSpriteFont;

        Queue<IDialog> dialogs = new Queue<IDialog>();

        public DialogManager(ref InputManager _input)
        {
            input = _input;
        }

        public void LoadTextures(ref ContentManager content, ScreenManager screenManager)
        {
            TopLeft = content.Load<Texture2D>("UI/Dialogs/Dialog-TopLeft");
            Top = content.Load<Texture2D>("UI/Dialogs/Dialog-Top");
            TopRight = content.Load<Texture2D>("UI/Dialogs/Dialog-TopRight");
            Left = content.Load<Texture2D>("UI/Dialogs/Dialog-Left");
            Right = content.Load<Texture2D>("UI/Dialogs/Dialog-Right");
            BottomLeft = content.Load<Texture2D>("UI/Dialogs/Dialog-BottomLeft");
            Bottom = content.Load<Texture2D>("UI/Dialogs/Dialog-Bottom");
            BottomRight = content.Load<Texture2D>("UI/Dialogs/Dialog-BottomRight");
            BackGround = content.Load<Texture2D>("UI/Dialogs/Dialog-BackGround");
            Ok = content.Load<Texture2D>("UI/Dialogs/Dialog-Ok");
            Cancel = content.Load<Texture2D>("UI/Dialogs/Dialog-Cancel");

            largeSpriteFont = content.Load<SpriteFont>("UI/Futura-Bold");
            textSpriteFont = content.Load<SpriteFont>("UI/Kooten14");
        }

        /// <summary>
        /// Queues a text dialog. The text wraps at width; the dialog sizes itself to the text, so
        /// height is not used.
        /// </summary>
        public void AddDialog(string text, int width, int height, Dialogs.ButtonStyle style, Dialogs.DialogResponseDelegate del)
        {
            Dialogs dialog = new Dialogs(LayoutWidth, LayoutHeight, this, textSpriteFont, style, del);
            dialog.SetText(text, true, width);
            dialogs.Enqueue(dialog);
        }

        /// <summary>
        /// Queues a dialog with a picture above the text.
        /// </summary>
        public void AddDialog(string text, int width, int height, Dialogs.ButtonStyle style, Dialogs.DialogResponseDelegate del, Texture2D image)
        {
            DialogImageBased dialog = new DialogImageBased(LayoutWidth, LayoutHeight, this, textSpriteFont, style, del);
            dialog.imageTexture = image;
            dialog.SetText(text, true, width);
            dialogs.Enqueue(dialog);
        }

        /// <summary>
        /// A response delegate may queue the next dialog; it goes behind the one being answered.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (dialogs.Count > 0)
            {
                IDialog dialog = dialogs.Peek();
                dialog.Update(gameTime);
                if (dialog.GetRemoveMe())
                {
                    dialogs.Dequeue();
                }
            }
        }

        /// <summary>
        /// Called between the caller's Begin and End.
        /// </summary>
        public void Draw(GameTime gameTime, ref SpriteBatch sb)
        {
            if (dialogs.Count > 0)
            {
                dialogs.Peek().Draw(ref sb);
            }
        }
    }
}
