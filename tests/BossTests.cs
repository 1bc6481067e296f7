/*
 * Plays the boss levels and the end of the game by driving the running game through GameHost.
 * NewGame, ToBriefing and EnterBattle chain into a level: leave any level, reset to one player on
 * pad 1, show the briefing, then press through it and the story. Fight repeatedly clears the
 * minions and blasts every hit area of the boss in its own colour until a phase condition holds.
 * Seen draws the boss alone offscreen and samples one pixel, so AssertFlashes can compare a hit
 * area's colour before and after a hit.
 */
using System;
using System.Linq;
using BrabeVik.objects;
using BrabeVik.objects.bosses;
using BrabeVik.ui;
using DaldeRio.engineCore;
using DaldeRio.engineCore.achievements;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.ui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BrabeVik.Tests
{
    public class BossTests
    {
        static MenuScreen Screen => (MenuScreen)GameHost.Screen;

        /// <summary>
        /// Does nothing outside Game mode, so each test can call it first, whatever state the
        /// previous test left the shared statics in.
        /// </summary>
        static void LeaveLevel() => GameHost.Do(() => { if (EngineCore.Mode == EngineCore.EngineMode.Game) { EngineCore.DoMode(EngineCore.EngineMode.Menu); Level.ClearLevel(); } });

        /// <summary>Out of any level to the main menu, then a fresh game with pad 1.</summary>
        static void NewGame(Action then)
        {
            LeaveLevel();
            GameHost.ToMainMenu();
            GameHost.Do(() =>
            {
                // After the reset, pad 1 is the only registered player.
                GameData.engine.ResetGame();
                PlayerStatus.ClearPlayers();
                PlayerStatus.RegisterPlayer(GameInput.PlayerGamePad1);
                then();
            }, 25);
        }

        /// <summary>A fresh game (in New Game Plus when plus), to the briefing of the level.</summary>
        static void ToBriefing(int level, bool plus)
        {
            NewGame(() =>
            {
                // The level and the New Game Plus flag are set before the briefing is shown, so
                // the briefing is built for that level and mode.
                GameData.CurrentLevel = level;
                GameData.NewGamePlus = plus;
                GameData.NewGame = false;
                // The briefing's focus group is tied to pad 1 before the screen is shown, so the
                // pad 1 presses that follow drive it.
                GameData.ui.RetrieveScreen(UI.MenuScreen.Briefing).focusGroup.SpecifiedController = GameInput.PlayerGamePad1;
                GameData.ui.ShowScreen(UI.MenuScreen.Briefing, GameData.GetLevelData(level));
            });
            GameHost.Until(() => Screen.focusGroup.Enabled);
            GameHost.Frames(25);
        }

        /// <summary>Through the briefing's Enter Battle and the story into the level.</summary>
        static void EnterBattle()
        {
            // Element 7 is focused directly as the briefing's Enter Battle; the first A chooses
            // it, and the second A passes the story screen.
            GameHost.Do(() => Screen.focusGroup.CurrentFocus = Screen.focusGroup.GetElement(7), 25);
            GameHost.Press(Buttons.A);
            GameHost.Frames(25);
            GameHost.Press(Buttons.A);
            // Waits for Game mode and for the level's world to be among the active worlds, not
            // just for the mode switch.
            GameHost.Until(() => EngineCore.Mode == EngineCore.EngineMode.Game && EngineCore.activeWorlds.Contains(Level.Instance), 60);
        }

        static void ToLevel(int level)
        {
            ToBriefing(level, false);
            EnterBattle();
        }

        /// <summary>
        /// Flattens every entity list of the level world and keeps those of type T.
        /// </summary>
        static T[] InLevel<T>() => Level.Instance.entities.Values.SelectMany(l => l).OfType<T>().ToArray();
        /// <summary>
        /// Leaves out the boss by its "BOSS" type, so Fight can recycle every minion without
        /// removing the boss.
        /// </summary>
        static Enemy[] Minions() => InLevel<Enemy>().Where(e => e.type != "BOSS").ToArray();
        static HitArea[] Spots(Enemy boss) => InLevel<HitArea>().Where(h => h.EnemyReference == boss).ToArray();
        static T Boss<T>() where T : Enemy
        {
            // Waits for the boss to appear in the level before returning it.
            GameHost.Until(() => InLevel<T>().Any(), 60);
            return InLevel<T>()[0];
        }

        /// <summary>An area blast as a player's shot or bomb makes it (AreaDamage; white hits every colour).</summary>
        static void Blast(Color color, int damage, float x = 0, float y = 0, int w = 1280, int h = 720)
        {
            // An invisible blast: it has no sprite sheet and is credited to player 0, and by
            // default it covers the full 1280x720 screen from the origin.
            var a = (AreaDamage)Level.Instance.create(typeof(AreaDamage));
            a.renderObject.useSpriteSheet(null);
            a.color = color; a.damage = damage; a.fromPlayer = 0;
            a.setHitbox(w, h); a.X = x; a.Y = y;
        }

        /// <summary>Until done: minions are shot down, and every hit area of the boss takes a blast of its colour.</summary>
        static void Fight(Enemy boss, int damage, Func<bool> done)
        {
            // Capped at 900 steps; if done() is still false after the cap, the final assert fails
            // instead of hanging. Spots are read again on each step because a phase change can
            // change the hit areas.
            for (int i = 0; i < 900 && !done(); i++)
                GameHost.Do(() =>
                {
                    foreach (var e in Minions()) Level.Instance.recycle(e);
                    // Each blast is laid exactly over one hit area, in that area's colour.
                    foreach (var h in Spots(boss)) Blast(h.color, damage, h.X, h.Y, (int)h.Width, (int)h.Height);
                }, 2);
            Assert.True(done());
        }

        /// <summary>The colour the boss alone draws (through MainGame.BossSpriteBatch and FlashBoss) at the middle of its hit area.</summary>
        static Color Seen(Enemy boss, HitArea spot) => GameHost.Get(() =>
        {
            // The target is cleared to black and only the boss is rendered into it, so the sampled
            // pixel shows the boss's own colour at the centre of the hit area.
            var device = GameData.GRAPHICSDEVICE;
            using var target = new RenderTarget2D(device, 1280, 720);
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            boss.render();
            device.SetRenderTarget(null);
            var c = new Color[1];
            target.GetData(0, new Rectangle((int)spot.centerX, (int)spot.centerY, 1, 1), c, 0, 1);
            return c[0];
        });

        /// <summary>A hit on the spot flashes the boss toward white.</summary>
        static void AssertFlashes(Enemy boss, HitArea spot)
        {
            var before = Seen(boss, spot);
            GameHost.Do(() => Blast(spot.color, 1, spot.X, spot.Y, (int)spot.Width, (int)spot.Height), 2);
            var after = Seen(boss, spot);
            // The summed channels must rise by more than 60. For example, a before of 80+40+40=160
            // needs an after above 220.
            Assert.True(after.R + after.G + after.B > before.R + before.G + before.B + 60);
        }

        /// <summary>Two full-screen blasts in one frame finish the boss; the kill counts once, and the level ends on its summary.</summary>
        static void FinishAndEnd(Enemy boss)
        {
            // Both blasts land in the same step, so the boss takes 200 damage at once; after that
            // it must be out of its world and BonusKills must read 2.
            GameHost.Do(() => { Blast(Color.White, 100); Blast(Color.White, 100); }, 3);
            Assert.Null(boss.world);
            Assert.Equal(2, PlayerStatus.BonusKills);
            // Fight is reused with zero damage only to keep clearing minions until the level
            // summary screen appears.
            Fight(boss, 0, () => GameHost.Screen is LevelSummary);
        }

        [Fact]
        public void Boss1GoesThroughItsPhasesAndIsBeatenThroughItsHitAreas()
        {
            ToLevel(9);
            Assert.Equal("M_Boss", SoundManager.currentBGM);
            var b = Boss<Boss1>();
            // With the boss held above the screen, a full-screen 100 blast leaves its HP at 700
            // and its phase at None.
            GameHost.Do(() => { b.Y = -100; Blast(Color.White, 100); }, 2);
            Assert.Equal(Boss1.Phases.None, b.CurrentPhase);
            Assert.Equal(700, b.HP);

            // Lowered to Y 10, the boss must reach phase One with four hit areas.
            GameHost.Do(() => b.Y = 10);
            GameHost.Until(() => b.CurrentPhase == Boss1.Phases.One && Spots(b).Length == 4, 20);
            GameHost.Until(() => Minions().OfType<BombEnemy>().Any(), 60);
            AssertFlashes(b, Spots(b)[0]);
            Fight(b, 40, () => b.CurrentPhase == Boss1.Phases.Two);
            GameHost.Until(() => Minions().Any(e => e.enemyType == Enemy.EnemyType.StraightDown), 60);
            Fight(b, 40, () => b.CurrentPhase == Boss1.Phases.Three);
            GameHost.Until(() => Spots(b).Length == 4, 5);
            FinishAndEnd(b);
        }

        [Fact]
        public void Boss2PushesBackEachFistThenTheBomberIsBeaten()
        {
            ToLevel(19);
            var b = Boss<Boss2>();
            GameHost.Do(() => b.Y = 10);
            GameHost.Until(() => b.CurrentPhase == Boss2.Phases.LeftFistDown, 60);
            // A fist let down to the player line costs one shield or heart, then the other fist comes.
            int before = 0;
            // Steps one frame at a time while minions are cleared. Before is taken at the start of
            // each step, so once the phase changes it holds the shield-plus-heart total from just
            // before the fist's hit.
            for (int i = 0; i < 900 && b.CurrentPhase == Boss2.Phases.LeftFistDown; i++)
                GameHost.Do(() => { before = PlayerStatus.ShieldStatus + PlayerStatus.HP; foreach (var e in Minions()) Level.Instance.recycle(e); }, 1);
            Assert.Equal(Boss2.Phases.LeftFistWait, b.CurrentPhase);
            Assert.Equal(before - 1, PlayerStatus.ShieldStatus + PlayerStatus.HP);
            Fight(b, 20, () => b.CurrentPhase == Boss2.Phases.LeftFistDown);
            // The HP reads 350 after the left fist is pushed back.
            Assert.Equal(350, b.HP);
            Fight(b, 20, () => b.CurrentPhase == Boss2.Phases.Bomber);
            GameHost.Until(() => Minions().OfType<BombEnemy>().Any(), 90);
            AssertFlashes(b, Spots(b)[0]);
            // Fights down to 100 HP or less, which leaves the 200 from FinishAndEnd enough to
            // finish the boss.
            Fight(b, 40, () => b.HP <= 100);
            FinishAndEnd(b);
        }

        [Fact]
        public void Boss3LosesItsGemsAndSkullThenIsBeaten()
        {
            ToLevel(29);
            Assert.Equal("M_FinalBoss", SoundManager.currentBGM);
            var b = Boss<Boss3>();
            GameHost.Do(() => b.Y = 120);
            GameHost.Until(() => b.CurrentPhase == Boss3.Phases.BombR, 20);
            GameHost.Until(() => Minions().OfType<BombEnemy>().Count() == 4, 5);
            AssertFlashes(b, Spots(b)[0]);
            // Waits until only one hit area is left in phase BombB, which the next check expects
            // to be drawn blue.
            Fight(b, 100, () => b.CurrentPhase == Boss3.Phases.BombB && Spots(b).Length == 1);
            var blue = Seen(b, Spots(b)[0]);
            // The blue channel must exceed the red by more than 100.
            Assert.True(blue.B > blue.R + 100, "the blue gem is drawn over the top");
            Fight(b, 100, () => b.CurrentPhase == Boss3.Phases.FistFace_Attack);
            Fight(b, 50, () => b.CurrentPhase == Boss3.Phases.Phase3);
            Assert.Equal(500, b.HP);
            Fight(b, 100, () => b.HP <= 100);
            FinishAndEnd(b);
        }

        [Fact]
        public void LastLevelEndsInTheVictoryCutsceneThenNewGamePlusAndTheMenu()
        {
            NewGame(() =>
            {
                // Starts directly on the last level's summary screen without playing the level.
                GameData.CurrentLevel = GameData.LastLevel;
                GameData.ui.ShowScreen(UI.MenuScreen.LevelSummary, GameData.GetLevelData(GameData.LastLevel));
            });
            GameHost.Press(Buttons.A);
            Assert.IsType<NewGamePlus>(GameHost.Screen);
            // Confirming the summary turns on New Game Plus, resets the level to 0, and unlocks
            // the clear-game achievement.
            Assert.True(GameData.NewGamePlus);
            Assert.Equal(0, GameData.CurrentLevel);
            Assert.True(AchievementManager.GetAchievement(Achievement.NH_CLEAR_GAME).Achieved);
            GameHost.Frames(25);
            GameHost.Press(Buttons.Start);
            Assert.IsType<Start>(GameHost.Screen);
        }

        [Fact]
        public void NewGamePlusLevelUsesTheHarderVariantWithTougherFasterEnemies()
        {
            // Level 0 in New Game Plus must load from the "levels/xtreme" path, and the briefing's
            // first seven elements must be visible and enabled.
            ToBriefing(0, true);
            Assert.Equal("levels/xtreme", GameData.CurrentLevelPath);
            for (uint i = 0; i < 7; i++) Assert.True(Screen.focusGroup.GetElement(i).Visible && Screen.focusGroup.GetElement(i).Enabled);
            EnterBattle();
            GameHost.Until(() => Minions().Any(m => m.enemyType == Enemy.EnemyType.StraightDown), 10);
            var e = Minions().First(m => m.enemyType == Enemy.EnemyType.StraightDown);
            // For a tier 2 enemy, HP must be double the loadout health, and max velocity must be
            // the loadout value plus 1.5, compared to 3 decimal places. For example, a health of
            // 10 gives 20 HP.
            var info = GameData.GetLoadoutInfo(e.enemyType, e.EnemyLevel, 0);
            Assert.Equal(2u, e.EnemyLevel);
            Assert.Equal(info.Health * 2, e.HP);
            Assert.Equal(info.MaxVelocity + 1.5, e.AI.MaxVelocity, 3);
            LeaveLevel();
        }
    }
}
