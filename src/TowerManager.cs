/*
 * Manages the placed defense towers and the modal flow for building, selling and upgrading them.
 * Initialize reads one prototype per tower type from TowerTypes.xml, adjusts its stats by the
 * player's talents, and loads four upgrade-level models and one texture per type. CreateTower,
 * SellTower and UpgradeTower only switch the mode; Update then does the work each frame. In every
 * mode the target is the point 10000 units from the origin along the camera's direction: the ghost
 * tower moves there when building, and a tiny selector sphere moves there to pick a tower when
 * selling or upgrading. The Draw methods read the state Update leaves behind, so Update should run
 * first each frame, and Initialize must run before both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml;
using System.IO;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    /// <summary>
    /// state and reticle.currentState are always changed together, so the reticle's look matches
    /// the current mode.
    /// </summary>
    class TowerManager
    {
        /// <summary>
        /// Size the range-finder plane is scaled against: CreateTower sets RangeActor.Scale to
        /// fireRadius / 100, so a fire radius of 500 gives a scale of 5.
        /// </summary>
        private const float baseActorSize = 100.0f;

        /// <summary>
        /// Display strings keyed by message id, filled in LoadModels; Update uses ids 64 and 68 for
        /// the upgrade prompts and 12 for the sell prompt.
        /// </summary>
        private Dictionary<int, string> TextMessages;

        /// <summary>
        /// Shared collision registry: placed towers add their body sphere, sold towers remove it,
        /// and the ghost tower is tested against it every building frame.
        /// </summary>
        private CollisionManager collisionManager;
        /// <summary>
        /// Hover flags for sell and upgrade mode. Comparing this frame with the last one lets
        /// Update post the prompt once when hovering starts and clear it once when it ends, instead
        /// of every frame.
        /// </summary>
        private bool isSelectedThisFrame;
        private bool isSelectedLastFrame;
        /// <summary>
        /// Tower currently under the selector; DrawRangeRing draws its range while it is set. It is
        /// nulled when a sale, an upgrade or a cancel ends the mode.
        /// </summary>
        private Tower lastSelectedTower;

        /// <summary>
        /// One prototype per type, keyed by the integer value of TowerTypes and built from XML with
        /// talent bonuses already applied; placed towers are clones. Adding a type twice throws, so
        /// the XML must hold each ID once.
        /// </summary>
        private Dictionary<int, Tower> TowerType;
        /// <summary>
        /// Placed towers in placement order. Sell and upgrade scan it backwards, so of two
        /// overlapping towers the one placed later is picked.
        /// </summary>
        public List<Tower> Towers;
        /// <summary>
        /// Query sphere of radius 2000, recentred on the ghost every building frame to find nearby
        /// towers whose range rings should be shown.
        /// </summary>
        private BoundingSphere BuildingRanges = new BoundingSphere(Vector3.Zero, 2000.0f);

        /// <summary>
        /// List of towers that are around the tower being built.
        /// begin used for showing range rings.
        /// </summary>
        private List<Tower> BuildingRangeCollisions = new List<Tower>();
        /// <summary>
        /// Loader passed to the constructor; every asset in LoadModels comes through it.
        /// </summary>
        private ContentManager content;
        private MessagePane messagePane;
        private Commons commons;
        private Recticle reticle;
        private InputManager input;
        private CameraControler cameraControler;
        /// <summary>
        /// Whether the ghost overlaps any registered sphere. It starts true and is refreshed every
        /// building frame; it blocks placement and is also passed to the range-finder shader.
        /// </summary>
        private bool isColliding = true;

        /// <summary>
        /// Input mode. Normal adds nothing; each other value makes Update run its own block until
        /// the player confirms or cancels.
        /// </summary>
        public enum CurrentState
        {
            Normal, Building, Selling, Upgrading
        };

        /// <summary>
        /// Time input for the range-finder shader. Its initial value is the start value handed to
        /// the bouncer, and Update overwrites it with the bouncer's result every frame.
        /// </summary>
        public float transparencyScaler = 0.001f;
        public CurrentState state = CurrentState.Normal;

        /// <summary>
        /// Type chosen by the last CreateTower call.
        /// </summary>
        private TowerTypes createType;
        /// <summary>
        /// Holder for the range-finder plane; only its Scale and Position are used.
        /// </summary>
        private Actor RangeActor;
        /// <summary>
        /// Ghost tower shown while building. CreateTower replaces it with a clone of the prototype,
        /// and placement adds a further clone of it, so the ghost itself never enters Towers.
        /// </summary>
        private Tower tempTower;
        /// <summary>
        /// Point-like picker (radius 0.1) moved to the aimed spot in sell and upgrade mode; a tower
        /// counts as hovered when its body sphere meets it.
        /// </summary>
        public BoundingSphere SelectorBoundingSphere;

        private Camera cam;

        /// <summary>
        /// Scratch values rewritten by every DrawRangeFinder call.
        /// </summary>
        Vector3 direction = Vector3.Zero;

        Matrix billBoard = Matrix.Identity;

        /// <summary>
        /// Four models per type, indexed by upgrade level 0 to 3; the upgrade logic stops at level
        /// 3, which keeps the index in range.
        /// </summary>
        private Dictionary<int, Model[]> TowerModels;
        /// <summary>
        /// One texture per type, shared by all four upgrade-level models.
        /// </summary>
        private Dictionary<int, Texture2D> TowerTextures;
        private Model rangePlane;
        private Texture2D rangeTexture;
        private Texture2D rangeMask;
        private Effect alphaEffect;
        /// <summary>
        /// Produces the value copied into transparencyScaler each frame, after init in Initialize.
        /// </summary>
        private RF_BounceValue rf_bouncer;

        /// <summary>
        /// Set in Initialize from the caller's manager and exposed publicly.
        /// </summary>
        public ParticleSystemsManager particleSystemManager;

        private Effect lightingEffect;

        private Model RangeRing;
        private Texture2D RangeRingTexture;
        private Effect RangeRingEffect;

        /// <summary>
        /// Told about each tower type placed and sold, through AddTower and RemoveTower.
        /// </summary>
        public TowerResistance towerResistanceObject;


        /// <summary>
        /// Only allocates the containers, the bouncer and a blank ghost tower; no content is loaded
        /// until Initialize.
        /// </summary>
        public TowerManager(ref ContentManager _content)
        {
            this.content = _content;

            TowerType = new Dictionary<int, Tower>();
            Towers = new List<Tower>();

            TowerModels = new Dictionary<int, Model[]>();
            TowerTextures = new Dictionary<int, Texture2D>();

            rf_bouncer = new RF_BounceValue();

            tempTower = new Tower();

            towerResistanceObject = new TowerResistance();
        }

        public CurrentState GetCurrentState()
        {
            return state;
        }

        /// <summary>
        /// Must run once before Update or any Draw method, since it supplies the camera, input,
        /// reticle, message pane and collision references they use. The talent values read by
        /// ProcessTowerXML must already be available from the game's stats when this runs.
        /// </summary>
        public void Initialize(ref InputManager _inputManager, ref Camera _camera,
                                ref CollisionManager _collisionManager,
                                ref MessagePane _messagePane,
                                ref Commons lvlCommons,
                                ref ParticleSystemsManager particlesManager,
                                ref CameraControler _cameraController,
                                ref Recticle _reticle)
        {
            input = _inputManager;
            cam = _camera;
            collisionManager = _collisionManager;
            messagePane = _messagePane;
            commons = lvlCommons;
            reticle = _reticle;

            // Each Tower element becomes one prototype; ProcessTowerXML moves the reader past that
            // element's fields, so the next ReadToFollowing finds the next tower.
            XmlReader reader = XmlReader.Create(@"Content/Common/XML/TowerTypes.xml");
            while (reader.ReadToFollowing("Tower"))
            {
                ProcessTowerXML(reader);
            }
            reader.Close();

            LoadModels();

            // CreateTower overwrites Scale before the range finder is first drawn in building
            // mode.
            RangeActor = new Actor();
            RangeActor.Scale = 1.0f;

            rf_bouncer.init(transparencyScaler, 1.0f, 750.0f, null);
            particleSystemManager = particlesManager;

            cameraControler = _cameraController;
            SelectorBoundingSphere = new BoundingSphere(Vector3.Zero, .1f);
        }

        private void LoadModels()
        {
            // The message table is loaded here so it is ready before Update posts any prompt.
            TextMessages = StaticUtilities.GetTextMessages();

            rangePlane = content.Load<Model>(@"Common/Models/rangePlane");
            rangeTexture = content.Load<Texture2D>(@"Common/Textures/rangeTexture");
            rangeMask = content.Load<Texture2D>(@"Common/Textures/rangeMask");
            alphaEffect = content.Load<Effect>(@"Common/Shaders/AlphaOverTime");

            lightingEffect = content.Load<Effect>(@"Common/Shaders/SimpleLighting");
            RangeRingEffect = content.Load<Effect>(@"Common/Shaders/RangeRingShader");
            
            // Each type gets an array of four models; entry n is drawn while a tower is at upgrade
            // level n.
            TowerModels.Add((int)TowerTypes.Laser, new Model[4]);
            TowerModels[(int)TowerTypes.Laser][0] = content.Load<Model>(@"Common/Models/LaserTower-0");
            TowerModels[(int)TowerTypes.Laser][1] = content.Load<Model>(@"Common/Models/LaserTower-1");
            TowerModels[(int)TowerTypes.Laser][2] = content.Load<Model>(@"Common/Models/LaserTower-2");
            TowerModels[(int)TowerTypes.Laser][3] = content.Load<Model>(@"Common/Models/LaserTower-3");
            
            TowerModels.Add((int)TowerTypes.FlameThrower, new Model[4]);
            TowerModels[(int)TowerTypes.FlameThrower][0] = content.Load<Model>(@"Common/Models/FlameThrower-0");
            TowerModels[(int)TowerTypes.FlameThrower][1] = content.Load<Model>(@"Common/Models/FlameThrower-1");
            TowerModels[(int)TowerTypes.FlameThrower][2] = content.Load<Model>(@"Common/Models/FlameThrower-2");
            TowerModels[(int)TowerTypes.FlameThrower][3] = content.Load<Model>(@"Common/Models/FlameThrower-3");
            
            TowerModels.Add((int)TowerTypes.Stasis, new Model[4]);
            TowerModels[(int)TowerTypes.Stasis][0] = content.Load<Model>(@"Common/Models/StasisTower-0");
            TowerModels[(int)TowerTypes.Stasis][1] = content.Load<Model>(@"Common/Models/StasisTower-1");
            TowerModels[(int)TowerTypes.Stasis][2] = content.Load<Model>(@"Common/Models/StasisTower-2");
            TowerModels[(int)TowerTypes.Stasis][3] = content.Load<Model>(@"Common/Models/StasisTower-3");
            
            TowerModels.Add((int)TowerTypes.Artillery, new Model[4]);
            TowerModels[(int)TowerTypes.Artillery][0] = content.Load<Model>(@"Common/Models/ArtilleryTower-0");
            TowerModels[(int)TowerTypes.Artillery][1] = content.Load<Model>(@"Common/Models/ArtilleryTower-1");
            TowerModels[(int)TowerTypes.Artillery][2] = content.Load<Model>(@"Common/Models/ArtilleryTower-2");
            TowerModels[(int)TowerTypes.Artillery][3] = content.Load<Model>(@"Common/Models/ArtilleryTower-3");
            
            TowerModels.Add((int)TowerTypes.AirToAir, new Model[4]);
            TowerModels[(int)TowerTypes.AirToAir][0] = content.Load<Model>(@"Common/Models/AirTower-0");
            TowerModels[(int)TowerTypes.AirToAir][1] = content.Load<Model>(@"Common/Models/AirTower-1");
            TowerModels[(int)TowerTypes.AirToAir][2] = content.Load<Model>(@"Common/Models/AirTower-2");
            TowerModels[(int)TowerTypes.AirToAir][3] = content.Load<Model>(@"Common/Models/AirTower-3");
            
            TowerModels.Add((int)TowerTypes.Warp, new Model[4]);
            TowerModels[(int)TowerTypes.Warp][0] = content.Load<Model>(@"Common/Models/WarpTower-0");
            TowerModels[(int)TowerTypes.Warp][1] = content.Load<Model>(@"Common/Models/WarpTower-1");
            TowerModels[(int)TowerTypes.Warp][2] = content.Load<Model>(@"Common/Models/WarpTower-2");
            TowerModels[(int)TowerTypes.Warp][3] = content.Load<Model>(@"Common/Models/WarpTower-3");
            
            TowerModels.Add((int)TowerTypes.BouncingBetty, new Model[4]);
            TowerModels[(int)TowerTypes.BouncingBetty][0] = content.Load<Model>(@"Common/Models/BouncingTower-0");
            TowerModels[(int)TowerTypes.BouncingBetty][1] = content.Load<Model>(@"Common/Models/BouncingTower-1");
            TowerModels[(int)TowerTypes.BouncingBetty][2] = content.Load<Model>(@"Common/Models/BouncingTower-2");
            TowerModels[(int)TowerTypes.BouncingBetty][3] = content.Load<Model>(@"Common/Models/BouncingTower-3");
            
            TowerModels.Add((int)TowerTypes.Range, new Model[4]);
            TowerModels[(int)TowerTypes.Range][0] = content.Load<Model>(@"Common/Models/RangeTower-0");
            TowerModels[(int)TowerTypes.Range][1] = content.Load<Model>(@"Common/Models/RangeTower-1");
            TowerModels[(int)TowerTypes.Range][2] = content.Load<Model>(@"Common/Models/RangeTower-2");
            TowerModels[(int)TowerTypes.Range][3] = content.Load<Model>(@"Common/Models/RangeTower-3");
            
            TowerModels.Add((int)TowerTypes.Speed, new Model[4]);
            TowerModels[(int)TowerTypes.Speed][0] = content.Load<Model>(@"Common/Models/SpeedTower-0");
            TowerModels[(int)TowerTypes.Speed][1] = content.Load<Model>(@"Common/Models/SpeedTower-1");
            TowerModels[(int)TowerTypes.Speed][2] = content.Load<Model>(@"Common/Models/SpeedTower-2");
            TowerModels[(int)TowerTypes.Speed][3] = content.Load<Model>(@"Common/Models/SpeedTower-3");
            
            TowerModels.Add((int)TowerTypes.Damage, new Model[4]);
            TowerModels[(int)TowerTypes.Damage][0] = content.Load<Model>(@"Common/Models/DamageTower-0");
            TowerModels[(int)TowerTypes.Damage][1] = content.Load<Model>(@"Common/Models/DamageTower-1");
            TowerModels[(int)TowerTypes.Damage][2] = content.Load<Model>(@"Common/Models/DamageTower-2");
            TowerModels[(int)TowerTypes.Damage][3] = content.Load<Model>(@"Common/Models/DamageTower-3");




            // Textures use the same keys as the models; DrawTowers indexes both by type, so a type
            // present in one dictionary needs an entry in the other.
            TowerTextures.Add((int)TowerTypes.Laser, content.Load<Texture2D>(@"Common/Textures/LaserTowers"));
            TowerTextures.Add((int)TowerTypes.FlameThrower, content.Load<Texture2D>(@"Common/Textures/FireTower_col"));
            TowerTextures.Add((int)TowerTypes.Stasis, content.Load<Texture2D>(@"Common/Textures/StasisTower_col"));
            TowerTextures.Add((int)TowerTypes.Artillery, content.Load<Texture2D>(@"Common/Textures/ArtilleryTowers_col"));
            TowerTextures.Add((int)TowerTypes.AirToAir, content.Load<Texture2D>(@"Common/Textures/AirTowers_col"));
            TowerTextures.Add((int)TowerTypes.Warp, content.Load<Texture2D>(@"Common/Textures/WarpTower_col"));
            TowerTextures.Add((int)TowerTypes.BouncingBetty, content.Load<Texture2D>(@"Common/Textures/BouncingTower_col"));
            TowerTextures.Add((int)TowerTypes.Range, content.Load<Texture2D>(@"Common/Textures/RangeTower_col"));
            TowerTextures.Add((int)TowerTypes.Speed, content.Load<Texture2D>(@"Common/Textures/SpeedTower_col"));
            TowerTextures.Add((int)TowerTypes.Damage, content.Load<Texture2D>(@"Common/Textures/DamageTower_col"));

            // One ring mesh serves DrawRangeRing and DrawAllRangeRings; each draw scales it to a
            // single tower's radius.
            RangeRing = content.Load<Model>(@"Common/Models/RangeRing");
            RangeRingTexture = content.Load<Texture2D>(@"Common/Textures/RangeRingTexture");
        }

        /// <summary>
        /// Reads one tower definition. ReadToFollowing only moves forward, so the child elements
        /// must appear in this order: ID, FireRadius, RateOfFire, Damage, Cost, UpgradeCost,
        /// ModelScale; an element placed earlier than expected would be skipped. Each stat is
        /// adjusted by the matching talent value v.
        /// </summary>
        private void ProcessTowerXML(XmlReader reader)
        {
            // This local shadows the tempTower field, so loading prototypes leaves the ghost tower
            // alone.
            Tower tempTower = new Tower();
            tempTower.towerManager = this;

            reader.ReadToFollowing("ID");
            tempTower.towerType = (TowerTypes)reader.ReadElementContentAsInt();

            reader.ReadToFollowing("FireRadius");
            tempTower.fireRadius = reader.ReadElementContentAsFloat();
            // Fire radius grows by the factor 1 + v: 500 read with v of 0.2 becomes 600.
            tempTower.fireRadius += tempTower.fireRadius * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.RangeIncrease].GetValue();

            reader.ReadToFollowing("RateOfFire");
            tempTower.rateOfFire = reader.ReadElementContentAsFloat();
            // Rate of fire shrinks by the factor 1 - v.
            tempTower.rateOfFire -= tempTower.rateOfFire * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.FireRate].GetValue();

            reader.ReadToFollowing("Damage");
            tempTower.damage = reader.ReadElementContentAsFloat();
            // Damage grows by the factor 1 + v.
            tempTower.damage += tempTower.damage * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.DamageIncrease].GetValue();

            reader.ReadToFollowing("Cost");
            tempTower.cost = reader.ReadElementContentAsInt();
            // baseCost keeps the XML price from before the talent discount.
            tempTower.baseCost = tempTower.cost;
            float tempFloat = tempTower.cost;
            tempFloat -= tempFloat * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.TowerCost].GetValue();
            // The discounted price is truncated: 150 with a discount of 0.15 gives 127.5, stored
            // as 127.
            tempTower.cost = (int)tempFloat;

            reader.ReadToFollowing("UpgradeCost");
            float temp = reader.ReadElementContentAsFloat();
            temp -= temp * StaticUtilities.GetGame().Stats.talents.TalentDictionary[TalentType.UpgradeCost].GetValue();
            // Upgrade cost gets the same truncating discount, from the upgrade-cost talent.
            tempTower.UpgradeCost = (int)temp;

            reader.ReadToFollowing("ModelScale");
            tempTower.Scale = reader.ReadElementContentAsFloat();
            // Starts uniform; the switch below may then widen X and Z.
            tempTower.v3Scale = new Vector3(tempTower.Scale, tempTower.Scale, tempTower.Scale);

            // testing laser scale hack
            switch (tempTower.towerType)
            {
                // Most types add 20 units to X and Z on top of the uniform scale and the flame
                // thrower adds 30, while Y is left as read; Range, Speed and Damage keep a uniform
                // scale.
                case TowerTypes.Laser:
                    tempTower.v3Scale.X += 20.0f;
                    tempTower.v3Scale.Z += 20.0f;
                    break;

                case TowerTypes.BouncingBetty:
                    tempTower.v3Scale.X += 20.0f;
                    tempTower.v3Scale.Z += 20.0f;
                    break;

                case TowerTypes.FlameThrower:
                    tempTower.v3Scale.X += 30.0f;
                    tempTower.v3Scale.Z += 30.0f;
                    break;

                case TowerTypes.Stasis:
                    tempTower.v3Scale.X += 20.0f;
                    tempTower.v3Scale.Z += 20.0f;
                    break;

                case TowerTypes.Artillery:
                    tempTower.v3Scale.X += 20.0f;
                    tempTower.v3Scale.Z += 20.0f;
                    break;

                case TowerTypes.AirToAir:
                    tempTower.v3Scale.X += 20.0f;
                    tempTower.v3Scale.Z += 20.0f;
                    break;

                case TowerTypes.Warp:
                    tempTower.v3Scale.X += 20.0f;
                    tempTower.v3Scale.Z += 20.0f;
                    break;

                case TowerTypes.Range:
                    break;

                case TowerTypes.Speed:
                    break;

                case TowerTypes.Damage:
                    break;
            }

            // Throws if the same ID appears twice in the XML.
            TowerType.Add((int)tempTower.towerType, tempTower);
        }

        /// <summary>
        /// Returns the talent-discounted price; throws if the type was not loaded from XML.
        /// </summary>
        public int GetTowerCost(TowerTypes towerType)
        {
            return TowerType[(int)towerType].cost;
        }

        /// <summary>
        /// Enters building mode with a fresh ghost cloned from the type's prototype. Update moves
        /// and places it; the collision radius chosen here carries over to the placed tower,
        /// because placement clones the ghost.
        /// </summary>
        public void CreateTower(TowerTypes towerType)
        {
            state = CurrentState.Building;
            reticle.currentState = Recticle.State.Build;

            createType = towerType;
            tempTower = TowerType[(int)createType].Clone();
            // Range-finder scale is fire radius / 100, so a radius of 600 gives 6.
            RangeActor.Scale = (TowerType[(int)createType].fireRadius / TowerManager.baseActorSize);
            // The centre is provisional; Update recentres the sphere on the aimed point every
            // frame.
            BoundingSphere boundingSphere = new BoundingSphere(tempTower.Position, 1.0f);

            // The base radius starts at 1: most types set it to 4 (Warp to 4.4), while the flame
            // thrower multiplies it to 5 and Speed and Damage multiply it to 4.
            switch (tempTower.towerType)
            {
                case TowerTypes.Laser:
                    boundingSphere.Radius = 4.0f;
                    break;

                case TowerTypes.BouncingBetty:
                    boundingSphere.Radius = 4.0f;
                    break;

                case TowerTypes.FlameThrower:
                    boundingSphere.Radius *= 5.0f;
                    break;

                case TowerTypes.Stasis:
                    boundingSphere.Radius = 4.0f;
                    break;

                case TowerTypes.Artillery:
                    boundingSphere.Radius = 4.0f;
                    break;

                case TowerTypes.AirToAir:
                    boundingSphere.Radius = 4.0f;
                    break;

                case TowerTypes.Warp:
                    boundingSphere.Radius = 4.4f;
                    break;

                case TowerTypes.Range:
                    boundingSphere.Radius = 4.0f;
                    break;

                case TowerTypes.Speed:
                    boundingSphere.Radius *= 4.0f;
                    break;

                case TowerTypes.Damage:
                    boundingSphere.Radius *= 4.0f;
                    break;
            }

            tempTower.collisionSphere = boundingSphere;
            // Final radius is the base times the model scale times 1.25; a base of 4 with Scale 2
            // gives 10.
            tempTower.collisionSphere.Radius *= (tempTower.Scale * 1.25f);
        }

        /// <summary>
        /// Only switches mode; Update does the picking and selling. Clearing both hover flags makes
        /// the first hovered tower post its prompt.
        /// </summary>
        public void SellTower()
        {
            state = CurrentState.Selling;
            reticle.currentState = Recticle.State.Sell;
            isSelectedThisFrame = false;
            isSelectedLastFrame = false;
        }

        /// <summary>
        /// Only switches mode, like SellTower; Update does the picking and charging.
        /// </summary>
        public void UpgradeTower()
        {
            state = CurrentState.Upgrading;
            reticle.currentState = Recticle.State.Upgrade;
            isSelectedThisFrame = false;
            isSelectedLastFrame = false;
        }

        /// <summary>
        /// Runs once per frame: advances the range-finder value, updates every tower against the
        /// live enemies, then runs the block for the current mode. A block that sets state to
        /// Normal keeps the later mode blocks from running in the same call.
        /// </summary>
        public void Update(ref GameTime gameTime, ref EnemyManager enemyManager)
        {
            rf_bouncer.Update(ref gameTime);
            // DrawRangeFinder reads this value, so it only changes when Update runs.
            transparencyScaler = rf_bouncer.result;

            for(int i = 0; i < Towers.Count; ++i)
            {
                // All towers are updated in every mode, so building, selling or upgrading does not
                // pause them.
                Towers[i].Update(ref gameTime, ref enemyManager.liveEnemies);
            }

            // "Upgrading" Logic
            if (state == CurrentState.Upgrading)
            {
                // The same aimed point the ghost uses when building: 10000 units out along the
                // camera direction from the origin.
                SelectorBoundingSphere.Center = Vector3.Normalize(cam.Position) * 10000;

                int upgradeCost = 0;
                reticle.color = Color.Orange;
                // Backwards scan; the first tower whose body meets the selector is the only one
                // handled this frame, because every path through a hit ends in break.
                for(int i = Towers.Count - 1; i > -1; --i)
                {
                    if (Towers[i].collisionSphere.Intersects(SelectorBoundingSphere))
                    {
                        // Moving straight from one tower to another clears the old prompt and
                        // resets the edge flag, so the new tower's prompt is posted below.
                        if(lastSelectedTower != null && lastSelectedTower != Towers[i])
                        {
                            messagePane.ClearMessage();
                            isSelectedLastFrame = false;
                        }
                        
                        lastSelectedTower = Towers[i];
                        isSelectedThisFrame = true;
                        upgradeCost = Towers[i].UpgradeCost;

                        // Reticle colour: orange at the level cap, green if the credits cover the
                        // upgrade, red otherwise.
                        if (Towers[i].currentUpgradeLevel >= 3)
                        {
                            reticle.color = Color.Orange;
                        }
                        else if (commons.credits >= Towers[i].UpgradeCost)
                        {
                            reticle.color = Color.Green;
                        }
                        else
                        {
                            reticle.color = Color.Red;
                        }

                        // A confirm needs a left click or pad A, a level below 3 and enough
                        // credits; otherwise nothing happens and the prompt stays.
                        if ((input.WasButtonPressed(1, InputManager.ButtonType.A) ||
                            input.IsMouseClick(InputManager.MouseButtonType.Left)) &&
                            Towers[i].currentUpgradeLevel < 3 &&
                            commons.credits >= Towers[i].UpgradeCost)
                        {
                            // A booster's old effect is taken off its neighbours before the
                            // upgrade and put back after it, so neighbours end up with the new
                            // level's boost in place of the old one.
                            if (Towers[i].towerType == TowerTypes.Range ||
                                Towers[i].towerType == TowerTypes.Speed ||
                                Towers[i].towerType == TowerTypes.Damage)
                            {
                                foreach (Tower boostTowers in Towers)
                                {
                                    if (boostTowers.collisionSphere.Intersects(Towers[i].aiSphere))
                                    {
                                        boostTowers.RemoveBoost(Towers[i]);
                                    }
                                }
                            }

                            // upgradeCost was read before Upgrade runs, so the amount charged is
                            // the one shown in the prompt.
                            commons.credits -= upgradeCost;
                            Towers[i].Upgrade();
                            SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_UpgradeTower, 0.0f, Vector3.Zero);

                            if (Towers[i].towerType == TowerTypes.Range ||
                                Towers[i].towerType == TowerTypes.Speed ||
                                Towers[i].towerType == TowerTypes.Damage)
                            {
                                foreach (Tower boostTowers in Towers)
                                {
                                    if (boostTowers.collisionSphere.Intersects(Towers[i].aiSphere))
                                    {
                                        boostTowers.Boost(Towers[i]);
                                    }
                                }
                            }

                            // A successful upgrade ends the mode, so each UpgradeTower call allows
                            // one upgrade.
                            messagePane.ClearAllMessages();
                            lastSelectedTower = null;
                            isSelectedLastFrame = false;
                            isSelectedThisFrame = false;
                            state = CurrentState.Normal;
                            reticle.currentState = Recticle.State.Normal;
                            break;
                        }

                        // Hovering without confirming also stops the scan at this tower.
                        break;
                    }
                    else
                    {
                        // Reached only for towers tested before any hit; with an empty list the
                        // flag keeps its previous value.
                        isSelectedThisFrame = false;
                    }
                }

                // Rising edge posts the price, or the max-level message at level 3 and above;
                // falling edge clears the prompt.
                if (isSelectedThisFrame && !isSelectedLastFrame)
                {
                    if (lastSelectedTower.currentUpgradeLevel < 3)
                    {
                        messagePane.AddMessage(TextMessages[64] + upgradeCost.ToString(), MessagePane.MsgOptions.SelectCancel);
                    }
                    else
                    {
                        reticle.color = Color.Orange;
                        messagePane.AddMessage(TextMessages[68], MessagePane.MsgOptions.SelectCancel);
                    }
                }
                else if (!isSelectedThisFrame && isSelectedLastFrame)
                {
                    messagePane.ClearMessage();
                }

                // Saved for the next frame's edge test and for DrawRangeRing in this frame.
                isSelectedLastFrame = isSelectedThisFrame;

                // Cancel accepts B, Escape, pad B or any d-pad direction; the return ends Update
                // for this frame.
                if (input.WasKeyPressed(Keys.B) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.B) ||
                    input.WasKeyPressed(Keys.Escape) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Down) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Left) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Right) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Up))
                {
                    lastSelectedTower = null;
                    SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_HUD_TowerCancel, 0.0f, Vector3.Zero);
                    state = CurrentState.Normal;
                    reticle.currentState = Recticle.State.Normal;
                    messagePane.ClearAllMessages();
                    return;
                }
            }

            // "Selling" Logic
            if (state == CurrentState.Selling)
            {
                SelectorBoundingSphere.Center = Vector3.Normalize(cam.Position) * 10000;

                int sellingPrice = 0;
                for (int i = Towers.Count - 1; i > -1; --i)
                {
                    if (Towers[i].collisionSphere.Intersects(SelectorBoundingSphere))
                    {
                        if (lastSelectedTower != null && lastSelectedTower != Towers[i])
                        {
                            messagePane.ClearMessage();
                            isSelectedLastFrame = false;
                        }

                        lastSelectedTower = Towers[i];
                        isSelectedThisFrame = true;
                        // Sell price is 75% of the tower's stored cost, truncated; nothing spent
                        // on upgrades is included. A cost of 135 yields 101.
                        sellingPrice = (int)(Towers[i].cost * .75);

                        if (input.WasButtonPressed(1, InputManager.ButtonType.A) ||
                            input.IsMouseClick(InputManager.MouseButtonType.Left))
                        {
                            // A sold booster's effect is removed from every tower whose body lies
                            // within its range before the booster goes.
                            if (Towers[i].towerType == TowerTypes.Range ||
                                Towers[i].towerType == TowerTypes.Speed ||
                                Towers[i].towerType == TowerTypes.Damage)
                            {
                                foreach (Tower boostTowers in Towers)
                                {
                                    if (boostTowers.collisionSphere.Intersects(Towers[i].aiSphere))
                                    {
                                        boostTowers.RemoveBoost(Towers[i]);
                                    }
                                }
                            }

                            // The credited amount is the same truncated 75% shown in the prompt.
                            commons.credits += (int)(Towers[i].cost * .75);
                            // The tower is unregistered from collisions so its spot can be built
                            // on again; RemoveAt inside the loop is followed at once by break, so
                            // the index is not reused.
                            this.collisionManager.CollisionSpheres.Remove(Towers[i].collisionSphere);
                            this.towerResistanceObject.RemoveTower(Towers[i].towerType);
                            Towers.RemoveAt(i);
                            SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_SellTower, 0.0f, Vector3.Zero);
                            messagePane.ClearAllMessages();
                            lastSelectedTower = null;
                            isSelectedLastFrame = false;
                            isSelectedThisFrame = false;
                            state = CurrentState.Normal;
                            reticle.currentState = Recticle.State.Normal;
                            break;
                        }

                        break;
                    }
                    else
                    {
                        isSelectedThisFrame = false;
                    }
                }

                if (isSelectedThisFrame && !isSelectedLastFrame)
                {
                    // Rising edge posts the sale price; falling edge clears it.
                    messagePane.AddMessage(TextMessages[12] + sellingPrice.ToString(), MessagePane.MsgOptions.SelectCancel);
                }
                else if (!isSelectedThisFrame && isSelectedLastFrame)
                {
                    messagePane.ClearMessage();
                }

                isSelectedLastFrame = isSelectedThisFrame;

                if (input.WasKeyPressed(Keys.B) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.B) ||
                    input.WasKeyPressed(Keys.Escape) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Down) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Left) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Right) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Up))
                {
                    lastSelectedTower = null;
                    SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_HUD_TowerCancel, 0.0f, Vector3.Zero);
                    state = CurrentState.Normal;
                    reticle.currentState = Recticle.State.Normal;
                    messagePane.ClearAllMessages();
                    return;
                }
            }

            // "Building" Logic
            if (state == CurrentState.Building)
            {
                // Rebuilt every frame so DrawAllRangeRings shows only towers near the current aim.
                BuildingRangeCollisions.Clear();

                // The ghost follows the aimed point 10000 units out along the camera direction
                // from the origin, so every placed tower sits at that distance.
                tempTower.Position = Vector3.Normalize(cam.Position) * 10000;
                tempTower.collisionSphere.Center = tempTower.Position;

                // define the collision spheres to check against.

                this.isColliding = this.collisionManager.DoesSphereCollide(ref tempTower.collisionSphere);
                this.BuildingRanges.Center = tempTower.Position;
                bool multiTowerCheck = false;
                switch(this.tempTower.towerType)
                {
                    case TowerTypes.Range:
                        multiTowerCheck = true;
                        break;
                    case TowerTypes.Speed:
                        multiTowerCheck = true;
                        break;
                    case TowerTypes.Damage:
                        multiTowerCheck = true;
                        break;
                    default:
                        break;
                }

                // For a booster ghost a tower is listed when its body sphere meets the 2000-radius
                // query sphere; for any other ghost, when its firing-range sphere does.
                if(multiTowerCheck == true)
                {
                    foreach (Tower t in this.Towers)
                    {
                        if (t.collisionSphere.Intersects(this.BuildingRanges))
                        {
                            this.BuildingRangeCollisions.Add(t);
                        }
                    }
                }
                else
                {
                    foreach (Tower t in this.Towers)
                    {
                        if(t.aiSphere.Intersects(this.BuildingRanges))
                        {
                            this.BuildingRangeCollisions.Add(t);
                        }
                    }
                }
                
                // Aligns the ghost with the camera, then adds a -90 degree pitch.
                tempTower.Rotation = cam.Rotation;
                tempTower.Rotation *= Quaternion.CreateFromYawPitchRoll(0.0f, MathHelper.ToRadians(-90.0f), 0.0f);

                // BACK OUT
                if(input.WasKeyPressed(Keys.B) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.B) ||
                    input.WasKeyPressed(Keys.Escape) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Down) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Left) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Right) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.D_Up))
                {
                    SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_HUD_TowerCancel, 0.0f, Vector3.Zero);
                    state = CurrentState.Normal;
                    reticle.currentState = Recticle.State.Normal;
                    cameraControler.MouseLook = false;
                    messagePane.ClearAllMessages();
                }

                // "Building"
                if (input.IsMouseClick(InputManager.MouseButtonType.Left) ||
                    input.WasButtonPressed(1, InputManager.ButtonType.A) ||
                    input.WasKeyPressed(Keys.Enter))
                {
                    // Placement is refused with a cancel sound while the ghost overlaps a
                    // registered sphere; the mode stays Building so the player can aim again.
                    if (!isColliding)
                    {
                        cameraControler.MouseLook = false;

                        // hack to setup AI range radius
                        tempTower.aiSphere.Radius = tempTower.fireRadius;
                        // The range sphere is set on the ghost before cloning so the placed tower
                        // inherits it, and the turret starts facing the same way as the body.
                        tempTower.aiSphere.Center = tempTower.Position;
                        tempTower.turretRotation = tempTower.Rotation;

                        // The clone becomes the placed tower with its own AI and weapon; the ghost
                        // stays in use until the next CreateTower.
                        Tower t1 = tempTower.Clone();
                        t1.AI = new TowerAI(t1);
                        t1.SetWeapon(t1);

                        // Booster types reuse their rateOfFire stat as the size of their boost:
                        // Range stores it in fireRadiusModifier, Speed in rateOfFireModifier,
                        // Damage in damageModifier.
                        switch (t1.towerType)
                        {
                            case TowerTypes.Range:
                                t1.fireRadiusModifier = t1.rateOfFire;
                                break;

                            case TowerTypes.Speed:
                                t1.rateOfFireModifier = t1.rateOfFire;
                                break;

                            case TowerTypes.Damage:
                                t1.damageModifier = t1.rateOfFire;
                                break;

                            default:
                                break;
                        }

                        // test if it is a boost tower and apply to current towers in range
                        if (t1.towerType == TowerTypes.Range ||
                            t1.towerType == TowerTypes.Speed ||
                            t1.towerType == TowerTypes.Damage)
                        {
                            foreach (Tower towers in Towers)
                            {
                                if (towers.collisionSphere.Intersects(t1.aiSphere))
                                {
                                    towers.Boost(t1);
                                }
                            }
                        }

                        // test then loop through towers and add boosts from booster towers
                        if(t1.towerType != TowerTypes.Range &&
                            t1.towerType != TowerTypes.Speed &&
                            t1.towerType != TowerTypes.Damage)
                        {
                            foreach(Tower towers in Towers)
                            {
                                if(towers.aiSphere.Intersects(t1.collisionSphere))
                                {
                                    t1.Boost(towers);
                                }
                            }
                        }

                        // Boosts are worked out before t1 joins Towers, so it never meets itself
                        // in the loops above.
                        Towers.Add(t1);
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_Objects_PlaceTower, 0.0f, Vector3.Zero);
                        // Registering the sphere keeps later ghosts from overlapping this tower.
                        collisionManager.AddCollisionSphere(ref t1.collisionSphere);
                        state = CurrentState.Normal;
                        reticle.currentState = Recticle.State.Normal;
                        messagePane.ClearMessage();
                        input.Update(gameTime);
                        // Charges the talent-discounted cost; no balance check is made in this
                        // method.
                        commons.credits -= t1.cost;
                        this.towerResistanceObject.AddTower(t1.towerType);
                    }
                    else
                    {
                        SoundInterface.PlayGamePlaySFX(GamePlaySFX.SFX_HUD_TowerCancel, 0.0f, Vector3.Zero);
                    }
                }
            }

            
        }

        /// <summary>
        /// Draws every placed tower, then the ghost when building. Towers are drawn grouped by
        /// type: the outer loop runs type values 0 to 9 and the inner loop picks the towers with
        /// that value, so only types whose integer value is in that range are drawn.
        /// </summary>
        public void DrawTowers(ref GameTime gameTime)
        {
            for (int k = 0; k < 10; k++)
            {
                foreach (Tower T1 in Towers)
                {
                    if ((int)T1.towerType == k)
                    {
                        // Parameters are set before Begin so they take effect for the pass without
                        // a separate commit.
                        lightingEffect.Parameters["brightness"].SetValue(1.5f);

                        lightingEffect.Parameters["View"].SetValue(cam.View);
                        lightingEffect.Parameters["Projection"].SetValue(cam.Projection);
                        // Draws the model that matches the tower's current upgrade level.
                        foreach (ModelMesh mesh in TowerModels[(int)T1.towerType][T1.currentUpgradeLevel].Meshes)
                        {
                            lightingEffect.Parameters["diffuseTexture"].SetValue(TowerTextures[(int)T1.towerType]);
                            // Meshes under a bone named Turret use turretRotation so the turret
                            // can turn apart from the base; every other mesh uses the body
                            // Rotation.
                            if (mesh.ParentBone.Parent.Name == "Turret")
                            {
                                lightingEffect.Parameters["World"].SetValue(Matrix.Identity *
                                                                            Matrix.CreateScale(T1.v3Scale) *
                                                                            Matrix.CreateFromQuaternion(T1.turretRotation) *
                                                                            Matrix.CreateTranslation(T1.Position));
                            }

                            else
                            {
                                lightingEffect.Parameters["World"].SetValue(Matrix.Identity *
                                                                            Matrix.CreateScale(T1.v3Scale) *
                                                                            Matrix.CreateFromQuaternion(T1.Rotation) *
                                                                            Matrix.CreateTranslation(T1.Position));
                            }
                            foreach (ModelMeshPart meshPart in mesh.MeshParts)
                            {
                                // Per part: bind the mesh's vertex buffer, declaration and index
                                // buffer, then draw the part inside the first pass of the effect.
                                cam.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                                cam.graphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;
                                cam.graphicsDevice.Indices = mesh.IndexBuffer;
                                lightingEffect.Begin();

                                lightingEffect.CurrentTechnique.Passes[0].Begin();
                                cam.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.BaseVertex, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount);

                                lightingEffect.CurrentTechnique.Passes[0].End();
                                lightingEffect.End();
                            }

                        }
                    }
                }
            }
            if (state == CurrentState.Building)
            {
                // Brightness falls from 2.0 toward 1.0 over each second and then jumps back: at
                // 3.25 s it is 2.0 - 0.25 = 1.75.
                lightingEffect.Parameters["brightness"].SetValue(2.0f - (float)gameTime.TotalGameTime.TotalSeconds % 1);

                lightingEffect.Parameters["View"].SetValue(cam.View);
                lightingEffect.Parameters["Projection"].SetValue(cam.Projection);
                // The ghost always uses the level 0 model, and all its meshes, the turret
                // included, use the body rotation.
                foreach (ModelMesh mesh in TowerModels[(int)this.tempTower.towerType][0].Meshes)
                {
                    lightingEffect.Parameters["diffuseTexture"].SetValue(TowerTextures[(int)this.tempTower.towerType]);

                    lightingEffect.Parameters["World"].SetValue(Matrix.Identity * 
                                                                Matrix.CreateScale(this.tempTower.v3Scale) * 
                                                                Matrix.CreateFromQuaternion(this.tempTower.Rotation) * 
                                                                Matrix.CreateTranslation(this.tempTower.Position));
                    

                    foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    {
                        cam.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                        cam.graphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;
                        cam.graphicsDevice.Indices = mesh.IndexBuffer;

                        lightingEffect.Begin();

                        lightingEffect.CurrentTechnique.Passes[0].Begin();
                        cam.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.BaseVertex, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount);

                        lightingEffect.CurrentTechnique.Passes[0].End();
                        lightingEffect.End();
                    }
                }
            }
        }

        /// <summary>
        /// Draws the range ring of the tower hovered in sell or upgrade mode; isSelectedLastFrame
        /// already holds this frame's hover result once Update has run.
        /// </summary>
        public void DrawRangeRing(ref GameTime gameTime)
        {
            if(this.lastSelectedTower != null && this.isSelectedLastFrame == true)
            {
                RangeRingEffect.Parameters["brightness"].SetValue(0.75f);
                RangeRingEffect.Parameters["View"].SetValue(cam.View);
                RangeRingEffect.Parameters["Projection"].SetValue(cam.Projection);
                RangeRingEffect.Parameters["inTime"].SetValue((float)gameTime.TotalGameTime.TotalSeconds);

                foreach (ModelMesh mesh in RangeRing.Meshes)
                {
                    RangeRingEffect.Parameters["diffuseTexture"].SetValue(RangeRingTexture);

                    // The ring mesh is scaled by fire radius / 200, so a radius of 600 draws at
                    // scale 3.
                    RangeRingEffect.Parameters["World"].SetValue(Matrix.Identity *
                                                                 Matrix.CreateScale(this.lastSelectedTower.GetFireRadius() / 200.0f) *
                                                                 Matrix.CreateFromQuaternion(this.lastSelectedTower.Rotation) *
                                                                 Matrix.CreateTranslation(this.lastSelectedTower.Position));

                    foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    {
                        cam.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                        cam.graphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;
                        cam.graphicsDevice.Indices = mesh.IndexBuffer;

                        RangeRingEffect.Begin();
                        RangeRingEffect.CurrentTechnique.Passes[0].Begin();
                        cam.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.BaseVertex, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount);
                        RangeRingEffect.CurrentTechnique.Passes[0].End();
                        RangeRingEffect.End();
                    }
                }
            }
        }

        /// <summary>
        /// While building, draws a ring for each tower Update collected in BuildingRangeCollisions,
        /// scaled the same way as in DrawRangeRing.
        /// </summary>
        public void DrawAllRangeRings(ref GameTime gameTime)
        {
            if(this.state == CurrentState.Building)
            {
                foreach(Tower t in this.BuildingRangeCollisions)
                {
                    // Shared parameters are set again for every tower; only World differs between
                    // towers.
                    RangeRingEffect.Parameters["brightness"].SetValue(0.75f);
                    RangeRingEffect.Parameters["View"].SetValue(cam.View);
                    RangeRingEffect.Parameters["Projection"].SetValue(cam.Projection);
                    RangeRingEffect.Parameters["inTime"].SetValue((float)gameTime.TotalGameTime.TotalSeconds);

                    foreach (ModelMesh mesh in RangeRing.Meshes)
                    {
                        RangeRingEffect.Parameters["diffuseTexture"].SetValue(RangeRingTexture);

                        RangeRingEffect.Parameters["World"].SetValue(Matrix.Identity *
                                                                     Matrix.CreateScale(t.GetFireRadius() / 200.0f) *
                                                                     Matrix.CreateFromQuaternion(t.Rotation) *
                                                                     Matrix.CreateTranslation(t.Position));

                        foreach (ModelMeshPart meshPart in mesh.MeshParts)
                        {
                            cam.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                            cam.graphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;
                            cam.graphicsDevice.Indices = mesh.IndexBuffer;

                            RangeRingEffect.Begin();
                            RangeRingEffect.CurrentTechnique.Passes[0].Begin();
                            cam.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.BaseVertex, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount);
                            RangeRingEffect.CurrentTechnique.Passes[0].End();
                            RangeRingEffect.End();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the range-finder disc around the aimed point while building. Its size follows
        /// RangeActor.Scale from CreateTower, and the shader receives transparencyScaler as its
        /// time and the current isColliding flag.
        /// </summary>
        public void DrawRangeFinder(ref GameTime gameTime)
        {
            if (state == CurrentState.Building)
            {
                direction = Vector3.Normalize(cam.Position - Vector3.Zero);

                RangeActor.Position = direction * 5000.0f;

                // CreateBillboard already places its result at RangeActor.Position, and the World
                // below adds that translation again, so the plane ends up 10000 units out, the
                // same distance as the ghost tower.
                billBoard = Matrix.CreateBillboard(RangeActor.Position, cam.Position, cam.Up, cam.Forward);

                alphaEffect.Parameters["World"].SetValue(Matrix.CreateScale(RangeActor.Scale) * billBoard * Matrix.CreateTranslation(RangeActor.Position));
                alphaEffect.Parameters["View"].SetValue(cam.View);
                alphaEffect.Parameters["Projection"].SetValue(cam.Projection);
                alphaEffect.Parameters["diffuseTexture"].SetValue(rangeTexture);
                alphaEffect.Parameters["alphaMask"].SetValue(rangeMask);
                alphaEffect.Parameters["time"].SetValue(transparencyScaler);
                alphaEffect.Parameters["colliding"].SetValue(isColliding);

                foreach (ModelMesh mesh in rangePlane.Meshes)
                {
                    foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    {
                        cam.graphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                        cam.graphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;
                        cam.graphicsDevice.Indices = mesh.IndexBuffer;

                        alphaEffect.Begin();

                        alphaEffect.CurrentTechnique.Passes[0].Begin();
                        cam.graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.BaseVertex, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount);
                        alphaEffect.CurrentTechnique.Passes[0].End();
                        alphaEffect.End();
                    }
                }
            }
        }

        /// <summary>
        /// True when credits cover the talent-discounted cost, with equal amounts counting as
        /// affordable; throws if the type was not loaded.
        /// </summary>
        public bool CanAfford(TowerTypes t)
        {
            if(commons.credits >= TowerType[(int)t].cost)
            {
                return true;
            }

            return false;
        }
    }
}
