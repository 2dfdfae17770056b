/*
 * Drives a tower's stasis field. Fire launches the weapon's single projectile from the turret
 * toward an enemy, stopping at a fixed range, and starts a looping sound. Each Update moves the
 * projectile, drags the shared collision sphere with it, and scatters ice particles along the line
 * of fire. Once the projectile has settled near its end point for its life span, Update stops the
 * sound and frees it. While the projectile is active, every enemy touching the sphere has its
 * speed reapplied each frame. isFiring gates Fire, so a new shot can start only after the tower's
 * fire rate has elapsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ColonyDefense.Audio;
namespace ColonyDefense
{
    class StasisWeapon : IWeapon
    {
        #region declarations

        /// <summary>
        /// Built with exactly one Bullet, so at most one stasis field exists per weapon at a time.
        /// </summary>
        private List<Bullet> bulletList;
        private Vector3 bulletStartPosition;
        private Bullet bullet;
        private int bulletCounter;

        /// <summary>
        /// Base particle interval in milliseconds. Update lowers it by 40 per tower upgrade level.
        /// </summary>
        private const float particleSpawnTime = 200f;
        /// <summary>
        /// Units per second. At 60 frames per second, this is 50 units per frame.
        /// </summary>
        private float bulletSpeed = 3000.0f;
        /// <summary>
        /// Seconds the field stays active after the projectile comes within 50 units of its end
        /// point.
        /// </summary>
        private float bulletLifeSpan = 4f;

        /// <summary>
        /// A single sphere shared by every bullet of this weapon. It is the area that slows
        /// enemies.
        /// </summary>
        public BoundingSphere collisionSphere;
        /// <summary>
        /// Seconds since the last shot. Update compares it with tower.GetFireRate() to end the
        /// firing window.
        /// </summary>
        private float elapsedFiringTime;
        /// <summary>
        /// Milliseconds since the last particle spawn, counted only while a bullet is active.
        /// </summary>
        private float elapsedSpawnTime;

        private bool isFiring;
        private Tower tower;
        public int thisID;
        private Random random;

        #endregion
        #region offsets
        /// <summary>
        /// Muzzle offset in turret space. Fire rotates it by the turret rotation and adds the tower
        /// position.
        /// </summary>
        private Vector3 bulletOffsetVector = new Vector3(0f, 270f, 500f);
       

        #endregion

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="t">the tower this weapon belongs to</param>

        public StasisWeapon(Tower t)
        {
            tower = t;

            // The list is created with capacity 1 and given its only bullet here.
            bulletList = new List<Bullet>(1);
            Bullet b = new Bullet();
            bulletList.Add(b);
            // calculate bullet start Position
            Vector3 p = Vector3.Zero;

            // Transforming the zero vector leaves zero, so this is just the tower position until
            // Fire sets the muzzle position.
            bulletStartPosition = Vector3.Transform(p, tower.Rotation) + tower.Position;

            // Until the first shot, the sphere sits on the tower with half the fire radius.
            collisionSphere = new BoundingSphere(t.Position, t.fireRadius / 2);

            random = new Random();
            
        }

        public void SetTower(ref Tower t)
        {
        }

        void Reset()
        {

        }

        /// <summary>
        /// Returns the weapon's own list rather than a copy.
        /// </summary>
        public List<Bullet> GetBullets()
        {
            return bulletList;
        }

        public void Update(ref GameTime gameTime, ref List<Enemy> liveEnemies)
        {
            // When the elapsed time reaches GetFireRate, isFiring is cleared, which lets Fire
            // start a new shot.
            if (isFiring)
            {
                elapsedFiringTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                // check to see if we are no longer firing
                if (elapsedFiringTime >= tower.GetFireRate())
                {
                    isFiring = false;
                }

            }

            // bullet is left holding the last list entry when the loop ends, and the enemy loop
            // below relies on that.
            bulletCounter = 0;
            while (bulletCounter < bulletList.Count)
            {
                bullet = (bulletList[bulletCounter]);
                // The direction is recomputed toward the end point each frame, so a bullet that
                // overshoots turns back. It counts as arrived while it is within 50 units.
                if (bullet.bulletActive)
                {
                    
                        // if the bullet is not at its target
                    if (bullet.bulletPosition != bullet.bulletTarget)
                    {
                        // calcultate the bullet's Direction
                        bullet.bulletDirection = Vector3.Normalize((bullet.bulletTarget - bullet.bulletPosition));                            
                    }

                    // Normalizing a zero vector gives NaN components. Zeroing the direction keeps
                    // the bullet still instead of moving it to NaN.
                    if (float.IsNaN(bullet.bulletDirection.X))
                    {
                        bullet.bulletDirection = Vector3.Zero;
                    }
                    // calculate the bullet's new Position

                    float persec = (float)gameTime.ElapsedGameTime.TotalSeconds * bulletSpeed;


                    bullet.bulletPosition += bullet.bulletDirection * persec;

                    // While the bullet is active, the slowing area moves with the bullet itself
                    // rather than staying at the end point set by Fire.
                    collisionSphere.Center = bullet.bulletPosition;

                    // calculate the distance the bullet has travelled
                    float distance = Vector3.Distance(bullet.bulletPosition, bullet.bulletTarget);

                    // once the bullet is close to its target,
                    // the field stays for its life span and is then switched off
                    if (distance < 50f)
                    {
                        // Time is counted only while the bullet is within 50 units. If it drifts
                        // farther away, the count pauses but is not reset.
                        bullet.elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (bullet.elapsedTime > bulletLifeSpan)
                        {
                            //toggling the looping sound off
                            SoundInterface.StopStasisSound(tower.Position);
                            // Once the bullet is inactive, it stops moving and is free for the
                            // next Fire.
                            bullet.bulletActive = false;
                            bullet.elapsedTime = 0f;
                        }
                    }

                    // spawn some ice particles under the bullet
                    if (elapsedSpawnTime > particleSpawnTime - tower.currentUpgradeLevel*40)
                    {
                        // Spawn interval example: at upgrade level 2, particles appear every 200 -
                        // 80 = 120 ms.
                        elapsedSpawnTime = 0f;

                        // The spawn line runs from the muzzle toward the end point. If the two
                        // coincide, normalizing gives NaN, so the direction from the tower is used
                        // instead.
                        Vector3 d = Vector3.Normalize(bullet.bulletTarget - bulletStartPosition);
                        if (float.IsNaN(d.X))
                        {
                            d = Vector3.Normalize(bullet.bulletTarget - tower.Position);
                        }
                        Vector3 dd = d * tower.GetFireRadius();
                        float target = Vector3.Distance(bulletStartPosition, dd);

                        float rand = (float)random.NextDouble();

                        // rand is in [0, 1), so point lies between the muzzle and one fire radius
                        // along d.
                        Vector3 point = (dd*rand)+bulletStartPosition;

                        // Together, both checks scale the point to exactly 10500 from the world
                        // origin, whether it started inside or outside that distance.
                        if (Vector3.Distance(Vector3.Zero, point) < 10500f)
                        {
                            Vector3 vectorToPointUnit = Vector3.Normalize(point - Vector3.Zero);
                            point = vectorToPointUnit * 10500f;
                        }
                        if(Vector3.Distance(Vector3.Zero, point) > 10500f)
                        {
                            Vector3 vectorToPointUnit = Vector3.Normalize(point - Vector3.Zero);
                            point = vectorToPointUnit * 10500f;
                        }


                        Vector3 pointDirection = Vector3.Zero;
                        // Stasis particles are added with zero velocity, so they stay where they
                        // spawn.
                        tower.towerManager.particleSystemManager.AddParticle(ParticleSystemTypes.Stasis, point, pointDirection);
                    }
                    // This advances once per active bullet per frame, in milliseconds, matching
                    // particleSpawnTime.
                    elapsedSpawnTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                }
                bulletCounter += 1;
            }
            // While the field is active, every enemy touching the sphere is slowed again each
            // frame. Duration is 3 s plus 3 s times the StunDuration value, so level 2 (0.06) gives
            // 3.18 s.
            for (int i = 0; i < liveEnemies.Count; i++)
            {
                // Only the bullet left over from the loop above is checked. The first SetSpeedDot
                // argument is the tower's fire damage, adjusted by the resistance table for this
                // tower type.
                if (bullet.bulletActive && liveEnemies[i].collisionSphere.Intersects(collisionSphere))
                {
                    liveEnemies[i].SetSpeedDot(StaticUtilities.GetTowerManager().towerResistanceObject.GetResistanceDamage(tower.towerType, tower.GetFireDamage()), 1, 3f + (3f * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.StunDuration].GetValue()));
                }
            }
        }

        public void Draw(ref GameTime gameTime)
        {
        }

        public void Fire( Enemy e, Tower t)
        {
            // The tower reference is replaced on every call, even when a shot is already under
            // way.
            tower = t;

            // Calls made during the firing window do nothing, so a new field cannot start until
            // Update clears isFiring.
            if (!isFiring)
            {
                isFiring = true;
                elapsedFiringTime = 0;


                bullet = null;

                bulletCounter = 0;


                // Uses the first inactive bullet. With the single bullet still active, no shot is
                // launched, but isFiring stays set for the window.
                while (bulletCounter < bulletList.Count)
                {
                    if (!(bulletList[bulletCounter].bulletActive))
                    {
                        bullet = bulletList[bulletCounter];
                        bullet.bulletActive = true;

                        bulletStartPosition = Vector3.Transform(bulletOffsetVector, tower.turretRotation) + tower.Position;
                        bullet.bulletPosition = bulletStartPosition;

                        float f = bullet.bulletPosition.X;

                        bullet.enemy = e;
                        bullet.bulletTarget = e.Position;

                        
                        // This avoids normalizing a zero vector. If the enemy is exactly at the
                        // muzzle, the previous direction is reused.
                        if (bullet.bulletTarget != bullet.bulletPosition)
                        {
                            // calcultate the bullet's Direction
                            bullet.bulletDirection = Vector3.Normalize((bullet.bulletTarget - bullet.bulletPosition));                            
                        }

                        // The end point is fixed at half the modified fire radius from the muzzle,
                        // however near or far the enemy is. For example, a fireRadius of 2000 with
                        // a modifier of 1.0 gives 1000 units.
                        bullet.bulletTarget = (bullet.bulletDirection * (t.fireRadius * t.fireRadiusModifier / 2)) + bullet.bulletPosition;

                        //setting position of collision Sphere
                        collisionSphere.Center = bullet.bulletTarget;
                        // The tower-to-camera distance is passed with the tower position. The
                        // matching stop is in Update when the field expires.
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_SC_StasisFieldLoop, Vector3.Distance(tower.Position, CameraUtil.GetPosition()), t.Position);
                        // Returning here launches at most one bullet per call.
                        return;
                    }
                    bulletCounter += 1;
                }
            }
        }



        public bool IsFiring()
        {
            return isFiring;
        }

        /// <summary>
        /// Makes a shallow copy of the weapon, then gives it fresh Bullets so the copy's bullet
        /// state is separate from the original's. The Tower and Random references stay shared, and
        /// collisionSphere is a struct, so it is copied.
        /// </summary>
        public StasisWeapon Clone()
        {
            StasisWeapon clone = (StasisWeapon)this.MemberwiseClone();
            clone.bulletList = bulletList.ConvertAll(b => new Bullet());
            return clone;
        }
    }
}
