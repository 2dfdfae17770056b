using System;
using System.Collections.Generic;

namespace ColonyDefense
{
    /// <summary>
    /// The player's progress: one LevelStatistics per level (keys 1..34), the talents and the
    /// unspent talent points. SaveFile copies it field by field, so it is not serialized itself.
    /// </summary>
    public class Statistics
    {
        public const int LevelCount = 34;

        public Dictionary<int, LevelStatistics> LevelStats;
        public Talents talents;
        public int talentPointsAvailable;

        public Statistics()
        {
            LevelStats = new Dictionary<int, LevelStatistics>();
            talents = new Talents();
        }

        /// <summary>
        /// Back to a new game: every level uncompleted, only level 1 unlocked, talents at level 0
        /// and no points.
        /// </summary>
        public void ResetStats()
        {
            LevelStats = new Dictionary<int, LevelStatistics>();
            for (int i = 1; i <= LevelCount; i++)
            {
                LevelStatistics ls = new LevelStatistics();
                ls.LevelLocked = (i != 1);
                LevelStats.Add(i, ls);
            }
            talents = new Talents();
            talentPointsAvailable = 0;
        }
    }

    /// <summary>
    /// Result of one level. A class, so the game can change it through the dictionary indexer.
    /// </summary>
    [Serializable]
    public class LevelStatistics
    {
        public bool LevelComplete;
        public bool LevelLocked;
        public bool TalentPointOne;
        public bool TalentPointTwo;
        public int LevelCreditsRemaining;
        public int LevelPopulationRemaining;

        public LevelStatistics()
        {
        }
    }
}
