/*
 * Configures the smoke puffs that ArtilleryWeapon leaves behind a shell. Particles stay where they
 * are emitted, live exactly one second, spin at a random rate and grow from size 10 to between 50
 * and 100. Each is tinted somewhere between orange-red and white.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ColonyDefense
{
    class ArtilleryTrailsParticleSystem : ParticleSystem
    {
        public ArtilleryTrailsParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            :base(game,content, ref graphicsDevice)
        { 
        
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/smoke-black";

            settings.MaxParticles = 1000;

            // All velocities are zero, so a puff stays where it was dropped, and a row of puffs
            // traces the shell's path.
            settings.Duration = TimeSpan.FromSeconds(1);

            // With zero randomness, every puff lasts the full one second.
            settings.DurationRandomness = 0;

            settings.MinHorizontalVelocity = 0;

            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;

            settings.MaxVerticalVelocity = 0;

            settings.EndVelocity = 0;

            settings.MinColor = Color.OrangeRed;
           
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -10;

            settings.MaxRotateSpeed = 10;

            // Start size is fixed at 10, while end size varies from 50 to 100, so puffs spread
            // unevenly as they age.
            settings.MinStartSize = 10;

            settings.MaxStartSize = 10;

            settings.MinEndSize = 50;

            settings.MaxEndSize = 100;

            // Source alpha over inverse source alpha is ordinary alpha blending, so the black
            // smoke darkens what lies behind it instead of adding light.
            settings.SourceBlend = Blend.SourceAlpha;

            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}
