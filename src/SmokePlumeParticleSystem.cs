using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace ColonyDefense
{
    /// <summary>
    /// Up to 600 particles living 10 seconds each allows about 60 new particles per second before
    /// the cap is reached.
    /// </summary>
    class SmokePlumeParticleSystem : ParticleSystem
    {
        /// <summary>
        /// Creates the smoke plume particle system.
        /// </summary>
        /// <param name="game">The game</param>
        /// <param name="content">The content manager</param>
        /// <param name="graphicsDevice">The graphics device</param>
        public SmokePlumeParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            : base(game, content, ref graphicsDevice)
        { }

        /// <summary>
        /// Sets the settings for smoke particles
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/smoke";

            //Particle Count
            settings.MaxParticles = 600; 

            //Particle duration
            settings.Duration = TimeSpan.FromSeconds(10);
            
            // Horizontal velocity 
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;

            // Vertical velocity
            settings.MinVerticalVelocity = 10;
            // Particles start rising at 10 to 20 while gravity (-20, -5, 0) drags them toward
            // negative X and slightly down. EndVelocity 0.75 leaves 75% of the starting speed at
            // the end.
            settings.MaxVerticalVelocity = 20;

            //Gravity
            settings.Gravity = new Vector3(-20, -5, 0);
            
            // Slow down the particles
            settings.EndVelocity = .75f;
            
            // Rotation speed
            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;
            
            // Scales
            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;
            // Particles grow from 5 to 10 up to 200 to 256 over their life, roughly 20 to 50
            // times.
            settings.MinEndSize = 200;
            settings.MaxEndSize = 256;
        }
    }
}
