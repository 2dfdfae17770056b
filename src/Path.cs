/*
 * Releases a spawn point's enemies one at a time on a timer and holds the waypoints they walk.
 * AddEnemy queues each enemy together with a delay. Initialize arms the timer with startTime and
 * passes this Path as its listener. Each CallBack then starts the next delay and hands the next
 * enemy, with health scaled by the latest multiplier, to the controller. Update has to run every
 * frame: it feeds the timer and caches the game time that CallBack reads. After the first
 * callback, it asks the parent spawn point for transport once fewer than 10000 ms remain on the
 * timer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    class Path: IActionListener
    {
        /// <summary>
        /// The points the path will traverse
        /// </summary>
        public List<Vector3> waypoints;

        /// <summary>
        /// Kept in step with waypoints only through AddWaypoint; adding to the public list directly
        /// leaves this count behind.
        /// </summary>
        public int wayPointCount;

        private Queue<Enemy> enemyQueue;

        /// <summary>
        /// Parallel to enemyQueue, because AddEnemy enqueues one of each. CallBack releases enemy n
        /// and then waits delay n before releasing enemy n+1.
        /// </summary>
        public Queue<float> spawnTimes;

        private RF_Timer timer;

        private GameTime _gameTime;

        private SpawnPointsController myController;

        public float startTime;

        public int parentSpawnPointID;
        private SpawnPoint parentSpawnPoint;

        private float healthMultiplier = 1;

        /// <summary>
        /// Cleared by the first CallBack; until then Update makes no transport request.
        /// </summary>
        private bool firstRun = true;

        public Path(ref SpawnPointsController _spawnPointController, SpawnPoint _spawnPoint)
        {
            waypoints = new List<Vector3>();

            myController = _spawnPointController;

            enemyQueue = new Queue<Enemy>();
            spawnTimes = new Queue<float>();

            timer = new RF_Timer();

            parentSpawnPoint = _spawnPoint;
        }

        public int GetEnemyCount()
        {
            return enemyQueue.Count;
        }

        public void AddEnemy(Enemy _enemy, float _spawnTime)
        {
            enemyQueue.Enqueue(_enemy);
            spawnTimes.Enqueue(_spawnTime);
        }

        /// <summary>
        /// Defines the starting point for the timer within the path and the initialization of some things
        /// </summary>
        /// <param name="gameTime"></param>
        public void Initialize(ref GameTime gameTime)
        {
            float start = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            //set the timer to start spawning all enemies in the path
            timer.init(start, start + (float)startTime, (float)startTime, this);
        }

        /// <summary>
        /// Updates the timer
        /// </summary>
        /// <param name="gameTime">game time</param>
        public void Update(ref GameTime gameTime, ref float _healthMultiplier)
        {
            // Stored before timer.Update, so a CallBack reached during that update reads this
            // frame's time, since CallBack has no time parameter of its own.
            _gameTime = gameTime;
            healthMultiplier = _healthMultiplier;
            timer.Update(ref gameTime);

            if (!firstRun)
            {
                if (timer.active)
                {
                    float temp = timer.duration - timer.elapsedTime;
                    // Example: a duration of 15000 with 6000 elapsed leaves 9000, which is under
                    // the limit, so transport is requested with 9000.
                    if (temp < 10000)
                    {
                        parentSpawnPoint.PathRequestTransport(true, temp);
                    }
                }
            }
        }

        public void CallBack(IActionEvent e)
        {
            firstRun = false;

            // Once the delays run out no new timer is started, so the callback after the last
            // enemy's delay does nothing.
            if (spawnTimes.Count > 0)
            {
                startTime = (float)_gameTime.ElapsedGameTime.TotalMilliseconds;

                float time = spawnTimes.Dequeue();

                timer.init(startTime, startTime + time, time, this);

                if (enemyQueue.Count > 0)
                {
                    Enemy enemy = enemyQueue.Dequeue();
                    // BaseHealth is set after scaling, so 100 health at multiplier 1.5 gives 150
                    // for both Health and BaseHealth.
                    enemy.Health = enemy.Health * healthMultiplier;
                    enemy.BaseHealth = enemy.Health;
                    myController.AddLiveEnemy(enemy);
                }
            }
        }

        public void AddWaypoint(Vector3 waypoint)
        {
            waypoints.Add(waypoint);
            wayPointCount++;
        }
    }
}
