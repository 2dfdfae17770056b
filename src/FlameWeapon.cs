/*
 * Runs a tower's flame attack as one reusable projectile plus burn effects. Fire launches the
 * flame toward an enemy once the cooldown has lapsed, aiming it at a point half the scaled fire
 * radius away. Update then counts down the cooldown, moves the flame, lets it linger near its end
 * point and scatters flame particles along its path. Each land enemy inside collisionSphere gets
 * one burn record, which deals three damage ticks a second apart. The shared bullet field and
 * collisionSphere carry state from Fire into Update, and from Update's bullet step into its burn
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    class FlameWeapon : IWeapon
    {
        /// <summary>
        /// Burn record for one enemy: elapsedTime counts seconds toward the next tick,
        /// particleElapsedTime counts milliseconds toward the next burn particle, and count is the
        /// number of ticks already taken.
        /// </summary>
        class Dot
        {
            public Enemy enemy;
            public int count;
            public float damagePerTick;

            public float elapsedTime;
            public float particleElapsedTime;

            /// <summary>
            /// Compared against elapsedTime, which Update advances in seconds, so one tick per
            /// second; with MAXCOUNT 3, ticks one to three deal damage and tick four removes the
            /// record, about four seconds after it was made.
            /// </summary>
            public float tickDuration = 1;
            public int MAXCOUNT = 3;
            /// <summary>
            /// Milliseconds between burn particles, before Update shortens it by the enemy's speed.
            /// </summary>
            public float particleTargetTime = 200;
            public Dot(Enemy e, float damage)
            {
                enemy = e;
                damagePerTick = damage;
            }
        }

        #region Declarations

        #region Visual Catalogue
        /// <summary>
        /// Milliseconds between flame particles at upgrade level 0; Update subtracts 40 per upgrade
        /// level, so level 2 spawns one every 120 ms.
        /// </summary>
        private const float particleSpawnTime = 200;
        /// <summary>
        /// Where the flame leaves the turret; recomputed when Fire launches a flame and read when
        /// Update places flame particles.
        /// </summary>
        private Vector3 bulletStartPosition;

        /// <summary>
        /// Scratch vectors for burn particle placement, kept as fields so the ref/out Normalize
        /// overload can write into them.
        /// </summary>
        private Vector3 partLoction = Vector3.Zero;
        private Vector3 partTemp = Vector3.Zero;
        #endregion


        #region Grid Manager

        Tower tower;

        /// <summary>
        /// True from a Fire that starts a flame until elapsedFiringTime reaches the tower's fire
        /// rate; Fire does nothing while it is set.
        /// </summary>
        bool isFiring;
        float elapsedFiringTime;

        #endregion

        /// <summary>
        /// Hit volume for burns: centred on the flame's end point when fired and then moved onto
        /// the flame each update; its radius stays half the tower's fire radius as set at
        /// construction.
        /// </summary>
        public BoundingSphere collisionSphere;
        /// <summary>
        /// Units per second the flame moves toward its end point.
        /// </summary>
        private float bulletSpeed = 3000f;
        private List<Bullet> bulletList;
        private Bullet bullet;
        /// <summary>
        /// Seconds the flame lingers near its end point before it goes out.
        /// </summary>
        private float bulletLifeSpan = 4.0f;

        /// <summary>
        /// Start offset in the turret's local frame, rotated by the tower's rotation and added to
        /// its position.
        /// </summary>
        private Vector3 bulletOffsetVector = new Vector3(0,500,500);
        private int bulletCounter;
        /// <summary>
        /// Milliseconds since the last flame particle; one counter for the whole weapon.
        /// </summary>
        private float elapsedSpawnTime;
        public int thisID;

        /// <summary>
        /// Holds at most one Dot per enemy, because Update checks for an existing one before
        /// adding.
        /// </summary>
        private List<Dot> Dots = new List<Dot>(20);
        private Random random;
        Vector3 zero = Vector3.Zero;

        #endregion

        /// <summary>
        /// Builds the weapon with a one-bullet pool; Update's burn step reads the bullet field that
        /// its bullet loop sets, so the pool must not be empty.
        /// </summary>
        public FlameWeapon(Tower t)
        {
            tower = t;
            bulletList = new List<Bullet>(1);
            Bullet b = new Bullet();
            bulletList.Add(b);
            // Uses tower.Rotation here, while Fire recomputes the start with tower.turretRotation
            // on each shot.
            bulletStartPosition = Vector3.Transform(bulletOffsetVector, tower.Rotation) + tower.Position;
            collisionSphere = new BoundingSphere(t.Position, t.fireRadius/2);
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
            return bulletList;
        }

        #region Update
        /// <summary>
        /// Order matters: the cooldown is advanced first, then the flame is moved and particles are
        /// spawned, then burns are started and ticked using the bullet and collisionSphere just
        /// moved. Enemies lose health here, directly through their Health field.
        /// </summary>
        public void Update(ref GameTime gameTime, ref List<Enemy> liveEnemies)
        {
            #region Timing the fire rate

            if (isFiring)
            {
                elapsedFiringTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                
                // elapsedFiringTime is in seconds, so GetFireRate is the cooldown length in
                // seconds; e.g. 1.5 lets Fire start a new flame 1.5 s after the last one.
                if (elapsedFiringTime >= tower.GetFireRate())
                {
                    isFiring = false;
                }
            }
            #endregion

            #region Bullet list update
            // bulletCounter and bullet are fields shared with Fire; the loop leaves bullet
            // pointing at the last pooled bullet, which the burn step below reads.
            bulletCounter = 0;

            while (bulletCounter < bulletList.Count)
            {
                // begin by getting a reference to the current bullet
                bullet = bulletList[bulletCounter];

                if (bullet.bulletActive)
                { 
                    // as long as the body is not at its target, do the following.
                    // this two steps prevent dividing by zero
                    if (bullet.bulletPosition != bullet.bulletTarget)
                    {
                        // set the direction vector by drawing a line from its
                        // body position to its target position and normalizing it
                        bullet.bulletDirection = Vector3.Normalize(bullet.bulletTarget - bullet.bulletPosition); 
                    }

                    // if, for some reason, the direction still didn't calculate right, then reset them again
                    // this should only happen when we get a perpendicular vectors
                    if (Single.IsNaN(bullet.bulletDirection.X))
                    {
                        // A zero direction keeps the flame still this update instead of spreading
                        // NaN into its position.
                        bullet.bulletDirection = Vector3.Zero;
                    }

                    // advance the bullet along its direction
                    bullet.bulletPosition +=
                        bullet.bulletDirection * (((float)(gameTime.ElapsedGameTime.TotalSeconds)) * bulletSpeed);


                    // change the collisions sphere's position around every update
                    collisionSphere.Center = bullet.bulletPosition;

                    float distance = Vector3.Distance(bullet.bulletPosition, bullet.bulletTarget);

                    // The lifespan timer only runs while the flame is within 50 units of its end
                    // point, so travel time does not count toward the 4 seconds.
                    if (distance < 50)
                    {
                        bullet.elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (bullet.elapsedTime > bulletLifeSpan)
                        {
                            bullet.bulletActive = false;
                            bullet.elapsedTime = 0;

                            SoundInterface.StopFlameBurn(this.tower.Position);
                        }
                    }
                    // Checked before the timer is advanced below, so a particle spawns on the
                    // first update after the threshold is passed.
                    if (elapsedSpawnTime > particleSpawnTime - tower.currentUpgradeLevel * 40)
                    {
                        elapsedSpawnTime = 0;
                        #region particle location

                        // Particles spread along the line from the turret toward the end point:
                        // direction times fire radius, scaled by a random 0 to 1 factor, then
                        // offset from the start; e.g. radius 2000 and factor 0.25 give a point 500
                        // units out.
                        Vector3 targetVectorTemp = Vector3.Normalize(bullet.bulletTarget -
                            bulletStartPosition);

                        if (Single.IsNaN(targetVectorTemp.X)) //in case the target matches the start position
                        { targetVectorTemp = Vector3.Normalize(bullet.bulletTarget - tower.Position); }

                        Vector3 partLocation = targetVectorTemp * tower.GetFireRadius();

                        float distance2 = Vector3.Distance(bulletStartPosition, partLocation);
                        float scale = (float)random.NextDouble();
                        partLocation = partLocation * scale + bulletStartPosition;

                        // Together these two checks move the point radially onto the sphere of
                        // radius 10500 about the origin, from inside or from outside, so the
                        // particles sit on that shell.
                        if (Vector3.Distance(Vector3.Zero, partLocation) < (10000 + 500))
                        {
                            Vector3 Temp = Vector3.Normalize(partLocation - Vector3.Zero);
                            partLocation = Temp * (10000 + 500);
                        }

                        if (Vector3.Distance(Vector3.Zero, partLocation) > (10000 + 500))
                        {
                            Vector3 Temp = Vector3.Normalize(partLocation - Vector3.Zero);
                            partLocation = Temp * (10000 + 500);
                        }
                        Vector3 moveLocation = Vector3.Zero;
                        #endregion

                        tower.towerManager.particleSystemManager.AddParticle(ParticleSystemTypes.FlameThrower, partLocation, moveLocation);
                    }
                    elapsedSpawnTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                }
                bulletCounter++;

            }
            #endregion

            #region DoT management

            // Only land enemies burn: IsAirEnemy filters out the air types.
            for (int i = 0; i < liveEnemies.Count; i++)
            {
                Enemy e = liveEnemies[i];
                if (!StaticUtilities.IsAirEnemy(ref e))
                {


                    // Uses the weapon's sphere, which follows the flame, and only while the flame
                    // is active.
                    if (bullet.bulletActive && liveEnemies[i].collisionSphere.Intersects(this.collisionSphere))
                    {
                        // Set when the enemy already has a Dot, so touching the flame again
                        // neither stacks nor restarts its burn.
                        bool technology = false;

                        for (int x = 0; x < Dots.Count; x++)
                        {
                            if (Dots[x].enemy == liveEnemies[i])
                            {
                                technology = true;
                            }
                        }
                        if (!technology)
                        {
                            // Damage per tick is the fire damage raised by the land-damage talent
                            // fraction, then passed through the tower resistance table; e.g. fire
                            // damage 10 with a talent value of 0.2 gives 12 before resistance.
                            Dots.Add(new Dot(liveEnemies[i],
                                StaticUtilities.GetTowerManager().towerResistanceObject.GetResistanceDamage(this.tower.towerType, this.tower.GetFireDamage() + (this.tower.GetFireDamage() * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.DamageLandEnemies].GetValue()))));
                        }
                    }
                }
            }

            if (Dots.Count > 0)
            {
                // Walks backwards so removing the current Dot does not shift an unvisited one into
                // its slot.
                for (int i = this.Dots.Count - 1; i > -1; i--)
                {
                    if (this.Dots[i].enemy != null)
                    {
                        Dots[i].elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        Dots[i].particleElapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                        // Faster enemies get burn particles more often: the threshold is 200 -
                        // speed * 10 ms, so speed 5 gives one every 150 ms.
                        if (Dots[i].particleElapsedTime >= Dots[i].particleTargetTime - (Dots[i].enemy.Speed*10))

                        {
                            // Burn particles go on a shell of radius 10500 - 400 = 10100, along
                            // the enemy's direction from the origin.
                            this.partTemp = this.Dots[i].enemy.Position - zero;
                            Vector3.Normalize(ref partTemp, out partLoction);
                            partLoction *= 10500 - 400;

                            tower.towerManager.particleSystemManager.AddParticle(ParticleSystemTypes.FlameThrower, 
                               partLoction, Vector3.Zero);
                            Dots[i].particleElapsedTime = 0;
                        }

                        if (Dots[i].elapsedTime >= Dots[i].tickDuration)
                        {
                            Dots[i].elapsedTime = 0;
                            Dots[i].count++;
                            if (Dots[i].count <= Dots[i].MAXCOUNT)
                            {
                                // CalculateDamageResistance halves the slow types, so 12 per tick
                                // against SlowGround deals 6 per tick and 18 over the whole burn.
                                Dots[i].enemy.Health -= CalculateDamageResistance(Dots[i].damagePerTick, Dots[i].enemy.TypeID);
                            }
                            else
                            {
                                // An enemy still in the flame after this gets a fresh Dot on the
                                // next update, because the duplicate check above no longer finds
                                // one.
                                Dots.Remove(Dots[i]);
                            }
                        }
                    }
                    else
                    {
                        Dots.Remove(Dots[i]);
                    }
                }
            }
            #endregion


        }
        /// <summary>
        /// Halves damage for SlowGround and SlowAir and leaves every other type at full damage.
        /// </summary>
        private float CalculateDamageResistance(float baseDamage, EnemyType type)
        {
            switch (type)
            {
                case EnemyType.SlowGround:
                    return baseDamage * 0.5f;
                case EnemyType.SlowAir:
                    return baseDamage * 0.5f;
                default:
                    return baseDamage;
            }
        }


        #endregion

        public void Draw(ref GameTime gameTime)
        {
           
        }

        /// <summary>
        /// Starts a flame only when no flame is cooling down; the cooldown starts even if no
        /// inactive bullet is found. tower is replaced by t first, so later Updates use this tower.
        /// </summary>
        public void Fire(Enemy e, Tower t)
        {

            //We do not want to have the tower a dot shot while a dot is shooting. this would look weird. only one dot can be in effect at a time

            tower = t;

            if (isFiring == false)
            {

                #region Timing the fire rate
                isFiring = true;
                elapsedFiringTime = 0;
                #endregion

                #region Fire assignment
                // SetBullet
                bullet = null;
                // Takes the first inactive bullet; with the one-bullet pool that is the only
                // bullet, or none.
                bulletCounter = 0;
                while (bulletCounter < bulletList.Count)
                {
                    if (bulletList[bulletCounter].bulletActive == false)
                    {
                        bullet = bulletList[bulletCounter];
                        bullet.bulletActive = true;

                        bulletStartPosition = Vector3.Transform(bulletOffsetVector, tower.turretRotation) + tower.Position;
                        bullet.bulletPosition = bulletStartPosition;

                        bullet.enemy = e;

                        bullet.bulletTarget = e.Position;

                        // If the target and the start coincide, the direction from the previous
                        // shot is kept.
                        if (bullet.bulletTarget != bullet.bulletPosition) //in case we pass in a target vector that is the same as the bullet position. Cuts down on the odds..
                        {
                            bullet.bulletDirection = Vector3.Normalize(bullet.bulletTarget - bullet.bulletPosition);
                        }

                        // The real end point lies along that direction at half the scaled fire
                        // radius; e.g. fireRadius 4000 and modifier 1.5 give 3000 units from the
                        // start, whatever the enemy's distance.
                        bullet.bulletTarget = (bullet.bulletDirection * (t.fireRadius * t.fireRadiusModifier / 2)) + bullet.bulletPosition;
                        
                        // change collisions sphere's position with each fire
                        collisionSphere.Center = bullet.bulletTarget;

                        // Both sounds get the tower-to-camera distance and the tower position.
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_FT_FireBlast,
                                                            Vector3.Distance(tower.Position, CameraUtil.GetPosition()), t.Position);

                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_FT_FlameLoop,
                                                            Vector3.Distance(tower.Position, CameraUtil.GetPosition()), t.Position);
                        break;
                    }
                    bulletCounter++;
                }
                #endregion
            }
        }
        public bool IsFiring()
        {
            return isFiring;
        }
        /// <summary>
        /// Shallow copy: the clone shares Dots and random with the original, but gets a bullet of
        /// its own, so a flame is moved only by the weapon that fired it.
        /// </summary>
        public FlameWeapon Clone()
        {
            FlameWeapon clone = (FlameWeapon)this.MemberwiseClone();
            // isFiring, its timer, tower and the collisionSphere value carry over from
            // MemberwiseClone; only the bullet pool is rebuilt, with as many fresh bullets as the
            // original has.
            clone.bulletList = bulletList.ConvertAll(b => new Bullet());
            return clone;
        }

       

        

    }
}
