/*
 * Shows a logo that fades in from black over three seconds and waits for player one. It then fades
 * back to black over one second and, while player one is still set, switches to the main menu.
 * Update drives this through the myState machine and stores the fade in drawColor. Draw uses
 * drawColor both as the clear colour and as the logo tint. Load must run first, because it creates
 * the sprite batch, content manager, texture and font.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace ColonyDefense
{
    class LogoScreen : Screen
    {
        //*************************************************************//
        #region Variables

        GraphicsDevice graphics;
        InputManager input;
        SpriteBatch sb;

        /// <summary>
        /// Timers and their limits are in seconds: 3 to fade in and 1 to fade out.
        /// </summary>
        float fadeInTimer;
        float fadeInMax = 3;

        float fadeOutTimer;
        float fadeOutMax = 1;

        Texture2D backGround;

        Color drawColor;

        SpriteFont sf;

        #endregion

        enum myState
        {
            FadingIn,
            FadingOut,
            WaitingOnStartButton,
            Finished
        }
        /// <summary>
        /// This starts at the enum's first member, FadingIn, so the screen begins fading in without
        /// any explicit setup.
        /// </summary>
        myState currentState;

        //*************************************************************//

        public LogoScreen(ref ContentManager _content, ref GraphicsDevice _graphicsDevice, ref ScreenManager _screenManager, ref InputManager _input, string nothing)
        {
            myType = ScreenType.Logo;
            graphics = _graphicsDevice;



            screenManager = _screenManager;
            input = _input;
        }

        //*************************************************************//

        public override void Load()
        {
            // The screen owns this content manager, rooted at "Content", and Unload releases it
            // along with the sprite batch.
            content = new ContentManager(screenManager.game.Services, "Content");
            screenActive = true;

            sb = new SpriteBatch(graphics);

            backGround = content.Load<Texture2D>("UI/Logo3");

            sf = content.Load<SpriteFont>("UI/Futura-Bold");
        }

        //*************************************************************//

        public override void Unload()
        {
            content.Unload();
            sb.Dispose();
        }

        //*************************************************************//

        public override void Update(ref GameTime gametime)
        {
            switch (currentState)
            { 
                case myState.FadingIn:
                    fadeInTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
                    if (fadeInTimer >= fadeInMax)
                    {
                        // Clamping keeps the lerp factor at exactly 1 when a frame overshoots.
                        fadeInTimer = fadeInMax;
                        currentState = myState.WaitingOnStartButton;
                    }
                    // After 1.5 s the factor is 0.5, which gives a grey halfway between black and
                    // white.
                    drawColor = Color.Lerp(Color.Black, Color.White, fadeInTimer / fadeInMax);
                    break;
                case myState.WaitingOnStartButton:
                    if (input.IsPlayerOneSet)
                    {
                        currentState = myState.FadingOut;
                        // Input is ignored until the game has run 5 seconds, so the screen keeps
                        // waiting even if player one is already set.
                        if (gametime.TotalGameTime.TotalSeconds < 5.0)
                            currentState = myState.WaitingOnStartButton;
                    }
                    break;

                case myState.FadingOut:
                    fadeOutTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
                    if (fadeOutTimer >= fadeOutMax)
                    {
                        fadeOutTimer = fadeOutMax;
                        currentState = myState.Finished;
                    }
                    // The factor goes from 0 to 1 here, taking the colour from white back to
                    // black.
                    drawColor = Color.Lerp(Color.White, Color.Black, fadeOutTimer / fadeOutMax);
                    break;

                case myState.Finished:
                    if (input.IsPlayerOneSet)
                    {
                        //We're totally at the main menu, and not just passing by.
                        StaticUtilities.GetGame().fileUtility.isActive = true;
                        // From Finished, this switches on the first update where player one is
                        // set.
                        screenManager.SwitchScreen(ScreenType.Logo, ScreenType.MainMenu, "");
                    }
                    break;
            }

        }

        //*************************************************************//

        public override void Draw(ref GameTime gametime)
        {
            // Clearing with drawColor makes the background follow the same fade as the logo.
            graphics.Clear(drawColor);

            // The resolution-scale matrix is the transform, so positions below are given in a
            // fixed reference frame.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, StaticUtilities.GetResolutionScale());

            //Logo
            Vector2 textSize = sf.MeasureString(StaticUtilities.GetGame().TextDescriptions[121]);
            Viewport v = graphics.Viewport;
            // Centres the text horizontally with its bottom on the title-safe area's bottom edge.
            // For example, a 1280-wide viewport and 200-wide text give x = 540.
            Vector2 textPosition = new Vector2((v.Width / 2) - (textSize.X / 2), graphics.Viewport.TitleSafeArea.Bottom - textSize.Y);

            // The logo is centred on the point (640, 360) of the reference frame, and the
            // drawColor tint makes it fade with the background.
            sb.Draw(backGround, new Vector2(640 - backGround.Width / 2, 360 - backGround.Height / 2), drawColor);
            sb.End();
        }
    }
}
