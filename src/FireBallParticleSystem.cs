/*
 * Fills in settings for a particle system that loads the FireBall texture: up to 100 gray
 * particles that live about two seconds, spread outward while spinning slowly, and swell as they
 * age.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ColonyDefense {
    class FireBallParticleSystem : ParticleSystem {
        public FireBallParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            : base(game, content, ref graphicsDevice) {
        }

        protected override void InitializeSettings(ParticleSettings settings) {
            settings.TextureName = "Common/Textures/FireBall";
            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 20;
            settings.MaxHorizontalVelocity = 30;

            settings.MinVerticalVelocity = -20;
            settings.MaxVerticalVelocity = 20;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Every particle starts at size 10 and ends between 100 and 200, so each grows ten- to
            // twentyfold.
            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;

            settings.MinEndSize = 100;
            settings.MaxEndSize = 200;

            // Source alpha with destination One adds each particle's color onto what lies behind,
            // so overlaps brighten.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
