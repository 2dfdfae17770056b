/*
 * Weapon contract: a weapon is bound to a tower, updates against live enemies, fires at one enemy
 * and exposes its bullets.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ColonyDefense
{
	interface IWeapon
	{
		void Update(ref GameTime gameTime, ref List<Enemy> liveEnemies);
		void Draw(ref GameTime gameTime);
		void Fire(Enemy e, Tower t);
		bool IsFiring();
		void SetTower(ref Tower t);
		List<Bullet> GetBullets();
	}
}
