/*
 * Holds process-wide game objects and settings in static fields, behind setter and getter pairs,
 * and offers helpers built on them. The game, graphics device, tower manager and flash manager
 * must be set before the helpers that read them run. WriteDebug, RandomPointOnCircle and
 * InitGraphicsMode's fallback use the game, and UpdateResolutionMatrix uses the graphics device.
 * The helpers classify enemy types as air or land, set XNA render states for opaque, transparent
 * and particle drawing, and scale the 1280x720 layout to the real viewport. They also build
 * orientations and random circle points, choose a display mode, centre rectangles and pick
 * per-language asset names.
 */
#region using statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

#endregion

namespace ColonyDefense
{
    static class StaticUtilities
    {
        #region Declarations
        
        /// <summary>
        /// 1280x720 is also the reference size that UpdateResolutionMatrix scales from.
        /// </summary>
        public static Rectangle TitleSafeRectangle = new Rectangle(0, 0, 1280, 720);
        private static GraphicsDevice Graphics_Device;
        private static Matrix ResolutionScale;
        /// <summary>
        /// Defaults to English, so GetLocalizedName appends -en until this is changed.
        /// </summary>
        private static CurrentLanguage currentLanguage = CurrentLanguage.English;
        private static Game1 game;
        private static ScreenFlashManager flashManager;
        private static TowerManager towerManager;
        private static int _currentLevel;
        private static Dictionary<int, string> textMessages;
        #endregion

        /// <summary>
        /// Plain static storage with no checks; this and the other setter and getter pairs store
        /// whatever is passed, including null.
        /// </summary>
        public static void SetCurrentLevel(int i)
        {
            _currentLevel = i;
        }
        public static int GetCurrentLevel()
        {
            return _currentLevel;
        }

        public static void SetTowerManager(ref TowerManager tm)
        {
            towerManager = tm;
        }

        public static TowerManager GetTowerManager()
        {
            return towerManager;
        }

        public static ScreenFlashManager GetFlashManager()
        {
            return flashManager;
        }

        public static void SetFlashManager(ref ScreenFlashManager sfm)
        {
            flashManager = sfm;
        }

        /// <summary>
        /// Keeps only the latest message in game.LastStep; each call overwrites the previous one.
        /// </summary>
        public static void WriteDebug(String message)
        {
            game.LastStep = message;
        }

        /// <summary>
        /// True only for NormalAir, FastAir, SlowAir and BossAir; any other value, including one
        /// not listed, gives false.
        /// </summary>
        public static bool IsAirEnemy(ref Enemy e)
        {
            // determine whether the enemy is flying so it can be targeted
            switch (e.TypeID)
            {
                case EnemyType.NormalGround:
                    return false;
                    
                case EnemyType.FastGround:
                    return false;
                    
                case EnemyType.SlowGround:
                    return false;

                case EnemyType.NormalAir:

                    return true;

                case EnemyType.FastAir:

                    return true;

                case EnemyType.SlowAir:

                    return true;

                case EnemyType.Immune:

                    return false;

                case EnemyType.Splitter:

                    return false;

                case EnemyType.BossGround:

                    return false;

                case EnemyType.BossFast:

                    return false;

                case EnemyType.BossAir:
                    return true;

                case EnemyType.SplitterLeft:
                    return false;

                case EnemyType.SplitterRight:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Mirrors IsAirEnemy for the listed types: air types give false and all other listed types
        /// give true. A value not listed gives false here as well, so such a type counts as neither
        /// air nor land.
        /// </summary>
        public static bool IsLandEnemy(ref Enemy e)
        {
            switch (e.TypeID)
            {
                case EnemyType.NormalGround:

                    return true;

                case EnemyType.FastGround:

                    return true;

                case EnemyType.SlowGround:

                    return true;

                case EnemyType.NormalAir:

                    return false;

                case EnemyType.FastAir:

                    return false;

                case EnemyType.SlowAir:

                    return false;

                case EnemyType.Immune:

                    return true;

                case EnemyType.Splitter:

                    return true;

                case EnemyType.BossGround:

                    return true;

                case EnemyType.BossFast:

                    return true;

                case EnemyType.BossAir:

                    return false;

                case EnemyType.SplitterLeft:

                    return true;

                case EnemyType.SplitterRight:

                    return true;


            }
            return false;
        }

        public static void SetGame(Game1 _game)
        {
            game = _game;
        }
        public static Game1 GetGame()
        {
            return game;
        }
        public static void SetGraphicsDevice(ref GraphicsDevice gd)
        {
            Graphics_Device = gd;
        }

        public static GraphicsDevice GetGraphicsDevice()
        {
            return Graphics_Device;
        }

        /// <summary>
        /// Scales from the 1280x720 layout to the viewport; e.g. 1920x1080 gives 1.5 on X and Y. Z
        /// is scaled by 0, which flattens depth.
        /// </summary>
        public static void UpdateResolutionMatrix()
        {
            if (Graphics_Device.Viewport.Width == 1280 && Graphics_Device.Viewport.Height == 720)
            {
                ResolutionScale = Matrix.Identity;
            }
            else
            {
                ResolutionScale = Matrix.CreateScale((float)(Graphics_Device.Viewport.Width) / 1280f, (float)(Graphics_Device.Viewport.Height) / 720f, 0f);
            }
        }

        public static Matrix GetResolutionScale()
        {
            return ResolutionScale;
        }

        /// <summary>
        /// Opaque 3D: depth test and depth write on, blending and alpha test off, which undoes the
        /// blending and depth-write changes of the two presets below.
        /// </summary>
        public static void Set3DRenderState(ref GraphicsDevice graphicsDevice)
        {
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = false;
            graphicsDevice.RenderState.AlphaTestEnable = false;
        }

        /// <summary>
        /// Standard alpha blending, colour = source * alpha + destination * (1 - alpha); depth
        /// settings are left as they are.
        /// </summary>
        public static void Set3DTransparentModel(ref GraphicsDevice graphics)
        {
            graphics.RenderState.AlphaBlendEnable = true;
            graphics.RenderState.SourceBlend = Blend.SourceAlpha;
            graphics.RenderState.AlphaSourceBlend = Blend.One;
            graphics.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            graphics.RenderState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            graphics.RenderState.BlendFunction = BlendFunction.Add;
        }

        /// <summary>
        /// Point-sprite particles: pixels with alpha 0 fail the alpha test and are dropped, and the
        /// depth buffer is tested but not written, so particles are hidden by solid geometry but
        /// not by each other.
        /// </summary>
        public static void Set3DParticleRenderState(ref GraphicsDevice graphicsDevice)
        {
            RenderState renderState = graphicsDevice.RenderState;

            renderState.PointSpriteEnable = true;
            renderState.PointSizeMax = 256;
            renderState.AlphaBlendEnable = true;
            renderState.AlphaBlendOperation = BlendFunction.Add;
            renderState.SourceBlend = Blend.SourceAlpha;
            renderState.DestinationBlend = Blend.InverseSourceAlpha;
            renderState.AlphaTestEnable = true;
            renderState.AlphaFunction = CompareFunction.Greater;
            renderState.ReferenceAlpha = 0;
            renderState.DepthBufferEnable = true;
            renderState.DepthBufferWriteEnable = false;
        }

        /// <summary>
        /// Builds a rotation whose rows map local X to up x facing, local Y to actorUp's direction
        /// and local Z to facing with its up component removed. For up (0,1,0) and facing (0,0,1)
        /// the rows are X, Y and Z, the identity. Facing parallel to actorUp makes the first cross
        /// product zero and leaves no usable basis.
        /// </summary>
        public static Quaternion PointAtVector3(Vector3 position, Vector3 target, Vector3 actorUp)
        {
            Vector3 facingVect = target - position;

            Vector3 rightVect = Vector3.Cross(actorUp, facingVect);
            Vector3.Normalize(ref rightVect, out rightVect);

            Vector3 nUpVect = Vector3.Cross(rightVect, actorUp);
            Vector3.Normalize(ref nUpVect, out nUpVect);

            Vector3 nFaceVect = Vector3.Cross(nUpVect, rightVect);

            Matrix m = new Matrix(rightVect.X, rightVect.Y, rightVect.Z, 0, nFaceVect.X, nFaceVect.Y, nFaceVect.Z, 0, nUpVect.X, nUpVect.Y, nUpVect.Z, 0, 0, 0, 0, 1);
            return Quaternion.CreateFromRotationMatrix(m);
        }

        public static Vector3 RandomPointOnCircle(float radius, Vector3 center, Vector3 up)
        {
            float roll = 0;
            double thetaTest = game.random.NextDouble() * Math.PI * 2; // get this random angle to get spawn point

            // circle function x and z are cos and sin respectively
            float x = (float)Math.Cos(thetaTest);
            float z = (float)Math.Sin(thetaTest);

            // Starts as a point on the XZ circle of the given radius around the origin; e.g.
            // radius 100 at angle pi/2 gives (0, 0, 100).
            Vector3 spawnPoint = new Vector3(x * radius, 0, z * radius + roll);

            //rotate circle as up vector changes: PointAtVector3 turns the circle's Y axis onto up and
            //needs a facing across up, so it is aimed along (1, 1, 1)
            Quaternion rotate = StaticUtilities.PointAtVector3(center, center + new Vector3(1, 1, 1), up);
            // Rotation keeps the distance from the origin, so the point stays on a circle of the
            // same radius, now in the plane perpendicular to up.
            spawnPoint = Vector3.Transform(spawnPoint, rotate);

            // move center where it should be.
            spawnPoint = spawnPoint + center;


            return spawnPoint;
        }
        /// <summary>
        /// Ignores its arguments: the rectangle is always 1280x720.
        /// </summary>
        private static void UpdateTitleSafeArea(int Width, int Height)
        {
            TitleSafeRectangle = new Rectangle(0, 0, 1280, 720);
        }

        /// <summary>
        /// Windowed requests are applied as given and return true. Full screen needs a mode of the
        /// default adapter with the same width and height, and the first such mode is applied. With
        /// none, the device falls back to a 1024x768 window, the game's full-screen preference is
        /// cleared, and false is returned.
        /// </summary>
        public static bool InitGraphicsMode(int iWidth, int iHeight, bool bFullScreen, GraphicsDeviceManager graphicsDevMgr)
        {
            if (!bFullScreen)
            {
                graphicsDevMgr.PreferredBackBufferWidth = iWidth;
                graphicsDevMgr.PreferredBackBufferHeight = iHeight;
                graphicsDevMgr.IsFullScreen = bFullScreen;
                graphicsDevMgr.ApplyChanges();

                UpdateTitleSafeArea(iWidth, iHeight);
                return true;
            }

            else
            {
                // In full screen mode the requested size must be a supported display mode.

                DisplayModeCollection modes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;

                foreach (DisplayMode dm in modes)
                {
                    if (dm.Width == iWidth && dm.Height == iHeight)
                    {
                        graphicsDevMgr.PreferredBackBufferWidth = iWidth;
                        graphicsDevMgr.PreferredBackBufferHeight = iHeight;
                        graphicsDevMgr.IsFullScreen = bFullScreen;
                        graphicsDevMgr.ApplyChanges();

                        UpdateTitleSafeArea(iWidth, iHeight);

                        return true;
                    }
                }

                graphicsDevMgr.PreferredBackBufferWidth = 1024;
                graphicsDevMgr.PreferredBackBufferHeight = 768;
                graphicsDevMgr.IsFullScreen = false;
                // need to set preferences to FS false
                game.preferences.FullScreen = false;
                graphicsDevMgr.ApplyChanges();
                UpdateTitleSafeArea(iWidth, iHeight);

                return false;
            }
        }

        /// <summary>
        /// Returns a location at which inner rectangle will be centered within the outer rectangle positioned at outerLocation.
        /// </summary>
        public static Vector2 GetCenteredLocation(Vector2 outerLocation, Rectangle inner, Rectangle outer)
        {
            // Integer halves round down, so an outer width of 200 and an inner width of 51 give an
            // offset of 100 - 25 = 75.
            int offsetX = (outer.Width / 2) - (inner.Width / 2);
            int offsetY = (outer.Height / 2) - (inner.Height / 2);
            return new Vector2(outerLocation.X + offsetX, outerLocation.Y + offsetY);
        }
        public static void SetCurrentLanguage(CurrentLanguage language)
        {
            currentLanguage = language;
        }
        public static CurrentLanguage GetCurrentLanguage()
        {
            return currentLanguage;
        }
        public static String GetLocalizedName(String str)
        {
            switch (currentLanguage)
            {
                case CurrentLanguage.English:
                    // Appends a language suffix, e.g. Title becomes Title-en; languages without a
                    // case return the name unchanged.
                    return str += "-en";
                case CurrentLanguage.Russian:
                    return str += "-ru";
            }
            return str;
        }

        /// <summary>
        /// Stores the given dictionary itself, so later changes made by the caller are seen through
        /// GetTextMessages.
        /// </summary>
        public static void SetTextMessages(Dictionary<int, string> _textMessages)
        {
            textMessages = _textMessages;
        }
        public static Dictionary<int, string> GetTextMessages()
        {
            return textMessages;
        }
    }
}
