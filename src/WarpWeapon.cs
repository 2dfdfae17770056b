/*
 * A shockwave weapon that hits ground enemies. Fire takes a free Bullet from the pool, plays the
 * blast sound and sprays 70 warp particles outward from the tower. The next Update spends that
 * bullet in a single pass, damaging every non-air enemy whose collision sphere meets the tower's
 * aiSphere. Cooldown works as in ArtilleryWeapon: isFiring is set by Fire and cleared once the
 * counted seconds reach tower.GetFireRate(). Damage lands on the first update after the shot and
 * carries no talent bonus.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    class WarpWeapon : IWeapon
    {
        public int thisID;
        private Vector3 bulletStartPosition;

        private Tower tower;

        private float elapsedFiringTime = 0.0f;

        private bool isFiring = false;

        CircleVectors shockWaveVelocities;

        private List<Bullet> bulletList;    //A list of all of a Tiers bullets       
        private Bullet bullet;              //The current bullet being updated
        private int bulletCounter;          //Will iterate through bulletList

        /// <summary>
        /// This is copied from tower.aiSphere each time an active bullet is handled, so it follows
        /// the tower's current sphere.
        /// </summary>
        public BoundingSphere collisionSphere;

        Random random;

        List<Vector3> particleList;

        Vector3 bulletOffsetVector = new Vector3(0.0f, 0.0f, 0.0f);
        public WarpWeapon(Tower t)
        {
            tower = t;                                  //Set the tower reference
            #region BulletSetup
            //fill bullet List
            bulletList = new List<Bullet>(10);
            // The loop runs Capacity - 1 times, so the pool holds 9 bullets.
            for (int i = 0; i < (bulletList.Capacity - 1); i++)
            {
                bulletList.Add(new Bullet());
            }
            #endregion
            //Setup new bullet start position
            Vector3 bulletOffsetVector = new Vector3(0.0f, 270.0f, -500.0f);
            bulletStartPosition = Vector3.Transform(bulletOffsetVector,
                                                         tower.Rotation) + tower.Position;

            shockWaveVelocities = new CircleVectors();
            // The up vector is the tower's direction from the world origin, normalized.
            shockWaveVelocities.Init(Vector3.Normalize(tower.Position));

            random = new Random();

            particleList = new List<Vector3>();
        }
        public void SetTower(ref Tower t)
        {

        }



        private void Reset()
        {
        }

        public List<Bullet> GetBullets()
        {
            return this.bulletList;
        }

        public void Update(ref GameTime gameTime, ref List<Enemy> liveEnemies)
        {
            //if firing
            if (isFiring)
            {
                elapsedFiringTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                
                if (elapsedFiringTime >= tower.GetFireRate())
                {
                    isFiring = false;
                }
            }

            //update bullets
            bulletCounter = 0;      //Start at the first bullet
            
            while (bulletCounter < bulletList.Count)
            {
                bullet = bulletList[bulletCounter];
                if (bullet.bulletActive)
                {
                    //update collision sphere with tower aiSphere
                    bullet.bulletActive = false;    //Bullet only lasts 1 update

                    // The hit area is the tower's aiSphere, not GetFireRadius, which only sets the
                    // particle ring.
                    collisionSphere = tower.aiSphere;

                    //Enemy update
                    for (int i = 0; i < liveEnemies.Count; i++)
                    {
                        Enemy e = liveEnemies[i];
                        // StaticUtilities.IsAirEnemy filters air enemies here, while Fire checks
                        // the four air types directly.
                        if (StaticUtilities.IsAirEnemy(ref e))
                            continue;
                        if (liveEnemies[i].collisionSphere.Intersects(collisionSphere))
                        {
                            // Base damage goes through the resistance lookup for this tower type.
                            // Each enemy inside the sphere is hit once per shot.
                            liveEnemies[i].Health -= StaticUtilities.GetTowerManager().towerResistanceObject.GetResistanceDamage(tower.towerType, tower.GetFireDamage());
                        }
                    }
                }
                bulletCounter++;
            }
        }

        public void Draw(ref GameTime gameTime)
        {
        }

        public void Fire(Enemy e, Tower t)
        {
            if (e.TypeID == EnemyType.BossAir || e.TypeID == EnemyType.FastAir || e.TypeID == EnemyType.NormalAir || e.TypeID == EnemyType.SlowAir)
            {
                return;
            }
            tower = t;

            // While the cooldown runs, calls are ignored. If all 9 slots are busy, the cooldown
            // still starts but nothing fires.
            if (!isFiring)
            {
                isFiring = true;
                elapsedFiringTime = 0.0f;

                bullet = null;
                bulletCounter = 0;      //Start at the first bullet
                while (bulletCounter < bulletList.Count)
                {
                    if (!bulletList[bulletCounter].bulletActive)
                    {   //Find the first inactive bullet, then fire it
                        ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(ColonyDefense.Audio.GamePlaySFX.SFX_WC_Blast,
                            Vector3.Distance(tower.Position, CameraUtil.GetPosition()), tower.Position);

                        bullet = bulletList[bulletCounter];
                        bullet.bulletActive = true;

                        // Each particle starts at the tower and moves at three times the offset to
                        // a random rim point. A fire radius of 600 gives a speed of 1800.
                        for (int i = 0; i < 70; i++)
                        {
                            Vector3 point = RandomPointOnCircle();
                            tower.towerManager.particleSystemManager.AddParticle(ParticleSystemTypes.WarpWave, tower.Position, (point-tower.Position)*3);
                        }

                        // Only one bullet is claimed per shot, and Update spends it on the next
                        // pass.
                        return;
                    }
                    else
                        bulletCounter++;
                }
            }
        }

        //Do we have to stop firing?
        public bool IsFiring()
        {
            return isFiring;
        }

        public WarpWeapon Clone()
        {
            // This is a shallow copy, but with bullets of its own, so a shot is taken up only by
            // the weapon that fired it. The clone shares random, particleList,
            // shockWaveVelocities and tower with this weapon.
            WarpWeapon clone = (WarpWeapon)this.MemberwiseClone();
            clone.bulletList = bulletList.ConvertAll(b => new Bullet());
            return clone;
        }

        /// <summary>
        /// Holds twelve horizontal directions spaced around the XZ plane and scaled by 2250.
        /// Components of 0.5 and 0.8 give diagonals of length about 0.943 rather than 1, so those
        /// vectors come out shorter than the four axis ones.
        /// </summary>
        private class CircleVectors
        {
            public List<Vector3> Velocities;
            public CircleVectors()
            {
                Velocities = new List<Vector3>(8);
                
                Vector3 nn = new Vector3(0.0f, 0.0f, -1.0f);
                Vector3 nnw = new Vector3(0.5f, 0.0f, -0.8f);
                Vector3 nw = new Vector3(0.8f, 0.0f, -0.5f);
                Vector3 ww = new Vector3(1.0f, 0.0f, 0.0f);
                Vector3 sw = new Vector3(0.8f, 0.0f, 0.5f);
                Vector3 ssw = new Vector3(0.5f, 0.0f, 0.8f);
                Vector3 ss = new Vector3(0.0f, 0.0f, 1.0f);
                Vector3 sse = new Vector3(-0.5f, 0.0f, 0.8f);
                Vector3 se = new Vector3(-0.8f, 0.0f, 0.5f);
                Vector3 ee = new Vector3(-1.0f, 0.0f, 0.0f);
                Vector3 ne = new Vector3(-0.8f, 0.0f, -0.5f);
                Vector3 nne = new Vector3(-0.5f, 0.0f, -0.8f);

                Velocities.Add(nnw);
                Velocities.Add(nw);
                Velocities.Add(ww);
                Velocities.Add(sw);
                Velocities.Add(ssw);
                Velocities.Add(ss);
                Velocities.Add(sse);
                Velocities.Add(se);
                Velocities.Add(ee);
                Velocities.Add(ne);
                Velocities.Add(nne);
                Velocities.Add(nn);

                for (int i = 0; i < Velocities.Count; i++)
                {
                    // For example, ww becomes (2250, 0, 0) and nnw becomes (1125, 0, -1800).
                    Velocities[i] = Velocities[i] * 2250.0f;
                }
                
            }

            /// <summary>
            /// Each vector is replaced by its cross product with up, which turns it perpendicular
            /// to both. With up = (0, 1, 0), (2250, 0, 0) becomes (0, 0, 2250). A second call
            /// crosses the vectors again and changes them further.
            /// </summary>
            public void Init(Vector3 up)
            {
                for (int i = 0; i < Velocities.Count; i++)
                {
                    Velocities[i] = Vector3.Cross(Velocities[i], up);
                }
            }

            public CircleVectors Clone()
            {
                // MemberwiseClone copies only the reference, so the clone shares the same
                // Velocities list.
                return (CircleVectors)this.MemberwiseClone();
            }
        }

        private Vector3 RandomPointOnCircle()
        {

            float radius = tower.aiSphere.Radius;
            // The aiSphere radius read above is overwritten, so the circle uses the fire radius.
            radius = tower.GetFireRadius();
            float height = 0.0f;
            double angle = random.NextDouble() * MathHelper.Pi * 2;
            float x = (float)System.Math.Cos(angle);
            float y = (float)System.Math.Sin(angle);

            Vector3 ret = new Vector3(x * radius, 0.0f, y * radius + height);
            // The point is rotated into the tower's orientation and centred on the tower, so the
            // ring lies in the tower's local horizontal plane.
            ret = Vector3.Transform(ret, tower.Rotation);
            ret += tower.Position;

            return ret;
        }
    }
}
