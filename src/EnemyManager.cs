/*
 * Runs every enemy in play: it loads their models and textures, spawns them, moves them along
 * waypoint paths on a sphere centred at the origin, removes dead or arrived ones, and draws them
 * with health bars. Each frame Update reaps enemies at zero health, applies damage over time,
 * moves the rest, and only then adds queued split children. Removals and additions go through two
 * buffer lists because liveEnemies cannot change while it is being enumerated. Colony credits and
 * population live in the shared Commons object, which this class changes on kills and arrivals.
 * LoadEnemyModels must run before DrawEnemies, and SetSpawnPointController must run before any
 * Splitter dies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ColonyDefense
{
    class EnemyManager
    {
        private ParticleSystemsManager particlesSystemManager;
        private SpawnPointsController spawnPointController;
        /// <summary>
        /// Every enemy currently in play; other code reads it directly, so nothing may add to or
        /// remove from it while one of this class's loops is enumerating it.
        /// </summary>
        public List<Enemy> liveEnemies;
        /// <summary>
        /// Enemies marked for removal during a loop; ClearUnusedEnemies takes them out of
        /// liveEnemies afterwards and empties this list.
        /// </summary>
        private List<Enemy> deletedEnemies;
        /// <summary>
        /// Split children created during reaping; they are added through AddEnemy at the end of
        /// Update, so they first move on the next frame.
        /// </summary>
        private List<Enemy> enemiesToAdd;

        /// <summary>
        /// Indexed by (int)EnemyType; 13 slots, one per type loaded in LoadEnemyModels.
        /// </summary>
        private Model[] enemyModels;
        /// <summary>
        /// Indexed by (int)EnemyType at draw time, in parallel with enemyModels.
        /// </summary>
        private Texture2D[] enemyTextures;
        private Effect enemyEffect;
        private Effect healthBarEffect;
        private Model healthBarModel;

        private Commons commons;

        private float elapsedSeconds = 0;

        /// <summary>
        /// Starts at 0 and is incremented before use, so the first enemy gets ID 1 and IDs are
        /// never reused within this manager.
        /// </summary>
        private int IDCounter;
        /// <summary>
        /// Reused each draw to hold the facing matrix of the current health bar.
        /// </summary>
        private Matrix Billboard = Matrix.Identity;

        /// <summary>
        /// Stores the shared Commons and particle manager and allocates the lists and the 13-slot
        /// asset arrays; the spawn point controller is set separately.
        /// </summary>
        public EnemyManager(ref Commons _commons, ref ParticleSystemsManager ParticlesSysManager)
        {
            particlesSystemManager = ParticlesSysManager;
            liveEnemies = new List<Enemy>();
            deletedEnemies = new List<Enemy>();
            enemiesToAdd = new List<Enemy>();
            commons = _commons;
            enemyModels = new Model[13];
            enemyTextures = new Texture2D[13];
        }

        /// <summary>
        /// Must be set before a Splitter dies, because reaping asks this controller for the split
        /// child templates.
        /// </summary>
        public void SetSpawnPointController(ref SpawnPointsController _spawnPointController)
        {
            spawnPointController = _spawnPointController;
        }

        public void LoadEnemyModels(ref ContentManager content)
        {
            // Several types share one model (for example the fast and normal ground types); their
            // look differs through the texture chosen below.
            enemyModels[ (int)EnemyType.NormalGround] = content.Load<Model>("Common/Models/Alien_Tank");
            enemyModels[ (int)EnemyType.FastGround] = content.Load<Model>("Common/Models/Alien_Tank");
            enemyModels[ (int)EnemyType.SlowGround] = content.Load<Model>("Common/Models/Alien_Tank02");
            enemyModels[ (int)EnemyType.NormalAir] = content.Load<Model>("Common/Models/Alien_Fighter");
            enemyModels[ (int)EnemyType.FastAir] = content.Load<Model>("Common/Models/Alien_Fighter");
            enemyModels[ (int)EnemyType.SlowAir] = content.Load<Model>("Common/Models/Alien_Fighter02");
            enemyModels[ (int)EnemyType.Immune] = content.Load<Model>("Common/Models/Alien_Tracker");
            enemyModels[ (int)EnemyType.Splitter] = content.Load<Model>("Common/Models/Alien_Speeder");
            enemyModels[ (int)EnemyType.BossGround] = content.Load<Model>("Common/Models/Alien_Tank02");
            enemyModels[ (int)EnemyType.BossFast] = content.Load<Model>("Common/Models/Alien_Tracker");
            enemyModels[ (int)EnemyType.BossAir] = content.Load<Model>("Common/Models/Alien_Fighter02");
            enemyModels[ (int)EnemyType.SplitterLeft] = content.Load<Model>("Common/Models/Alien_Speeder_left");
            enemyModels[ (int)EnemyType.SplitterRight] = content.Load<Model>("Common/Models/Alien_Speeder_right");

            // These slots are filled by literal index, but DrawEnemies reads them by (int)TypeID,
            // so each number here must equal the enum value of the type it should texture.
            enemyTextures[0] = content.Load<Texture2D>("Common/Textures/Alien_tank_col02-512x512");
            enemyTextures[1] = content.Load<Texture2D>("Common/Textures/Alien_tank_col01-512x512");
            enemyTextures[2] = content.Load<Texture2D>("Common/Textures/Alien_tank02_col_512x512");
            enemyTextures[3] = content.Load<Texture2D>("Common/Textures/Al_fighter_col-512x512");
            enemyTextures[4] = content.Load<Texture2D>("Common/Textures/Al_fighter_col02-512x512");
            enemyTextures[5] = content.Load<Texture2D>("Common/Textures/Al_fighter_02_col-512x512");
            enemyTextures[6] = content.Load<Texture2D>("Common/Textures/Alien_Tracker_col-512x512");
            enemyTextures[7] = content.Load<Texture2D>("Common/Textures/Alien_Speeder_col-512x512");
            enemyTextures[8] = content.Load<Texture2D>("Common/Textures/Alien_tank02_col_512x512");
            enemyTextures[9] = content.Load<Texture2D>("Common/Textures/Alien_Tracker_col-512x512");
            enemyTextures[10] = content.Load<Texture2D>("Common/Textures/Al_fighter_02_col-512x512");
            enemyTextures[11] = content.Load<Texture2D>("Common/Textures/Alien_Speeder_col-512x512");
            enemyTextures[12] = content.Load<Texture2D>("Common/Textures/Alien_Speeder_col-512x512");

            // One lighting effect is shared by all enemy models; DrawEnemies changes its
            // parameters per enemy.
            enemyEffect = content.Load<Effect>("Common/Shaders/SimpleLighting");
            healthBarEffect = content.Load<Effect>("Common/Shaders/HealthBarShader");
            healthBarModel = content.Load<Model>("Common/Models/healthBar");
        }

        /// <summary>
        /// Entry point for every new enemy, including split children: it assigns the next ID,
        /// scales health by difficulty and plays the spawn sound. With Difficulty 1.5 and Health
        /// 200, the stored Health becomes 300.
        /// </summary>
        public void AddEnemy(Enemy enemy)
        {
            IDCounter++;
            enemy.UniqueID = IDCounter;
            // BaseHealth is scaled the same way as Health so the health bar ratio starts full.
            enemy.BaseHealth *= StaticUtilities.GetGame().preferences.Difficulty;
            enemy.Health *= StaticUtilities.GetGame().preferences.Difficulty;
            liveEnemies.Add(enemy);
            PlaySpawnedSFX(enemy);
        }

        /// <summary>
        /// Chooses a spawn sound by type and passes the distance from the enemy to the camera along
        /// with its position; a type with no case plays nothing.
        /// </summary>
        public void PlaySpawnedSFX(Enemy e)
        {
            switch (e.TypeID)
            {
                case EnemyType.NormalGround:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_GroundNormal, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.FastGround:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_GroundFast, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.SlowGround:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_GroundSlow, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.NormalAir:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_AirNormal, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.FastAir:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_AirFast, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.SlowAir:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_AirSlow, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.Immune:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_GroundImmune, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.Splitter:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_GroundSplitter, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.BossGround:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_GroundBoss, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                // The fast boss reuses the ground boss spawn sound.
                case EnemyType.BossFast:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_GroundBoss, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.BossAir:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_AirBoss, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.SplitterLeft:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Enemy_GroundSplitter, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;

            }
        }

        /// <summary>
        /// Chooses an explosion sound size by type (small, medium, large, boss), with the same
        /// distance to camera and position arguments as the spawn sound.
        /// </summary>
        public void PlayDestroyedSFX(Enemy e)
        {
            switch (e.TypeID)
            {
                case EnemyType.NormalGround:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_MedEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.FastGround:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_MedEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.SlowGround:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_LargeEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.NormalAir:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_SmallEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.FastAir:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_SmallEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.SlowAir:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_LargeEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.Immune:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_LargeEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.Splitter:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_MedEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.BossGround:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_Boss, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.BossFast:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_Boss, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.BossAir:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_Boss, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.SplitterLeft:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_SmallEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;
                case EnemyType.SplitterRight:
                    ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Destroy_SmallEnemy, Vector3.Distance(e.Position, CameraUtil.GetPosition()), e.Position);
                    break;

            }
        }

        //***************************************
        // UPDATE
        //***************************************
        public void Update(ref GameTime gameTime)
        {
            // Stored in a field for the damage over time step; the movement loop reads the same
            // value again into a local.
            elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            //Reaping Enemies:
            foreach (Enemy enemy in liveEnemies)
            {
                if (enemy.Health <= 0)
                {
                    deletedEnemies.Add(enemy);
                    PlayDestroyedSFX(enemy);
                    // Adds the kill reward plus a talent bonus fraction, truncated to int. With
                    // Credits 10 and a talent value of 0.25 the gain is (int)12.5 = 12.
                    commons.credits += (int)(enemy.Credits + enemy.Credits * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.CreditsPerKill].GetValue());
                    // Velocity points along the radial direction, away from the origin, at speed
                    // 100.
                    particlesSystemManager.AddParticle(ParticleSystemTypes.Explosion, enemy.Position, Vector3.Normalize(enemy.Position) * 100);//100 is the speed of explosion particles
                    // Runs for i = 1, 2, 3, giving three more explosions on a circle of the
                    // collision radius around the enemy, in the plane whose normal is the radial
                    // direction.
                    for (float i = 1; i < 4; i++)
                    {
                        particlesSystemManager.AddParticle(ParticleSystemTypes.Explosion, StaticUtilities.RandomPointOnCircle(enemy.collisionSphere.Radius, enemy.Position, Vector3.Normalize(enemy.Position)), Vector3.Normalize(enemy.Position) * 100);
                    }
                    //Spawn New Enemies
                    //Split Enemy
                    if (enemy.TypeID == EnemyType.Splitter)
                    {

                        // Clone keeps the template held by the spawn point controller unchanged.
                        Enemy splitL = spawnPointController.GetEnemyByType(EnemyType.SplitterLeft).Clone();
                        // Health is scaled by the current wave scaler here and by difficulty again
                        // in AddEnemy. A template with 100 health, scaler 1.5 and difficulty 2
                        // ends at 300.
                        splitL.Health = splitL.Health * spawnPointController.GetCurrentHealthScaler();
                        // Matching BaseHealth to the scaled health makes the child's health bar
                        // start full.
                        splitL.BaseHealth = splitL.Health;
                        splitL.currentWaypoint = enemy.currentWaypoint;
                        splitL.path = enemy.path;
                        splitL.Position = enemy.Position;
                        splitL.Rotation = enemy.Rotation;
                        splitL.collisionSphere.Center = enemy.collisionSphere.Center;
                        // Queued rather than added, since liveEnemies is being enumerated.
                        enemiesToAdd.Add(splitL);

                        Enemy splitR = spawnPointController.GetEnemyByType(EnemyType.SplitterRight).Clone();
                        splitR.Health = splitR.Health * spawnPointController.GetCurrentHealthScaler();
                        splitR.BaseHealth = splitR.Health;
                        splitR.currentWaypoint = enemy.currentWaypoint;
                        splitR.path = enemy.path;
                        splitR.Position = enemy.Position;
                        splitR.Rotation = enemy.Rotation;
                        splitR.collisionSphere.Center = enemy.collisionSphere.Center;
                        enemiesToAdd.Add(splitR);

                    }
                    //END Spawn New Enemies

                }
            }

            // Clears dead enemies before damage over time and movement so they are neither ticked
            // nor moved this frame.
            ClearUnusedEnemies();

            foreach (Enemy enemy in liveEnemies)
            {
                // An enemy killed here by damage over time keeps moving this frame and is reaped
                // at the start of the next Update.
                enemy.UpdateDots(elapsedSeconds);
            }

            //Move Enemies:
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            foreach (Enemy enemy in liveEnemies)
            {
                Quaternion oldRotation = enemy.Rotation;

                bool shouldAlign = false;
                // A waypoint index of -1 marks an enemy that has not started its path; it starts
                // at the first waypoint and gets aligned toward it.
                if (enemy.currentWaypoint == -1)
                {
                    enemy.currentWaypoint = 0;
                    shouldAlign = true;
                }

                enemy.distanceToWaypoint = Vector3.Distance(enemy.Position, enemy.path.waypoints[enemy.currentWaypoint]);
                // Within 100 units counts as reaching the waypoint, so the enemy moves on to the
                // next one and is re-aligned.
                if (enemy.distanceToWaypoint < 100)
                {
                    enemy.currentWaypoint++;
                    shouldAlign = true;
                    // Passing the last waypoint means the enemy reached the colony: the index is
                    // stepped back to the last valid waypoint so the lookups below stay in range,
                    // the enemy is queued for removal and one population is lost.
                    if (enemy.currentWaypoint == enemy.path.waypoints.Count)
                    {
                        enemy.currentWaypoint--;
                        deletedEnemies.Add(enemy);
                        commons.population--;
                        // Distance 0 plays the colony hit sound as if at the listener.
                        ColonyDefense.Audio.SoundInterface.PlayGamePlaySFX(Audio.GamePlaySFX.SFX_Colony_Hit, 0, Vector3.Zero);
                        StaticUtilities.GetFlashManager().AddNew(1.0f, ref StaticUtilities.GetFlashManager().colonyDiedTexture, ref gameTime, Vector2.Zero, 0.0f, Vector2.Zero, Vector2.One, Vector2.One);
                    }
                }

                // The enemy moves by rotating its position about the origin, on the axis
                // perpendicular to both its position and the waypoint, so it travels along a great
                // circle and keeps its distance from the origin.
                Vector3 eRotationRightAxis = Vector3.Normalize(Vector3.Cross(Vector3.Normalize(enemy.Position), Vector3.Normalize(enemy.path.waypoints[enemy.currentWaypoint])));
                // The full angle between position and waypoint directions, in radians; the clamp
                // below limits it to one frame's travel.
                float eRotationAngle = (float)Math.Acos(Vector3.Dot(Vector3.Normalize(enemy.Position), Vector3.Normalize(enemy.path.waypoints[enemy.currentWaypoint])));
                // The step is speed times frame time times 0.1 radians, never below 0.0001. With
                // Speed 50 at 0.016 seconds the step is 0.08 radians.
                float maxRotationAmount = MathHelper.Max((enemy.Speed * elapsedTime) * 0.1f, 0.0001f);
                eRotationAngle = MathHelper.Clamp(eRotationAngle, 0, maxRotationAmount);

                Quaternion createdRotation = Quaternion.Normalize(Quaternion.CreateFromAxisAngle(eRotationRightAxis, eRotationAngle));

                // Rotating the position vector moves the enemy; the collision sphere is moved with
                // it so hit tests match the new spot.
                enemy.Position = Vector3.Transform(enemy.Position, Matrix.CreateFromQuaternion(createdRotation));
                enemy.collisionSphere.Center = enemy.Position;

                // Re-facing happens only on the first frame of a path or on reaching a waypoint,
                // not every frame.
                if (shouldAlign)
                {
                    // Builds an orthonormal basis from the current local up and the direction to
                    // the new waypoint: right is perpendicular to both, the third axis is
                    // perpendicular to right and up, and up is rebuilt from those two.
                    Vector3 toCurrentWaypoint = enemy.path.waypoints[enemy.currentWaypoint] - enemy.Position;
                    Matrix currRotMatrix = Matrix.CreateFromQuaternion(enemy.Rotation);

                    Vector3 newRight = Vector3.Cross(Vector3.Normalize(currRotMatrix.Up), toCurrentWaypoint);
                    Vector3.Normalize(ref newRight, out newRight);

                    Vector3 newForward = Vector3.Cross(newRight, Vector3.Normalize(Matrix.CreateFromQuaternion(enemy.Rotation).Up));
                    Vector3.Normalize(ref newForward, out newForward);

                    Vector3 newUp = Vector3.Cross(newForward, newRight);
                    // Rows are right, up and the computed forward axis, with no translation, so
                    // the matrix is a pure rotation.
                    Matrix finalRot = new Matrix(newRight.X, newRight.Y, newRight.Z, 0,
                                                    newUp.X, newUp.Y, newUp.Z, 0,
                                                    newForward.X, newForward.Y, newForward.Z, 0,
                                                    0, 0, 0, 1);

                    Quaternion rotationQuat = Quaternion.CreateFromRotationMatrix(finalRot);
                    enemy.Rotation = rotationQuat;
                }

                // The radial direction is the up direction wanted at this point on the sphere.
                Vector3 enemyUpDir = Vector3.Normalize(enemy.Position);

                Matrix enemyMat = Matrix.CreateFromQuaternion(enemy.Rotation);
                // A NaN rotation would make the matrix NaN as well, so identity is used to measure
                // the tilt instead.
                if (float.IsNaN(enemy.Rotation.X))
                {
                    enemyMat = Matrix.Identity;
                }

                Vector3 enemyObjUpDir = Vector3.Normalize(enemyMat.Up);

                // Finds the rotation that turns the model's current up onto the radial up, so
                // enemies stay upright on the sphere as they move.
                Vector3 diff = Vector3.Normalize(Vector3.Cross(enemyObjUpDir, enemyUpDir));
                float angle = (float)Math.Acos(Vector3.Dot(enemyObjUpDir, enemyUpDir));

                if (angle < 0)
                {
                    angle *= -1;
                }

                // Applied on the left so the tilt correction happens after the enemy's current
                // orientation.
                Quaternion upDifference = Quaternion.CreateFromAxisAngle(diff, angle);
                enemy.Rotation = upDifference * enemy.Rotation;

                // When model up and radial up already match, the cross product is zero and
                // normalizing it gives NaN; then the rotation from the start of this frame is
                // kept.
                if (float.IsNaN(enemy.Rotation.X))
                {
                    enemy.Rotation = oldRotation;
                }

                enemy.collisionSphere.Center = enemy.Position;
            }

            // Removes enemies that reached the colony this frame, before children are added.
            ClearUnusedEnemies();
            // Children go through AddEnemy so they get IDs, difficulty scaling and a spawn sound,
            // like any other enemy.
            foreach (Enemy enemy in enemiesToAdd)
            {
                AddEnemy(enemy);
            }
            // Emptied so the same children are not added again next frame.
            enemiesToAdd.Clear();
        } //End Update




        //***************************************
        // Clear Unused Enemies
        //***************************************
        private void ClearUnusedEnemies()
        {
            foreach (Enemy enemy in deletedEnemies)
            {
                liveEnemies.Remove(enemy);
            }
            deletedEnemies.Clear();
        }

        //***************************************
        // Draw
        //***************************************
        public void DrawEnemies(ref GraphicsDevice gd, ref Camera camera, ref GameTime gameTime)
        {
            foreach (Enemy enemy in liveEnemies)
            {
                // World is scale, then rotation, then translation, so the model is sized and
                // turned about its own origin before being placed.
                enemyEffect.Parameters["World"].SetValue
                (
                    Matrix.Identity * Matrix.CreateScale(enemy.Scale) * Matrix.CreateFromQuaternion(enemy.Rotation) * Matrix.CreateTranslation(enemy.Position)
                );

                enemyEffect.Parameters["View"].SetValue(camera.View);
                enemyEffect.Parameters["Projection"].SetValue(camera.Projection);

                //Shader
                enemyEffect.Parameters["diffuseTexture"].SetValue(enemyTextures[(int)enemy.TypeID]);
                // Enemies draw brighter than the shader's normal level; the brightness is reset
                // after the loop.
                enemyEffect.Parameters["brightness"].SetValue(1.5f);

                foreach (ModelMesh mesh in enemyModels[(int)enemy.TypeID].Meshes)
                {
                    foreach (ModelMeshPart mp in mesh.MeshParts)
                    {
                        // Each mesh part binds its own vertex stream, declaration and index buffer
                        // before drawing.
                        camera.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, mp.StreamOffset, mp.VertexStride);
                        camera.graphicsDevice.VertexDeclaration = mp.VertexDeclaration;
                        camera.graphicsDevice.Indices = mesh.IndexBuffer;

                        // The effect is begun and ended around each part so the device state set
                        // above is the one the draw call uses.
                        enemyEffect.Begin();
                        enemyEffect.CurrentTechnique.Passes[0].Begin();
                        camera.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, mp.BaseVertex, 0, mp.NumVertices, mp.StartIndex, mp.PrimitiveCount);
                        enemyEffect.CurrentTechnique.Passes[0].End();
                        enemyEffect.End();
                    }
                }

                // The bar sits at the enemy's HealthBarOffset, turned with the enemy's
                // orientation, and always faces the camera.
                Billboard = Matrix.CreateBillboard(Vector3.Transform(enemy.HealthBarOffset, enemy.Rotation) + enemy.Position, camera.Position, camera.Up, camera.Forward);
                healthBarEffect.Parameters["World"].SetValue(Matrix.CreateScale(5) * Billboard);
                healthBarEffect.Parameters["View"].SetValue(camera.View);
                healthBarEffect.Parameters["Projection"].SetValue(camera.Projection);
                // The health bar shader receives current and base health and works out the filled
                // part from the two.
                healthBarEffect.Parameters["health"].SetValue(enemy.Health);
                healthBarEffect.Parameters["base"].SetValue(enemy.BaseHealth);

                // The bar model is drawn with the same per-part binding as the enemy model.
                foreach (ModelMesh mesh in healthBarModel.Meshes)
                {
                    foreach (ModelMeshPart mp in mesh.MeshParts)
                    {
                        camera.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, mp.StreamOffset, mp.VertexStride);
                        camera.graphicsDevice.VertexDeclaration = mp.VertexDeclaration;
                        camera.graphicsDevice.Indices = mesh.IndexBuffer;

                        healthBarEffect.Begin();
                        healthBarEffect.CurrentTechnique.Passes[0].Begin();
                        camera.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, mp.BaseVertex, 0, mp.NumVertices, mp.StartIndex, mp.PrimitiveCount);
                        healthBarEffect.CurrentTechnique.Passes[0].End();
                        healthBarEffect.End();
                    }
                }

            }//End foreach Enemy

            // The effect is shared state, so leaving brightness at 1.5 would carry into any later
            // draw using this effect.
            enemyEffect.Parameters["brightness"].SetValue(1.0f);
        }//End DrawEnemies


        //***************************************
        // Draw Enemies Bounding Sphere
        //***************************************
        private void DrawEnemiesBoundingSphere(ref GraphicsDevice gd, ref Camera camera, ref GameTime gameTime)
        {
            foreach (Enemy enemy in liveEnemies)
            {
                BoundingSphere sphere = enemy.collisionSphere;
                Color sphereColor = Color.White;
                switch (enemy.TypeID)
                {
                    case EnemyType.NormalGround:
                        sphereColor = Color.White;
                        break;
                    case EnemyType.FastGround:
                        sphereColor = Color.Purple;
                        break;
                    case EnemyType.SlowGround:
                        sphereColor = Color.Beige;
                        break;
                    case EnemyType.NormalAir:
                        sphereColor = Color.BlueViolet;
                        break;
                    case EnemyType.FastAir:
                        sphereColor = Color.Brown;
                        break;
                    case EnemyType.SlowAir:
                        sphereColor = Color.Coral;
                        break;
                    case EnemyType.Immune:
                        sphereColor = Color.Cornsilk;
                        break;
                    case EnemyType.Splitter:
                        sphereColor = Color.Crimson;
                        break;
                    case EnemyType.BossGround:
                        sphereColor = Color.DeepPink;
                        break;
                    case EnemyType.BossFast:
                        sphereColor = Color.Green;
                        break;
                    case EnemyType.BossAir:
                        sphereColor = Color.Yellow;
                        break;
                }
                BoundingSphereRenderer.Render(sphere, gd, camera.View, camera.Projection, sphereColor);
            }
        }



    }//End class EnemyManager
}
