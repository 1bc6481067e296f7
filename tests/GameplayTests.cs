/*
 * Integration tests that play levels in the one shared running game through GameHost. Each test
 * builds a LevelData from compact spawn helpers, then resets shared state on the game thread. It
 * loads the level, switches the engine into game mode and feeds virtual pad input frame by frame,
 * then checks enemies, scores, shields, screens and the save file. Because state carries over
 * between tests, Prepare clears the level, players, upgrades and random seed first, and Dispose
 * returns to the main menu in menu mode. Everything that touches game objects goes through
 * GameHost.Do or Get, so it runs between frames on the game thread.
 */
using System.Linq;
using BrabeVik.ai;
using BrabeVik.objects;
using BrabeVik.ui;
using DaldeRio.engineCore;
using DaldeRio.engineCore.achievements;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.sound;
using dataClasses.levelStructure;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BrabeVik.Tests
{
    /// <summary>
    /// Disposable so that xUnit calls Dispose after each test, leaving the next test a known
    /// starting screen.
    /// </summary>
    public class GameplayTests : System.IDisposable
    {
        /// <summary>Leaves the shared game in menu mode on the main menu.</summary>
        public void Dispose() => GameHost.Do(() => { EngineCore.DoMode(EngineCore.EngineMode.Menu); GameData.ui.ShowScreen(UI.MenuScreen.Start); }, 8);

        /// <summary>
        /// Players are registered from this list in order, so asking for n players joins the first
        /// n pads and fills Score slots 0 to n-1.
        /// </summary>
        static readonly PlayerInput[] Pads = { GameInput.PlayerGamePad1, GameInput.PlayerGamePad2, GameInput.PlayerGamePad3, GameInput.PlayerGamePad4 };

        /// <summary>A spawn of one type, colour and tier at a point; moving ones fly straight down.</summary>
        static SpawnData Spawn(int type, int color, int x, int y, uint tier = 0, bool moves = false) => new SpawnData
        {
            TypePool = new[] { type }, ColorPool = new[] { color }, LevelPool = new[] { tier }, LoadoutPool = new[] { 0 },
            MinX = x, MaxX = x, MinY = y, MaxY = y,
            PathPool = moves ? new[] { new PathData { Type = 1, Dir = 1, Properties = new[] { new Property { Name = "EY", Value = "900" } } } } : new PathData[0]
        };

        /// <summary>
        /// One sub-wave whose spawns appear ms milliseconds into its wave.
        /// </summary>
        static SubWaveData At(double ms, params SpawnData[] s) => new SubWaveData { SubWaveTime = ms, SpawnData = s };

        /// <summary>
        /// Each argument array becomes one wave, in order; the waves test shows the second wave
        /// starting only once the first wave's enemies are gone.
        /// </summary>
        static LevelData Level(params SubWaveData[][] waves) =>
            new LevelData { LevelTitle = "Test", LevelDescription = "", Waves = waves.Select(w => new WaveData { SubWaveData = w }).ToArray() };

        /// <summary>Back in menu mode with the given players joined (as PlayersSelect does) at a level.</summary>
        static void Prepare(int level, int players)
        {
            // The first call also claims pad 1 as the primary input through the title sequence.
            GameHost.ToMainMenu();
            // Menu mode is entered before the reset, so no level runs while its state is being
            // cleared.
            GameHost.Do(() => EngineCore.DoMode(EngineCore.EngineMode.Menu), 8);
            GameHost.Do(() =>
            {
                DaldeRio.engineCore.utils.Utils.random = new System.Random(1); // kills roll for escape pods
                // No recycled enemies from earlier tests: one spawned without a path keeps its last velocity.
                objects.Level.Instance.CLEARALL();
                // Achievements, the new-game flags, the level number, upgrades and players are all
                // reset, so no test sees another test's progress.
                AchievementManager.Initialize();
                GameData.NewGame = false;
                GameData.NewGamePlus = false;
                GameData.CurrentLevel = level;
                PlayerStatus.ResetUpgradeStatus();
                PlayerStatus.ClearPlayers();
                // Registering pads directly stands in for players joining on PlayersSelect.
                for (int i = 0; i < players; i++) PlayerStatus.RegisterPlayer(Pads[i]);
            });
        }

        /// <summary>Loads the level as the Story screen does and runs it a few frames.</summary>
        static void Play(LevelData data, int level = 1, int players = 1, System.Action setup = null)
        {
            Prepare(level, players);
            // setup runs before LoadLevel, so upgrades it sets, such as TurretNumber, take effect
            // in the loaded level; the 3 frames let the sub-waves at time 0 spawn.
            GameHost.Do(() => { setup?.Invoke(); objects.Level.LoadLevel(data); EngineCore.DoMode(EngineCore.EngineMode.Game); }, 3);
        }

        /// <summary>
        /// Gathers every entity list of the level world; Distinct drops an object that is listed
        /// under more than one key.
        /// </summary>
        static T[] All<T>() => GameHost.Get(() => objects.Level.Instance.entities.Values.SelectMany(l => l).OfType<T>().Distinct().ToArray());

        [Fact]
        public void EnterBattleLeadsThroughTheStoryIntoTheLevel()
        {
            Prepare(1, 1);
            var data = Level(new[] { At(0, Spawn(0, 0, 640, 100)) });
            // TurretNumber level 2 is expected to give three turrets, at x 384, 640 and 896, all
            // owned by player 0.
            GameHost.Do(() => { PlayerStatus.TurretNumber.setLevel(2); GameData.ui.ShowScreen(UI.MenuScreen.Briefing, data); }, 30);
            // Calling handleStart directly does what choosing Enter Battle does, leading to the
            // Story screen.
            GameHost.Do(() => ((Briefing)GameHost.Screen).handleStart(), 30);
            Assert.IsType<Story>(GameHost.Screen);
            GameHost.Press(Buttons.A);

            Assert.Equal(EngineCore.EngineMode.Game, EngineCore.Mode);
            var worlds = GameHost.Get(() => EngineCore.activeWorlds.ToArray());
            // Level 1 is expected to run five background worlds and level 12 four, with the level
            // world last in the active list.
            Assert.Equal(5, worlds.OfType<BackgroundLevel>().Count());
            Assert.Same(objects.Level.Instance, worlds.Last());
            Assert.Contains(worlds, w => w.entities.Values.Any(l => l.OfType<BackgroundTurret>().Any()));
            var turrets = All<Turret>();
            Assert.Equal(new[] { 384f, 640f, 896f }, turrets.Select(t => t.X).OrderBy(x => x));
            Assert.All(turrets, t => Assert.Same(PlayerStatus.Players[0], t.player));
            Assert.Contains(PlayerStatus.Players[0], All<PlayerActor>());
            Assert.Equal("M_Stages1_9", SoundManager.currentBGM);
        }

        [Fact]
        public void EachPlayerGetsATurretAndLaterLevelsTheirBackgroundsAndMusic()
        {
            // Level 12 with three players and TurretNumber level 3: one turret per player index, 0
            // to 2.
            Play(Level(new[] { At(0, Spawn(0, 0, 640, 100)) }), 12, 3, () => PlayerStatus.TurretNumber.setLevel(3));
            Assert.Equal(4, GameHost.Get(() => EngineCore.activeWorlds.OfType<BackgroundLevel>().Count()));
            Assert.Equal(new[] { 0, 1, 2 }, All<Turret>().Select(t => t.player.PlayerIndex()).OrderBy(i => i));
            Assert.Equal("M_Stages11_19", SoundManager.currentBGM);
        }

        [Fact]
        public void WavesSpawnTheirEnemiesFromTheDataAtTheirTimes()
        {
            // Wave one spawns a moving tier 1 type 0 at 0 ms and a type 1 at 1000 ms; wave two
            // spawns a tier 2 type 3. The asserts map these to StraightDown with HP 2 and width
            // 64, Sine, and a KamikazeAI enemy with HP 3.
            Play(Level(new[] { At(0, Spawn(0, 0, 300, 100, 1, true)), At(1000, Spawn(1, 1, 600, 100)) },
                       new[] { At(0, Spawn(3, 2, 900, 100, 2)) }));
            var first = All<Enemy>().Single();
            Assert.Equal(Enemy.EnemyType.StraightDown, first.enemyType);
            Assert.Equal(GameData.ColorRef[0], first.color);
            Assert.Equal(2, first.HP);
            Assert.Equal(64u, first.Width);
            float y = first.Y;
            // After 65 frames the moving enemy is expected over 60 pixels lower and the 1000 ms
            // sub-wave to have spawned.
            GameHost.Frames(65);
            Assert.True(first.Y > y + 60);
            var second = All<Enemy>().Single(e => e != first);
            Assert.Equal(Enemy.EnemyType.Sine, second.enemyType);
            Assert.Equal(GameData.ColorRef[1], second.color);

            // Pushing both first-wave enemies far below the screen ends that wave, so within five
            // frames the second wave's single enemy is the only one left.
            GameHost.Do(() => first.Y = second.Y = 2000, 5);
            var third = All<Enemy>().Single();
            Assert.IsType<KamikazeAI>(third.AI);
            Assert.Equal(3, third.HP);
        }

        [Fact]
        public void CarriersLaunchBombersBombAndSplittersSplit()
        {
            // A moving type 8 spawns from the level data, while types 6 and 2 are generated and
            // added by hand at (400, 100). After 130 frames the checks expect two split splitters
            // and no unsplit one, a Sine enemy with HitValue 0, and one BombEnemy.
            Play(Level(new[] { At(0, Spawn(8, 0, 640, 180, 0, true)) }));
            GameHost.Do(() =>
            {
                foreach (int type in new[] { 6, 2 })
                {
                    // GenerateEnemy only builds the enemy; the test places it and adds it to the
                    // level world itself.
                    var e = Enemy.GenerateEnemy(new Enemy.SpawnParameters(Spawn(type, 1, 0, 0)));
                    e.X = 400;
                    e.Y = 100;
                    objects.Level.Instance.add(e);
                }
            }, 130);
            var enemies = All<Enemy>();
            Assert.Equal(2, enemies.Count(e => e.AI is Splitter_Split_AI));
            Assert.DoesNotContain(enemies, e => e.AI is SplitterAI);
            Assert.Contains(enemies, e => e.enemyType == Enemy.EnemyType.Sine && e.HitValue == 0);
            Assert.Single(enemies.OfType<BombEnemy>());
        }

        [Fact]
        public void TheStickAimsAndAColourButtonShootsOnlyThatColour()
        {
            // With sensitivity 1, three frames of full right stick are expected to move the player
            // 60 pixels, from 640 to 700, and three frames left to bring it back. One B press then
            // leaves the colour 1 enemy at HP 1, the colour 0 enemy at HP 2 and pad 1 with 100
            // points.
            Play(Level(new[] { At(0, Spawn(0, 1, 640, 300), Spawn(0, 0, 640, 150, 2)) }), setup: () => PlayerStatus.Players[0].ControllerSensitivity = 1);
            var player = PlayerStatus.Players[0];
            GameHost.Stick(1, 0, 3);
            Assert.Equal(700, player.X);
            GameHost.Stick(-1, 0, 3);
            Assert.Equal(640, player.X, 1);

            GameHost.Press(Buttons.B);
            GameHost.Frames(60);
            var enemies = All<Enemy>();
            Assert.Equal(1, enemies.Single(e => e.color == GameData.ColorRef[1]).HP);
            Assert.Equal(2, enemies.Single(e => e.color == GameData.ColorRef[0]).HP);
            Assert.Equal(100u, PlayerStatus.Score[0]);
        }

        [Fact]
        public void ABulletMeetingAnEnemyAlreadyOverItHitsOnce()
        {
            // The enemy starts close above the player; one press is expected to score 100 just
            // once and leave HP 2.
            Play(Level(new[] { At(0, Spawn(0, 0, 646, 558, 2)) }));
            GameHost.Press(Buttons.B);
            Assert.Equal(2, All<Enemy>().Single().HP);
            Assert.Equal(100u, PlayerStatus.Score[0]);
        }

        [Fact]
        public void TheBombDamagesEveryEnemyAndSharesItsScore()
        {
            // Bomb level 1 gives one bomb; pad 1's DPadUp clears both enemies and the 600 points
            // are split 300 and 300 between the two joined players. Pad 2's press then finds no
            // bomb left.
            Play(Level(new[] { At(0, Spawn(11, 1, 400, 300), Spawn(11, 0, 800, 150)) }), players: 2, setup: () => PlayerStatus.Bomb.setLevel(1));
            Assert.Equal(1, PlayerStatus.AvailableBombs);
            GameHost.Press(Buttons.DPadUp);
            Assert.Empty(All<Enemy>());
            Assert.Equal(0, PlayerStatus.AvailableBombs);
            Assert.Equal(new uint[] { 300, 300, 0, 0 }, PlayerStatus.Score);
            GameHost.Press(Buttons.DPadUp, 1);
            Assert.Equal(0, PlayerStatus.AvailableBombs);
        }

        [Fact]
        public void TheSupportGunFiresOnceBoughtAtAnyColour()
        {
            // With SupportSystem at level 5, the colour 2 enemy is destroyed within 70 frames with
            // no input, and both players get 50.
            Play(Level(new[] { At(0, Spawn(9, 2, 640, 300)) }), players: 2, setup: () => PlayerStatus.SupportSystem.setLevel(5));
            GameHost.Frames(70);
            Assert.Empty(All<Enemy>());
            Assert.Equal(new uint[] { 50, 50, 0, 0 }, PlayerStatus.Score);
        }

        [Fact]
        public void AimAssistHomesAndHeavyBulletsHitAnAreaOfTheirColour()
        {
            // BulletFlight 4 and BulletDamage 3 with three tier 2 enemies to the right of the
            // player. After one B press only the colour 1 StraightDown enemy is expected to be
            // left at HP 3, with pad 1 holding 600 points.
            Play(Level(new[] { At(0, Spawn(0, 0, 800, 150, 2), Spawn(0, 0, 820, 150, 2), Spawn(0, 1, 780, 150, 2)) }),
                setup: () => { PlayerStatus.BulletFlight.setLevel(4); PlayerStatus.BulletDamage.setLevel(3); });
            GameHost.Press(Buttons.B);
            GameHost.Frames(60);
            Assert.Equal(Enemy.EnemyType.StraightDown, All<Enemy>().Single(e => e.color == GameData.ColorRef[1] && e.HP == 3).enemyType);
            Assert.Equal(600u, PlayerStatus.Score[0]);
        }

        [Fact]
        public void InBumpersModeTheBumperFiresAndReloads()
        {
            // NextFireMode switches the player to bumpers mode, where B fires nothing. Two
            // RightShoulder presses, 20 frames, then a third press are expected to leave two
            // colour 0 projectiles.
            Play(Level(new[] { At(0, Spawn(0, 1, 640, 100)) }), setup: () => PlayerStatus.Players[0].NextFireMode());
            GameHost.Press(Buttons.B);
            Assert.Empty(All<Projectile>());
            GameHost.Press(Buttons.RightShoulder);
            GameHost.Press(Buttons.RightShoulder);
            GameHost.Frames(20);
            GameHost.Press(Buttons.RightShoulder);
            Assert.Equal(2, All<Projectile>().Count(p => p.color == GameData.ColorRef[0]));
        }

        [Fact]
        public void EnemiesAtTheBottomCostTheShieldThenAHeartAndTheShieldRecharges()
        {
            // Shield cooldown level 3 and two falling enemies, the second 500 ms later. The first
            // to reach the bottom takes the shield: status 0, hidden shield sprite and rumble,
            // with HP still 3. The second costs a heart, and 100 frames later the shield is back.
            Play(Level(new[] { At(0, Spawn(0, 0, 400, 600, 0, true)), At(500, Spawn(0, 0, 800, 600, 0, true)) }),
                setup: () => PlayerStatus.ShieldCooldown.setLevel(3));
            GameHost.Frames(25);
            Assert.Equal((0, 3), (PlayerStatus.ShieldStatus, PlayerStatus.HP));
            Assert.Equal(0, All<Shield>().Single().renderObject.color.A);
            Assert.True(PlayerStatus.Players[0].Input.RumbleRight > 0);
            GameHost.Frames(35);
            Assert.Equal((0, 2), (PlayerStatus.ShieldStatus, PlayerStatus.HP));
            // The health bar's units are private, so reflection reads them to check two full
            // hearts and one empty one.
            var units = (DaldeRio.engineCore.objects.RenderObject[])typeof(HealthBar).GetField("_healthUnits", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(All<HealthBar>().Single());
            Assert.Equal(new[] { "HEALTH_FULL", "HEALTH_FULL", "HEALTH_EMPTY" }, units.Select(u => u.spriteSheet.Key));
            GameHost.Frames(100);
            Assert.Equal(1, PlayerStatus.ShieldStatus);
        }

        [Fact]
        public void ClearingTheLastWaveShowsTheSummaryAndContinueGoesToTheNextBriefing()
        {
            // Level 3, one type 11 enemy killed by ReceiveDamage(9): two bonus kills are expected
            // and the summary awards 4 + 2 + 1 = 7 skill points and two achievements. Continue
            // leads to the level 4 briefing.
            Play(Level(new[] { At(0, Spawn(11, 0, 640, 150)) }), 3);
            int points = PlayerStatus.SkillPoints;
            var enemy = All<Enemy>().Single();
            GameHost.Do(() => enemy.ReceiveDamage(9));
            Assert.Equal(2, PlayerStatus.BonusKills);
            GameHost.Until(() => GameHost.Screen is LevelSummary, 200);
            Assert.Equal(points + 4 + 2 + 1, PlayerStatus.SkillPoints);
            Assert.True(AchievementManager.GetAchievement(Achievement.NH_BONUS_KILLS).Achieved);
            Assert.True(AchievementManager.GetAchievement(Achievement.NH_PLAY_NO_SHIELDS).Achieved);
            Assert.Equal(EngineCore.EngineMode.Menu, EngineCore.Mode);
            GameHost.Frames(30);
            GameHost.Press(Buttons.A);
            Assert.IsType<Briefing>(GameHost.Screen);
            Assert.Equal(4, GameData.CurrentLevel);
            GameHost.Frames(10);
            // GameHost points STORAGE_SAVE_ROOT at a per-process temp folder, so exactly one
            // defenders.sav is expected there; the 10 frames before give the save time to be
            // written.
            var save = System.IO.Directory.GetFiles(System.Environment.GetEnvironmentVariable("STORAGE_SAVE_ROOT"), "defenders.sav", System.IO.SearchOption.AllDirectories).Single();
            Assert.Contains("<CurrentLevel>4</CurrentLevel>", System.IO.File.ReadAllText(save));
        }

        [Fact]
        public void TheSummaryReplaysAfterConfirmationOrReturnsToTheMainMenu()
        {
            var data = Level(new[] { At(0, Spawn(11, 0, 640, 150)) });
            // On level 5, Y on the summary asks for confirmation and A replays: the level stays 5
            // and the points are unchanged.
            Play(data, 5);
            int points = PlayerStatus.SkillPoints;
            var enemy = All<Enemy>().Single();
            GameHost.Do(() => enemy.ReceiveDamage(9));
            GameHost.Until(() => GameHost.Screen is LevelSummary, 200);
            GameHost.Frames(30);
            GameHost.Press(Buttons.Y);
            Assert.IsType<Confirmation>(GameHost.Screen);
            GameHost.Frames(30);
            GameHost.Press(Buttons.A);
            Assert.IsType<Briefing>(GameHost.Screen);
            Assert.Equal((5, points), (GameData.CurrentLevel, PlayerStatus.SkillPoints));

            // Shown again for the same level; B returns to the main menu, moving on to level 6
            // with the 7 points added.
            GameHost.Do(() => GameData.ui.ShowScreen(UI.MenuScreen.LevelSummary, data), 30);
            GameHost.Press(Buttons.B);
            Assert.IsType<Start>(GameHost.Screen);
            Assert.Equal((6, points + 7), (GameData.CurrentLevel, PlayerStatus.SkillPoints));

            // Pads 2 and 3 alone (slot 0 empty): once tallied, the crown is on the top scorer's row and each bar's fill meets its right cap.
            GameHost.Do(() =>
            {
                PlayerStatus.ClearPlayers();
                PlayerStatus.RegisterPlayer(Pads[1]);
                PlayerStatus.RegisterPlayer(Pads[2]);
                PlayerStatus.Score[1] = 500;
                PlayerStatus.Score[2] = 300;
                // The 110 frames let the tally finish before the private crown and bars are read.
                GameData.ui.ShowScreen(UI.MenuScreen.LevelSummary, data);
            }, 110);
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var crown = (DaldeRio.engineCore.objects.DecoEntity)typeof(LevelSummary).GetField("Crown", flags).GetValue(GameHost.Screen);
            var bars = (ui.elements.ScoreElement[])typeof(LevelSummary).GetField("_playerBar", flags).GetValue(GameHost.Screen);
            Assert.True(crown.Visible);
            // Bars are indexed by player slot, so bars[1] is pad 2's row, the top scorer with 500.
            Assert.Equal(bars[1].Y, crown.Y);
            foreach (var bar in bars.Skip(1).Take(2))
            {
                var fill = (DaldeRio.engineCore.objects.RenderObject)typeof(ui.elements.ScoreElement).GetField("_fill", flags).GetValue(bar);
                // The fill's drawn width, scale times source width, must equal the bar's width to
                // two decimals.
                Assert.Equal(bar.Width, fill.scale.X * fill.renderRect.Width, 2);
            }
        }

        [Fact]
        public void LosingAllHeartsEndsInGameOverWhichRetriesOrQuits()
        {
            // Level 7 with four falling enemies, one of each colour: within 30 frames all hearts
            // are gone. Game Over comes up in menu mode, and A retries the same level's briefing.
            Play(Level(new[] { At(0, Spawn(0, 0, 200, 600, 0, true), Spawn(0, 1, 500, 600, 0, true), Spawn(0, 2, 800, 600, 0, true), Spawn(0, 3, 1100, 600, 0, true)) }), 7);
            GameHost.Frames(30);
            Assert.Equal(0, PlayerStatus.HP);
            GameHost.Until(() => GameHost.Screen is GameOver, 200);
            Assert.Equal(EngineCore.EngineMode.Menu, EngineCore.Mode);
            GameHost.Frames(30);
            GameHost.Press(Buttons.A);
            Assert.IsType<Briefing>(GameHost.Screen);
            Assert.Equal(7, GameData.CurrentLevel);

            GameHost.Do(() => GameData.ui.ShowScreen(UI.MenuScreen.GameOver), 30);
            // DPadRight moves to the other Game Over choice, which A takes back to the main menu.
            GameHost.Press(Buttons.DPadRight);
            GameHost.Press(Buttons.A);
            Assert.IsType<Start>(GameHost.Screen);
        }
    }
}
