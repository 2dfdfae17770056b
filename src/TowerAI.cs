using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ColonyDefense
{
    /// <summary>
    /// Drives a tower in combat: keeps a target inside the tower's aiSphere, fires at it and ticks
    /// the weapon. Booster towers have no weapon of their own and are left alone.
    /// </summary>
    class TowerAI
    {
        private Tower tower;
        private Enemy target;

        public TowerAI(Tower t)
        {
            tower = t;
        }

        public void Update(ref GameTime gameTime, ref List<Enemy> liveEnemies, Tower tower)
        {
            this.tower = tower;

            if (tower.towerType == TowerTypes.Range || tower.towerType == TowerTypes.Speed || tower.towerType == TowerTypes.Damage)
            {
                return;
            }

            // The reach follows upgrades and boosts, so it matches the range ring drawn for the
            // tower (GetFireRadius) and the area the warp tower hits.
            tower.aiSphere.Radius = tower.GetFireRadius();

            // The weapon first: it ends the cooldown and moves the shots already in flight, so a
            // tower fires again on the frame its cooldown runs out.
            tower.weapon.Update(ref gameTime, ref liveEnemies);

            // The last target is kept while it lives and stays in reach; otherwise the nearest
            // enemy in reach is taken.
            if (target == null || !CanTarget(target) || !liveEnemies.Contains(target))
            {
                target = null;
                float nearest = float.MaxValue;
                for (int i = 0; i < liveEnemies.Count; i++)
                {
                    if (CanTarget(liveEnemies[i]))
                    {
                        float distance = Vector3.Distance(tower.Position, liveEnemies[i].Position);
                        if (distance < nearest)
                        {
                            nearest = distance;
                            target = liveEnemies[i];
                        }
                    }
                }
            }

            // Called every frame with a target so the turret tracks it; the weapon itself ignores
            // the call while its cooldown runs.
            if (target != null)
            {
                tower.FireWeapon(target);
            }
        }

        /// <summary>
        /// True for a live enemy inside the aiSphere that this tower's weapon can hit.
        /// </summary>
        private bool CanTarget(Enemy e)
        {
            if (e.Health <= 0 || !e.collisionSphere.Intersects(tower.aiSphere))
            {
                return false;
            }
            if (StaticUtilities.IsAirEnemy(ref e))
            {
                return tower.CanHitAir;
            }
            return tower.CanHitGround;
        }
    }
}
