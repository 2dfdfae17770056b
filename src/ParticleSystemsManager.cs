/*
 * Owns one instance of each of twelve particle systems and gives the rest of the game one place to
 * reach them. The weapons, for example, call it through tower.towerManager.particleSystemManager.
 * The constructor creates and loads every system. AddParticle routes a particle by its enum type,
 * and Update advances every system. Draw hands each system the View and Projection set by
 * SetCamera and then draws it, so SetCamera must be called before Draw for the frame to use the
 * current camera.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ColonyDefense
{
    class ParticleSystemsManager
    {
        #region Variables
        private ContentManager content;
        private GraphicsDevice graphics;

        private ExplosionParticleSystem explosions;
        private SmokePlumeParticleSystem smoke;
        private ArtilleryRingParticleSystem artilleryRing;
        private ArtilleryTrailsParticleSystem artilleryTrail;
        private WarpParticleSystem warpWave;
        private FireBallParticleSystem fireBalls;
        private FlameThrowerParticleSystem flameThrowers;
        private StasisParticleSystem stasis;
        private SuperWeaponParticleSystem superWeapon;
        private SuperWeaponTrailsParticleSystem superWeaponTrails;
        private SuperWeaponExplosionParticleSystem superWeaponExplosion;
        private AirTrailsParticleSystem airTrails;

        /// <summary>
        /// These are written by SetCamera and read by Draw for every system each frame.
        /// </summary>
        public Matrix View;
        public Matrix Projection; 
        #endregion

        //The constructor
        public ParticleSystemsManager(Game gamE, ContentManager contentManager, ref GraphicsDevice graphicsDevice)
        {
            content = contentManager;
            graphics = graphicsDevice;

            
            //Setup the smoke system
            smoke = new SmokePlumeParticleSystem(gamE, content, ref graphics);
            // Each system is constructed, initialized and loaded in that order, all during
            // construction, so every system is ready once the constructor returns.
            smoke.Initialize();
            smoke.LoadContent();

            //Setup the explosion system
            explosions = new ExplosionParticleSystem(gamE, content, ref graphics);
            explosions.Initialize();
            explosions.LoadContent();

            //Setup the artillery trail system
            artilleryTrail = new ArtilleryTrailsParticleSystem(gamE, content, ref graphics);
            artilleryTrail.Initialize();
            artilleryTrail.LoadContent();

            //Setup the warp wave system
            warpWave = new WarpParticleSystem(gamE, content, ref graphics);
            warpWave.Initialize();
            warpWave.LoadContent();

            //Setup the fire balls system
            fireBalls = new FireBallParticleSystem(gamE, content, ref graphics);
            fireBalls.Initialize();
            fireBalls.LoadContent();

            //Setup the flame thrower system
            flameThrowers = new FlameThrowerParticleSystem(gamE, content, ref graphics);
            flameThrowers.Initialize();
            flameThrowers.LoadContent();

            //Setup the artilley ring system
            artilleryRing = new ArtilleryRingParticleSystem(gamE, content, ref graphics);
            artilleryRing.Initialize();
            artilleryRing.LoadContent();

            //Setup the stasis system
            stasis = new StasisParticleSystem(gamE, content, ref graphics);
            stasis.Initialize();
            stasis.LoadContent();

            //Setup the superWeapon system
            superWeapon = new SuperWeaponParticleSystem(gamE, content, ref graphics);
            superWeapon.Initialize();
            superWeapon.LoadContent();

            //Setup the superWeaponTrails system
            superWeaponTrails = new SuperWeaponTrailsParticleSystem(gamE, content, ref graphics);
            superWeaponTrails.Initialize();
            superWeaponTrails.LoadContent();

            // air trailing
            airTrails = new AirTrailsParticleSystem(gamE, content, ref graphics);
            airTrails.Initialize();
            airTrails.LoadContent();

            // super weapon explosion
            superWeaponExplosion = new SuperWeaponExplosionParticleSystem(gamE, content, ref graphics);
            superWeaponExplosion.Initialize();
            superWeaponExplosion.LoadContent();

            
        }

        //Add a particle to whichever system it wants to go in
        public void AddParticle(ParticleSystemTypes particleType, Vector3 position, Vector3 velocity)
        {
            // A type with no case here falls through the switch and adds nothing.
            switch (particleType)
            { 
                
                case ParticleSystemTypes.SmokePlume:
                    {
                        smoke.AddParticle(position, velocity);
                    }
                    break;
                case ParticleSystemTypes.Explosion:
                    {
                        explosions.AddParticle(position, velocity);
                    }
                    break;
                // ArtilleryWeapon sends its trail puffs here, with zero velocity.
                case ParticleSystemTypes.ArtilleryTrail:
                    {
                        artilleryTrail.AddParticle(position, velocity);
                    }
                    break;
                // WarpWeapon sends its 70-particle shockwave here.
                case ParticleSystemTypes.WarpWave:
                    {
                        warpWave.AddParticle(position, velocity);
                    }
                    break;
                // ArtilleryWeapon sends one fireball here per shell impact.
                case ParticleSystemTypes.FireBalls:
                    {
                        fireBalls.AddParticle(position, velocity);
                    }
                    break;
                case ParticleSystemTypes.FlameThrower:
                    {
                        flameThrowers.AddParticle(position, velocity);
                    }
                    break;
                // ArtilleryWeapon sends its 70 outward-moving ring particles here at each impact.
                case ParticleSystemTypes.ArtilleryRing:
                    {
                        artilleryRing.AddParticle(position, velocity);
                    }
                    break;
                case ParticleSystemTypes.Stasis:
                    {
                        stasis.AddParticle(position, velocity);
                    }
                    break;
                case ParticleSystemTypes.SuperWeapon:
                    {
                        superWeapon.AddParticle(position, velocity);
                    }
                    break;
                case ParticleSystemTypes.SuperWeaponTrails:
                    {
                        superWeaponTrails.AddParticle(position, velocity);
                    }
                    break;

                case ParticleSystemTypes.AirTrail:
                    {
                        airTrails.AddParticle(position, velocity);
                    }
                    break;
                case ParticleSystemTypes.SuperWeaponExplosion:
                {
                    superWeaponExplosion.AddParticle(position, velocity);
                }
                break;

            }
        }

        //update all the particle systems
        public void Update(ref GameTime gametime)
        {
            explosions.Update(ref gametime);
            smoke.Update(ref gametime);
            artilleryTrail.Update(ref gametime);
            warpWave.Update(ref gametime);
            fireBalls.Update(ref gametime);
            flameThrowers.Update(ref gametime);
            artilleryRing.Update(ref gametime);
            stasis.Update(ref gametime);
            superWeapon.Update(ref gametime);
            superWeaponTrails.Update(ref gametime);
            // Gravity is reset every frame before this system updates. It points from the world
            // origin toward the camera with length 100, so a camera at (0, 0, 500) gives (0, 0,
            // 100) and the explosion particles drift toward the viewer's side.
            superWeaponExplosion.settings.Gravity = Vector3.Normalize(CameraUtil.GetCamera().Position - Vector3.Zero) * 100.0f;
            superWeaponExplosion.Update(ref gametime);
            airTrails.Update(ref gametime);
            
        }

        //Make sure to set the camera first, and then call draw
        public void Draw(ref GameTime gametime)
        {
            // Every system gets the same matrices just before it draws. The order is fixed, so
            // later systems are blended over earlier ones.
            explosions.SetCamera(View, Projection);
            explosions.Draw(ref gametime);

            smoke.SetCamera(View, Projection);
            smoke.Draw(ref gametime);
            
            artilleryTrail.SetCamera(View, Projection);
            artilleryTrail.Draw(ref gametime);
            
            warpWave.SetCamera(View, Projection);
            warpWave.Draw(ref gametime);

            fireBalls.SetCamera(View, Projection);
            fireBalls.Draw(ref gametime);

            flameThrowers.SetCamera(View, Projection);
            flameThrowers.Draw(ref gametime);

            artilleryRing.SetCamera(View, Projection);
            artilleryRing.Draw(ref gametime);

            stasis.SetCamera(View, Projection);
            stasis.Draw(ref gametime);

            superWeapon.SetCamera(View, Projection);
            superWeapon.Draw(ref gametime);

            superWeaponTrails.SetCamera(View, Projection);
            superWeaponTrails.Draw(ref gametime);

            superWeaponExplosion.SetCamera(View,Projection);
            superWeaponExplosion.Draw(ref gametime);

            airTrails.SetCamera(View, Projection);
            airTrails.Draw(ref gametime);

            
            
        }

        //Set the camera
        public void SetCamera(Matrix view, Matrix projection)
        {
            // The new matrices take effect at the next Draw call.
            View = view;
            Projection = projection;
        }

        
    }
}
