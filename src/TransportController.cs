/*
 * Owns every transport ship on the map, grouped in lists by spawn point ID. AddTransport places a
 * new transport 200000 units out on the ray from the origin through its target, starts its
 * arrival, pushes it clear of existing transports and files it under its spawn point.
 * RemoveTransport sends one arrived transport away. Update advances all transports, repeatedly
 * separates overlapping ones and drops inactive ones, and Draw renders each hull with the lighting
 * effect, plus a scrolling field mesh where Here is set. Models, textures, the effect and both
 * curves are loaded once in the constructor and shared by every transport.
 */
#region Using statements

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

#endregion

namespace ColonyDefense
{
    class TransportController
    {
        #region Declarations

        ContentManager content;
        Model transportModel;
        Texture2D transportTexture;

        Model transFieldModel;
        Texture2D transFieldTexture;

        Effect lightingEffect;

        /// <summary>
        /// Handed to each new Transport by reference for its arrive and leave motion.
        /// </summary>
        Curve transportArriveCurve;
        Curve transportLeaveCurve;

        /// <summary>
        /// Spawn point ID to the transports sent there; a list can become empty after removals and
        /// stays in the dictionary for reuse.
        /// </summary>
        Dictionary<int, List<Transport>> transports;
        /// <summary>
        /// Pre-incremented, so the first ID is 0; IDs are unique per controller and let
        /// CheckCollisions skip a transport's own entry.
        /// </summary>
        int IDCounter = -1;

        /// <summary>
        /// Scratch field so that a list element can be passed by ref to CheckCollisions.
        /// </summary>
        Transport collisionTransport;

        /// <summary>
        /// Seconds times 0.9, accumulated over Draw calls and fed to the field shader as inTime to
        /// scroll its texture.
        /// </summary>
        float elapsedTextureScroll;
        #endregion
        
        public TransportController(ref ContentManager _content)
        {
            transports = new Dictionary<int, List<Transport>>();

            content = _content;
            // Asset paths are relative to the ContentManager root; a missing asset makes
            // construction throw.
            transportModel = content.Load<Model>("Common/Models/Transport");
            lightingEffect = content.Load<Effect>("Common/Shaders/SimpleLighting");
            transportTexture = content.Load<Texture2D>("Common/Textures/al_trns-512x512");
            transportArriveCurve = content.Load<Curve>("Common/XML/TransportArriveCurve");
            transportLeaveCurve = content.Load<Curve>("Common/XML/TransportLeaveCurve");

            transFieldModel = content.Load<Model>("Common/Models/TransField");
            transFieldTexture = content.Load<Texture2D>("Common/Textures/TransField");
        }

        /// <summary>
        /// Stops audio on every transport in every spawn point list; the transports themselves
        /// stay.
        /// </summary>
        public void StopAllSounds()
        {
            foreach (List<Transport> list in this.transports.Values)
            {
                foreach (Transport t in list)
                {
                    t.StopAudio();
                }
            }
        }
        public void AddTransport(Vector3 target, Quaternion rotation, int spawnPointID, float time)
        {
            Transport transport = new Transport(ref transportArriveCurve, ref transportLeaveCurve);

            transport.ID = ++IDCounter;
            transport.Scale = 10.0f;

            // Direction from the origin to the target, so the transport starts 200000 units out on
            // the same ray and flies in; e.g. target (0, 0, 500) starts it at (0, 0, 200000).
            transport.direction = Vector3.Normalize(target - Vector3.Zero);
            transport.Position = transport.direction * 200000;
            transport.currentPosition = transport.Position;
            transport.Rotation = rotation;
            transport.Arrive(transport.Position, target, time);

            // Called before the transport is added, so it is pushed clear of every existing
            // transport and is never compared with itself here.
            this.CheckCollisions(ref transport);

            if (transports.ContainsKey(spawnPointID))
            {
                transports[spawnPointID].Add(transport);
            }
            else
            {
                transports.Add(spawnPointID, new List<Transport>());
                transports[spawnPointID].Add(transport);
            }

        }

        /// <summary>
        /// Pushes a transport along its own local up axis in 200-unit steps until it no longer
        /// overlaps another transport. The outer loop walks the dictionary's spawn point IDs, so
        /// any IDs work, not only 0, 1, 2 and so on.
        /// </summary>
        public void CheckCollisions(ref Transport trans)
        {
            foreach (int i in transports.Keys)
            {
                for (int x = this.transports[i].Count - 1; x > -1;x-- )
                {
                    if (trans.ID != transports[i][x].ID)
                    {
                        // Repeats until the spheres no longer overlap; an overlap needing 450
                        // units along that axis takes three 200-unit steps.
                        while (trans.boundingSphere.Intersects(transports[i][x].boundingSphere))
                        {

                            trans.Position = Matrix.CreateFromQuaternion(trans.Rotation).Up * 200 + trans.Position;
                            trans.boundingSphere.Center = trans.Position;
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Only the first transport at that spawn point whose state is Arrived is told to leave per
        /// call; nothing happens when the ID is unknown or none has arrived.
        /// </summary>
        public void RemoveTransport(int spawnPointID)
        {
            
            if (transports.ContainsKey(spawnPointID))
            {
                for (int i = 0; i < transports[spawnPointID].Count; i++)
                {
                    if (transports[spawnPointID][i].currentState == TransportStates.Arrived)
                    {
                        transports[spawnPointID][i].Leave();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Order: move every transport, then separate overlaps at the new positions, then drop
        /// inactive ones, so whatever active state the transports' own updates leave is acted on in
        /// the same call.
        /// </summary>
        public void Update(ref GameTime gameTime)
        {
            foreach (List<Transport> list in transports.Values)
            {
                foreach (Transport trans in list)
                {
                    trans.Update(ref gameTime);
                }
            }

            // Every transport is checked once per other transport in its list, which is quadratic
            // per spawn point. Here too the dictionary is walked by its spawn point IDs.
            foreach (int trCounter in transports.Keys)
            {

                // A push can create an overlap with a transport already checked, so repeating the
                // pass gives such new overlaps further chances to clear.
                for (int transCounter = 0; transCounter < transports[trCounter].Count; transCounter++)
                {

                    for (int collisionCounter = transports[trCounter].Count - 1;
                        collisionCounter > -1; collisionCounter--)
                    {

                        collisionTransport = transports[trCounter][collisionCounter];
                        CheckCollisions(ref collisionTransport);

                    }
                }
            }

            foreach (int i in transports.Keys)
            {
                // Walks backwards so RemoveAt does not skip the entry after a removed one; only
                // list contents change, not the dictionary, so iterating its keys stays valid.
                for (int q = transports[i].Count-1; q >-1;q-- )
                {
                   if (transports[i][q].active == false)
                    {
                        transports[i].RemoveAt(q);
                    }
                }
            }

            
        }

        public void Draw(ref GameTime gameTime, ref Camera camera)
        {
            elapsedTextureScroll += (float)gameTime.ElapsedGameTime.TotalSeconds * 0.9f;
            
            foreach (List<Transport> list in transports.Values)
            {
                foreach (Transport trans in list)
                {
                    // Scale, then rotation, then translation; the leading Identity changes
                    // nothing. The field mesh below reuses this World value because it is not set
                    // again.
                    lightingEffect.Parameters["World"].SetValue(Matrix.Identity * Matrix.CreateScale(trans.Scale) * Matrix.CreateFromQuaternion(trans.Rotation) *
                        Matrix.CreateTranslation(trans.Position));
                    lightingEffect.Parameters["View"].SetValue(camera.View);
                    lightingEffect.Parameters["Projection"].SetValue(camera.Projection);
                    // Reset for every transport, since a field drawn for the previous transport
                    // leaves transFieldTexture bound.
                    lightingEffect.Parameters["diffuseTexture"].SetValue(transportTexture);
                    lightingEffect.CommitChanges();

                    foreach (ModelMesh mesh in transportModel.Meshes)
                    {
                        foreach (ModelMeshPart meshPart in mesh.MeshParts)
                        {
                            // Prepare model
                            camera.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                            camera.graphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;
                            camera.graphicsDevice.Indices = mesh.IndexBuffer;

                            // Begin effect
                            lightingEffect.Begin();
                            // Begin and End wrap every mesh part, so each part is drawn with the
                            // parameters committed above.
                            lightingEffect.CurrentTechnique.Passes[0].Begin();

                            // Draw model
                            camera.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.BaseVertex, 0, meshPart.NumVertices,
                                meshPart.StartIndex, meshPart.PrimitiveCount);

                            // End effect
                            lightingEffect.CurrentTechnique.Passes[0].End();
                            lightingEffect.End();


                        }
                    }
                    // texture for when transports has arrived
                    if (trans.Here)
                    {
                        lightingEffect.Parameters["diffuseTexture"].SetValue(transFieldTexture);
                        lightingEffect.Parameters["inTime"].SetValue(elapsedTextureScroll);
                        lightingEffect.CommitChanges();

                        foreach (ModelMesh mesh in transFieldModel.Meshes)
                        {
                            foreach (ModelMeshPart meshPart in mesh.MeshParts)
                            {
                                // Prepare model
                                camera.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                                camera.graphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;
                                camera.graphicsDevice.Indices = mesh.IndexBuffer;

                                // Begin effect
                                lightingEffect.Begin();
                                lightingEffect.CurrentTechnique.Passes[0].Begin();

                                // Draw model
                                camera.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.BaseVertex, 0, meshPart.NumVertices,
                                    meshPart.StartIndex, meshPart.PrimitiveCount);

                                // End effect
                                lightingEffect.CurrentTechnique.Passes[0].End();
                                lightingEffect.End();
                            }
                        }
                        // turns off texture offset
                        lightingEffect.Parameters["inTime"].SetValue(1f);
                        // Committing again makes the reset inTime take effect before the next
                        // transport's hull is drawn.
                        lightingEffect.CommitChanges();
                    }
                }
            }
        }







    }
}
