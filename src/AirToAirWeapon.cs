using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    /// <summary>
    /// Anti-air tower. Each shot is a homing missile that chases one air enemy, leaves a smoke
    /// trail behind it and deals the tower's damage when it reaches the target. Ground enemies
    /// are never fired at.
    /// </summary>
    class AirToAirWeapon : IWeapon
    {
        /// <summary>
        /// Units per second: 50 units a frame at 60 fps, half the hit distance, so a missile
        /// cannot step past its target.
        /// </summary>
        private float bulletSpeed = 3000f;
        private const float hitDistance = 100f;
        /// <summary>
        /// Milliseconds between trail puffs.
        /// </summary>
        private const float trailEmitTime = 30f;

        private Vector3 bulletStartPosition;
        private Vector3 bulletOffsetVector = new Vector3(0, 270, 500);

        private Tower tower;

        private float elapsedFiringTime = 0;
        private bool isFiring = false;
        private List<Bullet> bulletList;
        private Bullet bullet;
        private int bulletCounter;

        public AirToAirWeapon(Tower t)
        {
            tower = t;
            // As with the siblings, the loop stops at Capacity - 1, so the pool holds 9 missiles.
            bulletList = new List<Bullet>(10);
            for (int i = 0; i < bulletList.Capacity - 1; i++)
            {
                bulletList.Add(new Bullet());
            }
        }

        public void SetTower(ref Tower t)
        {
        }

        public List<Bullet> GetBullets()
        {
            return bulletList;
        }

        public void Update(ref GameTime gameTime, ref List<Enemy> liveEnemies)
        {
            // Cooldown: Fire does nothing until GetFireRate() seconds have passed since the last
            // shot.
            if (isFiring)
            {
                elapsedFiringTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (elapsedFiringTime >= tower.GetFireRate())
                {
                    isFiring = false;
                }
            }

            bulletCounter = 0;
            while (bulletCounter < bulletList.Count)
            {
                bullet = bulletList[bulletCounter];
                if (bullet.bulletActive)
                {
                    if (bullet.enemy != null)
                    {
                        // Re-aimed every frame, so the missile follows the enemy as it moves.
                        if (bullet.enemy.Position != bullet.bulletPosition)
                        {
                            bullet.bulletDirection = Vector3.Normalize(bullet.enemy.Position - bullet.bulletPosition);
                        }
                        bullet.bulletPosition += bullet.bulletDirection * ((float)gameTime.ElapsedGameTime.TotalSeconds * bulletSpeed);

                        bullet.emitTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (bullet.emitTime > trailEmitTime)
                        {
                            bullet.emitTime = 0;
                            tower.towerManager.particleSystemManager.AddParticle(ParticleSystemTypes.AirTrail, bullet.bulletPosition, Vector3.Zero);
                        }

                        if (Vector3.Distance(bullet.bulletPosition, bullet.enemy.Position) < hitDistance)
                        {
                            // The air-damage talent raises the base damage, then the tower-type
                            // resistance applies: 100 with a talent of 0.2 gives 120 before
                            // resistance.
                            bullet.enemy.Health -= StaticUtilities.GetTowerManager().towerResistanceObject.GetResistanceDamage(tower.towerType,
                                tower.GetFireDamage() + tower.GetFireDamage() * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.DamageAirEnemies].GetValue());

                            SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_A2A_MissleExplode,
                                Vector3.Distance(bullet.bulletPosition, CameraUtil.GetPosition()), bullet.bulletPosition);
                            tower.towerManager.particleSystemManager.AddParticle(ParticleSystemTypes.FireBalls, bullet.bulletPosition, Vector3.Zero);

                            // Back to the pool.
                            bullet.bulletActive = false;
                        }
                    }
                    else
                    {
                        bullet.bulletActive = false;
                    }
                }
                bulletCounter++;
            }
        }

        public void Draw(ref GameTime gameTime)
        {
        }

        /// <summary>
        /// Launches one missile at e from the turret's muzzle, unless the cooldown runs, e is not
        /// an air enemy or all nine missiles are in flight.
        /// </summary>
        public void Fire(Enemy e, Tower t)
        {
            if (!StaticUtilities.IsAirEnemy(ref e))
            {
                return;
            }
            tower = t;

            if (!isFiring)
            {
                isFiring = true;
                elapsedFiringTime = 0;

                bullet = null;
                bulletCounter = 0;
                while (bulletCounter < bulletList.Count)
                {
                    if (!bulletList[bulletCounter].bulletActive)
                    {
                        bullet = bulletList[bulletCounter];
                        bullet.bulletActive = true;
                        bullet.emitTime = 0;

                        bulletStartPosition = Vector3.Transform(bulletOffsetVector, tower.turretRotation) + tower.Position;
                        bullet.bulletPosition = bulletStartPosition;
                        bullet.enemy = e;

                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_A2A_MissleFire,
                            Vector3.Distance(tower.Position, CameraUtil.GetPosition()), tower.Position);
                        break;
                    }
                    bulletCounter++;
                }
            }
        }

        public bool IsFiring()
        {
            return isFiring;
        }
    }
}
