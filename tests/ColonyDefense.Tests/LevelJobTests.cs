using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ColonyDefense;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ColonyDefense.Tests
{
    public class LevelJobTests
    {
        // Job 7: start at the furthest contiguous unlocked level; Left/Up step while the camera rests; pane from Stats.
        [Fact]
        public void PlanetMapStartsAtFurthestUnlockedAndStepsWithPaneFromStats()
        {
            GameDriver d = new GameDriver();
            LevelSelectScreen ls = ToLevelSelect(d, s =>
            {
                s.LevelStats[2].LevelLocked = false;
                s.LevelStats[2].LevelComplete = true;
                s.LevelStats[2].LevelPopulationRemaining = 15;
                s.LevelStats[2].LevelCreditsRemaining = 300;
                s.LevelStats[3].LevelLocked = false;
                s.LevelStats[5].LevelLocked = false;
            });
            Assert.Equal(3, Selected(ls, "levelNumber"));

            d.Press(Keys.Left);
            d.Press(Keys.Left); // ignored: the camera is still flying
            d.Seconds(0.6);
            Assert.Equal(2, Selected(ls, "levelNumber"));
            Assert.Equal(d.Game.TextDescriptions[119], GameDriver.Field(ls, "levelStatus"));
            Assert.Equal("15", Selected(ls, "popRemaining"));
            Assert.Equal("300", Selected(ls, "creditsRemaining"));

            d.Press(Keys.Up);
            d.Seconds(0.6);
            Assert.Equal(3, Selected(ls, "levelNumber"));
            Assert.Equal(d.Game.TextDescriptions[120], GameDriver.Field(ls, "levelStatus"));
        }

        // Job 8: a locked level is refused, Esc goes back to the menu, Enter on an open level starts it.
        [Fact]
        public void LaunchLevelRefusesLockedGoesBackAndStartsOpenLevel()
        {
            GameDriver d = new GameDriver();
            LevelSelectScreen ls = ToLevelSelect(d, null);
            d.Press(Keys.Up);
            d.Seconds(0.6);
            Assert.Equal(2, Selected(ls, "levelNumber"));
            d.Press(Keys.Enter);
            d.Tick(5);
            Assert.Null(d.Screen<GameLevel>());
            Assert.Same(ls, d.Screen<LevelSelectScreen>());

            d.Press(Keys.Escape);
            d.WaitFor<MainMenuScreen>();
            Assert.Null(d.Screen<LevelSelectScreen>());
            d.Press(Keys.Enter); // Continue has the focus now that a save exists
            d.WaitFor<LevelSelectScreen>();
            d.Seconds(0.6);
            d.Press(Keys.Enter);
            GameLevel level = d.WaitFor<GameLevel>();
            Assert.Equal("Level1", GameDriver.Field(level, "commonsLevel"));
            Assert.Null(d.Screen<LevelSelectScreen>());
        }

        // Job 9: a point goes into the copy; Save → OK copies it to Stats and writes the save file.
        [Fact]
        public void TalentPointSavedToStatsAndFile()
        {
            GameDriver d = new GameDriver();
            ToLevelSelect(d, s => s.talentPointsAvailable = 2);
            d.Press(Keys.Y);
            TalentScreen ts = d.WaitFor<TalentScreen>();
            d.Tick(2);
            d.Press(Keys.Enter); // A on the focused first talent
            Assert.Equal(1, ((Dictionary<TalentType, Talent>)GameDriver.Field(ts, "CopyOfTalents"))[TalentType.TowerCost].currentLevel);
            Assert.Equal(0, d.Game.Stats.talents.TalentDictionary[TalentType.TowerCost].currentLevel);

            d.Press(Keys.Y);
            d.Press(Keys.Enter);
            d.WaitFor<LevelSelectScreen>();
            Assert.Equal(1, d.Game.Stats.talents.TalentDictionary[TalentType.TowerCost].currentLevel);
            Assert.Equal(1, d.Game.Stats.talentPointsAvailable);
            SaveFile saved = d.ReadSave();
            Assert.Equal(1, saved.t1.currentLevel);
            Assert.Equal(1, saved.talentPointsAvailable);
        }

        // Job 9 guards: child needs its parent at 5, a talent stops at 5, no points no gain; Cancel → OK discards.
        [Fact]
        public void TalentGuardsAndCancelDiscards()
        {
            GameDriver d = new GameDriver();
            ToLevelSelect(d, s => s.talentPointsAvailable = 7);
            d.Press(Keys.Y);
            TalentScreen ts = d.WaitFor<TalentScreen>();
            d.Tick(2);
            Dictionary<TalentType, Talent> copy = (Dictionary<TalentType, Talent>)GameDriver.Field(ts, "CopyOfTalents");

            d.Click(250, 330); // second talent of the first column: parent still at 0
            Assert.Equal(0, copy[TalentType.UpgradeCost].currentLevel);
            for (int i = 0; i < 6; i++)
                d.Click(250, 180); // first talent, the sixth click is refused at level 5
            Assert.Equal(5, copy[TalentType.TowerCost].currentLevel);
            d.Click(250, 330);
            Assert.Equal(1, copy[TalentType.UpgradeCost].currentLevel);
            d.Click(500, 180);
            d.Click(500, 180); // no points left
            Assert.Equal(1, copy[TalentType.DamageLandEnemies].currentLevel);
            Assert.Equal(0, GameDriver.Field(ts, "CopyOfTalentPointsAvailable"));

            d.Press(Keys.Escape);
            d.Press(Keys.Enter);
            d.WaitFor<LevelSelectScreen>();
            Assert.Equal(7, d.Game.Stats.talentPointsAvailable);
            Assert.All(d.Game.Stats.talents.TalentDictionary.Values, t => Assert.Equal(0, t.currentLevel));
        }

        // Job 20: level 1 shows the intro dialog, then its recon report; OK starts play with the 20 s warning badge.
        [Fact]
        public void LevelOneBriefingLeadsToPlayWithWarningBadge()
        {
            GameDriver d = new GameDriver();
            ToLevelSelect(d, null);
            d.Press(Keys.Enter);
            GameLevel level = d.WaitFor<GameLevel>();
            d.Tick(2);
            Commons commons = (Commons)GameDriver.Field(level, "commons");
            Assert.Equal(1, commons.levelID);
            Assert.Equal(525, commons.credits);
            Assert.Equal(20, commons.population);
            Assert.Equal(d.Game.TextDescriptions[168], DialogText(d), false, false, true);
            Assert.False(level.isUpdateable);

            d.Press(Keys.Enter);
            var recon = (Dictionary<int, string>)GameDriver.Field(level, "TextMessages");
            Assert.Equal(recon[1], DialogText(d), false, false, true);
            Assert.False(level.isUpdateable);

            d.Press(Keys.Enter);
            Assert.Null(DialogText(d));
            Assert.True(level.isUpdateable);
            object warning = GameDriver.Field(level, "warningIdicator");
            Assert.True((bool)GameDriver.Field(warning, "active"));
            Assert.Equal("20", GameDriver.Field(warning, "timeString"));
        }

        // Job 21: held keys orbit the camera at a fixed distance, Z/X zoom and stop at 15000 / 35610.
        [Fact]
        public void CameraKeysOrbitAndZoomWithinLimits()
        {
            GameDriver d = new GameDriver();
            GameLevel level = ToPlayingLevel(d, null);
            Camera camera = (Camera)GameDriver.Field(level, "camera");
            Vector3 start = camera.Position;
            float distance = camera.Distance;

            Hold(d, 1, Keys.Left);
            Assert.NotEqual(start, camera.Position);
            Assert.Equal(distance, camera.Distance, 0);

            Hold(d, 5, Keys.Z);
            Assert.InRange(camera.Distance, 15000f * 0.9f, 15000f);
            Hold(d, 10, Keys.X);
            Assert.InRange(camera.Distance, 35610f, 35610f * 1.1f);
        }

        // Job 21: a frame shorter than a whole millisecond, with the sticks at rest, leaves the camera where it was.
        [Fact]
        public void CameraStaysPutOnAFrameUnderAMillisecond()
        {
            GameDriver d = new GameDriver();
            GameLevel level = ToPlayingLevel(d, null);
            Camera camera = (Camera)GameDriver.Field(level, "camera");
            Vector3 start = camera.Position;
            GameTime frame = GameDriver.Frame(0.5);
            ((CameraControler)GameDriver.Field(level, "cameraController")).Update(ref frame);
            Assert.True(Vector3.Distance(start, camera.Position) < 1f);
        }

        // Job 26: the spawn point wakes at 20 s, releases enemies scaled by curve × Difficulty; one reaching the base costs 1 population.
        [Fact]
        public void WavesReleaseEnemiesAndBaseHitCostsPopulation()
        {
            GameDriver d = new GameDriver();
            GameLevel level = ToPlayingLevel(d, null);
            d.Game.preferences.Difficulty = 0.5f;
            EnemyManager enemies = (EnemyManager)GameDriver.Field(level, "enemyManager");
            SpawnPointsController spawns = (SpawnPointsController)GameDriver.Field(level, "spawnPointsController");
            Commons commons = (Commons)GameDriver.Field(level, "commons");

            d.Seconds(19.5);
            Assert.Empty(enemies.liveEnemies);
            Assert.Equal(5, spawns.RemainingEnemies);
            for (int i = 0; i < 60 && enemies.liveEnemies.Count == 0; i++)
                d.Tick();
            Enemy first = Assert.Single(enemies.liveEnemies);
            Assert.Same(spawns.SpawnPoints[0].paths[0], first.path);
            float curve = (float)GameDriver.Field(spawns, "curveValue");
            Assert.True(curve > 1f);
            Assert.Equal(100f * curve * 0.5f, first.Health, 2);
            Assert.Equal(4, spawns.RemainingEnemies);
            ButtonManagerV4 hud = (ButtonManagerV4)GameDriver.Field(level, "buttonManager");
            Assert.Equal((int)(hud.completedBarTextureLocation.Width * (1f - 4f / 5f)), hud.completedScaledBar.Width);

            for (int i = 0; i < 120 * 60 && commons.population == 20; i++)
                d.Tick();
            Assert.Equal(19, commons.population);
            Assert.DoesNotContain(first, enemies.liveEnemies);
            ScreenFlashManager flashes = StaticUtilities.GetFlashManager();
            Assert.Contains((List<ScreenFlash>)GameDriver.Field(flashes, "Flashes"), f => f.FlashTexture == flashes.colonyDiedTexture);
        }

        // Job 26: the health scaler adds the credits' excess over the start, the same on every call in a frame.
        [Fact]
        public void HealthScalerIsTheSameOnEveryCallInAFrame()
        {
            GameDriver d = new GameDriver();
            GameLevel level = ToPlayingLevel(d, null);
            SpawnPointsController spawns = (SpawnPointsController)GameDriver.Field(level, "spawnPointsController");
            ((Commons)GameDriver.Field(level, "commons")).credits = 1050; // twice the 525 level 1 starts with
            float curve = (float)GameDriver.Field(spawns, "curveValue");
            Assert.Equal(curve + 1f, spawns.GetCurrentHealthScaler(), 3);
            Assert.Equal(curve + 1f, spawns.GetCurrentHealthScaler(), 3);
        }

        // Job 26: transports gathered under a spawn point ID past the number of spawn points are kept apart and flown.
        [Fact]
        public void TransportsUnderAnySpawnPointIdAreKeptApartAndFlown()
        {
            GameDriver d = new GameDriver();
            GameLevel level = ToPlayingLevel(d, null);
            TransportController transports = (TransportController)GameDriver.Field(level, "transportManager");
            transports.AddTransport(Vector3.UnitX * 11000, Quaternion.Identity, 2, 5000);
            transports.AddTransport(Vector3.UnitX * 11000, Quaternion.Identity, 2, 5000);
            d.Tick();
            List<Transport> atTwo = ((Dictionary<int, List<Transport>>)GameDriver.Field(transports, "transports"))[2];
            Assert.Equal(2, atTwo.Count);
            Assert.False(atTwo[0].boundingSphere.Intersects(atTwo[1].boundingSphere));
        }

        // Job 28: Esc opens the pause dialog; Cancel resumes; OK returns to the map and saves nothing.
        [Fact]
        public void PauseCancelResumesAndOkAbandonsWithoutSaving()
        {
            GameDriver d = new GameDriver();
            GameLevel level = ToPlayingLevel(d, null);
            byte[] save = File.ReadAllBytes(d.SavePath);

            d.Press(Keys.Escape);
            Assert.False(level.isUpdateable);
            Assert.NotNull(DialogText(d));
            d.Press(Keys.Escape);
            Assert.True(level.isUpdateable);
            Assert.Same(level, d.Screen<GameLevel>());

            d.Press(Keys.Escape);
            d.Press(Keys.Enter);
            d.WaitFor<LevelSelectScreen>();
            Assert.Null(d.Screen<GameLevel>());
            Assert.Equal(save, File.ReadAllBytes(d.SavePath));
        }

        // Job 30: population below 1 shows the loss dialog; OK returns to the map, nothing saved.
        [Fact]
        public void LosingShowsLossDialogAndReturnsWithoutSaving()
        {
            GameDriver d = new GameDriver();
            GameLevel level = ToPlayingLevel(d, null);
            byte[] save = File.ReadAllBytes(d.SavePath);
            ((Commons)GameDriver.Field(level, "commons")).population = 0;
            d.Tick();
            Assert.Contains(d.Game.TextDescriptions[114], DialogText(d));
            Assert.False(level.isUpdateable);

            d.Press(Keys.Enter);
            d.WaitFor<LevelSelectScreen>();
            Assert.False(d.Game.Stats.LevelStats[1].LevelComplete);
            Assert.True(d.Game.Stats.LevelStats[2].LevelLocked);
            Assert.Equal(save, File.ReadAllBytes(d.SavePath));
        }

        // RF_Timer: calls back once when its duration is reached, then stays inactive until re-armed.
        [Fact]
        public void TimerCallsBackOnceAndCanBeRearmed()
        {
            Counter listener = new Counter();
            RF_Timer timer = new RF_Timer();
            timer.init(0, 100, 100, listener);
            GameTime frame = GameDriver.Frame(60);
            timer.Update(ref frame);
            Assert.Equal(0, listener.Calls);
            timer.Update(ref frame);
            timer.Update(ref frame);
            Assert.Equal(1, listener.Calls);
            Assert.False(timer.IsActive());

            timer.init(0, 50, 50, listener);
            timer.Update(ref frame);
            Assert.Equal(2, listener.Calls);
        }

        // CollisionManager: an overlapping sphere collides, a distant one does not, a removed sphere frees its place.
        [Fact]
        public void CollisionSpheresBlockUntilRemoved()
        {
            CollisionManager cm = new CollisionManager();
            BoundingSphere tower = new BoundingSphere(new Vector3(0, 10000, 0), 300);
            cm.AddCollisionSphere(ref tower);
            BoundingSphere near = new BoundingSphere(new Vector3(0, 10000, 500), 300);
            BoundingSphere far = new BoundingSphere(new Vector3(0, 10000, 2000), 300);
            Assert.True(cm.DoesSphereCollide(ref near));
            Assert.False(cm.DoesSphereCollide(ref far));
            cm.CollisionSpheres.Remove(tower);
            Assert.False(cm.DoesSphereCollide(ref near));
        }

        // Level data: Commons reads Level20.xml; spawn points keep their IDs, positions and waypoints are negated, enemies are queued per path.
        [Fact]
        public void LevelDataReadIntoCommonsSpawnPointsAndPaths()
        {
            GameDriver d = new GameDriver();
            GameLevel level = ToPlayingLevel(d, s =>
            {
                for (int i = 2; i <= 20; i++)
                    s.LevelStats[i].LevelLocked = false;
            });
            Commons commons = (Commons)GameDriver.Field(level, "commons");
            Assert.Equal(20, commons.levelID);
            Assert.Equal("Level20", commons.levelName);
            SpawnPointsController spawns = (SpawnPointsController)GameDriver.Field(level, "spawnPointsController");

            Assert.Equal(new[] { 0, 1 }, spawns.SpawnPoints.Select(s => s.ID));
            Assert.Equal(new Vector3(-3056, -3214, 8963), spawns.SpawnPoints[0].Position);
            Assert.Equal(30000, spawns.SpawnPoints[1].startTime);
            Assert.Equal(4000, spawns.SpawnPoints[0].paths[1].startTime);
            Assert.Equal(new[] { 4, 4, 4, 3 }, spawns.SpawnPoints.SelectMany(s => s.paths).Select(p => p.GetEnemyCount()));
            Assert.Equal(15, spawns.TotalEnemies);
            Assert.All(spawns.SpawnPoints.SelectMany(s => s.paths), p => Assert.Equal(4, p.waypoints.Count));

            Assert.Throws<FileNotFoundException>(() => new Commons().LoadCommons("Level99"));
        }

        private class Counter : IActionListener
        {
            public int Calls;
            public void CallBack(IActionEvent e) { Calls++; }
        }

        /// <summary>Main menu → New Game (no save) → Cancel the tutorial offer → level select, after the opening flight.</summary>
        private static LevelSelectScreen ToLevelSelect(GameDriver d, Action<Statistics> setup)
        {
            d.ToMainMenu();
            if (setup != null)
                setup(d.Game.Stats);
            d.Press(Keys.Enter);
            d.Press(Keys.Escape);
            LevelSelectScreen ls = d.WaitFor<LevelSelectScreen>();
            d.Seconds(0.6);
            return ls;
        }

        /// <summary>Starts the level the map opens on and dismisses its briefing dialogs.</summary>
        private static GameLevel ToPlayingLevel(GameDriver d, Action<Statistics> setup)
        {
            ToLevelSelect(d, setup);
            d.Press(Keys.Enter);
            GameLevel level = d.WaitFor<GameLevel>();
            d.Tick(2);
            while (DialogText(d) != null)
                d.Press(Keys.Enter);
            Assert.True(level.isUpdateable);
            return level;
        }

        private static object Selected(LevelSelectScreen ls, string field)
        {
            return GameDriver.Field(GameDriver.Field(ls, "currentSelectedLevel"), field);
        }

        private static string DialogText(GameDriver d)
        {
            Queue<IDialog> dialogs = (Queue<IDialog>)GameDriver.Field(d.Screens.dialogManager, "dialogs");
            return dialogs.Count == 0 ? null : string.Join(" ", (List<string>)GameDriver.Field(dialogs.Peek(), "lines"));
        }

        private static void Hold(GameDriver d, double seconds, Keys key)
        {
            Keyboard.SetState(new KeyboardState(key));
            d.Seconds(seconds);
            GameDriver.Release();
            d.Tick();
        }

    }
}
