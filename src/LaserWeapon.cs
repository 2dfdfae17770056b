/*
 * Runs a tower's laser as a pool of reusable bullets: the constructor fills the pool, Fire
 * activates the first idle bullet at the turret's gun tip aimed at an enemy, and Update moves each
 * active bullet toward its enemy every frame and applies damage on contact. The isFiring flag
 * works as a cooldown shared by both methods: Fire does nothing while it is set, and Update clears
 * it once the elapsed time reaches the tower's fire rate.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using ColonyDefense.Audio;
using System;
 
namespace ColonyDefense
{
    class LaserWeapon : IWeapon
    {
        /// <summary>
        /// Units per second; Update scales it by the frame time, so a 1/60 s frame moves a bullet
        /// 100 units.
        /// </summary>
        private float bulletSpeed = 6000f;
         
        private Vector3 bulletStartPosition;
        /// <summary>
        /// Gun tip position in turret space, which Fire rotates by the turret rotation and adds to
        /// the tower position.
        /// </summary>
        private Vector3 bulletOffsetVector = new Vector3(0, 270, 500); 
 
        private Tower tower;
         
        private float elapsedFiringTime = 0;
        private bool isFiring = false;
        private List<Bullet> bulletList;
        private Bullet bullet;
        private int bulletCounter;
        public int thisID;
     
        public LaserWeapon(Tower t)
        {       
            //Create bullets
            tower = t;
            bulletList = new List<Bullet>(10);
            // The loop stops one short of Capacity, so a capacity of 10 gives a pool of nine
            // bullets.
            for (int i = 0; i < bulletList.Capacity-1; i++)
            {
                Bullet b = new Bullet();
                bulletList.Add(b);
            }
             
            Vector3 bulletOffset = new Vector3(0, 270, -500);
            // Fire overwrites this value before any bullet is placed, so it is not the position a
            // shot starts from.
            bulletStartPosition = Vector3.Transform(bulletOffset, tower.Rotation) + tower.Position;
        }
        
        #region IWeapon Members
     
        public void SetTower(ref Tower t)
        {
             
        }
 
        private void Reset()
        {
        }
         
        /// <summary>
        /// Get a list of all the bullets fired
        /// </summary>
        public List<Bullet> GetBullets()
        {
            return bulletList;
        }
 
        /// <summary>
        /// Updates all bullet positions and target enemy tracking
        /// </summary>
        public void Update(ref GameTime gameTime, ref List<Enemy> liveEnemies)
        {
            // Cooldown: with a fire rate of 0.5 and 0.25 s frames, the second Update after a shot
            // clears isFiring and lets Fire shoot again.
            if (isFiring)
            {
                elapsedFiringTime += (float) gameTime.ElapsedGameTime.TotalSeconds;
                if (elapsedFiringTime >= tower.GetFireRate())
                {
                    isFiring = false;
                }
            }
             
            bulletCounter = 0;
            // Update bullet position
            while (bulletCounter < bulletList.Count)
            {
                bullet = bulletList[bulletCounter];
                if(bullet.bulletActive)
                {
                    //Calculate bullet position update
                    if (bullet.enemy != null)
                    {
                        //Update bullet direction vector in the case that the enemy has moved since last update
                        if (bullet.enemy.Position != bullet.bulletPosition)
                        {
                            // Re-aims every frame so the bullet homes on a moving enemy; the
                            // inequality check keeps Normalize away from a zero vector.
                            bullet.bulletDirection = Vector3.Normalize(bullet.enemy.Position - bullet.bulletPosition);
                        }
 
                        // The full step is applied at once, and the hit test afterward only looks
                        // at where the bullet ended up.
                        float bulletDistanceTraveled = (float) gameTime.ElapsedGameTime.TotalSeconds * bulletSpeed;
                        bullet.bulletPosition = bullet.bulletPosition + bullet.bulletDirection * bulletDistanceTraveled;
 
                        //Create a rotation to follow the enemy
                        float distance = Vector3.Distance(bullet.bulletPosition, bullet.enemy.Position);
                        // When the distance is zero the bullet keeps its previous rotation.
                        if (distance != 0)
                        {
                            bullet.bulletRotation = Quaternion.CreateFromAxisAngle(Vector3.UnitY, MathHelper.ToRadians(90)) * StaticUtilities.PointAtVector3(bullet.bulletPosition, bullet.enemy.Position, Vector3.Normalize(bullet.bulletPosition));
                        }
 
                        //Check for collision with enemy and if so, the set the bullet to false and damage the enemy
                        if (Vector3.Distance(bullet.bulletPosition, bullet.enemy.Position) < 50)
                        {
                            #region Turret Resist Changes
                             
                                // Damage is the tower's fire damage plus that damage times the air
                                // or land talent value, then scaled by CalculateDamageResistance;
                                // for example, 10 with a talent value of 0.2 gives 12, or 6 for a
                                // fast enemy type, and that figure goes to GetResistanceDamage
                                // with the tower type.
                                if (StaticUtilities.IsAirEnemy(ref bullet.enemy))
                                { 
                                    bullet.enemy.Health -= StaticUtilities.GetTowerManager().towerResistanceObject.GetResistanceDamage(tower.towerType,
                                       CalculateDamageResistance((tower.GetFireDamage() +  tower.GetFireDamage() * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.DamageAirEnemies].GetValue()),bullet.enemy.TypeID)); 
 
                                }
                                else
                                {
                                    bullet.enemy.Health -= StaticUtilities.GetTowerManager().towerResistanceObject.GetResistanceDamage(tower.towerType,
                                        CalculateDamageResistance((tower.GetFireDamage() +  tower.GetFireDamage() * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.DamageLandEnemies].GetValue()), bullet.enemy.TypeID));
                                }
                            #endregion
                             
                            // Marking the bullet inactive returns it to the pool for Fire to
                            // reuse.
                            bullet.bulletActive = false;
                        }
                    }
                    else
                    {
                        // A bullet with no target is dropped instead of moved.
                        bullet.bulletActive = false;
                    }
                }
                bulletCounter++;
            }
        }

        /// <summary>
        /// Halves the damage for the three fast enemy types; every other type takes the full
        /// amount.
        /// </summary>
        private float CalculateDamageResistance(float baseDamage, EnemyType type) {
            switch(type) {
                case EnemyType.FastGround:
                    return baseDamage * 0.5f;
                case EnemyType.FastAir:
                    return baseDamage * 0.5f;
                case EnemyType.BossFast:
                    return baseDamage * 0.5f;
                default:
                    return baseDamage;
            }
        }
 
        public void Draw(ref GameTime gameTime)
        {
        }
        #endregion
        #region Utility Methods
        public void Fire(Enemy e, Tower t)
        {
            // The tower passed in replaces the stored one, so later updates read its fire rate and
            // damage.
            tower = t;
            if (!isFiring)
            {
                // The cooldown starts even when no idle bullet is found, in which case the call
                // fires nothing.
                isFiring = true;
                elapsedFiringTime = 0;
                bullet = null;
                bulletCounter = 0;
                //Obtain a unused bullet, spawn and start it. Locate at the turrets gun tip
                while (bulletCounter < bulletList.Count)
                {
                    if (!bulletList[bulletCounter].bulletActive)
                    {
                        bullet = bulletList[bulletCounter];
                        bullet.bulletActive = true;
                        // Recomputed on every shot so the start position follows the turret's
                        // current rotation.
                        bulletStartPosition = Vector3.Transform(bulletOffsetVector, tower.turretRotation) + tower.Position;
                        bullet.bulletPosition = bulletStartPosition;
                        bullet.enemy = e;
 
                        //Play the sound for the shot
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_LC_Fire, 
                            Vector3.Distance(tower.Position, CameraUtil.GetPosition()), t.Position);
 
                        // Only one bullet is launched per call.
                        break;
                    }
 
                    bulletCounter++;
                }
             
            }
             
        }
        /// <summary>
        /// Stays true from a shot until Update finds that the fire rate interval has passed.
        /// </summary>
        public bool IsFiring()
        {
            return isFiring;
        }
 
        #endregion
 
        #region ICloneable Members
 
        public LaserWeapon Clone()
        {
            // This is a shallow copy, so the clone shares the tower with this weapon, but it gets
            // bullets of its own, so a shot is moved only by the weapon that fired it.
            LaserWeapon clone = (LaserWeapon) this.MemberwiseClone();
            clone.bulletList = bulletList.ConvertAll(b => new Bullet());
            return clone;
        }
 
        #endregion
    }
}
