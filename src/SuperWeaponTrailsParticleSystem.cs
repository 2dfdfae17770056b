using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// The vapour the ion cannon's beam leaves behind. It is fed at the same points as the glow
    /// but lingers and spreads for a couple of seconds after the glow has gone.
    /// </summary>
    class SuperWeaponTrailsParticleSystem : ParticleSystem
    {
        public SuperWeaponTrailsParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            : base(game, content, ref graphicsDevice)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/smoke";

            settings.MaxParticles = 400;

            settings.Duration = TimeSpan.FromSeconds(2.5);
            settings.DurationRandomness = 1;

            // A slow drift in every direction widens the trail as it fades.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 20;

            settings.MinVerticalVelocity = -20;
            settings.MaxVerticalVelocity = 20;

            settings.EndVelocity = 0.25f;

            settings.MinColor = Color.CornflowerBlue;
            settings.MaxColor = Color.LightGray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 40;
            settings.MaxStartSize = 60;

            settings.MinEndSize = 150;
            settings.MaxEndSize = 250;

            // Plain alpha blending: vapour covers what lies behind it instead of glowing.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}
