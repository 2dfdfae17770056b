/*
 * Lists the tower kinds, with implicit values running from Laser at 0 to Damage at 9.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace ColonyDefense
{
	public enum TowerTypes
	{
		Laser,
		BouncingBetty,
		FlameThrower,
		Stasis,
		Artillery,
		AirToAir,
		Warp,
		Range,
		Speed,
		Damage
	}
}
