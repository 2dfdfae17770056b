/*
 * Sets up a particle system whose particles stay where they are emitted, spin, range in tint
 * between orange-red and white, and grow from their start size to 100 to 150 over about one
 * second. They are drawn from a black smoke texture with standard alpha blending.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace ColonyDefense
{
    class ArtilleryRingParticleSystem : ParticleSystem
    {
        public ArtilleryRingParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice) : base(game, content, ref graphicsDevice)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/smoke-black";
            settings.MaxParticles = 500;

            settings.Duration = TimeSpan.FromSeconds(1);

            settings.DurationRandomness = 1;

            // All velocities are zero, so each particle stays at its emission point and only its
            // size, color and spin change.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            settings.EndVelocity = 0;

            settings.MinColor = Color.OrangeRed;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -10;
            settings.MaxRotateSpeed = 10;

            settings.MinStartSize = 30;
            settings.MaxStartSize = 30;
            // These replace the pair set just above, so start sizes range from 30 to 60.
            settings.MinStartSize = 30;
            settings.MaxStartSize = 60;

            settings.MinEndSize = 100;
            settings.MaxEndSize = 150;

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}
