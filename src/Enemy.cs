/*
 * Holds one enemy's stats and route and slows it while a speed effect runs: SetSpeedDot starts the
 * effect and UpdateDots rescales Speed from originalSpeed on each call.
 */
using Microsoft.Xna.Framework;

namespace ColonyDefense
{
    internal class Enemy : Actor
    {
        public Enemy()
        {
        }

        public int currentWaypoint = -1;
        public EnemyType TypeID;
        public int UniqueID;
        public string Description;
        public float Speed;
        public float originalSpeed;
        public float Health;
        public float BaseHealth;
        public float Credits;
        public Path path;
        public float distanceToWaypoint;
        public BoundingSphere collisionSphere;

        public Dots SpeedDot = new Dots();
        public Vector3 HealthBarOffset = new Vector3(0, 700, 0);

        public void SetPath(Path _path)
        {
            this.path = _path;
        }

        public void SetSpeedDot(float damageAmount, int ticks, float durationPerTick)
        {
            // Immune enemies ignore speed effects entirely.
            if (TypeID == EnemyType.Immune)
            {
                return;
            }

            // An effect that is already running is neither restarted nor stacked.
            if (!SpeedDot.active)
            {
                SpeedDot.Initialize(DotEffectType.Speed, damageAmount, ticks, durationPerTick);
            }
        }

        public void UpdateDots(float elapsedTime)
        {
            if (SpeedDot.active)
            {
                // Speed is recomputed from originalSpeed every call, so repeated updates do not
                // compound the slowdown.
                Speed = originalSpeed * SpeedDot.Update(elapsedTime);
            }
        }

        /// <summary>
        /// Shallow copy: reference-type fields are shared with the source enemy.
        /// </summary>
        public Enemy Clone()
        {
            return (Enemy)this.MemberwiseClone();
        }
    }
}
