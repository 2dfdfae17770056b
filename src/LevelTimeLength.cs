/*
 * Records when each spawn point starts and how long each of its paths runs, then estimates the
 * level's length. Spawn point ids come from insertion order, so AddSpawnPoint must come before
 * AddPath for an id. Each path starts at zero and grows by the seconds passed to UpdateSpawnPoint,
 * which needs AddPath to have created that path first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ColonyDefense
{
    class LevelTimeLength
    {
        struct sp
        {
            public TimeSpan spawnPointStartTime;
            public List<int> pathIds;
            public List<TimeSpan> pathTimes;
        }

        Dictionary<int, sp> spawnPointTimes;

        public LevelTimeLength()
        {
            spawnPointTimes = new Dictionary<int, sp>();
        }

        public void AddSpawnPoint(TimeSpan startTime)
        {
            sp newSap = new sp();
            newSap.spawnPointStartTime = startTime;
            newSap.pathIds = new List<int>();
            newSap.pathTimes = new List<TimeSpan>();
            // The key is the current count, so ids run 0, 1, 2 in the order the spawn points are
            // added.
            spawnPointTimes.Add(spawnPointTimes.Count, newSap);
        }

        public void AddPath(int spawnPointID)
        {
            // This changes stored data even though sp is a struct, because the copy returned by
            // the indexer shares the same list references.
            spawnPointTimes[spawnPointID].pathIds.Add(spawnPointTimes[spawnPointID].pathIds.Count);
            spawnPointTimes[spawnPointID].pathTimes.Add(new TimeSpan(0,0,0));
        }

        public void UpdateSpawnPoint(int spawnPointId, int PathId, int time)
        {
            spawnPointTimes[spawnPointId].pathTimes[PathId] = spawnPointTimes[spawnPointId].pathTimes[PathId] + new TimeSpan(0,0,time);
        }

        /// <summary>
        /// Adds the earliest start across all spawn points to the longest path across all spawn
        /// points, not per spawn point. For example, starts of 5s and 10s with paths of 30s and 20s
        /// give 5 + 30 = 35s. With no spawn points, the one-hour and one-second seeds give 1:00:01.
        /// </summary>
        public TimeSpan GetLevelLengh()
        {
            TimeSpan startTime = new TimeSpan(1,0,0);
            TimeSpan endTime = new TimeSpan(0,0,1);
            foreach (sp s in spawnPointTimes.Values)
            {
                if (s.spawnPointStartTime < startTime)
                    startTime = s.spawnPointStartTime;

                foreach(TimeSpan t in s.pathTimes)
                {
                    if (t > endTime)
                        endTime = t;
                }
            }
            
            return endTime + startTime;
        }
    }
}
