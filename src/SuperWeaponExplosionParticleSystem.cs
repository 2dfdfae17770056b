using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// The ring blast where the ion cannon strikes. SuperWeapon adds 20 particles on a circle
    /// around the impact, each moving toward the camera at 250, and ParticleSystemsManager points
    /// Gravity at the camera every frame, so the ring rises off the planet toward the viewer.
    /// </summary>
    class SuperWeaponExplosionParticleSystem : ParticleSystem
    {
        public SuperWeaponExplosionParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
            : base(game, content, ref graphicsDevice)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Common/Textures/Particles/explosion5";

            // Ten shots' worth of rings at once.
            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(1.5);
            settings.DurationRandomness = 0.5f;

            // Only a little spread of its own, so the ring keeps its shape.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 30;

            settings.MinVerticalVelocity = -30;
            settings.MaxVerticalVelocity = 30;

            // Set again every frame by ParticleSystemsManager.
            settings.Gravity = Vector3.Zero;

            settings.EndVelocity = 0.2f;

            settings.MinColor = Color.LightBlue;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 100;
            settings.MaxStartSize = 150;

            settings.MinEndSize = 300;
            settings.MaxEndSize = 500;

            // Additive, like the other explosions.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
