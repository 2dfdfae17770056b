/*
 * Holds a set of enemy paths until a start time passes, then updates them each frame and keeps a
 * transport registration with the owning SpawnPointsController in step with the paths' requests.
 * Initialize arms the timer with this object as listener and registers a transport for the
 * earliest first spawn, and the timer's CallBack makes the point active. While active, each Update
 * clears the request state, updates every path, then adds or removes the transport by ID.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace ColonyDefense
{
    class SpawnPoint : Actor,IActionListener
    {
        public List<Path> paths;
        RF_Timer timer;
        GameTime _gameTime;
        public double startTime;

        SpawnPointsController myController;
        bool active = false;
        public int ID = 0;

        public TransportController transportManager;

        public SpawnPoint(ref SpawnPointsController _myController)
        {
            myController = _myController;
            paths = new List<Path>();
            timer = new RF_Timer();
            this.Scale = 7f;
        }

        bool pathNeedsTransport = false;
        bool hasTransport = false;
        /// <summary>
        /// Earliest requested time, where 1000000000 means no request yet, so any real time
        /// replaces it.
        /// </summary>
        float pathNeedsTransportWhen = 1000000000f;

        /// <summary>
        /// Keeps the smallest time across calls: requests of 500 then 300 leave 300, and a later
        /// 800 changes nothing.
        /// </summary>
        public void PathRequestTransport(bool _request, float _requestTime)
        {
            if(!pathNeedsTransport)
            {
                pathNeedsTransport = true;
            }
            if(_requestTime < pathNeedsTransportWhen)
            {
                pathNeedsTransportWhen = _requestTime;
            }
        }

        public void SetTransportManager(ref TransportController _transportManger)
        {
            transportManager = _transportManger;
        }

        public void AddEnemy(Enemy _enemy, float _spawnTime, int _pathId)
        {
            paths[_pathId].AddEnemy(_enemy, _spawnTime);
        }

        public void Initialize(ref GameTime gameTime)
        {
            float totalMilliseconds = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            timer.init(totalMilliseconds, totalMilliseconds + (float)startTime, (float)startTime, this);
            
            //deal with transport stuff
            float time = 1000000000f;
            // With no paths the time stays at 1000000000.
            foreach(Path p in paths)
            {
                p.Initialize(ref gameTime);
                // With elapsed 16, a first spawn of 2000 and startTime 3000, this path's time is
                // 5016.
                float newTime = totalMilliseconds + p.spawnTimes.Peek() + (float)startTime;
                if (newTime < time) { time = newTime; };
            }
            myController.AddTransport(ID, time);
            hasTransport = true;
        }

        
        public void Update(ref GameTime gameTime,ref float healthMultiplier)
        {
            if (!active)
            {
                _gameTime = gameTime;
                timer.Update(ref gameTime);
            }else
            {
                // Cleared before the paths update, so only requests made during this frame's path
                // updates count.
                pathNeedsTransport = false;
                pathNeedsTransportWhen = 1000000000f;
                foreach(Path p in paths)
                {
                    p.Update(ref gameTime, ref healthMultiplier);
                }
                if(pathNeedsTransport)
                {
                    if(!hasTransport)
                    {
                        myController.AddTransport(ID, pathNeedsTransportWhen);
                        hasTransport = true;
                    }
                }
                else
                {
                    // Runs on every frame with no request, whether or not a transport is
                    // registered.
                    myController.RemoveTransport(ID);
                    hasTransport = false;
                }
            }
        }

        public void CallBack(IActionEvent e)
        {
            active = true;
        }
    }
}
