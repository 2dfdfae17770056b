/*
 * Lists the talent kinds, numbered 0 to 11 in declaration order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ColonyDefense
{
	/// <summary>
	/// Enum values convert to their declaration-order numbers, so reordering the members would
	/// change what any stored number means.
	/// </summary>
	[Serializable]
	public enum TalentType
	{
		TowerCost,
		UpgradeCost,
		CreditsPerKill,
		DamageLandEnemies,
		DamageAirEnemies,
		StunDuration,
		FireRate,
		RangeIncrease,
		DamageIncrease,
		SpecialCoolDown,
		SpecialDamageRadius,
		SpecialDamageIncrease
	}
}
