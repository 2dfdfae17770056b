/*
 * Models a placed defense tower: base stats with upgrade and boost modifiers, upgrade pricing,
 * weapon choice and turret aiming. Range, Speed and Damage towers are boosters. They never fire,
 * their getters return raw stats, and their own modifier is what Boost adds to and RemoveBoost
 * subtracts from other towers. Every other type folds its modifiers into the Get methods and gains
 * fixed increments on each of up to three upgrades. Those towers fire through the IWeapon that
 * SetWeapon picks. Update passes each frame to TowerAI, and FireWeapon aims the turret and then
 * fires at an enemy.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;

namespace ColonyDefense
{
    class Tower : Actor
    {
        public bool CanHitAir;

        public bool CanHitGround;

        public TowerManager towerManager;

        public TowerTypes towerType;

        public float fireRadius;
        /// <summary>
        /// For a non-booster this is a fraction of fireRadius added on top. For a Range booster it
        /// is the amount it grants to other towers.
        /// </summary>
        public float fireRadiusModifier;
        public float rateOfFire;
        /// <summary>
        /// Subtracted from rateOfFire rather than used as a multiplier; see GetFireRate.
        /// </summary>
        public float rateOfFireModifier;
        public float damage;
        public float damageModifier;
        public int cost;
        public int baseCost;

        /// <summary>
        /// Price of the next upgrade, kept as a float because the talent discount yields fractions.
        /// UpgradeCost truncates it, so 187.5 reads as 187.
        /// </summary>
        private float _upgradeCost;

        public int UpgradeCost
        {
            get { return (int)_upgradeCost; }
            set { _upgradeCost = value; }
        }

        public float costModifier = 1f;

        public Vector3 v3Scale;

        /// <summary>
        /// Runs from 0 to 3; Upgrade does nothing once it reaches 3.
        /// </summary>
        public int currentUpgradeLevel;

        public BoundingSphere collisionSphere;

        public BoundingSphere aiSphere;

        public TowerAI AI;

        public IWeapon weapon;

        /// <summary>
        /// Kept separate from the body's Rotation and recomputed by RotateTurret for each target.
        /// </summary>
        public Quaternion turretRotation;

        public Tower()
        {
            this.collisionSphere = new BoundingSphere();
            this.aiSphere = new BoundingSphere();
            AI = new TowerAI(this);
            // towerType has not been assigned yet, so the switch sees the enum's default value. If
            // towerType is set later, SetWeapon has to be called again for the weapon and the hit
            // flags to match it.
            SetWeapon(this);

            turretRotation = Quaternion.Identity;
        }

        /// <summary>
        /// Gets new damage taking into account the player's upgrades
        /// </summary>
        /// <returns></returns>
        public float GetFireDamage()
        {
            // Boosters report their raw stats; only their modifier fields matter, and those are
            // handed to other towers through Boost.
            if (towerType == TowerTypes.Range || towerType == TowerTypes.Speed || towerType == TowerTypes.Damage)
            {
                return damage;
            }
            // Example: damage 10 with damageModifier 0.3 gives 13.
            return (damage * damageModifier) + damage;
        }

        /// <summary>
        /// Gets a new fire rate taking into account the player's upgrades
        /// </summary>
        /// <returns></returns>
        public float GetFireRate()
        {
            if (towerType == TowerTypes.Range || towerType == TowerTypes.Speed || towerType == TowerTypes.Damage)
            {
                return rateOfFire;
            }
            // The modifier lowers the value, and the clamp keeps the result between 0.5 and the
            // base. For example, rateOfFire 2 gives 1.4 with modifier 0.6 and 0.5 with modifier 2.
            // A negative modifier cannot raise it above 2.
            return MathHelper.Clamp(rateOfFire - rateOfFireModifier, 0.5f, rateOfFire);
        }

        /// <summary>
        /// Gets a new fire Radius taking into account the player's upgrades
        /// </summary>
        /// <returns></returns>
        public float GetFireRadius()
        {
            if (towerType == TowerTypes.Range || towerType == TowerTypes.Speed || towerType == TowerTypes.Damage)
            {
                return fireRadius;
            }
            // Example: fireRadius 10 with fireRadiusModifier 0.25 gives 12.5.
            return (fireRadius * fireRadiusModifier) + fireRadius;
        }

        public void Boost(Tower boosterTower)
        {
            // Boosters cannot themselves be boosted, so boosts never chain through another
            // booster.
            if (towerType == TowerTypes.Range || towerType == TowerTypes.Speed || towerType == TowerTypes.Damage)
            {
                return;
            }
            // Adds the booster's current modifier to the matching field. Boosters of one kind
            // stack additively, so two Range boosters at 0.35 add 0.7.
            switch (boosterTower.towerType)
            {
                case TowerTypes.Range:
                    this.fireRadiusModifier += boosterTower.fireRadiusModifier;
                    break;
                case TowerTypes.Speed:
                    this.rateOfFireModifier += boosterTower.rateOfFireModifier;
                    break;
                case TowerTypes.Damage:
                    this.damageModifier += boosterTower.damageModifier;
                    break;
                default:
                    break;
            }
        }

        public void RemoveBoost(Tower boosterTower)
        {
            if (towerType == TowerTypes.Range || towerType == TowerTypes.Speed || towerType == TowerTypes.Damage)
            {
                return;
            }
            // Subtracts the booster's current modifier. It exactly undoes Boost only if that
            // booster's modifier has not changed since Boost, for example through an upgrade.
            switch (boosterTower.towerType)
            {
                case TowerTypes.Range:
                    this.fireRadiusModifier -= boosterTower.fireRadiusModifier;
                    break;
                case TowerTypes.Speed:
                    this.rateOfFireModifier -= boosterTower.rateOfFireModifier;
                    break;
                case TowerTypes.Damage:
                    this.damageModifier -= boosterTower.damageModifier;
                    break;
                default:
                    break;
            }
        }

        public void Upgrade()
        {
            // Past level 3 the call changes nothing, including cost.
            if (currentUpgradeLevel < 3)
            {
                // Captures the price being paid now. The branches below overwrite _upgradeCost
                // with the next level's price, so cost grows by this old value.
                float tempCost = _upgradeCost;

                if (towerType == TowerTypes.Range || towerType == TowerTypes.Speed || towerType == TowerTypes.Damage)
                {
                    TowerTypes type = (towerType);
                    switch (type)
                    {
                        case TowerTypes.Range:
                            switch (currentUpgradeLevel)
                            {
                                // Level 1
                                case 0:
                                    currentUpgradeLevel++;
                                    // Booster modifiers are assigned, not added, because this
                                    // value is the amount Boost hands out. Towers boosted earlier
                                    // keep the old amount until the boost is removed and applied
                                    // again.
                                    fireRadiusModifier = 0.35f;
                                    _upgradeCost = 200;
                                    // Discounts by the UpgradeCost talent fraction: a base of 200
                                    // with talent value 0.1 leaves 180.
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                // Level 2
                                case 1:
                                    currentUpgradeLevel++;
                                    fireRadiusModifier = 0.45f;
                                    _upgradeCost = 250;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                // Level 3
                                case 2:
                                    // The final level sets no new price, so _upgradeCost keeps the
                                    // price that was just paid for this level.
                                    currentUpgradeLevel++;
                                    fireRadiusModifier = 0.6f;
                                    break;
                            }
                            break;
                        case TowerTypes.Speed:
                            switch (currentUpgradeLevel)
                            {
                                // Level 1
                                case 0:
                                    currentUpgradeLevel++;
                                    rateOfFireModifier = 0.6f;
                                    _upgradeCost = 200;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                // Level 2
                                case 1:
                                    currentUpgradeLevel++;
                                    rateOfFireModifier = 0.9f;
                                    _upgradeCost = 250;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                // Level 3
                                case 2:
                                    currentUpgradeLevel++;
                                    rateOfFireModifier = 1.2f;
                                    break;
                            }
                            break;
                        case TowerTypes.Damage:
                            switch (currentUpgradeLevel)
                            {
                                // Level 1
                                case 0:
                                    currentUpgradeLevel++;
                                    damageModifier = 0.12f;
                                    _upgradeCost = 200;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                // Level 2
                                case 1:
                                    currentUpgradeLevel++;
                                    damageModifier = 0.21f;
                                    _upgradeCost = 250;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                // Level 3
                                case 2:
                                    currentUpgradeLevel++;
                                    damageModifier = 0.3f;
                                    break;
                            }
                            break;
                    }
                }
                else
                {
                    switch (currentUpgradeLevel)
                    {
                        // Level 1
                        case 0:
                            currentUpgradeLevel++;
                            // Non-booster upgrades add to the modifiers, so boosts already applied
                            // are kept. After all three levels the tower's own share totals 1.05
                            // radius, 0.9 rate and 0.6 damage.
                            fireRadiusModifier += 0.25f;
                            rateOfFireModifier += 0.15f;
                            damageModifier += 0.1f;
                            // Sets the next level's price by type. A type with no case here keeps
                            // its previous _upgradeCost.
                            switch (towerType)
                            {
                                case TowerTypes.Laser:
                                    _upgradeCost = 25;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.BouncingBetty:
                                    _upgradeCost = 60;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.FlameThrower:
                                    _upgradeCost = 55;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.Stasis:
                                    _upgradeCost = 75;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.Artillery:
                                    _upgradeCost = 85;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.AirToAir:
                                    _upgradeCost = 55;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.Warp:
                                    _upgradeCost = 120;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                            }
                            break;
                        // Level 2
                        case 1:
                            currentUpgradeLevel++;
                            fireRadiusModifier += 0.35f;
                            rateOfFireModifier += 0.3f;
                            damageModifier += 0.2f;
                            switch (towerType)
                            {
                                case TowerTypes.Laser:
                                    _upgradeCost = 50;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.BouncingBetty:
                                    _upgradeCost = 125;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.FlameThrower:
                                    _upgradeCost = 115;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.Stasis:
                                    _upgradeCost = 160;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.Artillery:
                                    _upgradeCost = 175;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.AirToAir:
                                    _upgradeCost = 115;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                                case TowerTypes.Warp:
                                    _upgradeCost = 275;
                                    _upgradeCost -= (_upgradeCost * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue());
                                    break;
                            }
                            break;
                        // Level 3
                        case 2:
                            // As with boosters, the last level leaves _upgradeCost unchanged.
                            currentUpgradeLevel++;
                            fireRadiusModifier += 0.45f;
                            rateOfFireModifier += 0.45f;
                            damageModifier += 0.3f;
                            break;
                    }
                }

                // The cast truncates any fraction, so a paid price of 49.5 adds 49.
                cost += ((int)tempCost);
            }
        }

        /// <summary>
        /// Sets the weapons and correctly assigns whther the weapon can hit Air or ground
        /// </summary>
        /// <param name="t">The tower to update</param>
        public void SetWeapon(Tower t)
        {
            // Boosters have no case here, so their weapon and hit flags stay as they were: null
            // and false for a new tower. FireWeapon never reaches their weapon.
            switch (towerType)
            {
                case TowerTypes.Laser:
                    // The flags are set on t while the weapon is stored on this; the constructor
                    // passes this, so both land on the same tower.
                    t.CanHitAir = true;
                    t.CanHitGround = true;
                    this.weapon = new LaserWeapon(t);
                    break;
                case TowerTypes.BouncingBetty:
                    t.CanHitAir = true;
                    t.CanHitGround = true;
                    this.weapon = new BouncingBettyWeapon(t);
                    break;
                case TowerTypes.FlameThrower:
                    t.CanHitAir = false;
                    t.CanHitGround = true;
                    this.weapon = new FlameWeapon(t);
                    break;
                case TowerTypes.Stasis:
                    t.CanHitAir = true;
                    t.CanHitGround = true;
                    this.weapon = new StasisWeapon(t);
                    break;
                case TowerTypes.Artillery:
                    t.CanHitAir = false;
                    t.CanHitGround = true;
                    this.weapon = new ArtilleryWeapon(t);
                    break;
                case TowerTypes.AirToAir:
                    t.CanHitAir = true;
                    t.CanHitGround = false;
                    this.weapon = new AirToAirWeapon(t);
                    break;
                case TowerTypes.Warp:
                    t.CanHitAir = false;
                    t.CanHitGround = true;
                    this.weapon = new WarpWeapon(t);
                    break;
            }
        }

        /// <summary>
        /// Makes a clone of the calling object
        /// </summary>
        /// <returns>A new copy of the calling tower object</returns>
        public Tower Clone()
        {
            // Shallow copy: the clone shares the TowerAI and weapon built around the original
            // tower, along with towerManager and every other reference field. Value fields such as
            // the bounding spheres and turretRotation are copied.
            return this.MemberwiseClone() as Tower;
        }

        /// <summary>
        /// Updates the tower
        /// </summary>
        /// <param name="gameTime">the game time</param>
        /// <param name="liveEnemies">all of the live enemies</param>
        public void Update(ref GameTime gameTime, ref List<Enemy> liveEnemies)
        {
            // Targeting is left entirely to TowerAI, which receives this tower and the live-enemy
            // list.
            AI.Update(ref gameTime, ref liveEnemies, this);
        }

        public void FireWeapon(Enemy e)
        {
            if (towerType != TowerTypes.Range && towerType != TowerTypes.Speed && towerType != TowerTypes.Damage)
            {
                // Aims before firing, so turretRotation already points at this target when the
                // weapon fires.
                RotateTurret(e.Position);
                weapon.Fire(e, this);
            }
        }

        public void RotateTurret(Vector3 target)
        {
            if (towerType == TowerTypes.FlameThrower || towerType == TowerTypes.Stasis)
            {
                // While the first bullet of a FlameThrower or Stasis weapon is active, the turret
                // keeps its current aim. This check needs GetBullets to return at least one
                // bullet.
                if (weapon.GetBullets()[0].bulletActive)
                {
                    return;
                }
            }
            // Up is taken from the body's Rotation, so the turret aims relative to the tower's own
            // orientation.
            Vector3 up = Matrix.CreateFromQuaternion(Rotation).Up;
            turretRotation = StaticUtilities.PointAtVector3(this.Position, target, up);
        }

    }
}
