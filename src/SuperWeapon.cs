/*
 * Runs the player's special weapon. Update fills a cooldown meter, and once it is full the weapon
 * is ready. Update also steps particle trails. FireManual runs only in the tower manager's Normal
 * state. It places a damage sphere 10000 units from the origin along the camera direction,
 * collects every enemy inside, and sets the reticle. When the fire input is pressed with enough
 * credits and a full meter, it spends credits, starts a trail, spawns an explosion ring and
 * subtracts damage from each collected enemy. Draw places the tray and meter at the right edge of
 * the title-safe area. Talent levels set the cooldown, the sphere radius and the damage.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    class SuperWeapon
    {
        public Texture2D SpriteSheet;
        public Texture2D FlashTexture;

        #region pingPong
        /// <summary>
        /// Charge fraction from 0 to 1. Draw uses it as the meter's vertical scale.
        /// </summary>
        private float meterScaler;
        #endregion
        #region time
        /// <summary>
        /// Both times are in milliseconds. targetTime is the cooldown length.
        /// </summary>
        private float elapsedFiringTime;
        private float targetTime;
        #endregion
        #region flagsAndObjects
        private bool readyToFire;
        #endregion
        #region locationData
        /// <summary>
        /// Source rectangles into SpriteSheet: the 36x372 tray, and the 22x298 meter strip to its
        /// right.
        /// </summary>
        private Rectangle trayTextureLocation = new Rectangle(0, 0, 36, 372);
        private Vector2 trayDrawLocation = Vector2.Zero;
        private Rectangle meterTextureLocation = new Rectangle(36, 22, 22, 298);
        /// <summary>
        /// Draw overwrites this with (0, 298), the bottom-left of the meter strip. Scaling Y about
        /// that point makes the bar grow upward.
        /// </summary>
        private Vector2 meterOrigin = new Vector2(36, 319);
        /// <summary>
        /// With the tray at y = 174, the meter's bottom edge lands at 174 + 320 = 494.
        /// </summary>
        private Vector2 meterOffset =  new Vector2(8, 320);
        private Vector2 meterScale = new Vector2(1, 0);
        #endregion
        private InputManager input;
        private Commons commons;
        private ParticleSystemsManager particlesSystemManager;
        private Camera camera;
        private Recticle reticle;
        private TowerManager towerManager;
        private bool isLockedOn;
        private Enemy lockedOnEnemy;
        private Vector3 pos;
        private List<Trail> trails;
        private List<Trail> deadTrails;
        private Trail trail;
        private List<Enemy> enemyCollisions;

        private float baseDamage = 150f;
        /// <summary>
        /// Credits per shot. FireManual requires more than this, so at least 6 credits are needed.
        /// </summary>
        private int baseCost = 5;
        private float baseFireRate = 5000f;

        public BoundingSphere fireCollisionSphere;
        

        public SuperWeapon(ref InputManager _input, ref Commons _commons, ref ParticleSystemsManager parts, ref Camera _camera, ref Recticle _recticle, ref TowerManager _towerManager)
        {
            input = _input ;
            commons = _commons;
            particlesSystemManager = parts;
            camera = _camera;
            reticle=_recticle;
            towerManager = _towerManager;
            trails = new List<Trail>();
            deadTrails = new List<Trail>();
            enemyCollisions = new List<Enemy>();

            // Cooldown example: a SpecialCoolDown value of 0.3 (level 3) gives 5000 - 1500 = 3500
            // ms.
            targetTime = baseFireRate - (baseFireRate * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.SpecialCoolDown].GetValue());

            // Radius example: a SpecialDamageRadius value of 0.1 (level 2) turns 650 into 715. The
            // radius and damage are set only here, while the cooldown is recomputed on every shot.
            fireCollisionSphere = new BoundingSphere(Vector3.Zero, 650f);
            fireCollisionSphere.Radius += (fireCollisionSphere.Radius * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.SpecialDamageRadius].GetValue());
            // Damage example: a SpecialDamageIncrease value of 0.2 (level 4) turns 150 into 180.
            baseDamage += (baseDamage * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.SpecialDamageIncrease].GetValue());
        }

        public void Update(ref GameTime gameTime)
        {
            if (!readyToFire)
            {
                // Adds the millisecond component of the frame time. For example, after 1750 of
                // 3500 ms, the meter is at 0.5.
                elapsedFiringTime += gameTime.ElapsedGameTime.Milliseconds;
                meterScaler = (elapsedFiringTime / targetTime);
                // When charging completes, the meter is clamped to full, the weapon becomes ready,
                // and two flash effects are queued at the tray.
                if (meterScaler >= 1.0f)
                {
                    meterScaler = 1.0f;
                    readyToFire = true;
                    StaticUtilities.GetFlashManager().AddNew(0.5f, ref FlashTexture, ref gameTime, trayDrawLocation, 0f, trayDrawLocation, Vector2.One, Vector2.One);
                    StaticUtilities.GetFlashManager().AddNew(0.2f, ref FlashTexture, ref gameTime, trayDrawLocation, 250f, trayDrawLocation, Vector2.One, Vector2.One);
                }
            }

            meterScale.Y = meterScaler;

            foreach (Trail t in trails)
            {
                if (t.elapsedTime < 0.5f)
                {
                    // The emit point moves along the line by the full start-to-target distance per
                    // second. For example, with a distance of 12000 and 0.25 s elapsed, particles
                    // appear 3000 units from the start.
                    Vector3 d = Vector3.Normalize(t.target - t.startPosition);
                    float ds = Vector3.Distance(t.target, t.startPosition);

                    ds = ds * t.elapsedTime;

                    Vector3 dp = (t.startPosition) + (d * ds);

                    particlesSystemManager.AddParticle(ParticleSystemTypes.SuperWeapon, dp, Vector3.Zero);
                    particlesSystemManager.AddParticle(ParticleSystemTypes.SuperWeaponTrails, dp, Vector3.Zero);
                    t.elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    // Finished trails are collected here and removed after the loop, because
                    // removing from a List inside its own foreach throws.
                    deadTrails.Add(t);
                }
            }

            foreach (Trail t in deadTrails)
            {
                trails.Remove(t);
            }

            deadTrails.Clear();
        }

        /**
         * Manual firing of the ribbon of death!
         */
        public void FireManual(ref GameTime gameTime, ref EnemyManager enemyManager)
        {
            // The list is cleared on every call, so only enemies found during this frame can be
            // damaged.
            enemyCollisions.Clear();

            if (towerManager.GetCurrentState() == TowerManager.CurrentState.Normal)
            {
                #region detecting enemy collision
                {
                    // Example: a camera at (0, 0, 30000) puts the sphere's centre at (0, 0,
                    // 10000).
                    pos = Vector3.Normalize(camera.Position) * 10000;

                    fireCollisionSphere.Center = pos;
                    isLockedOn = false;
                    foreach (Enemy e in enemyManager.liveEnemies)
                    {
                        // Every intersecting enemy is collected, and lockedOnEnemy ends up as the
                        // last one found.
                        if (fireCollisionSphere.Intersects(e.collisionSphere))
                        {
                            lockedOnEnemy = e;
                            isLockedOn = true;
                            enemyCollisions.Add(e);
                        }
                    }

                    //so, for now, any enemies in the sphere will get hit by the superweapons

                    if (isLockedOn)
                    {
                        reticle.currentState = Recticle.State.LockedOn;
                    }
                    else
                    {
                        reticle.currentState = Recticle.State.Normal;
                    }
                }
                #endregion
                // Accepts the X button on the input manager's pad 1 or the space bar.
                if (input.WasButtonPressed(1, InputManager.ButtonType.X) || input.WasKeyPressed(Keys.Space))
                {
                    if (commons.credits > baseCost)
                    {
                        // The cancel sound plays only when credits suffice but the meter is not
                        // full. Too few credits does nothing.
                        if (readyToFire)
                        {
                            //pew pew
                            elapsedFiringTime = 0f;

                            // The cooldown is recomputed from the current talent level, so talent
                            // changes made after construction affect later shots.
                            targetTime = baseFireRate - (baseFireRate * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.SpecialCoolDown].GetValue());

                            readyToFire = false;

                            //fire it
                            trail = new Trail();
                            // Screen point x = 0, y = -15000, depth 0, far above the viewport's
                            // left edge on the near plane. Unprojecting it gives the trail's
                            // world-space start.
                            Vector3 p = new Vector3(0f, -15000f, 0f);
                            trail.startPosition = StaticUtilities.GetGraphicsDevice().Viewport.Unproject(p, CameraUtil.GetCamera().Projection, CameraUtil.GetCamera().View, Matrix.Identity);
                            trail.target = fireCollisionSphere.Center;
                            trail.elapsedTime = 0.0000001f;

                            trails.Add(trail);

                            // Credits are spent only after every check has passed.
                            commons.credits -= baseCost;

                            //spawning a ring of particles at the point of contact with the target sphere,
                            //moving out along the camera direction

                            Vector3 dir = Vector3.Normalize(camera.Position - Vector3.Zero);

                            // Twenty explosion particles are placed by RandomPointOnCircle from
                            // the sphere's radius, centre and dir, each given velocity dir * 250.
                            for (int i = 0; i < 20; i++)
                            {
                                particlesSystemManager.AddParticle(ParticleSystemTypes.SuperWeaponExplosion, StaticUtilities.RandomPointOnCircle(fireCollisionSphere.Radius, fireCollisionSphere.Center, dir), (dir * 250f));
                            }
                            SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_OW_Shot, 0f, Vector3.Zero);
                            SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_OW_Impact, Vector3.Distance(camera.Position, fireCollisionSphere.Center), Vector3.Zero);


                            //doing damage!
                            foreach (Enemy e in enemyCollisions)
                            {
                                // Damage goes straight to Health for every enemy collected this
                                // call, with no per-type adjustment.
                                e.Health -= baseDamage;
                            }
                        }
                        else
                        {
                            SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_HUD_TowerCancel, 0f, Vector3.Zero);
                        }
                    }
                }

            }
        }

        public void Draw(ref GameTime gameTime, ref SpriteBatch sb)
        {
            // Right-aligns the tray to the title-safe area. The vertical centring assumes a
            // 720-pixel height: 360 - 186 = 174.
            trayDrawLocation.X = (float)StaticUtilities.TitleSafeRectangle.Right - trayTextureLocation.Width;
            trayDrawLocation.Y = (720 / 2) - (trayTextureLocation.Height / 2);

            meterOrigin.X = 0;
            meterOrigin.Y = meterTextureLocation.Height;

            sb.Draw(SpriteSheet, trayDrawLocation, trayTextureLocation, Color.White);

            sb.Draw(SpriteSheet, trayDrawLocation + meterOffset, meterTextureLocation, Color.White, 0f, meterOrigin, meterScale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// One shot's particle path, from the unprojected start to the sphere centre. Update drops
        /// it once elapsedTime reaches 0.5 s.
        /// </summary>
        class Trail
        {
            /// <summary>
            /// The amount of time the trail needs to travel from beginning to end.
            /// We need this value to do some vector math.
            /// </summary>
            public const float TARGET_TIME = 0.5f;
            /// <summary>
            /// The target of the trail in world space.
            /// </summary>
            public Vector3 target;

            public Vector3 startPosition;
            /// <summary>
            /// How much time our trail has travelled so far.
            /// </summary>
            public float elapsedTime = 0.000001f;
        }
    }
}
