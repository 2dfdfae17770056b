/*
 * Configures a particle effect whose electricity-textured particles stay where they are emitted,
 * spin, and swell while shifting between white and purple. The base particle system calls the
 * override to fill in its settings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense {
    class WarpParticleSystem : ParticleSystem {

        public WarpParticleSystem(Game game, Microsoft.Xna.Framework.Content.ContentManager content, ref GraphicsDevice graphicsDevice)
            : base(game, content, ref graphicsDevice) {
        }

        protected override void InitializeSettings(ParticleSettings settings) {
            settings.TextureName = "Common/Textures/electricity";

            settings.MaxParticles = 500;

            settings.Duration = TimeSpan.FromSeconds(1.00f);
            settings.DurationRandomness = 1;

            // With every velocity bound zero, particles stay at their emission point.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            settings.EndVelocity = 0f;

            settings.MinColor = Color.White;
            settings.MaxColor = Color.Purple;

            settings.MinRotateSpeed = -10.0f;
            settings.MaxRotateSpeed = 10.0f;

            settings.MinStartSize = 30;
            settings.MaxStartSize = 30;

            // These assignments replace the pair just above, so particles start between 30 and 60
            // and grow to 100–150.
            settings.MinStartSize = 30;
            settings.MaxStartSize = 60;

            settings.MinEndSize = 100;
            settings.MaxEndSize = 150;

            // Source-alpha over One adds each particle's light to the scene, so overlapping
            // particles glow brighter.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
