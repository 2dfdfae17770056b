/*
 * Configures a particle system for explosions by overriding InitializeSettings of the shared
 * ParticleSystem base. The constructor only forwards its arguments. All behaviour comes from the
 * values set here: up to 100 white particles with additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ColonyDefense
{
    class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            : base(game, content, ref graphicsDevice)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/Particles/explosion5";

            settings.MaxParticles = 100;

            // Two seconds of base lifetime, with a randomness setting of 1 applied on top.
            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 20;
            settings.MaxHorizontalVelocity = 30;

            // The vertical range of -20 to 20 lets particles start moving up or down, next to a
            // horizontal speed of 20 to 30.
            settings.MinVerticalVelocity = -20;
            settings.MaxVerticalVelocity = 20;

            settings.EndVelocity = 0;

            settings.MinColor = Color.White;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 30;
            // Start size is fixed at 30 because minimum and maximum match. End size ranges from
            // 100 to 300, so each particle grows as it ages.
            settings.MaxStartSize = 30;

            settings.MinEndSize = 100;
            settings.MaxEndSize = 300;

            // Use additive blending.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
