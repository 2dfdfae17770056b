using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// Exhaust behind the anti-air tower's missiles. AirToAirWeapon adds a still puff at each
    /// missile every 30 ms, so a line of puffs marks the missile's path and fades within a second.
    /// </summary>
    class AirTrailsParticleSystem : ParticleSystem
    {
        public AirTrailsParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            : base(game, content, ref graphicsDevice)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/smoke";

            // About 33 puffs a second per missile for a second each: room for some 30 missiles.
            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(1);
            settings.DurationRandomness = 0.5f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 5;

            settings.MinVerticalVelocity = -5;
            settings.MaxVerticalVelocity = 5;

            settings.EndVelocity = 0;

            settings.MinColor = Color.Gray;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Thin at the missile, spreading as it fades.
            settings.MinStartSize = 10;
            settings.MaxStartSize = 15;

            settings.MinEndSize = 40;
            settings.MaxEndSize = 70;

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}
