/*
 * Names the particle system kinds, with implicit values running from SmokePlume at 0 to
 * SuperWeaponExplosion at 11.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ColonyDefense
{
	public enum ParticleSystemTypes
	{
		SmokePlume,
		Explosion,
		ArtilleryRing,
		ArtilleryTrail,
		AirTrail,
		WarpWave,
		FireBalls,
		FlameThrower,
		Stasis,
		SuperWeapon,
		SuperWeaponTrails,
		SuperWeaponExplosion
	}
}
