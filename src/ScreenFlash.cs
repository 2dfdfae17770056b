/*
 * Runs short sprite animations that wait out a delay, then move, scale and fade one texture over a
 * duration. ScreenFlashManager owns the list: AddNew builds and starts a ScreenFlash, Update
 * advances every flash and then drops inactive ones, and Draw paints the visible ones. Each
 * ScreenFlash keeps its own delay and elapsed timers, fed by the per-frame elapsed time.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    internal class ScreenFlashManager
    {
        private List<ScreenFlash> Flashes;
        public Texture2D colonyDiedTexture;

        public ScreenFlashManager()
        {
            Flashes = new List<ScreenFlash>();
        }

        /// <summary>
        /// Creates and starts a flash at once; delayTime is compared with summed milliseconds,
        /// while duration is given in seconds.
        /// </summary>
        public void AddNew(float duration, ref Texture2D texture, ref GameTime gameTime, Vector2 position, float delayTime, Vector2 endPosition, Vector2 endScale, Vector2 startScale)
        {
            var screenFlash = new ScreenFlash();
            screenFlash.Initialize(duration, ref gameTime, position, ref texture, delayTime, endPosition, endScale, startScale);
            this.Flashes.Add(screenFlash);
        }

        public void ClearAll()
        {
            Flashes.Clear();
        }

        public void Update(ref GameTime gameTime)
        {
            // Every flash is advanced first and inactive ones are removed afterwards, since
            // removing from the list inside the foreach would throw.
            foreach (var screenFlash in Flashes)
            {
                screenFlash.Update(ref gameTime);
            }

            if (Flashes.Count > 0)
            {
                // Walks backwards so RemoveAt does not shift entries that are still to be checked.
                for (var x = Flashes.Count; x > 0; x--)
                {
                    if (!Flashes[x - 1].Active)
                    {
                        Flashes.RemoveAt(x - 1);
                    }
                }
            }
        }

        public void Draw(ref SpriteBatch sb, ref GameTime gameTime)
        {
            foreach (var screenFlash in Flashes)
            {
                if (screenFlash.visable)
                {
                    // Opacity falls from full to none as Scaler rises from 0 to 1.
                    var color = new Color(255, 255, 255, 1 - screenFlash.Scaler);
                    sb.Draw(screenFlash.FlashTexture, screenFlash.ScreenPosition, null, color, 0F, Vector2.Zero,
                            screenFlash.Scale, SpriteEffects.None, 0);
                }
            }
        }
    }

    internal class ScreenFlash
    {
        public Texture2D FlashTexture;
        private float delayTime;
        private float elapsedDelayTime;
        public bool visable;
        private float startTime;
        private float elapsedTime;
        private float targetTime;
        public bool Active;
        public float Scaler;
        public Vector2 ScreenPosition;
        private Vector2 StartPosition;
        private Vector2 EndPosition;
        private Vector2 EndScale;
        private Vector2 StartScale;
        public Vector2 Scale;

        public ScreenFlash()
        {
        }

        public void Initialize(float duration, ref GameTime gameTime, Vector2 position, ref Texture2D flashTexture, float delay, Vector2 endPosition, Vector2 endScale, Vector2 startScale)
        {
            delayTime = delay;
            // startTime is the length of the current frame, not the total game time, so targetTime
            // is the duration plus one frame: a duration of 2 with a 16.7 ms frame gives 2016.7
            // ms.
            startTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            targetTime = startTime + duration * 1000F;
            elapsedTime = 0F;
            Scaler = 0F;
            Active = true;
            FlashTexture = flashTexture;
            ScreenPosition = position;
            StartPosition = position;
            EndPosition = endPosition;
            EndScale = endScale;
            StartScale = startScale;
            Scale = StartScale;
        }

        public void Update(ref GameTime gameTime)
        {
            if (!Active)
            {
                return;
            }

            elapsedDelayTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (elapsedDelayTime >= delayTime)
            {
                visable = true;
            }

            if (visable)
            {
                elapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (elapsedTime >= targetTime)
                {
                    Scaler = 1F;
                    Active = false;
                }
                else
                {
                    // Scaler is the fraction of targetTime that has passed, and it drives both the
                    // move and the scale between their start and end values.
                    Scaler = elapsedTime / targetTime;
                }

                ScreenPosition = Vector2.Lerp(StartPosition, EndPosition, Scaler);
                Scale = Vector2.Lerp(StartScale, EndScale, Scaler);
            }
        }
    }
}
