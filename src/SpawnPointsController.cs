/*
 * Loads one level's spawn data and drives spawning over time. CreateSpawnPoints reads the level's
 * health curve through the content pipeline, then parses three XML files in a fixed order. First
 * come the level's spawn points with their paths and waypoints, then the shared enemy templates,
 * then the level's enemy list. Each enemy entry is cloned from a template and queued on a spawn
 * point and path by index. Each Update turns elapsed time into a fraction of the level length,
 * evaluates the curve there, hands the value to every spawn point and recounts the enemies left on
 * the paths. The transport and enemy managers come in through setters and must be set before
 * transports or live enemies are added.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Xml;
using System.IO;

namespace ColonyDefense
{
    /// <summary>
    /// Spawn points and paths are given a reference to this controller when they are constructed
    /// during parsing.
    /// </summary>
    internal class SpawnPointsController
    {
        ScreenManager screenManager;

        public List<SpawnPoint> SpawnPoints;
        private EnemyManager enemyManager;
        private Dictionary<int, Enemy> EnemyTypes;
        /// <summary>
        /// A copy of this is held in a field because C# does not allow passing this by ref inside a
        /// class, and the SpawnPoint and Path constructors take the controller by ref.
        /// </summary>
        private SpawnPointsController thisControllerReference;
        private GameTime _gameTime;
        private ContentManager content;
        private LevelTimeLength levelTime;
        private string levelName;
        /// <summary>
        /// Loop index for the spawn-point pass in Update, reset to zero at the start of every call.
        /// </summary>
        private int updateCounter = 0;
        /// <summary>
        /// Curve loaded per level. It is evaluated at the fraction of the level that has elapsed.
        /// </summary>
        private Curve levelHealthCurve;
        /// <summary>
        /// curveValue holds the curve output from the latest Update. elapsedTime holds the seconds
        /// accumulated over all Update calls, and levelTotalTime the level length in seconds.
        /// levelTimeScaler is elapsedTime divided by levelTotalTime.
        /// </summary>
        float curveValue;
        float elapsedTime;
        float levelTotalTime;
        float levelTimeScaler;
        public TransportController transportManager;
        /// <summary>
        /// TotalEnemies is summed once in CreateSpawnPoints, while RemainingEnemies is recounted
        /// from the paths on every Update.
        /// </summary>
        public int TotalEnemies;
        public int RemainingEnemies;

        /// <summary>
        /// Baseline credit count used by GetCurrentHealthScaler. It is captured once in the
        /// constructor.
        /// </summary>
        float baseCredits = 0f;
        float creditsScaler = 0f;
        float healthMultiplier = 1f;
        Commons commons;

        //Initializes spawn points
        public SpawnPointsController(ref GameTime gameTime, ref ContentManager _content, ref ScreenManager _screenManager, ref Commons _commons)
        {
            content = _content;
            SpawnPoints = new List<SpawnPoint>();
            thisControllerReference = this;
            _gameTime = gameTime;
            screenManager = _screenManager;
            levelTime = new LevelTimeLength();
            commons = _commons;
            // Snapshot of the credits at construction. Later credit changes in commons do not move
            // this baseline.
            baseCredits = commons.credits;
        }

        public void SetTransportManager(ref TransportController _transportManager)
        {
            transportManager = _transportManager;
        }

        public void SetEnemyManager(ref EnemyManager _enemyManager)
        {
            enemyManager = _enemyManager;
        }

        /// <summary>
        /// Calls the Transport Controller and adds a transport 
        /// </summary>
        public void AddTransport(int spawnPointID, float time)
        {
            // Places the transport on the line from the origin through the spawn point, at
            // distance 11000 however far out the spawn point itself is. For example, a spawn point
            // at (0, 0, -5000) gives (0, 0, -11000). spawnPointID must be a valid index into
            // SpawnPoints.
            Vector3 tempPostion = Vector3.Normalize(SpawnPoints[spawnPointID].Position);
            tempPostion *= 11000;

            transportManager.AddTransport(tempPostion, SpawnPoints[spawnPointID].Rotation, spawnPointID, time);
        }

        /// <summary>
        /// calls the transport controller and Removes all enemy transport units by the spawn point id.
        /// </summary>
        public void RemoveTransport(int spawnPointID)
        {
            transportManager.RemoveTransport(spawnPointID);
        }
        
        /// <summary>
        /// Order matters here. Spawn points and their paths must be in SpawnPoints before
        /// CreateEnemies indexes them, and EnemyTypes must be filled before it as well, since each
        /// enemy is cloned from a template.
        /// </summary>
        public void CreateSpawnPoints(string levelID)
        {
            levelName = levelID;
            string levelCurvePath = "Common/XML/" + levelID + "-Curve";
            // The curve asset is named after the level, so a level ID of L1 loads
            // Common/XML/L1-Curve.
            levelHealthCurve = content.Load<Curve>(levelCurvePath);

			// The XML files are opened from the Content folder under the application path, not
			// through the ContentManager.
			XmlReader reader = XmlReader.Create (screenManager.game.fileUtility.GetApplicationPathName()+"/Content" + "/Common/XML/" + levelID + "-SpawnPoints.xml");

			// ReadSubtree limits each ProcessSpawnPointXML call to one SpawnPoint element, so its
			// forward searches for Path elements cannot run into the next spawn point.
			while (reader.ReadToFollowing("SpawnPoint"))
			{
					ProcessSpawnPointXML(reader.ReadSubtree());
			}
			reader.Close();

            CreateEnemyTypes(levelID);
            CreateEnemies(levelID);
            
            foreach (SpawnPoint x in SpawnPoints)
            {
                // Spawn points are initialized only after every enemy entry has been queued on
                // them.
                x.Initialize(ref _gameTime);
            }

            // The level length comes from the start times and spawn times recorded in levelTime
            // during parsing.
            levelTotalTime = (float)levelTime.GetLevelLengh().TotalSeconds;

            foreach (SpawnPoint x in SpawnPoints)
            {
                foreach (Path y in x.paths)
                {
                    TotalEnemies += y.GetEnemyCount();
                }
            }

            RemainingEnemies = TotalEnemies;
                
        }

        /// <summary>
        /// Fields are read with ReadToFollowing, which only moves forward. The elements must
        /// therefore appear in the order read here: ID, StartTime, LocationX, LocationY, LocationZ,
        /// then the Path elements.
        /// </summary>
        private void ProcessSpawnPointXML(XmlReader reader)
        {

            SpawnPoint spawnPoint = new SpawnPoint(ref thisControllerReference);

            //ID of the spawn point
            reader.ReadToFollowing("ID");
            spawnPoint.ID = reader.ReadElementContentAsInt();

            //Time that the spawn point should start spawning
            reader.ReadToFollowing("StartTime");
			double tempDouble = reader.ReadElementContentAsDouble ();

            float LocationX, LocationY, LocationZ;

            reader.ReadToFollowing("LocationX");
            LocationX = reader.ReadElementContentAsFloat();

            reader.ReadToFollowing("LocationY");
            LocationY = reader.ReadElementContentAsFloat();

            reader.ReadToFollowing("LocationZ");
            LocationZ = reader.ReadElementContentAsFloat();

            // Stored coordinates are negated, and so are waypoints, which mirrors the file's
            // positions through the origin.
            spawnPoint.Position = new Vector3(LocationX, LocationY, LocationZ) * -1;

            // Builds the rotation that turns the up vector onto the spawn point's direction. The
            // axis is perpendicular to both vectors, and the angle is the arc cosine of their dot
            // product. A spawn point along negative X gives the axis (0, 0, 1) and an angle of 90
            // degrees.
            Vector3 axis = Vector3.Normalize(Vector3.Cross(Vector3.Up, Vector3.Normalize(spawnPoint.Position)));
            float angle = MathHelper.ToDegrees((float)Math.Acos(Vector3.Dot(Vector3.Up, Vector3.Normalize(spawnPoint.Position))));

            spawnPoint.Rotation = Quaternion.Normalize(Quaternion.CreateFromAxisAngle(axis, MathHelper.ToRadians(angle)));

            spawnPoint.startTime = tempDouble;
			// For the level length, StartTime is divided by 1000 with integer truncation, so 4500
			// counts as 4 seconds. The raw value is kept unchanged in startTime.
			levelTime.AddSpawnPoint (new TimeSpan (0, 0, ((int)tempDouble) / 1000));

            //Process the Paths in this Spawn Point.
            while (reader.ReadToFollowing("Path"))
            {
                ProcessPathsXML(reader.ReadSubtree(), ref spawnPoint);
            }

            SpawnPoints.Add(spawnPoint);
        }

        private void ProcessPathsXML(XmlReader reader, ref SpawnPoint thisSpawnPoint)
        {
            // Each path records its parent spawn point object and ID. Its position in the spawn
            // point's paths list is the PathID that enemy entries refer to.
            Path path = new Path(ref thisControllerReference, thisSpawnPoint);

            path.parentSpawnPointID = thisSpawnPoint.ID;

            reader.ReadToFollowing("PathTimeOffset");
            // PathTimeOffset is read as a float into startTime, and it must come before the
            // WayPoint elements.
            path.startTime = reader.ReadElementContentAsFloat();

            while (reader.ReadToFollowing("WayPoint"))
            {
                ProcessWaypointsXML(reader.ReadSubtree(), ref path);
            }

            thisSpawnPoint.paths.Add(path);
            // SpawnPoints.Count equals the index this spawn point will get, because the spawn
            // point is added to the list only after all its paths are processed. The first spawn
            // point's paths are therefore recorded under 0.
            levelTime.AddPath(SpawnPoints.Count);
        }

        /// <summary>
        /// Waypoints are appended in file order, each one negated like the spawn point position.
        /// </summary>
        private void ProcessWaypointsXML(XmlReader reader, ref Path thisPath)
        {
            reader.ReadToFollowing("WPLocationX");
            float LocationX = reader.ReadElementContentAsFloat();

            reader.ReadToFollowing("WPLocationY");
            float LocationY = reader.ReadElementContentAsFloat();

            reader.ReadToFollowing("WPLocationZ");
            float LocationZ = reader.ReadElementContentAsFloat();

            thisPath.AddWaypoint(new Vector3(LocationX, LocationY, LocationZ) * -1);
        }

        /// <summary>
        /// Builds one template enemy from an Enemy element, whose fields must appear in the order
        /// read. The ID serves both as the EnemyType value and as the dictionary key.
        /// </summary>
        private void ProcessEnemyTypeXML(XmlReader reader)
        {

            reader.ReadToFollowing("ID");
            int ID = reader.ReadElementContentAsInt();

            reader.ReadToFollowing("Description");
            String Description = reader.ReadElementContentAsString();

            reader.ReadToFollowing("Speed");
            float Speed = reader.ReadElementContentAsFloat();

            reader.ReadToFollowing("Health");
            float Health = reader.ReadElementContentAsFloat();

            reader.ReadToFollowing("Credits");
            float Credits = reader.ReadElementContentAsFloat();
 
           reader.ReadToFollowing("Scale");
            float Scale = reader.ReadElementContentAsFloat();

            reader.ReadToFollowing("BoundingSphere");
            float BoundingSphere = reader.ReadElementContentAsFloat();

            Enemy newEnemy = new Enemy();
            newEnemy.TypeID = (EnemyType)ID;
            newEnemy.Description = Description;
            newEnemy.Speed = Speed;
            newEnemy.originalSpeed = Speed;
            newEnemy.Health = Health;
            newEnemy.Credits = Credits;
            newEnemy.Scale = Scale;
            // The collision sphere is centred at the origin, with the radius taken from the file.
            newEnemy.collisionSphere = new BoundingSphere(Vector3.Zero, BoundingSphere);

            // Sets the health bar offset by type. A type not listed here keeps whatever offset
            // Enemy starts with, and the two split halves are shifted sideways in opposite
            // directions.
            switch(newEnemy.TypeID)
            {
                case EnemyType.NormalGround: newEnemy.HealthBarOffset = new Vector3(0,600,0); break;
                case EnemyType.FastGround:  newEnemy.HealthBarOffset = new Vector3(0, 600, 0); break;
                case EnemyType.SlowGround: newEnemy.HealthBarOffset = new Vector3(0, 700, 0); break;
                case EnemyType.NormalAir: newEnemy.HealthBarOffset = new Vector3(0, 800, 0); break;
                case EnemyType.FastAir: newEnemy.HealthBarOffset = new Vector3(0, 800, 0); break;
                case EnemyType.SlowAir: newEnemy.HealthBarOffset = new Vector3(0, 800, 0); break;
                case EnemyType.Immune: newEnemy.HealthBarOffset = new Vector3(0, 700, 0); break;
                case EnemyType.Splitter: newEnemy.HealthBarOffset = new Vector3(0, 600, 0); break;
                case EnemyType.BossGround:  newEnemy.HealthBarOffset = new Vector3(0, 1300, 0); break;
                case EnemyType.BossFast:  newEnemy.HealthBarOffset = new Vector3(0, 1300, 0); break;
                case EnemyType.BossAir:  newEnemy.HealthBarOffset = new Vector3(0, 1300, 0); break;
                case EnemyType.SplitterLeft:  newEnemy.HealthBarOffset = new Vector3(500, 500, 0); break;
                case EnemyType.SplitterRight:  newEnemy.HealthBarOffset = new Vector3(-500, 500, 0); break;
                
            }

            // Dictionary.Add throws if two Enemy elements share an ID.
            EnemyTypes.Add(ID, newEnemy);
        }

        /// <summary>
        /// Enemy types come from one shared file, EnemyUnits.xml, whatever the level.
        /// </summary>
        private void CreateEnemyTypes(string levelID)
        {
            EnemyTypes = new Dictionary<int, Enemy>();

			XmlReader reader = XmlReader.Create(screenManager.game.fileUtility.GetApplicationPathName()+"/Content" + "/Common/XML/EnemyUnits.xml");
            
            while (reader.ReadToFollowing("Enemy"))
            {
                ProcessEnemyTypeXML(reader.ReadSubtree());
            }
            reader.Close();


        }

        /// <summary>
        /// Fields must appear in the order ID, SpawnTime, SpawnPoint, PathID.
        /// </summary>
        private void ProcessEnemiesXML(XmlReader reader)
        {

            //Type of Enemy
            reader.ReadToFollowing("ID");
            int ID = reader.ReadElementContentAsInt();

            //Spawn Time
            reader.ReadToFollowing("SpawnTime");
            // Spawn times are written in seconds in the file and held here in milliseconds, so
            // 12.5 becomes 12500.
            float spawnTime = reader.ReadElementContentAsFloat() * 1000;
            
           
            //Spawn Point
            reader.ReadToFollowing("SpawnPoint");
            int spawnPoint = reader.ReadElementContentAsInt();

            //Path
            reader.ReadToFollowing("PathID");
            int pathID = reader.ReadElementContentAsInt();

            // An unknown ID throws KeyNotFoundException. A SpawnPoint or PathID outside the parsed
            // lists throws ArgumentOutOfRangeException.
            Enemy tempEnemy = EnemyTypes[ID].Clone();
            // SpeedDot is set separately, to a clone of the template's SpeedDot, after the enemy
            // itself is cloned.
            tempEnemy.SpeedDot = EnemyTypes[ID].SpeedDot.Clone();
            tempEnemy.Position = SpawnPoints[spawnPoint].Position;
            // The enemy starts on the spawn point's direction at distance 10000, inside the 11000
            // used for transports.
            Vector3 temppos = Vector3.Normalize(tempEnemy.Position)*10000;
            tempEnemy.Position = temppos;
            tempEnemy.Rotation = SpawnPoints[spawnPoint].Rotation;
            tempEnemy.SetPath(SpawnPoints[spawnPoint].paths[pathID]);

            SpawnPoints[spawnPoint].AddEnemy(tempEnemy, spawnTime, pathID);

            // The millisecond time is cast to int and divided by 1000, so 12500 is recorded as 12
            // seconds.
            levelTime.UpdateSpawnPoint(spawnPoint, pathID, (int)spawnTime / 1000);
        }

        private void CreateEnemies(string levelID)
        {
            string fullName = screenManager.game.fileUtility.GetApplicationPathName()+"/Content" + "/Common/XML/" + levelID + "-Enemies.xml";

            XmlReader reader = XmlReader.Create(fullName);
            
            while (reader.ReadToFollowing("Enemy"))
            { 
                ProcessEnemiesXML(reader.ReadSubtree());
            }
            reader.Close();


        }           

        /// <summary>
        /// Elapsed seconds divided by total level seconds gives the curve input. Thirty seconds
        /// into a 120-second level evaluates the curve at 0.25, and once the level length is passed
        /// the fraction goes above 1.
        /// </summary>
        public void Update(ref GameTime gameTime)
        {
            elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            levelTimeScaler = elapsedTime / levelTotalTime;

            curveValue = levelHealthCurve.Evaluate(levelTimeScaler);

            updateCounter = 0;
            while (updateCounter < SpawnPoints.Count)
            {
                // The same curveValue is passed by ref to each spawn point, in list order.
                SpawnPoints[updateCounter].Update(ref gameTime, ref curveValue);
                updateCounter++;
            }

            // Recounted from scratch after the spawn points update, so the count matches the
            // current path counts every frame.
            RemainingEnemies = 0;

            foreach (SpawnPoint x in SpawnPoints)
            {
                foreach (Path y in x.paths)
                {
                    RemainingEnemies += y.GetEnemyCount();
                }
            }
        }

        /// <summary>
        /// Enemies of type NULL are dropped. All others go to the enemy manager, which must already
        /// have been set through SetEnemyManager.
        /// </summary>
        public void AddLiveEnemy(Enemy enemy)
        {
            if (enemy.TypeID != EnemyType.NULL)
            {
                enemyManager.AddEnemy(enemy);
            }
        }

        /// <summary>
        /// Returns the curve value, raised when the credits held are above the starting amount.
        /// </summary>
        public float GetCurrentHealthScaler()
        {
            if (commons.credits > baseCredits)
            {
                // Credits above the starting amount add their excess ratio to the curve value. For
                // example, 150 credits on a base of 100 adds 0.5. The shared curveValue is left
                // as it is, so every call in a frame gives the same scaler.
                creditsScaler = (commons.credits / baseCredits);
                if (creditsScaler > 1)
                {
                    return curveValue + (creditsScaler - 1);
                    
                }
            }
                   
            // At or below the starting credits, the scaler is just the curve value.
            return curveValue;
        }

        /// <summary>
        /// Returns the stored template itself, not a clone, so changing the result changes the
        /// template. A type missing from EnemyUnits.xml throws KeyNotFoundException.
        /// </summary>
        public Enemy GetEnemyByType(EnemyType enemyType)
        {
            return EnemyTypes[(int)enemyType];
        }

    }
}
