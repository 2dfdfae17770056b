/*
 * Shows a sliding message pane. Messages are pushed onto a stack and only the top one is drawn, as
 * up to five centred lines with Select and Cancel button images as its options ask. AddMessage,
 * ClearMessage and ClearAllMessages set a target position and restart a 100 ms timer, and Update
 * eases the pane toward that target, so Update must keep running for the pane to move. Zap empties
 * the stack and hides the pane at once without sliding.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ColonyDefense
{
    class MessagePane
    {
        public enum MsgOptions
        {
            Select,
            Cancel,
            SelectCancel
        }
        SpriteBatch sb;
        public SpriteFont spriteFont;

        ContentManager content;
        GraphicsDevice graphics;

        Stack<Messages> messages;
        private class Messages
        {
            private string theMessage;
            public MsgOptions options;
            public string[] MessageLines;

            /// <summary>
            /// One line per '\n' in the text, padded with empty lines to the five Draw shows.
            /// </summary>
            public Messages(string msg, MsgOptions opts)
            {
                theMessage = msg;
                options = opts;
                // Carriage returns are removed so "\r\n" text splits cleanly; lines past the fifth
                // are kept but Draw never shows them.
                List<string> lines = new List<string>(msg.Replace("\r", "").Split('\n'));
                while (lines.Count < 5)
                {
                    lines.Add(string.Empty);
                }
                MessageLines = lines.ToArray();
            }
        }

        Texture2D msgPaneTexture;
        Rectangle PaneTextureLocation;
        Vector2 PaneLocation;
        Vector2 CurrentPaneLocation;
        Vector2 DesiredPaneLocation;
        /// <summary>
        /// Shown and hidden positions share X and differ only in Y, so the pane slides vertically
        /// by 154 pixels.
        /// </summary>
        Vector2 PaneFullDisplayLocation = new Vector2(314,546);
        Vector2 PaneHiddenDisplayLocation = new Vector2(314,700);
        float elapsedPaneTime;
        /// <summary>
        /// Starts tiny so that, before any message, the first Update sets the scaler to 1 and the
        /// pane stays on its target.
        /// </summary>
        float targetPaneTime = 0.0001f;
        float paneScaler;

        Texture2D selectCancelTexture;        
        Rectangle selectTextureLocation;         
        Rectangle cancelTextureLocation;
        Vector2 tmpVector2 = Vector2.Zero;
        Vector2 selectLocation;
        Vector2 cancelLocation;
        Vector2 messageLineSize = Vector2.Zero;

        public int Count
        {
            get { return messages.Count; }
        }

        public MessagePane(ref GraphicsDevice _graphics, ref ContentManager _content)
        {
            graphics = _graphics;
            content = _content;

            spriteFont = content.Load<SpriteFont>("UI/Kooten14");
            messages = new Stack<Messages>();

            msgPaneTexture = content.Load<Texture2D>("UI/Message-Pane");
            selectCancelTexture = content.Load<Texture2D>("UI/Ok-Cancel");

            // Source rectangles pick the pane and the two button images out of their textures.
            PaneTextureLocation = new Rectangle(12, 1, 654, 148);
            selectTextureLocation = new Rectangle(0, 0, 88, 36);            
            cancelTextureLocation = new Rectangle(88, 0, 92, 36);

            selectLocation = new Vector2(332, 641);
            cancelLocation = new Vector2(859, 641);

            PaneLocation = PaneHiddenDisplayLocation;

            CurrentPaneLocation = PaneLocation;
            DesiredPaneLocation = PaneLocation;
        }

        public void Update(ref GameTime gameTime)
        {
            // Counted in milliseconds, matching the 100 ms targets set when a slide starts.
            elapsedPaneTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (elapsedPaneTime >= targetPaneTime)
            {
                paneScaler = 1.0f;
            }
            else
            {
                paneScaler = (elapsedPaneTime / targetPaneTime);
            }
            
            // Eases from the current position rather than the slide's start, so each frame covers
            // a smoothstepped share of the remaining distance. Example: 16 ms after AddMessage the
            // scaler is 0.16, smoothstep gives about 0.069, and Y goes from 700 to about 689.4;
            // from 100 ms on the pane sits exactly on its target.
            PaneLocation = Vector2.SmoothStep(PaneLocation, DesiredPaneLocation, paneScaler);            
        }

        /// <summary>
        /// The pane texture is drawn on every call, even with no messages; hiding comes only from
        /// sliding to the hidden position.
        /// </summary>
        public void Draw(ref GameTime gameTime, ref SpriteBatch sb)
        {
            sb.Draw(msgPaneTexture, PaneLocation, PaneTextureLocation, Color.White);

            if (messages.Count > 0)
            {
                Messages m = messages.Peek();
                if (m != null)
                {
                    for (int loop = 0; loop < 5; loop++)                        
                    {
                        // Empty lines stay at X + 66; other lines are centred on X + 326, so a
                        // 200-wide line starts at X + 226.
                        float locationX = PaneLocation.X+66;
                        // Lines are 18 pixels apart, starting 14 below the pane's top.
                        float locationY = PaneLocation.Y + (14+(loop * 18));
                                                
                        if (m.MessageLines[loop].Length > 0)
                        {
                            messageLineSize = spriteFont.MeasureString(m.MessageLines[loop]);

                            locationX = (260 - (messageLineSize.X/2))+locationX;
                        }

                         tmpVector2.X = locationX;
                         tmpVector2.Y = locationY;

                        sb.DrawString(spriteFont, m.MessageLines[loop], tmpVector2, Color.White);
                        switch(m.options)
                        {
                            // Button Y follows the pane: 641 when it is fully shown at Y 546, and
                            // 795 when it is hidden at Y 700.
                            case MsgOptions.Cancel: cancelLocation.Y = PaneLocation.Y - PaneFullDisplayLocation.Y + 641;
                                     selectLocation.Y = PaneLocation.Y - PaneFullDisplayLocation.Y + 641;;                                
                                sb.Draw(selectCancelTexture, cancelLocation, cancelTextureLocation, Color.White); 
                                break;
                            case MsgOptions.Select: cancelLocation.Y = PaneLocation.Y - PaneFullDisplayLocation.Y + 641;;
                                    selectLocation.Y = PaneLocation.Y - PaneFullDisplayLocation.Y + 641;;                                
                                sb.Draw(selectCancelTexture, selectLocation, selectTextureLocation, Color.White); 
                                break;
                            case MsgOptions.SelectCancel: cancelLocation.Y = PaneLocation.Y - PaneFullDisplayLocation.Y + 641;;
                                    selectLocation.Y = PaneLocation.Y - PaneFullDisplayLocation.Y + 641;;                                
                                sb.Draw(selectCancelTexture, cancelLocation, cancelTextureLocation, Color.White);
                                sb.Draw(selectCancelTexture, selectLocation, selectTextureLocation, Color.White);

                                break;
                        }
                       
                    }
                                     
                }
            }           
        }

        /// <summary>
        /// Null messages are ignored; otherwise the new message becomes the one shown and the pane
        /// slides in over 100 ms.
        /// </summary>
        public void AddMessage(String msg, MsgOptions opts)
        {
            if (msg == null)
            {
                return;
            }

            Messages m = new Messages(msg,opts);
            messages.Push(m);
            elapsedPaneTime = 0;
            targetPaneTime = 100;

            DesiredPaneLocation = PaneFullDisplayLocation;
        }

        /// <summary>
        /// Pops only the top message. If others remain, the next one shows at once with no slide;
        /// only an empty stack slides the pane out.
        /// </summary>
        public void ClearMessage()
        {
            if (messages.Count > 0)
            {
                messages.Pop();

            }

            if (messages.Count == 0)
            {
                DesiredPaneLocation = PaneHiddenDisplayLocation;
                elapsedPaneTime = 0;
                targetPaneTime = 100;
            }
        }

        public void ClearAllMessages()
        {
            messages.Clear();            
            DesiredPaneLocation = PaneHiddenDisplayLocation;
            elapsedPaneTime = 0;
            targetPaneTime = 100;
        }

        /// <summary>
        /// Unlike ClearAllMessages, sets the position directly so the pane vanishes without easing;
        /// the timer is left as it was.
        /// </summary>
        public void Zap()
        {
            messages.Clear();
            PaneLocation = PaneHiddenDisplayLocation;
            DesiredPaneLocation = PaneHiddenDisplayLocation;
        }
    }
}
