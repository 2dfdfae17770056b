/*
 * Holds the mutable state of one pooled projectile. The state covers its position, heading,
 * rotation, activity flag, target enemy, hit counter and the IDs of enemies already hit. The
 * constructor zeroes the motion fields but leaves enemyList null, so whoever creates a Bullet must
 * assign that list before use.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    /// <summary>
    /// Class that is used to create a bullet. This is used in bullet weapons.
    /// </summary>
    class Bullet
    {
        public Vector3 SplineP1 = Vector3.Zero;
        public Vector3 SplineP2 = Vector3.Zero;
        public Vector3 SplineP3 = Vector3.Zero;
        public Vector3 SplineP4 = Vector3.Zero;

        public Vector3 bulletOriginalPosition;
        public Vector3 bulletPosition;
        public Vector3 bulletDirection;
        public Vector3 bulletTarget;
        public bool bulletActive;
        public float elapsedTime;
        public float emitTime;
        public Enemy enemy;
        public Quaternion bulletRotation;
        /// <summary>
        /// Number of hits so far. The bouncing weapon compares it with its bounce limit.
        /// </summary>
        public int counter;
        /// <summary>
        /// Unique IDs of enemies this bullet has already struck, used to exclude them when choosing
        /// a bounce target.
        /// </summary>
        public List<int> enemyList;

        public Bullet()
        {
            bulletPosition = Vector3.Zero;
            bulletDirection = Vector3.Zero;
            bulletTarget = Vector3.Zero;
            bulletActive = false;
            elapsedTime = 0;
            bulletRotation = Quaternion.Identity;
        }
    }
}
