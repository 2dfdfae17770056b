/*
 * Defines a point-sprite vertex layout and draws tower projectiles, where the laser and Bouncing
 * Betty draws pose a tube model at each active bullet and orient it toward that bullet's enemy
 * using the camera matrices. The constructor builds two fixed-size vertex buffers, one for laser
 * particles and one for fire particles, filled with inactive entries. Initialize must run before
 * any draw, because it supplies the tower manager and loads the effects, textures and models the
 * draws use, putting each effect on its model's first mesh part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace ColonyDefense
{
    /// <summary>
    /// This is the structure that we are going to pass to the vertex buffer.
    /// It describes everything the graphics card needs to know about a single
    /// particle. For instance how does it look, where is it, etc.
    /// </summary>
    struct XXParticleVertex
    {
        // Stores the starting position of the particle.
        public Vector3 Position;

        // Stores the particle size
        public float Size;

        // Stores the particle Color
        public Vector4 Color;

        // Stores Particle Alpha and if Particle is Active
        // x equals alpha, y equals active 1 or 0 is active
        public Vector2 AlphaAndActive;

        /// <summary>
        /// Offsets follow the field order: Position at 0 (12 bytes), Size at 12, Color at 16 (16
        /// bytes) and AlphaAndActive at 32 as texture coordinate set 1, so reordering the fields
        /// without changing these offsets would make the device read the wrong data.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3,
                VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, sizeof(float) * 3, VertexElementFormat.Single,
                VertexElementMethod.Default, VertexElementUsage.PointSize, 0),
            new VertexElement(0, sizeof(float) * 4, VertexElementFormat.Vector4,
                VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, sizeof(float) * 8, VertexElementFormat.Vector2,
                VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1)
        };

        /// <summary>
        /// Ten floats, 40 bytes: three for position, one for size, four for color and two for alpha
        /// and active, so the laser buffer takes 600 × 40 = 24000 bytes.
        /// </summary>
        public static int SizeInBytes = sizeof(float) * 10;
    }

    class XXParticlesManager
    {

        //Max amount of particles that can be drawn at 1 time
        private const int MAXLASERPARTICLES = 600;
        /// <summary>
        /// The fire buffer takes 50 × 40 = 2000 bytes.
        /// </summary>
        private const int MAXFIREPARTICLES = 50;
        
        
        
        //Hold references to the necessary things, camera, bullets, etc
        private List<Bullet> bullets;
        private TowerManager towerManager;
        private ContentManager content;
        private Camera camera;

        //Laser variables
        private VertexDeclaration lasersVertexDeclaration;
        private VertexBuffer lasersVertexBuffer;
        private XXParticleVertex[] laserParticles;
        private Texture2D LaserTexture;
        private Effect LaserEffect;
        private Model LaserModel;
        private int activeLaserParticles;

        //Fire variables
        private VertexDeclaration fireVertexDeclaration;
        private VertexBuffer fireVertexBuffer;
        private XXParticleVertex[] fireParticles;
        private Texture2D fireTexture;
        private Effect fireEffect;
        private Texture3D fireNoise;
        private int activeFireParticles;

        private Model StasisModel;
        private Effect StasisEffect;
        Vector4 StasisColor1;
        Vector4 StasisColor2;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="graphics">A reference to the GraphicsDevice we're going to use.</param>
        /// <param name="cam">Reference to the camera</param>
        public XXParticlesManager(ref GraphicsDevice graphics, ref Camera cam)
        {
            camera = cam;
            lasersVertexDeclaration = new VertexDeclaration(graphics, XXParticleVertex.VertexElements);
            // Holds exactly MAXLASERPARTICLES vertices; WriteOnly means the CPU fills it without
            // reading it back, and Points marks it for point primitives.
            lasersVertexBuffer = new VertexBuffer(graphics, XXParticleVertex.SizeInBytes * MAXLASERPARTICLES, BufferUsage.WriteOnly | BufferUsage.Points);
            laserParticles = new XXParticleVertex[MAXLASERPARTICLES];
            //all particles in buffer inactive
            for (int i = 0; i < MAXLASERPARTICLES; ++i)
            {
                laserParticles[i].Position = Vector3.Zero;
                laserParticles[i].Size = 75;
                laserParticles[i].Color = Vector4.One;
                // Per the layout above, zero y marks each slot inactive and zero x gives it zero
                // alpha.
                laserParticles[i].AlphaAndActive = Vector2.Zero;
            }
            // Uploads the starting array; later changes to laserParticles reach the GPU only
            // through another SetData.
            lasersVertexBuffer.SetData(laserParticles);
            
            fireVertexDeclaration = new VertexDeclaration(graphics, XXParticleVertex.VertexElements);
            fireVertexBuffer = new VertexBuffer(graphics, XXParticleVertex.SizeInBytes * MAXFIREPARTICLES, BufferUsage.WriteOnly | BufferUsage.Points);
            fireParticles = new XXParticleVertex[MAXFIREPARTICLES];
            for (int i = 0; i < MAXFIREPARTICLES; ++i)
            {
                fireParticles[i].Position = Vector3.Zero;
                // Fire sprites start at size 256, against 75 for lasers.
                fireParticles[i].Size = 256;
                fireParticles[i].Color = Vector4.One;
                fireParticles[i].AlphaAndActive = Vector2.Zero;
            }
            fireVertexBuffer.SetData(fireParticles);
        }


        public void Initialize(ref TowerManager towerManagerReference, ref ContentManager contentManagerReference)
        {
            towerManager = towerManagerReference;
            content = contentManagerReference;
            LaserTexture = content.Load<Texture2D>("Common/Textures/Laser");
            LaserEffect = content.Load<Effect>("Common/Shaders/LaserTube");
            LaserModel = content.Load<Model>("Common/Models/LaserTube");
            // ModelMesh.Draw renders each part with its assigned effect, so replacing the first
            // part's effect makes the laser draws below use LaserTube with the parameters they
            // set, while any other parts keep their loaded effects.
            LaserModel.Meshes[0].MeshParts[0].Effect = LaserEffect;

            fireTexture = content.Load<Texture2D>("Common/Textures/FireBall");
            fireEffect = content.Load<Effect>("Common/Shaders/FlameThrowerShader");
            fireNoise = content.Load<Texture3D>("Common/Textures/NoiseVolume");
            
            StasisEffect = content.Load<Effect>("Common/Shaders/StasisShader");
            StasisModel = content.Load<Model>("Common/Models/StasisModel2");
            StasisColor1 = Color.Green.ToVector4();
            StasisColor2 = Color.LightBlue.ToVector4();
            // Same first-part effect swap as the laser model.
            StasisModel.Meshes[0].MeshParts[0].Effect = StasisEffect;
            
        }

        public void Update(ref GameTime gameTime)
        {
            //could use this function for moving particles around, but bullets already move around themselved and do pretty much this
        }

        public void Draw(ref GameTime gameTime, ref GraphicsDevice graphics)
        {
        }


        public void DrawStasis(ref GameTime gameTime) 
        {
        }
        
        public void DrawFlames(ref GameTime gameTime, ref GraphicsDevice graphics)
        {
        }


        /// <summary>
        /// Same per-bullet tube drawing as DrawLasers, with the same colors and technique, but for
        /// Bouncing Betty towers.
        /// </summary>
        public void DrawBouncingBettys(ref GameTime gameTime) 
        {
            /*********************LASERS********************/
            //set shader parameters
            foreach (Tower t in towerManager.Towers)
            {
                if (t.towerType == TowerTypes.BouncingBetty)
                {
                    foreach (Bullet b in t.weapon.GetBullets())
                    {
                        if (b.bulletActive)
                        {
                            LaserEffect.Parameters["View"].SetValue(camera.View);
                            LaserEffect.Parameters["Projection"].SetValue(camera.Projection);
                            // XNA multiplies row vectors left to right, so the tube is first
                            // stretched to 0.5 by 2 by 0.5, then rotated by the quaternion
                            // StaticUtilities.PointAtVector3 builds from the bullet position, the
                            // enemy position and the normalized bullet position, combined with a
                            // 90-degree turn about X, and last moved to the bullet position.
                            LaserEffect.Parameters["World"].SetValue(Matrix.Identity * Matrix.CreateScale(new Vector3(0.5f, 2, 0.5f)) * Matrix.CreateFromQuaternion(StaticUtilities.PointAtVector3(b.bulletPosition, b.enemy.Position, Vector3.Normalize(b.bulletPosition)) * Quaternion.CreateFromAxisAngle(Vector3.UnitX, MathHelper.ToRadians(90))) * Matrix.CreateTranslation(b.bulletPosition));
                            LaserEffect.Parameters["midColor"].SetValue(Color.Red.ToVector4());
                            LaserEffect.Parameters["edgeColor"].SetValue(Color.White.ToVector4());
                            // Normalizing the camera position gives the direction from the world
                            // origin to the camera.
                            LaserEffect.Parameters["forward"].SetValue(Vector3.Normalize(camera.Position));
                            LaserEffect.CurrentTechnique = LaserEffect.Techniques["Technique1"];
                            // Draws only the first mesh with the values just set, which is why
                            // every parameter is set again per bullet: each bullet has its own
                            // World matrix.
                            LaserModel.Meshes[0].Draw();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws one tube per active bullet of each Laser tower, red in the middle and white at the
        /// edges.
        /// </summary>
        public void DrawLasers(ref GameTime gameTime)
        {
            /*********************LASERS********************/
            //set shader parameters
            foreach (Tower t in towerManager.Towers)
            {
                if (t.towerType == TowerTypes.Laser)
                {
                    foreach (Bullet b in t.weapon.GetBullets())
                    {
                        if (b.bulletActive)
                        {
                            LaserEffect.Parameters["View"].SetValue(camera.View);
                            LaserEffect.Parameters["Projection"].SetValue(camera.Projection);
                            LaserEffect.Parameters["World"].SetValue(Matrix.Identity * Matrix.CreateScale(new Vector3(0.5f, 2, 0.5f)) * Matrix.CreateFromQuaternion(StaticUtilities.PointAtVector3(b.bulletPosition, b.enemy.Position, Vector3.Normalize(b.bulletPosition)) * Quaternion.CreateFromAxisAngle(Vector3.UnitX, MathHelper.ToRadians(90))) * Matrix.CreateTranslation(b.bulletPosition));
                            LaserEffect.Parameters["midColor"].SetValue(Color.Red.ToVector4());
                            LaserEffect.Parameters["edgeColor"].SetValue(Color.White.ToVector4());
                            LaserEffect.Parameters["forward"].SetValue(Vector3.Normalize(camera.Position));
                            LaserEffect.CurrentTechnique = LaserEffect.Techniques["Technique1"];
                            LaserModel.Meshes[0].Draw();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws each flamethrower's collision sphere in white with the camera's view and
        /// projection; the cast throws InvalidCastException if a FlameThrower tower holds any other
        /// weapon type.
        /// </summary>
        private void DrawFlameThrowerBS(ref GraphicsDevice graphics)
        {
            FlameWeapon w;
            foreach (Tower t in towerManager.Towers)
            {
                if (t.towerType == TowerTypes.FlameThrower)
                {
                    w = (FlameWeapon)t.weapon;
                    BoundingSphereRenderer.Render(w.collisionSphere, graphics, camera.View, camera.Projection, Color.White);

                }
            }
        }
    }
}
