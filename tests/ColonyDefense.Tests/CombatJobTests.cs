using System;
using System.Collections;
using System.Collections.Generic;
using ColonyDefense;
using ColonyDefense.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ColonyDefense.Tests
{
    public class CombatJobTests
    {
        /// <summary>
        /// Casts whatever GameDriver.Field returns for the named member. A wrong T throws
        /// InvalidCastException.
        /// </summary>
        private static T F<T>(object target, string name)
        {
            return (T)GameDriver.Field(target, name);
        }

        private static ICollection Dialogs(GameDriver d)
        {
            // The dialogs are read as an ICollection, so only Count is relied on, whatever
            // collection type the dialog manager uses.
            return F<ICollection>(d.Screens.dialogManager, "dialogs");
        }

        /// <summary>From a fresh start into level n, past its briefing dialogs.</summary>
        private static GameLevel Play(GameDriver d, int n)
        {
            d.ToMainMenu();
            d.Screens.SwitchScreen(ScreenType.MainMenu, ScreenType.Level, "Level" + n);
            GameLevel level = d.WaitFor<GameLevel>();
            // The loop counts dialogs only after two ticks, and each Enter is expected to close
            // one briefing dialog. If Enter never empties the list, the loop does not end.
            d.Tick(2);
            while (Dialogs(d).Count > 0)
                d.Press(Keys.Enter);
            return level;
        }

        /// <summary>Puts the camera over the given direction, so the aim point is there.</summary>
        private static void Aim(GameLevel level, Vector3 direction)
        {
            // The camera sits 25000 units out along the normalized direction. A direction of any
            // length, such as an enemy's position, gives the same aim.
            F<Camera>(level, "camera").Position = Vector3.Normalize(direction) * 25000;
        }

        private static void Build(GameDriver d, Keys key)
        {
            d.Press(key);
            d.Press(Keys.Enter);
        }

        /// <summary>Kills every live enemy through the enemies' health until the level is won.</summary>
        private static void KillAllUntilWon(GameDriver d, GameLevel level)
        {
            EnemyManager em = F<EnemyManager>(level, "enemyManager");
            // The loop runs at most 200 * 60 = 12000 ticks and stops at the first dialog, which is
            // expected to be the win summary. Health is zeroed again on every tick, so enemies
            // that spawn later also die.
            for (int i = 0; i < 200 * 60 && Dialogs(d).Count == 0; i++)
            {
                foreach (Enemy e in em.liveEnemies)
                    e.Health = 0;
                d.Tick();
            }
        }

        [Fact]
        public void BuildTowerChargesCostAndRefusesWhatCannotBeBuilt()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            TowerManager tm = F<TowerManager>(level, "towerManager");
            Commons c = F<Commons>(level, "commons");

            Aim(level, Vector3.UnitX);
            // A refused build must leave the tower manager in Normal, with no build mode started.
            d.Press(Keys.F4); // Stasis is locked on level 1
            Assert.Equal(TowerManager.CurrentState.Normal, tm.state);

            Build(d, Keys.F1);
            Assert.Single(tm.Towers);
            // Level 1 starts with 525 credits and a laser costs 100, which leaves 425.
            Assert.Equal(425, c.credits);
            Assert.Equal(TowerManager.CurrentState.Normal, tm.state);

            Build(d, Keys.F1); // the site is taken: still building
            Assert.Equal(TowerManager.CurrentState.Building, tm.state);
            Assert.Single(tm.Towers);
            d.Press(Keys.Escape);
            Assert.Equal(TowerManager.CurrentState.Normal, tm.state);

            Aim(level, Vector3.UnitY);
            // Worked credits: two F2 towers at 150 each take 425 down to 125. The F3 tower then
            // costs exactly 125, so the credits end at 0.
            Build(d, Keys.F2);
            Aim(level, Vector3.UnitZ);
            Build(d, Keys.F2);
            Aim(level, -Vector3.UnitX);
            Build(d, Keys.F3);
            Assert.Equal(4, tm.Towers.Count);
            Assert.Equal(0, c.credits);
            d.Press(Keys.F1); // can't afford
            Assert.Equal(TowerManager.CurrentState.Normal, tm.state);
        }

        [Fact]
        public void UpgradeRaisesLevelForItsCostUntilMaxOrShortOfCredits()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            TowerManager tm = F<TowerManager>(level, "towerManager");
            Commons c = F<Commons>(level, "commons");
            Aim(level, Vector3.UnitX);
            Build(d, Keys.F1);
            Tower laser = tm.Towers[0];

            d.Press(Keys.F11);
            d.Click(640, 360);
            // F11 enters upgrade mode. The click at 640,360 picks the laser built along the
            // current aim. The first upgrade costs 100: 425 - 100 = 325.
            Assert.Equal(1, laser.currentUpgradeLevel);
            Assert.Equal(325, c.credits);
            // Three more tries raise the level only twice, for 75 credits together (325 - 250).
            // The test expects level 3 to refuse any further upgrade.
            for (int i = 0; i < 3; i++)
            {
                d.Press(Keys.F11);
                d.Click(640, 360);
            }
            Assert.Equal(3, laser.currentUpgradeLevel);
            Assert.Equal(250, c.credits);
            d.Press(Keys.Escape);

            Aim(level, Vector3.UnitY);
            Build(d, Keys.F2); // 100 credits left, its upgrade costs 125
            d.Press(Keys.F11);
            d.Click(640, 360);
            Assert.Equal(0, tm.Towers[1].currentUpgradeLevel);
            Assert.Equal(100, c.credits);
        }

        [Fact]
        public void SellRefundsThreeQuartersAndFreesTheSite()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            TowerManager tm = F<TowerManager>(level, "towerManager");
            Commons c = F<Commons>(level, "commons");
            CollisionManager cm = F<CollisionManager>(level, "collisionManager");
            int spheres = cm.CollisionSpheres.Count;
            Aim(level, Vector3.UnitX);
            Build(d, Keys.F1);

            d.Press(Keys.F12);
            d.Click(640, 360);
            // Selling refunds three quarters of the laser's 100: 425 + 75 = 500. The collision
            // sphere count returning to its earlier value shows the site is freed, and the rebuild
            // below succeeds there.
            Assert.Empty(tm.Towers);
            Assert.Equal(500, c.credits);
            Assert.Equal(spheres, cm.CollisionSpheres.Count);

            Build(d, Keys.F1);
            Assert.Single(tm.Towers);
        }

        [Fact]
        public void TowersFireOnTheirOwnAndKillsPayCreditsAndSplitSplitters()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            // Credits per kill is raised through the talent level, so a tank's bounty of 10
            // becomes 12.
            d.Game.Stats.talents.TalentDictionary[TalentType.CreditsPerKill].currentLevel = 4; // +20 %
            Commons c = F<Commons>(level, "commons");
            EnemyManager em = F<EnemyManager>(level, "enemyManager");
            SpawnPointsController spc = F<SpawnPointsController>(level, "spawnPointsController");
            Vector3 spawn = spc.SpawnPoints[0].Position;
            Aim(level, spawn);
            Build(d, Keys.F1);
            // The second laser stands 1500 units from the spawn point, toward the path's first
            // waypoint. Aim normalizes this point into a direction.
            Aim(level, spawn + Vector3.Normalize(spc.SpawnPoints[0].paths[0].waypoints[0] - spawn) * 1500);
            Build(d, Keys.F1);

            // After two lasers the credits are 525 - 200 = 325. The loop runs up to 3600 ticks and
            // stops as soon as the first kill changes the credits.
            for (int i = 0; i < 60 * 60 && c.credits == 325; i++)
                d.Tick();
            Assert.Equal(325 + 12, c.credits); // a tank pays 10

            Enemy splitter = spc.GetEnemyByType(EnemyType.Splitter).Clone();
            splitter.path = spc.SpawnPoints[0].paths[0];
            splitter.Position = Vector3.Normalize(spawn) * 10000;
            em.AddEnemy(splitter);
            // A splitter whose health is zero is expected to leave the live list within one tick
            // and put its left and right halves in its place.
            splitter.Health = 0;
            d.Tick();
            Assert.DoesNotContain(splitter, em.liveEnemies);
            Assert.Contains(em.liveEnemies, e => e.TypeID == EnemyType.SplitterLeft);
            Assert.Contains(em.liveEnemies, e => e.TypeID == EnemyType.SplitterRight);
        }

        [Fact]
        public void IonCannonHitsEnemiesInItsSphereOnlyWhenCharged()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            Commons c = F<Commons>(level, "commons");
            EnemyManager em = F<EnemyManager>(level, "enemyManager");
            // Six seconds let the cannon charge. The first shot costs 5 credits (525 - 5 = 520).
            // The immediate second press fires nothing and costs nothing.
            d.Seconds(6);
            Aim(level, Vector3.UnitX);
            d.Press(Keys.Space);
            Assert.Equal(520, c.credits);
            d.Press(Keys.Space); // not charged
            Assert.Equal(520, c.credits);

            // The loop waits up to 2400 ticks for the first enemy before aiming the cannon at it.
            for (int i = 0; i < 40 * 60 && em.liveEnemies.Count == 0; i++)
                d.Tick();
            Enemy tank = em.liveEnemies[0];
            Aim(level, tank.Position);
            d.Press(Keys.Space);
            // The shot takes 150 off the tank's base health, which must kill it. The credits then
            // go 520 - 5 for the shot + 10 for the kill = 525.
            Assert.Equal(tank.BaseHealth - 150, tank.Health, 3);
            Assert.DoesNotContain(tank, em.liveEnemies);
            Assert.Equal(520 - 5 + 10, c.credits);
        }

        [Fact]
        public void WinningALevelRecordsUnlocksSavesAndPromotes()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            KillAllUntilWon(d, level);

            Statistics stats = d.Game.Stats;
            Assert.True(stats.LevelStats[1].LevelComplete);
            Assert.False(stats.LevelStats[2].LevelLocked);
            // Two talent points are the reward expected for a first win with no losses. The save
            // file read back must hold the same values.
            Assert.Equal(2, stats.talentPointsAvailable); // first win, no losses
            SaveFile saved = d.ReadSave();
            Assert.True(saved.s1.LevelComplete);
            Assert.Equal(2, saved.talentPointsAvailable);

            d.Press(Keys.Enter);
            d.WaitFor<LevelSelectScreen>();
            // After the summary is closed, the level-select screen shows exactly one dialog, and
            // it must be image based.
            Assert.IsType<DialogImageBased>(Assert.Single(Dialogs(d))); // the rank dialog, over the map
        }

        [Fact]
        public void WinningTheLastLevelEndsInTheCredits()
        {
            GameDriver d = new GameDriver();
            // Level 34 is the last level, so after its rank dialog one more report dialog comes
            // before the credits.
            GameLevel level = Play(d, 34);
            KillAllUntilWon(d, level);
            Assert.True(d.Game.Stats.LevelStats[34].LevelComplete);
            d.Press(Keys.Enter); // summary
            d.Press(Keys.Enter); // rank
            Assert.Single(Dialogs(d)); // ReconReports[35]
            d.Press(Keys.Enter);
            d.WaitFor<CreditsScreen>();
        }

        [Fact]
        public void FourthTowerOfATypeWarnsAndResistanceFollowsTheCount()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            TowerManager tm = F<TowerManager>(level, "towerManager");
            TowerResistance r = tm.towerResistanceObject;
            Vector3[] sites = { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, -Vector3.UnitX, -Vector3.UnitY };
            for (int i = 0; i < 3; i++)
            {
                Aim(level, sites[i]);
                Build(d, Keys.F1);
            }
            // Three towers of one type cost nothing in damage. Each further laser removes 10 % of
            // laser damage: 100 with the 4th tower gives 90, and with the 5th gives 80. Other
            // types such as the flamethrower stay at 100.
            Assert.Equal(100f, r.GetResistanceDamage(TowerTypes.Laser, 100f));
            Assert.Empty(Dialogs(d));

            Aim(level, sites[3]);
            Build(d, Keys.F1);
            Assert.Single(Dialogs(d));
            // While the warning dialog is open the level stops updating, and Enter resumes it.
            Assert.False(level.isUpdateable);
            Assert.Equal(90f, r.GetResistanceDamage(TowerTypes.Laser, 100f), 3);
            d.Press(Keys.Enter);
            Assert.True(level.isUpdateable);

            Aim(level, sites[4]);
            Build(d, Keys.F1);
            d.Press(Keys.Enter);
            Assert.Equal(80f, r.GetResistanceDamage(TowerTypes.Laser, 100f), 3);
            Assert.Equal(100f, r.GetResistanceDamage(TowerTypes.FlameThrower, 100f));

            // The aim is still at sites[4], so the first sale removes the fifth laser, and damage
            // drops back to 90. Selling at sites[3] leaves three lasers and restores 100.
            d.Press(Keys.F12);
            d.Click(640, 360);
            Assert.Equal(90f, r.GetResistanceDamage(TowerTypes.Laser, 100f), 3);
            Aim(level, sites[3]);
            d.Press(Keys.F12);
            d.Click(640, 360);
            Assert.Equal(100f, r.GetResistanceDamage(TowerTypes.Laser, 100f), 3);
        }

        [Fact]
        public void LevelMusicIsAGameplayTrackAndPlacingATowerPlaysItsCue()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            for (int n = 1; n <= 34; n++)
            {
                Commons c = new Commons();
                c.LoadCommons("Level" + n);
                // Each of the 34 levels is loaded into a fresh Commons. Its musicFile, less one,
                // must fall in the enum range from Music_Gameplay1 to Music_Gameplay8.
                Assert.InRange((GamePlayMusic)(c.musicFile - 1), GamePlayMusic.Music_Gameplay1, GamePlayMusic.Music_Gameplay8);
            }
            Aim(level, Vector3.UnitX);
            Build(d, Keys.F1);
            // The sound manager's active cues must include the tower placement cue while it is
            // still playing.
            List<Cue> cues = F<List<Cue>>(d.Game.soundManager, "activeCues");
            Assert.Contains(cues, q => q.Name == "SFX_Objects_PlaceTower" && q.IsPlaying);
        }

        [Fact]
        public void TowerAITargetsOnlyWhatItsWeaponCanReach()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            Dictionary<int, Tower> templates = F<Dictionary<int, Tower>>(F<TowerManager>(level, "towerManager"), "TowerType");
            SpawnPointsController spc = F<SpawnPointsController>(level, "spawnPointsController");
            Vector3 site = Vector3.UnitX * 10000;
            // Each enemy copy stands beside the site at 10000 on the X axis, offset along Y by the
            // given distance. Its collision sphere is moved with it, so distance checks see the
            // new place.
            Func<EnemyType, float, Enemy> enemy = (type, distance) =>
            {
                Enemy e = spc.GetEnemyByType(type).Clone();
                e.Position = site + Vector3.UnitY * distance;
                e.collisionSphere.Center = e.Position;
                return e;
            };
            Func<TowerTypes, List<Enemy>, Enemy> target = (type, enemies) =>
            {
                // A fresh clone of the tower template gets its position, AI sphere, weapon and AI
                // here. One Update with a zero GameTime then picks the target, which is read back
                // from the AI.
                Tower t = templates[(int)type].Clone();
                t.Position = site;
                t.aiSphere.Center = site;
                t.SetWeapon(t);
                t.AI = new TowerAI(t);
                GameTime gt = new GameTime();
                t.Update(ref gt, ref enemies);
                return F<Enemy>(t.AI, "target");
            };
            Enemy tank = enemy(EnemyType.NormalGround, 1000);
            Enemy fighter = enemy(EnemyType.NormalAir, 500);
            Enemy nearTank = enemy(EnemyType.NormalGround, 200);

            // The expected picks are as follows. The laser takes the fighter at 500 over the tank
            // at 1000. The flamethrower takes only the ground tank. The air-to-air tower takes the
            // fighter even with a tank nearer, at 200. The laser ignores a tank at 6000. The
            // damage tower targets nothing.
            Assert.Same(fighter, target(TowerTypes.Laser, new List<Enemy> { tank, fighter }));
            Assert.Same(tank, target(TowerTypes.FlameThrower, new List<Enemy> { tank, fighter }));
            Assert.Same(fighter, target(TowerTypes.AirToAir, new List<Enemy> { nearTank, fighter }));
            Assert.Null(target(TowerTypes.Laser, new List<Enemy> { enemy(EnemyType.NormalGround, 6000) }));
            Assert.Null(target(TowerTypes.Damage, new List<Enemy> { tank, fighter }));
        }

        [Fact]
        public void ParticleSystemRetiresByAgeAndCapsTheLiveCount()
        {
            GraphicsDevice device = null;
            // The particle system is built with nulls, no device and no content, so only its
            // counting logic runs here.
            ExplosionParticleSystem ps = new ExplosionParticleSystem(null, null, ref device); // 100 max, 2 s
            ps.Initialize();
            GameTime gt = new GameTime();
            Action<double> step = s => { GameDriver.Advance(gt, TimeSpan.FromSeconds(s)); ps.Update(ref gt); };

            // Worked ages, with a cap of 100 and a life of 2 s: 60 particles are added at 0 s. At
            // 1.5 s all 60 are live. Adding 60 more keeps only 40, reaching the cap of 100. At 2.5
            // s the first batch is 2.5 s old and retired, leaving 40. At 3.5 s the second batch is
            // exactly 2 s old and goes too, leaving 0.
            for (int i = 0; i < 60; i++)
                ps.AddParticle(Vector3.Zero, Vector3.Zero);
            step(1.5);
            Assert.Equal(60, F<int>(ps, "activeParticles"));
            for (int i = 0; i < 60; i++)
                ps.AddParticle(Vector3.Zero, Vector3.Zero);
            Assert.Equal(100, F<int>(ps, "activeParticles"));
            step(1.0);
            Assert.Equal(40, F<int>(ps, "activeParticles"));
            step(1.0);
            Assert.Equal(0, F<int>(ps, "activeParticles"));
        }

        /// <summary>A fresh tank of the level's type, standing at the given point and not yet in play.</summary>
        private static Enemy TankAt(GameLevel level, Vector3 position)
        {
            Enemy template = F<SpawnPointsController>(level, "spawnPointsController").GetEnemyByType(EnemyType.NormalGround);
            Enemy e = template.Clone();
            // The copy gets its own SpeedDot object, so a slow applied during a test is read from
            // that object and not from the template's.
            e.SpeedDot = template.SpeedDot.Clone();
            e.Position = position;
            e.collisionSphere.Center = position;
            return e;
        }

        [Fact]
        public void OlderTowerBarShortcutRefusesALockedTower()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            TowerManager tm = F<TowerManager>(level, "towerManager");
            InputManager input = F<InputManager>(level, "input");
            GraphicsDevice device = F<GraphicsDevice>(level, "graphicsDevice");
            ContentManager content = F<ContentManager>(level, "content");
            // The older button bar is built by hand from the level's input, device, content,
            // message pane and tower manager, and is driven by a single 1/60 s Update.
            ButtonManagerNew bar = new ButtonManagerNew(ref input, ref device, ref content);
            bar.SetMessages(F<MessagePane>(level, "messagePane"));
            bar.SetTowerManager(ref tm);

            // The keyboard is set directly, without Press. The tick lets the level's input see F4
            // held before the bar updates. The state stays set after this test.
            Keyboard.SetState(new KeyboardState(Keys.F4)); // Stasis is locked on level 1, 150 of 525 credits
            d.Tick();
            GameTime gt = GameDriver.Frame(1000 / 60.0);
            bar.Update(ref gt);
            Assert.Equal(TowerManager.CurrentState.Normal, tm.state);
        }

        [Fact]
        public void ClickOnTheRangeTowerStartsBuildingWithoutPlacingIt()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 12);
            TowerManager tm = F<TowerManager>(level, "towerManager");
            Aim(level, Vector3.UnitX);
            Button range = F<ButtonManagerV4>(level, "buttonManager").RangeTowerButton;
            // The click point is 10,10 inside the button, scaled by the resolution scale into
            // screen pixels. Clicking it must enter Building without placing a tower at the aim.
            Vector2 at = Vector2.Transform(range.GetButtonLocation() + new Vector2(10, 10), StaticUtilities.GetResolutionScale());

            d.Click((int)at.X, (int)at.Y);
            Assert.Empty(tm.Towers);
            Assert.Equal(TowerManager.CurrentState.Building, tm.state);
        }

        [Fact]
        public void DpadDownFromStasisStaysWhileArtilleryIsLocked()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 4);
            ButtonManagerV4 hud = F<ButtonManagerV4>(level, "buttonManager");
            // Four d-pad downs on level 4 must leave focus on the stasis button because artillery
            // is locked. One up then moves focus to the fire tower.
            for (int i = 0; i < 4; i++)
                d.PadFrame(new GamePadDPad(ButtonState.Released, ButtonState.Pressed, ButtonState.Released, ButtonState.Released), Vector2.Zero);
            Assert.True(hud.StasisTowerButton.GetFocus());
            d.PadFrame(new GamePadDPad(ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released), Vector2.Zero);
            Assert.True(hud.FireTowerButton.GetFocus());
        }

        [Fact]
        public void FlameBurnsNothingBeforeItFires()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            Aim(level, Vector3.UnitX);
            Build(d, Keys.F3);
            Tower flame = F<TowerManager>(level, "towerManager").Towers[0];
            Enemy tank = TankAt(level, flame.Position);
            float health = tank.Health;
            List<Enemy> near = new List<Enemy> { tank };
            // One 1.1 s frame passes straight to the flamethrower weapon. It has not fired, so the
            // tank standing on the tower keeps its health.
            GameTime gt = GameDriver.Frame(1100);
            flame.weapon.Update(ref gt, ref near);
            Assert.Equal(health, tank.Health);
        }

        [Fact]
        public void StasisSlowsNothingWithoutAField()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 4);
            Aim(level, Vector3.UnitX);
            Build(d, Keys.F4);
            Tower stasis = F<TowerManager>(level, "towerManager").Towers[0];
            Enemy tank = TankAt(level, stasis.Position);
            List<Enemy> near = new List<Enemy> { tank };
            // A single 1/60 s weapon update of a stasis tower with no field active must not switch
            // on the tank's slow marker.
            GameTime gt = GameDriver.Frame(1000 / 60.0);
            stasis.weapon.Update(ref gt, ref near);
            Assert.False(tank.SpeedDot.active);
        }

        [Fact]
        public void StasisWeaponClonesAsAStasisWeapon()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            Tower t = F<Dictionary<int, Tower>>(F<TowerManager>(level, "towerManager"), "TowerType")[(int)TowerTypes.Stasis].Clone();
            t.SetWeapon(t);
            // Cloning through the StasisWeapon reference must give a StasisWeapon back.
            object copy = ((StasisWeapon)t.weapon).Clone();
            Assert.IsType<StasisWeapon>(copy);
        }

        [Fact]
        public void ClonedWarpWeaponHitsOnlyAroundTheTowerThatFired()
        {
            GameDriver d = new GameDriver();
            GameLevel level = Play(d, 1);
            Dictionary<int, Tower> templates = F<Dictionary<int, Tower>>(F<TowerManager>(level, "towerManager"), "TowerType");
            Func<Vector3, Tower> warp = site =>
            {
                Tower t = templates[(int)TowerTypes.Warp].Clone();
                t.Position = site;
                t.aiSphere = new BoundingSphere(site, t.fireRadius);
                return t;
            };
            // The towers stand 10000 units out on the X and Y axes, one tank at each. The second
            // weapon is a clone of the first. When it fires from tower b, only the tank at b may
            // lose health.
            Tower a = warp(Vector3.UnitX * 10000), b = warp(Vector3.UnitY * 10000);
            WarpWeapon first = new WarpWeapon(a);
            WarpWeapon second = first.Clone();
            Enemy nearA = TankAt(level, a.Position), nearB = TankAt(level, b.Position);
            float health = nearA.Health;
            List<Enemy> enemies = new List<Enemy> { nearA, nearB };

            second.Fire(nearB, b);
            GameTime gt = GameDriver.Frame(1000 / 60.0);
            first.Update(ref gt, ref enemies);
            second.Update(ref gt, ref enemies);
            Assert.Equal(health, nearA.Health);
            Assert.True(nearB.Health < health);
        }

        [Fact]
        public void RandomPointOnCircleLiesOnTheRingAroundUp()
        {
            new GameDriver().Tick();
            // The centre lies on the Z axis and up is UnitZ. A point on the ring must therefore
            // stay 650 from the centre and keep Z at 10000.
            Vector3 center = new Vector3(0, 0, 10000); // on an axis, where centre + up - centre is exactly up
            Vector3 p = StaticUtilities.RandomPointOnCircle(650f, center, Vector3.UnitZ);
            Assert.Equal(650f, Vector3.Distance(p, center), 1);
            Assert.Equal(10000f, p.Z, 1);
        }

        [Fact]
        public void BounceValuePingPongsBetweenItsEnds()
        {
            RF_BounceValue b = new RF_BounceValue();
            b.init(0f, 1f, 1000f, null);
            GameTime gt = new GameTime();
            // Worked times, from 0 to 1 over 1000 ms. At 500 ms the value is 0.5. At 1100 ms it
            // has passed 1 and come back to 0.9. At 2100 ms it has reached 0 at 2000 ms and risen
            // to 0.1. At 2700 ms it is 0.7.
            float[] expected = { 0.5f, 0.9f, 0.1f, 0.7f };
            double[] steps = { 500, 600, 1000, 600 };
            for (int i = 0; i < steps.Length; i++)
            {
                GameDriver.Advance(gt, TimeSpan.FromMilliseconds(steps[i]));
                b.Update(ref gt);
                Assert.Equal(expected[i], b.result, 3);
            }
        }
    }
}
