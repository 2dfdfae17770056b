/*
 * Runs a tower weapon whose shots home in on an enemy and then bounce to further enemies. The
 * weapon keeps a fixed pool of Bullet objects. Fire takes the first idle one, places it at the
 * turret and starts a cooldown. Update counts down that cooldown and moves every active bullet
 * toward its target. On a hit it applies damage, then retargets or retires the bullet. The bullet
 * pool and the scratch fields bullet and bulletCounter are shared between Fire and Update. Each
 * method resets the scratch fields before use.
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

namespace ColonyDefense
{
    class BouncingBettyWeapon : IWeapon
    {
        /// <summary>
        /// Spawn point of the next shot. It is set once from tower.Rotation in the constructor, but
        /// Fire recomputes it from turretRotation before each shot.
        /// </summary>
        private Vector3 bulletStartPosition;
        private Tower tower;
        /// <summary>
        /// Seconds since the last shot. Once it reaches tower.GetFireRate(), Update clears isFiring
        /// so Fire may shoot again.
        /// </summary>
        private float elapsedFiringTime;
        private bool isFiring;
        private List<Bullet> bulletList;
        /// <summary>
        /// Scratch reference to the bullet being handled. It is reassigned before each use by
        /// Update and Fire.
        /// </summary>
        private Bullet bullet;
        /// <summary>
        /// Loop index kept as a field and shared by Update and Fire. Each sets it to zero before
        /// its own loop.
        /// </summary>
        private int bulletCounter;
        /// <summary>
        /// Travel speed in world units per second. At 1/60 s per frame a bullet moves 100 units.
        /// </summary>
        private float bulletSpeed = 6000;
        public int thisID;
        /// <summary>
        /// Muzzle offset in the turret's local frame: 270 up and 500 along local +Z. It is rotated
        /// by turretRotation in Fire.
        /// </summary>
        private Vector3 bulletOffsetVector = new Vector3(0, 270, 500);

        /// <summary>
        /// A bullet retires on the hit that brings its counter to this value. With 3, it strikes at
        /// most three different enemies.
        /// </summary>
        public int MAX_BOUNCES = 3;

        /// <summary>
        /// Scratch sphere. Update sets its centre to the hit point and its radius to the tower's
        /// fire radius before each bounce test.
        /// </summary>
        private BoundingSphere bounceSphere;

        public BouncingBettyWeapon(Tower t)
        {
            tower = t;
            bulletList = new List<Bullet>(10);

            // The loop stops at Capacity - 1, so the pool holds nine bullets, not ten. Each gets
            // an empty enemyList, because Bullet leaves that list null.
            for (int c = 0; c < bulletList.Capacity - 1; c++)
            {
                Bullet var = new Bullet();
                var.enemyList = new List<int>();
                bulletList.Add(var);
            }
            Vector3 offsetVector = new Vector3(0, 270, -500);
            bulletStartPosition = Vector3.Transform(offsetVector, tower.Rotation) + tower.Position;

            bounceSphere = new BoundingSphere();
        }

        public void SetTower(ref Tower t)
        {

        }

        private void Reset()
        {

        }

        /// <summary>
        /// Returns the pool list itself, so callers see bullets as Update moves and retires them.
        /// </summary>
        public List<Bullet> GetBullets()
        {
            return bulletList;
        }

        public void Update(ref GameTime gameTime, ref List<Enemy> liveEnemies)
        {
            if (isFiring)
            {
                // The cooldown only advances while isFiring is set. Fire sets it and zeroes this
                // timer.
                elapsedFiringTime = elapsedFiringTime + (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (elapsedFiringTime >= tower.GetFireRate())
                {
                    isFiring = false;
                }
            }

            // Update any bullets which are in use
            bulletCounter = 0;
            while (bulletCounter < bulletList.Count)
            {
                bullet = bulletList[bulletCounter];
                if (bullet.bulletActive)
                {
                    if (bullet.enemy != null)
                    {
                        Vector3 center = new Vector3(0, 0, 0);
                        // Snaps the bullet onto a sphere of radius 10250 around the origin, so
                        // every step starts on that surface. The step itself can leave the surface
                        // until the next frame.
                        bullet.bulletPosition = (Vector3.Normalize(bullet.bulletPosition - center)) * 10250f;

                        // Recomputes the heading only when the positions differ, which avoids
                        // normalising a zero vector. Otherwise the last heading is kept.
                        if (bullet.enemy.Position != bullet.bulletPosition)
                        {
                            bullet.bulletDirection = Vector3.Normalize(bullet.enemy.Position - bullet.bulletPosition);
                        }
                        
                        float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds * bulletSpeed;
                        bullet.bulletPosition = bullet.bulletPosition + (bullet.bulletDirection * elapsedTime);
                        float distance = Vector3.Distance(bullet.bulletPosition, bullet.enemy.Position);

                        if (distance != 0)
                        {
                            // Aims the bullet at the enemy with the outward surface normal as up,
                            // then turns it 90 degrees about Y. The distance check above skips
                            // this when bullet and enemy coincide.
                            bullet.bulletRotation = Quaternion.CreateFromAxisAngle(Vector3.UnitY, MathHelper.ToRadians(90)) * StaticUtilities.PointAtVector3(bullet.bulletPosition, bullet.enemy.Position, Vector3.Normalize(bullet.bulletPosition));
                        }

                        // A hit is any frame ending within 300 units of the enemy's position.
                        if (Vector3.Distance(bullet.bulletPosition, bullet.enemy.Position) < 300)
                        {
                            if (StaticUtilities.IsAirEnemy(ref bullet.enemy))
                            {
                                // Damage is fire damage times (1 + talent value), halved for fast
                                // types, then passed through the tower-type resistance table. For
                                // example, 100 damage with a 0.2 air talent gives 120, then 60
                                // against FastAir, before resistance.
                                bullet.enemy.Health -= StaticUtilities.GetTowerManager().towerResistanceObject.GetResistanceDamage(tower.towerType, 
                                    CalculateDamageResistance(tower.GetFireDamage() + 
                                    (tower.GetFireDamage() * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.DamageAirEnemies].GetValue()), 
                                    bullet.enemy.TypeID));
                            }
                            else
                            {
                                // Same chain as the air branch, but using the land-enemy damage
                                // talent.
                                bullet.enemy.Health -= StaticUtilities.GetTowerManager().towerResistanceObject.GetResistanceDamage(tower.towerType, 
                                    CalculateDamageResistance(tower.GetFireDamage() +
                                    (tower.GetFireDamage() * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.DamageLandEnemies].GetValue()), 
                                    bullet.enemy.TypeID));
                            }                               
                            Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_BLC_BounceFire, Vector3.Distance(tower.Position, CameraUtil.GetPosition()),tower.Position);

                            // The counter and enemyList record this hit, so a later bounce can
                            // never return to an enemy already struck.
                            bullet.counter++;
                            bullet.enemyList.Add(bullet.enemy.UniqueID);

                            if (bullet.counter < MAX_BOUNCES)
                            {
                                bool foundEnemy = false;
                                foreach (Enemy curEnemy in liveEnemies)
                                {
                                    // Picks the first enemy in liveEnemies order that has not been
                                    // hit yet and whose collision sphere touches the bounce
                                    // sphere. It is not necessarily the nearest.
                                    if (curEnemy.UniqueID != bullet.enemy.UniqueID && !bullet.enemyList.Contains(curEnemy.UniqueID))
                                    {
                                        bounceSphere.Center = bullet.bulletPosition;
                                        bounceSphere.Radius = tower.GetFireRadius();

                                        if (curEnemy.collisionSphere.Intersects(bounceSphere))
                                        {
                                            bullet.enemy = curEnemy;
                                            foundEnemy = true;
                                            break;
                                        }
                                    }
                                }

                                // With no candidate in range, the bullet goes back to the pool
                                // with its counter and hit list cleared, ready for the next Fire.
                                if (foundEnemy == false)
                                {
                                    bullet.bulletActive = false;
                                    bullet.enemyList.Clear();
                                    bullet.counter = 0;
                                }
                            }
                            else
                            {
                                // The bounce limit has been reached, so the bullet is retired and
                                // reset the same way.
                                bullet.bulletActive = false;
                                bullet.enemyList.Clear();
                                bullet.counter = 0;
                            }
                        }
                    }
                    else
                    {
                        // A bullet with no target is returned to the pool.
                        bullet.bulletActive = false;
                    }
                }

                bulletCounter++;
            }
        }

        /// <summary>
        /// Halves the damage dealt to fast enemies.
        /// </summary>
        private float CalculateDamageResistance(float baseDamage, EnemyType type)
        {
            // Example: 80 damage becomes 40 for FastGround, FastAir or BossFast. Every other type
            // gets the full 80.
            switch (type)
            {
                case EnemyType.FastGround:
                    return baseDamage * (float).50;
                case EnemyType.FastAir:
                    return baseDamage * (float).50;
                case EnemyType.BossFast:
                    return baseDamage * (float).50;
                default:
                    return baseDamage;
            }
        }

        public void Draw(ref GameTime gameTime)
        {
        }

        public void Fire(Enemy e, Tower t)
        {
            // The tower reference is replaced on every call, even during cooldown, so damage and
            // fire radius follow the tower passed last.
            tower = t;
            // Calls made during cooldown do nothing else.
            if (!isFiring)
            {
                isFiring = true;
                elapsedFiringTime = 0;

                bullet = null;
                bulletCounter = 0;
                // Takes the first idle bullet in pool order. If all nine are active, none is
                // launched, but the cooldown still starts and the fire sound still plays.
                while (bulletCounter < bulletList.Count)
                {
                    if (!bulletList[bulletCounter].bulletActive)
                    {
                        bullet = bulletList[bulletCounter];
                        bullet.bulletActive = true;
                        bulletStartPosition = Vector3.Transform(bulletOffsetVector, tower.turretRotation) + tower.Position;
                        bullet.bulletPosition = bulletStartPosition;
                        // Update moves the bullet only while this target is non-null.
                        bullet.enemy = e;
                        break;
                    }
                    bulletCounter++;
                }
                Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_BLC_Fire, Vector3.Distance(tower.Position, CameraUtil.GetPosition()),tower.Position);
            }
        }

        /// <summary>
        /// True from a Fire call until the cooldown has run out.
        /// </summary>
        public bool IsFiring()
        {
            return isFiring;
        }

        public BouncingBettyWeapon Clone()
        {
            // MemberwiseClone is shallow: the clone shares the tower with the original, but gets
            // bullets of its own, each with its own enemyList, so a shot is moved only by the
            // weapon that fired it.
            BouncingBettyWeapon clone = (BouncingBettyWeapon)this.MemberwiseClone();
            // ConvertAll keeps the pool size at nine, but each new bullet is a default, inactive
            // Bullet. Shots in flight are therefore not carried over.
            clone.bulletList = bulletList.ConvertAll(b => new Bullet { enemyList = new List<int>() });
            return clone;
        }
    }
}
