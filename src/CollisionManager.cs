using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// Spheres that block tower placement: one per mesh of the level's collision model, plus one
    /// per placed tower (TowerManager adds and removes those).
    /// </summary>
    class CollisionManager
    {
        public List<BoundingSphere> CollisionSpheres;

        public CollisionManager()
        {
            CollisionSpheres = new List<BoundingSphere>();
        }

        /// <summary>
        /// Copies each mesh's bounding sphere, placed by its bone's absolute transform, so the
        /// model can be dropped afterwards.
        /// </summary>
        public void GetCollisionsFromMesh(ref Model mesh, ref Commons commons)
        {
            foreach (ModelMesh m in mesh.Meshes)
            {
                // The bone's transform is relative to its parent, so the chain is walked up to
                // the root.
                Matrix world = m.ParentBone.Transform;
                for (ModelBone bone = m.ParentBone.Parent; bone != null; bone = bone.Parent)
                {
                    world = world * bone.Transform;
                }

                CollisionSpheres.Add(m.BoundingSphere.Transform(world));
            }
        }

        public void AddCollisionSphere(ref BoundingSphere sphere)
        {
            CollisionSpheres.Add(sphere);
        }

        /// <summary>
        /// True when the sphere touches any blocking sphere.
        /// </summary>
        public bool DoesSphereCollide(ref BoundingSphere sphere)
        {
            foreach (BoundingSphere s in CollisionSpheres)
            {
                if (s.Intersects(sphere))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
