using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// The glow along the ion cannon's beam. SuperWeapon adds one still particle per frame at the
    /// beam's head for half a second, so this system only has to make each one flare and fade.
    /// </summary>
    class SuperWeaponParticleSystem : ParticleSystem
    {
        public SuperWeaponParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            : base(game, content, ref graphicsDevice)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/electricity";

            settings.MaxParticles = 200;

            // Short lived, so the beam seems to burn away behind its head.
            settings.Duration = TimeSpan.FromSeconds(0.6);
            settings.DurationRandomness = 0.5f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 10;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 10;

            settings.EndVelocity = 0;

            settings.MinColor = Color.LightBlue;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            // Big at birth and shrinking, so the head of the beam is the brightest part.
            settings.MinStartSize = 150;
            settings.MaxStartSize = 250;

            settings.MinEndSize = 40;
            settings.MaxEndSize = 80;

            // Additive, so the overlapping points merge into one bright line.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
