using System;
using System.Collections.Generic;

namespace ColonyDefense
{
    /// <summary>
    /// The aliens adapt to the towers the player leans on. The first FreeTowers towers of a type
    /// deal full damage; each further tower of that type raises the aliens' resistance to the
    /// whole type by ResistancePerTower, for at most MaxSteps towers. Selling lowers it again.
    /// The total damage of a type still grows with every tower: 3 towers deal 3 towers' worth,
    /// 4 give 3.6, 5 give 4.0, 6 give 4.2, and every tower after that adds 0.7.
    /// </summary>
    class TowerResistance
    {
        private const int FreeTowers = 3;
        private const float ResistancePerTower = 0.1f;
        private const int MaxSteps = 3;

        // Text keys: the message takes {0} = tower name, {1} = resistance in percent; the tower
        // names follow at TowerNameKey + (int)TowerTypes.
        private const int ResistanceMessageKey = 47;
        private const int TowerNameKey = 48;

        private int[] towerCounts;
        // Highest resistance step already announced per type, so each step is told only once.
        private int[] announcedSteps;

        public TowerResistance()
        {
            int types = Enum.GetValues(typeof(TowerTypes)).Length;
            towerCounts = new int[types];
            announcedSteps = new int[types];
        }

        public void AddTower(TowerTypes type)
        {
            towerCounts[(int)type]++;

            // Boosters deal no damage, so there is nothing to resist.
            if (type == TowerTypes.Range || type == TowerTypes.Speed || type == TowerTypes.Damage)
            {
                return;
            }

            int step = GetStep(type);
            if (step > announcedSteps[(int)type])
            {
                announcedSteps[(int)type] = step;
                Dictionary<int, string> text = StaticUtilities.GetTextMessages();
                int percent = (int)Math.Round(GetResistance(type) * 100);
                StaticUtilities.GetGame().ShowResistanceDialog(
                    String.Format(text[ResistanceMessageKey], text[TowerNameKey + (int)type], percent));
            }
        }

        public void RemoveTower(TowerTypes type)
        {
            towerCounts[(int)type]--;
        }

        /// <summary>
        /// The damage a tower of this type actually deals: 100 from the fifth laser tower gives 80.
        /// </summary>
        public float GetResistanceDamage(TowerTypes type, float damage)
        {
            return damage * (1f - GetResistance(type));
        }

        private int GetStep(TowerTypes type)
        {
            return Math.Min(Math.Max(towerCounts[(int)type] - FreeTowers, 0), MaxSteps);
        }

        private float GetResistance(TowerTypes type)
        {
            return GetStep(type) * ResistancePerTower;
        }
    }
}
