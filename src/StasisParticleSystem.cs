/*
 * Configures a particle system whose particles use the stasis swirl texture, stay at their emit
 * point, spin at a fixed speed and grow from a start size of 5 to 15 up to an end size of 50 to
 * 80, blended additively.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    class StasisParticleSystem : ParticleSystem
    {
        public StasisParticleSystem(Microsoft.Xna.Framework.Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            :
            base(game, content, ref graphicsDevice)
        {
        }       

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/StasisSwirl";

            settings.MaxParticles = 800;

            settings.Duration = TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 2.5f;

            // With every velocity setting zero, nothing here moves a particle away from where it
            // was emitted.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            settings.EndVelocity = 0;

            settings.MinColor = Color.White;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = 1f;
            settings.MaxRotateSpeed = 1f;

            settings.MinStartSize = 5;
            settings.MaxStartSize = 15;

            settings.MinEndSize = 50;
            settings.MaxEndSize = 80;

            // Source color scaled by its alpha is added to what is already drawn, so overlapping
            // swirls brighten.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
