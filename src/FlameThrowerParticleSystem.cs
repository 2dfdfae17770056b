/*
 * Configures a particle system for a flame thrower by overriding InitializeSettings of the shared
 * ParticleSystem base. The constructor only forwards its arguments. Up to 400 puffs are tinted
 * between dark goldenrod and dark orange, grow in size and blend additively.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ColonyDefense
{
    class FlameThrowerParticleSystem : ParticleSystem
    {
        public FlameThrowerParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            : base(game, content, ref graphicsDevice)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/Particles/GreyPuff";
            settings.MaxParticles = 400;

            // Three seconds of base lifetime, with a randomness setting of 2.5 on top. This is
            // longer and more varied than the explosion system.
            settings.Duration = TimeSpan.FromSeconds(3);
            settings.DurationRandomness = 2.5f;

            // Horizontal and vertical velocity ranges are all zero, so these settings give the
            // particles no random motion of their own.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGoldenrod;
            settings.MaxColor = Color.DarkOrange;

            settings.MinRotateSpeed = 0;
            settings.MaxRotateSpeed = 1;

            // Particles start between 5 and 15 and end between 40 and 100, so each puff swells as
            // it fades.
            settings.MinStartSize = 5;
            settings.MaxStartSize = 15;

            settings.MinEndSize = 40;
            settings.MaxEndSize = 100;

            // Use additive blending.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
