/*
 * Defines the player's talents and their current levels, keyed by TalentType. Each Talent's value
 * is its per-level amount times its level, and AddPoint caps the level at 5. For example,
 * SpecialCoolDown at level 5 yields 0.5. Both classes are serializable and have public
 * parameterless constructors, so they can be written and read by an XML serializer.
 */
using System;
using System.Xml.Serialization;
namespace ColonyDefense
{
    [Serializable]
    public class Talents
    {

        public SerializableDictionary<TalentType, Talent> TalentDictionary;

        public Talents()
        {
            // The dictionary is created and filled in the constructor, so every new Talents
            // already has all twelve entries at level 0.
            TalentDictionary = new SerializableDictionary<TalentType, Talent>();
            InitializeTalents();
            
        }

        public void InitializeTalents()
        {
            Talent t;
            // Each entry pairs a display text with its per-level amount. For example, the 0.01
            // here is applied once per level.
            t = new Talent(TalentType.TowerCost, "Decrease cost of all towers 1%", 0.01f);
            TalentDictionary.Add(TalentType.TowerCost, t);

            t = new Talent(TalentType.UpgradeCost, "Decrease cost of all upgrades 1%", 0.01f);
            TalentDictionary.Add(TalentType.UpgradeCost, t);

            t = new Talent(TalentType.CreditsPerKill, "Receive 5% more credits per kill", 0.05f);
            TalentDictionary.Add(TalentType.CreditsPerKill, t);

            t = new Talent(TalentType.DamageLandEnemies, "Increase damage to land enemies by 1%", 0.01f);
            TalentDictionary.Add(TalentType.DamageLandEnemies, t);
            
            t = new Talent(TalentType.DamageAirEnemies, "Increase damage to air enemies by 1%", 0.01f);
            TalentDictionary.Add(TalentType.DamageAirEnemies, t);

            t = new Talent(TalentType.StunDuration, "Increase stun duration by 3%", 0.03f);
            TalentDictionary.Add(TalentType.StunDuration, t);

            t = new Talent(TalentType.FireRate, "Increase fire rate of all towers by 1%", 0.01f);
            TalentDictionary.Add(TalentType.FireRate, t);

            t = new Talent(TalentType.RangeIncrease, "Increase range of all towers by 1%", 0.01f);
            TalentDictionary.Add(TalentType.RangeIncrease, t);

            t = new Talent(TalentType.DamageIncrease, "Increase damage of all towers by 1%", 0.01f);
            TalentDictionary.Add(TalentType.DamageIncrease, t);

            t = new Talent(TalentType.SpecialCoolDown, "Decrease Ion Cannon cooldown by 10%", 0.1f);
            TalentDictionary.Add(TalentType.SpecialCoolDown, t);

            t = new Talent(TalentType.SpecialDamageRadius, "Increase Ion Cannon area of effect 5%", 0.05f);
            TalentDictionary.Add(TalentType.SpecialDamageRadius, t);

            t = new Talent(TalentType.SpecialDamageIncrease, "Increase Ion Cannon damage by 5%", 0.05f);
            TalentDictionary.Add(TalentType.SpecialDamageIncrease, t);

        }
        
    }

    /// <summary>
    /// A single talent: a description, the bonus per level, and the current level.
    /// </summary>
    [Serializable]
    public class Talent
    {
        public string description;
        public float perTickValue;
        public int currentLevel;

        /// <summary>
        /// talentType is not stored. name becomes the description, and the level starts at 0.
        /// </summary>
        public Talent(TalentType talentType, string name, float amount)
        {
            description = name;
            perTickValue = amount;
            currentLevel = 0;
        }

        /// <summary>
        /// Leaves the description null and both numbers at 0, so GetValue returns 0 until fields
        /// are set.
        /// </summary>
        public Talent()
        {

        }

        /// <summary>
        /// Example: a per-level value of 0.03 at level 2 returns 0.06.
        /// </summary>
        public float GetValue()
        {
            return perTickValue * currentLevel;
        }

        public int GetCurrentLevel()
        {
            return currentLevel;
        }

        /// <summary>
        /// Returns true when a level is added. Once at 5, it returns false and the level stays
        /// unchanged.
        /// </summary>
        public bool AddPoint()
        {
            if (currentLevel < 5)
            {
                currentLevel++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every field is a value type or a string, so this shallow copy does not share changeable
        /// state with the original.
        /// </summary>
        public Talent Clone()
        {
            return (Talent)this.MemberwiseClone();
        }
    }
}
