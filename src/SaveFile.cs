/*
 * Holds a serializable snapshot of player progress: the available talent points, twelve talents
 * and thirty-four per-level statistics, kept as flat numbered fields. PopulateSaveData fills these
 * fields from a Statistics object and PopulateStats writes them back into one. Each numbered field
 * is tied to one talent type or level number, and both methods must use the same pairing, or
 * values written back land under the wrong key.
 */
using System;

namespace ColonyDefense
{
    [Serializable]
    public class SaveFile
    {
        /// <summary>
        /// Stays 0 until PopulateSaveData copies the value from Statistics.
        /// </summary>
        public int talentPointsAvailable = 0;

        // TALENTS
        public Talent t1;
        public Talent t2;
        public Talent t3;
        public Talent t4;
        public Talent t5;
        public Talent t6;
        public Talent t7;
        public Talent t8;
        public Talent t9;
        public Talent t10;
        public Talent t11;
        public Talent t12;

        // LEVEL STATS
        public LevelStatistics s1;
        public LevelStatistics s2;
        public LevelStatistics s3;
        public LevelStatistics s4;
        public LevelStatistics s5;
        public LevelStatistics s6;
        public LevelStatistics s7;
        public LevelStatistics s8;
        public LevelStatistics s9;
        public LevelStatistics s10;
        public LevelStatistics s11;
        public LevelStatistics s12;
        public LevelStatistics s13;
        public LevelStatistics s14;
        public LevelStatistics s15;
        public LevelStatistics s16;
        public LevelStatistics s17;
        public LevelStatistics s18;
        public LevelStatistics s19;
        public LevelStatistics s20;
        public LevelStatistics s21;
        public LevelStatistics s22;
        public LevelStatistics s23;
        public LevelStatistics s24;
        public LevelStatistics s25;
        public LevelStatistics s26;
        public LevelStatistics s27;
        public LevelStatistics s28;
        public LevelStatistics s29;
        public LevelStatistics s30;
        public LevelStatistics s31;
        public LevelStatistics s32;
        public LevelStatistics s33;
        public LevelStatistics s34;

        /// <summary>
        /// Reverse of PopulateSaveData: writes each field into the matching slot of s, replacing
        /// whatever s held there.
        /// </summary>
        public void PopulateStats(ref Statistics s)
        {
            s.talentPointsAvailable = this.talentPointsAvailable;

            // TALENTS
            s.talents.TalentDictionary[TalentType.TowerCost] = this.t1;
            // Talent fields follow one fixed order in both methods, t1 for TowerCost through t12
            // for SpecialDamageIncrease.
            s.talents.TalentDictionary[TalentType.UpgradeCost] = this.t2;
            s.talents.TalentDictionary[TalentType.CreditsPerKill] = this.t3;
            s.talents.TalentDictionary[TalentType.DamageLandEnemies] = this.t4;
            s.talents.TalentDictionary[TalentType.DamageAirEnemies] = this.t5;
            s.talents.TalentDictionary[TalentType.StunDuration] = this.t6;
            s.talents.TalentDictionary[TalentType.FireRate] = this.t7;
            s.talents.TalentDictionary[TalentType.RangeIncrease] = this.t8;
            s.talents.TalentDictionary[TalentType.DamageIncrease] = this.t9;
            s.talents.TalentDictionary[TalentType.SpecialCoolDown] = this.t10;
            s.talents.TalentDictionary[TalentType.SpecialDamageRadius] = this.t11;
            s.talents.TalentDictionary[TalentType.SpecialDamageIncrease] = this.t12;

            // LEVEL STATS
            s.LevelStats[1] = this.s1;
            // sN goes to LevelStats[N] for N from 1 to 34; slot 0 is neither written here nor read
            // in PopulateSaveData.
            s.LevelStats[2] = this.s2;
            s.LevelStats[3] = this.s3;
            s.LevelStats[4] = this.s4;
            s.LevelStats[5] = this.s5;
            s.LevelStats[6] = this.s6;
            s.LevelStats[7] = this.s7;
            s.LevelStats[8] = this.s8;
            s.LevelStats[9] = this.s9;
            s.LevelStats[10] = this.s10;
            s.LevelStats[11] = this.s11;
            s.LevelStats[12] = this.s12;
            s.LevelStats[13] = this.s13;
            s.LevelStats[14] = this.s14;
            s.LevelStats[15] = this.s15;
            s.LevelStats[16] = this.s16;
            s.LevelStats[17] = this.s17;
            s.LevelStats[18] = this.s18;
            s.LevelStats[19] = this.s19;
            s.LevelStats[20] = this.s20;
            s.LevelStats[21] = this.s21;
            s.LevelStats[22] = this.s22;
            s.LevelStats[23] = this.s23;
            s.LevelStats[24] = this.s24;
            s.LevelStats[25] = this.s25;
            s.LevelStats[26] = this.s26;
            s.LevelStats[27] = this.s27;
            s.LevelStats[28] = this.s28;
            s.LevelStats[29] = this.s29;
            s.LevelStats[30] = this.s30;
            s.LevelStats[31] = this.s31;
            s.LevelStats[32] = this.s32;
            s.LevelStats[33] = this.s33;
            s.LevelStats[34] = this.s34;
        }

        /// <summary>
        /// Reads every slot by key or index, so s must already hold all twelve talent types and
        /// level entries 1 to 34.
        /// </summary>
        public void PopulateSaveData(ref Statistics s)
        {
            // populating
            this.talentPointsAvailable = s.talentPointsAvailable;

            // TALENTS
            this.t1 = s.talents.TalentDictionary[TalentType.TowerCost];
            // Same talent pairing as PopulateStats, read in the opposite direction.
            this.t2 = s.talents.TalentDictionary[TalentType.UpgradeCost];
            this.t3 = s.talents.TalentDictionary[TalentType.CreditsPerKill];
            this.t4 = s.talents.TalentDictionary[TalentType.DamageLandEnemies];
            this.t5 = s.talents.TalentDictionary[TalentType.DamageAirEnemies];
            this.t6 = s.talents.TalentDictionary[TalentType.StunDuration];
            this.t7 = s.talents.TalentDictionary[TalentType.FireRate];
            this.t8 = s.talents.TalentDictionary[TalentType.RangeIncrease];
            this.t9 = s.talents.TalentDictionary[TalentType.DamageIncrease];
            this.t10 = s.talents.TalentDictionary[TalentType.SpecialCoolDown];
            this.t11 = s.talents.TalentDictionary[TalentType.SpecialDamageRadius];
            this.t12 = s.talents.TalentDictionary[TalentType.SpecialDamageIncrease];

            // LEVEL STATS
            this.s1 = s.LevelStats[1];
            // Level N is read from LevelStats[N], matching the numbering used when writing back.
            this.s2 = s.LevelStats[2];
            this.s3 = s.LevelStats[3];
            this.s4 = s.LevelStats[4];
            this.s5 = s.LevelStats[5];
            this.s6 = s.LevelStats[6];
            this.s7 = s.LevelStats[7];
            this.s8 = s.LevelStats[8];
            this.s9 = s.LevelStats[9];
            this.s10 = s.LevelStats[10];
            this.s11 = s.LevelStats[11];
            this.s12 = s.LevelStats[12];
            this.s13 = s.LevelStats[13];
            this.s14 = s.LevelStats[14];
            this.s15 = s.LevelStats[15];
            this.s16 = s.LevelStats[16];
            this.s17 = s.LevelStats[17];
            this.s18 = s.LevelStats[18];
            this.s19 = s.LevelStats[19];
            this.s20 = s.LevelStats[20];
            this.s21 = s.LevelStats[21];
            this.s22 = s.LevelStats[22];
            this.s23 = s.LevelStats[23];
            this.s24 = s.LevelStats[24];
            this.s25 = s.LevelStats[25];
            this.s26 = s.LevelStats[26];
            this.s27 = s.LevelStats[27];
            this.s28 = s.LevelStats[28];
            this.s29 = s.LevelStats[29];
            this.s30 = s.LevelStats[30];
            this.s31 = s.LevelStats[31];
            this.s32 = s.LevelStats[32];
            this.s33 = s.LevelStats[33];
            this.s34 = s.LevelStats[34];
        }
    }
}
