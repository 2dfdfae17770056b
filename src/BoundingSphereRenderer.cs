/*
 * Draws a sphere for debugging as three wireframe circles. The first call to Render builds the
 * effect, the vertex declaration and one array holding three unit circles, and later calls reuse
 * them. Each call then places the circles through the effect's World matrix, sets the colour and
 * the device's vertex declaration, and draws each circle as its own line strip.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// Debug aid: draws a sphere as three wireframe circles, one around each axis.
    /// </summary>
    static class BoundingSphereRenderer
    {
        /// <summary>
        /// Each circle has 32 segments and so 33 vertices, the last one at the same angle as the
        /// first, closing the loop.
        /// </summary>
        const int Segments = 32;

        /// <summary>
        /// Position only; the colour comes from the effect's DiffuseColor.
        /// </summary>
        struct LineVertex
        {
            public Vector3 Position;

            public static readonly VertexElement[] VertexElements = new VertexElement[]
            {
                new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            };
        }

        static LineVertex[] vertices;
        static BasicEffect effect;
        static VertexDeclaration vertexDeclaration;

        public static void Render(BoundingSphere sphere, GraphicsDevice graphicsDevice, Matrix view, Matrix projection, Color color)
        {
            // The effect, declaration and vertices are all created together here, so a null effect
            // means none of them exist yet.
            if (effect == null)
            {
                effect = new BasicEffect(graphicsDevice, null);
                vertexDeclaration = new VertexDeclaration(graphicsDevice, LineVertex.VertexElements);

                // Unit circles in the XY, XZ and YZ planes, each a closed line strip.
                vertices = new LineVertex[3 * (Segments + 1)];
                for (int i = 0; i <= Segments; i++)
                {
                    // i = Segments gives an angle of 2π, the same point as i = 0.
                    float angle = MathHelper.Pi * 2f * i / Segments;
                    float c = (float)Math.Cos(angle);
                    float s = (float)Math.Sin(angle);
                    vertices[i].Position = new Vector3(c, s, 0f);
                    // Circle k starts at k * (Segments + 1): offsets 0, 33 and 66.
                    vertices[Segments + 1 + i].Position = new Vector3(c, 0f, s);
                    vertices[2 * (Segments + 1) + i].Position = new Vector3(0f, c, s);
                }
            }

            // Scale comes before translation: radius 5 at (10,0,0) maps the unit point (1,0,0) to
            // (15,0,0).
            effect.World = Matrix.CreateScale(sphere.Radius) * Matrix.CreateTranslation(sphere.Center);
            effect.View = view;
            effect.Projection = projection;
            effect.DiffuseColor = color.ToVector3();
            graphicsDevice.VertexDeclaration = vertexDeclaration;

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                for (int i = 0; i < 3; i++)
                {
                    // Draws Segments lines from Segments + 1 vertices, starting at this circle's
                    // offset.
                    graphicsDevice.DrawUserPrimitives(PrimitiveType.LineStrip, vertices, i * (Segments + 1), Segments);
                }
                pass.End();
            }
            effect.End();
        }
    }
}
