using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// Base of every point-sprite particle system. Particles live in a circular array in birth
    /// order; the CPU only adds and retires them, while the effect works out position, size,
    /// colour and spin from each particle's start values and age.
    /// </summary>
    abstract class ParticleSystem
    {
        private const string EffectName = "Common/Shaders/ParticleEffect";

        /// <summary>
        /// Filled by InitializeSettings. Read every Draw, so a change (PSM sets Gravity each frame)
        /// takes effect at once.
        /// </summary>
        public ParticleSettings settings = new ParticleSettings();

        protected Game game;
        protected ContentManager content;
        protected GraphicsDevice graphicsDevice;

        private Effect particleEffect;
        private Texture2D texture;
        private VertexDeclaration vertexDeclaration;
        private VertexBuffer vertexBuffer;

        private ParticleVertex[] particles;
        // Oldest live particle and how many follow it, wrapping at the end of the array.
        private int firstActiveParticle;
        private int activeParticles;
        private bool particlesChanged;

        // Seconds since Initialize; each particle stores the value at its birth.
        private float currentTime;

        private Matrix view = Matrix.Identity;
        private Matrix projection = Matrix.Identity;

        private static Random random = new Random();

        public ParticleSystem(Game game, ContentManager content, ref GraphicsDevice graphicsDevice)
        {
            this.game = game;
            this.content = content;
            this.graphicsDevice = graphicsDevice;
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        public void Initialize()
        {
            InitializeSettings(settings);

            particles = new ParticleVertex[settings.MaxParticles];
            firstActiveParticle = 0;
            activeParticles = 0;
            currentTime = 0;
        }

        /// <summary>
        /// Call after Initialize: the buffer is sized from settings.MaxParticles.
        /// </summary>
        public void LoadContent()
        {
            texture = content.Load<Texture2D>(settings.TextureName);
            particleEffect = content.Load<Effect>(EffectName);

            vertexDeclaration = new VertexDeclaration(graphicsDevice, ParticleVertex.VertexElements);
            vertexBuffer = new VertexBuffer(graphicsDevice, ParticleVertex.SizeInBytes * particles.Length,
                                            BufferUsage.WriteOnly | BufferUsage.Points);
        }

        /// <summary>
        /// Adds one particle at position. The velocity gets the random spread from the settings; the
        /// random bytes pick the particle's tint, spin, sizes and life within the settings' ranges.
        /// With MaxParticles alive the particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (activeParticles >= particles.Length)
            {
                return;
            }

            float horizontalVelocity = settings.MinHorizontalVelocity +
                (settings.MaxHorizontalVelocity - settings.MinHorizontalVelocity) * (float)random.NextDouble();
            double horizontalAngle = random.NextDouble() * MathHelper.Pi * 2;

            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += settings.MinVerticalVelocity +
                (settings.MaxVerticalVelocity - settings.MinVerticalVelocity) * (float)random.NextDouble();

            int index = (firstActiveParticle + activeParticles) % particles.Length;
            particles[index].Position = position;
            particles[index].Velocity = velocity;
            particles[index].Random = new Color((byte)random.Next(256), (byte)random.Next(256),
                                                (byte)random.Next(256), (byte)random.Next(256));
            particles[index].Time = currentTime;

            activeParticles++;
            particlesChanged = true;
        }

        /// <summary>
        /// Advances the clock and retires particles older than settings.Duration.
        /// </summary>
        public void Update(ref GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;

            // Particles are stored in birth order, so the oldest are always at the front.
            while (activeParticles > 0 && currentTime - particles[firstActiveParticle].Time >= duration)
            {
                firstActiveParticle = (firstActiveParticle + 1) % particles.Length;
                activeParticles--;
            }
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        /// <summary>
        /// Draws the live particles as point sprites. It leaves point sprites off and depth writes
        /// on, as the rest of the scene expects.
        /// </summary>
        public void Draw(ref GameTime gameTime)
        {
            if (activeParticles == 0)
            {
                return;
            }

            if (particlesChanged)
            {
                vertexBuffer.SetData(particles);
                particlesChanged = false;
            }

            EffectParameterCollection parameters = particleEffect.Parameters;
            parameters["View"].SetValue(view);
            parameters["Projection"].SetValue(projection);
            parameters["ViewportHeight"].SetValue((float)graphicsDevice.Viewport.Height);
            parameters["CurrentTime"].SetValue(currentTime);
            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["MinRotateSpeed"].SetValue(settings.MinRotateSpeed);
            parameters["MaxRotateSpeed"].SetValue(settings.MaxRotateSpeed);
            parameters["MinStartSize"].SetValue(settings.MinStartSize);
            parameters["MaxStartSize"].SetValue(settings.MaxStartSize);
            parameters["MinEndSize"].SetValue(settings.MinEndSize);
            parameters["MaxEndSize"].SetValue(settings.MaxEndSize);
            parameters["Texture"].SetValue(texture);

            StaticUtilities.Set3DParticleRenderState(ref graphicsDevice);
            graphicsDevice.RenderState.SourceBlend = settings.SourceBlend;
            graphicsDevice.RenderState.DestinationBlend = settings.DestinationBlend;

            graphicsDevice.VertexDeclaration = vertexDeclaration;
            graphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, ParticleVertex.SizeInBytes);

            // The live run may wrap past the end of the array, which takes a second draw call.
            int firstRun = Math.Min(activeParticles, particles.Length - firstActiveParticle);

            particleEffect.Begin();
            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                graphicsDevice.DrawPrimitives(PrimitiveType.PointList, firstActiveParticle, firstRun);
                if (activeParticles > firstRun)
                {
                    graphicsDevice.DrawPrimitives(PrimitiveType.PointList, 0, activeParticles - firstRun);
                }
                pass.End();
            }
            particleEffect.End();

            // Unbound so the next SetData is allowed on this buffer.
            graphicsDevice.Vertices[0].SetSource(null, 0, 0);
            graphicsDevice.RenderState.PointSpriteEnable = false;
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
        }
    }
}
