using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// Everything that tells one particle system from another. Each system fills these in its
    /// InitializeSettings; fields left alone keep the values below.
    /// </summary>
    class ParticleSettings
    {
        /// <summary>
        /// Texture asset name, e.g. "Common/Textures/smoke".
        /// </summary>
        public string TextureName = null;

        /// <summary>
        /// Most particles alive at once; AddParticle drops new ones past this.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// Longest particle life. DurationRandomness shortens single particles: 1 lets a life
        /// vary between half and all of Duration.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness = 0;

        // Random velocity added to the one given to AddParticle; horizontal is in the X-Z plane,
        // vertical along Y.
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        /// <summary>
        /// Constant acceleration applied over the whole life.
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// Fraction of the starting speed left at the end of life: 1 keeps the speed, 0 stops.
        /// </summary>
        public float EndVelocity = 1;

        // Each particle gets a tint between these two.
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        // Spin in radians per second, and point size at birth and at death.
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;
        public float MinStartSize = 100;
        public float MaxStartSize = 100;
        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        // Plain alpha blending unless a system asks for additive (DestinationBlend = One).
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}
