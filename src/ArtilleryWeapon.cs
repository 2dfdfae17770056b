/*
 * Fires artillery shells at ground enemies from a tower. Fire takes a free Bullet from the pool
 * and records the launch point and target. Update moves each active shell along a Catmull-Rom
 * curve for 400 ms, dropping trail smoke as it goes. On landing it plays the impact sound, spawns
 * fireball and ring particles and damages every non-air enemy inside half the tower's fire radius.
 * isFiring gates Fire, so a new shell can start only after Update has counted tower.GetFireRate()
 * seconds since the last shot.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    class ArtilleryWeapon : IWeapon
    {
        public int thisID;
        private Vector3 bulletStartPosition;

        private Tower tower;
        
        private float elapsedFiringTime = 0.0f;
        
        private bool isFiring = false;
        /// <summary>
        /// This sphere is reused for every impact. Update sets it before RandomPointOnCircle reads
        /// it for the ring.
        /// </summary>
        private BoundingSphere damageRadius;

        float bulletSpeed = 6000;        

        private List<Bullet> bulletList;    //A list of all of a Tiers bullets       
        private Bullet bullet;              //The current bullet being updated
        private int bulletCounter;          //Will iterate through bulletList
        Random random;

        Vector3 bulletZenith = new Vector3(0.0f, 500.0f, 0.0f);
        /// <summary>
        /// Fire uses this field, with z at +500. The constructor's local of the same name, with z
        /// at -500, shadows it only for the first start position.
        /// </summary>
        Vector3 bulletOffsetVector = new Vector3(0.0f, 270.0f, 500.0f);
        public ArtilleryWeapon(Tower t)
        {
            tower = t;                                  //Set the tower reference
            
            #region BulletSetup
            
            //fill bullet List
            bulletList = new List<Bullet>(10);          
            // The loop runs Capacity - 1 times, so the pool holds 9 shells and at most 9 can be in
            // flight at once.
            for (int i = 0; i < (bulletList.Capacity - 1); i++)
            {
                bulletList.Add(new Bullet());
            }
            #endregion

            //Setup new bulletStartPosition
            Vector3 bulletOffsetVector = new Vector3(0.0f, 270.0f, -500.0f);
            // The local mount offset is rotated by the tower's orientation, then moved to the
            // tower's position, which gives the muzzle point in world space.
            bulletStartPosition = Vector3.Transform(bulletOffsetVector,
                                                         tower.Rotation) + tower.Position;

            damageRadius = new BoundingSphere();
            random = new Random();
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
                
                // Once the cooldown in seconds has passed, isFiring clears and the next Fire call
                // can launch a shell.
                if (elapsedFiringTime >= tower.GetFireRate())
                {
                    isFiring = false;
                }
            }


            bulletCounter = 0;      //Start at the first bullet
            while (bulletCounter < bulletList.Count)
            {
                bullet = bulletList[bulletCounter];
                if (bullet.bulletActive)
                {
                    // Both timers count milliseconds. elapsedTime drives the flight and the
                    // landing, and emitTime paces the trail smoke.
                    bullet.elapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    bullet.emitTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    // Every shell lands 400 ms after launch whatever the distance, so shells fired
                    // at farther targets move faster.
                    if (bullet.elapsedTime >= 400.0f)
                    {  
                        ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(ColonyDefense.Audio.GamePlaySFX.SFX_AC_Impact,
                            Vector3.Distance(tower.Position, CameraUtil.GetPosition()), tower.Position);
                        
                        bullet.bulletActive = false;

                        //play some explosions
                        tower.towerManager.particleSystemManager.AddParticle(ParticleSystemTypes.FireBalls, bullet.bulletPosition, Vector3.Zero);

                        // For example, a fire radius of 800 gives a blast sphere of radius 400,
                        // centred on the shell's last position.
                        damageRadius.Radius = tower.GetFireRadius() / 2.0f;
                        damageRadius.Center = bullet.bulletPosition;
                        foreach (Enemy enemy in liveEnemies)
                        {
                            if (enemy.collisionSphere.Intersects(damageRadius))
                            {
                                if (enemy.TypeID != EnemyType.BossAir && enemy.TypeID != EnemyType.FastAir && enemy.TypeID != EnemyType.NormalAir && enemy.TypeID != EnemyType.SlowAir)
                                {
                                    // Damage is base plus base times the talent value, so a base
                                    // of 20 with a talent of 0.1 gives 22. That total goes through
                                    // the resistance lookup for this tower type, and the result is
                                    // taken from Health.
                                    enemy.Health -= StaticUtilities.GetTowerManager().towerResistanceObject.GetResistanceDamage(tower.towerType, (tower.GetFireDamage() + tower.GetFireDamage() * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.DamageLandEnemies].GetValue()));
                                }
                                
                            }
                        }

                        // Each of the 70 ring particles moves at three times the offset from the
                        // blast centre to a random rim point, so the ring expands outward from the
                        // impact.
                        for (int i = 0; i < 70; i++)
                        {
                            Vector3 point = RandomPointOnCircle();
                            tower.towerManager.particleSystemManager.AddParticle(ParticleSystemTypes.ArtilleryRing, bullet.bulletPosition, (point - damageRadius.Center) * 3);
                        }
                        
                    }
                    // The parameter t = elapsedTime / 400 runs from 0 to 1, so the curve passes
                    // the launch point at t = 0 and the target at t = 1. The outer control points
                    // are the world origin, which sets the tangents at both ends.
                    bullet.bulletPosition = Vector3.CatmullRom(bullet.SplineP1, bullet.SplineP2, bullet.SplineP3, bullet.SplineP4, bullet.elapsedTime / 400.0f);
                    // At 60 frames per second a frame adds about 16.7 ms, so emitTime passes 30
                    // after two frames. One puff drops about every second frame, and the leftover
                    // time is discarded by the reset.
                    if (bullet.emitTime > 30.0f)
                    {
                        bullet.emitTime = 0.0f;
                        tower.towerManager.particleSystemManager.AddParticle(ParticleSystemTypes.ArtilleryTrail, bullet.bulletPosition, Vector3.Zero);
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
            // Air enemies are rejected before any state changes, so no cooldown starts.
            if (e.TypeID == EnemyType.BossAir || e.TypeID == EnemyType.FastAir || e.TypeID == EnemyType.NormalAir || e.TypeID == EnemyType.SlowAir)
            {
                return;
            }
            tower = t;

            // While the cooldown runs, calls are ignored. Once it has passed, the first free slot
            // is taken.
            if (!isFiring)
            {
                isFiring = true;
                elapsedFiringTime = 0.0f;

                bullet = null;
                bulletCounter = 0;
                // If all 9 slots are busy, isFiring is still set and the cooldown still runs, but
                // no shell is launched.
                while (bulletCounter < bulletList.Count)
                {
                    if (!bulletList[bulletCounter].bulletActive)
                    {
                        ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(ColonyDefense.Audio.GamePlaySFX.SFX_AC_Fire,
                            Vector3.Distance(tower.Position, CameraUtil.GetPosition()), tower.Position);

                        bullet = bulletList[bulletCounter];
                        bullet.bulletActive = true;
                        // Both timers restart so the flight begins at t = 0 and the first puff
                        // comes about 30 ms later.
                        bullet.elapsedTime = 0.0f;
                        bullet.emitTime = 0.0f;

                        // This uses turretRotation, the current aim, together with the field
                        // offset, not the constructor's rotation.
                        bulletStartPosition = Vector3.Transform(bulletOffsetVector,
                                                         tower.turretRotation) + tower.Position;


                        bullet.bulletPosition = bulletStartPosition;
                        bullet.bulletOriginalPosition = bulletStartPosition;
                        // The target is a snapshot of the enemy's position at firing time, so the
                        // shell lands there even if the enemy moves.
                        bullet.bulletTarget = e.Position;
                        bullet.enemy = e;

                        bullet.SplineP1 = Vector3.Zero;
                        bullet.SplineP2 = bullet.bulletPosition;
                        bullet.SplineP3 = bullet.bulletTarget;
                        bullet.SplineP4 = Vector3.Zero;

                        

                        // Normalizing a zero vector is avoided when the target sits exactly on the
                        // launch point. Forward is used instead.
                        if (bullet.bulletTarget != bullet.bulletPosition)
                        {
                            bullet.bulletDirection =
                            Vector3.Normalize(bullet.bulletTarget - bullet.bulletPosition);
                        }
                        else
                        {
                            bullet.bulletDirection = Vector3.Forward;
                        }
                        // Only one shell is launched per call.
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

        /// <summary>
        /// Picks a uniformly random angle and places a point at damageRadius.Radius on a circle in
        /// the tower's local XZ plane. The point is then rotated by tower.Rotation and moved to
        /// damageRadius.Center, so Update must set the sphere first.
        /// </summary>
        private Vector3 RandomPointOnCircle()
        {
            float radius = damageRadius.Radius;
            float height = 0.0f;
            double angle = random.NextDouble() * MathHelper.Pi * 2;
            float x = (float)System.Math.Cos(angle);
            float y = (float)System.Math.Sin(angle);

            Vector3 ret = new Vector3(x * radius, 0.0f, y * radius + height);
            ret = Vector3.Transform(ret, tower.Rotation);
            ret += damageRadius.Center;

            return ret;
        }

        public ArtilleryWeapon Clone()
        {
            // This is a shallow copy, but with bullets of its own, so a shell is moved and spent
            // only by the weapon that fired it. The clone shares random and tower with this weapon.
            ArtilleryWeapon clone = (ArtilleryWeapon)this.MemberwiseClone();
            // Each copy gets fresh inactive bullets, the same number as the original pool.
            clone.bulletList = bulletList.ConvertAll(b => new Bullet());
            return clone;
        }
    }
}
