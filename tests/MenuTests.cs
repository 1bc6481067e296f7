/*
 * Tests of menu navigation in the one shared running game, driven through GameHost. Each test
 * starts at the main menu and moves focus by pad presses, or by setting the focus group's current
 * element directly. It then checks which screen is shown and which game state changed. The helpers
 * chain: ToBriefing resets the game and joins pad 1, ToLevel goes on through Enter Battle and the
 * story into game mode, and PauseAndChoose opens the pause menu and picks a row. Most steps wait
 * 25 frames after a screen opens so that its input delay has passed before the next press.
 */
using System.Linq;
using BrabeVik.objects;
using BrabeVik.ui;
using DaldeRio.engineCore;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.ui;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BrabeVik.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The cast throws if the screen shown is not a MenuScreen.
        /// </summary>
        static MenuScreen Screen => (MenuScreen)GameHost.Screen;
        /// <summary>
        /// Null when nothing has focus.
        /// </summary>
        static string Focused => Screen.focusGroup.CurrentFocus?.name;

        /// <summary>Shows a screen and waits out its input delay.</summary>
        static void Show(UI.MenuScreen s, object args = null) => GameHost.Do(() => GameData.ui.ShowScreen(s, args), 25);

        /// <summary>From the main menu with a fresh game and pad 1 joined, to the briefing of the given level.</summary>
        static void ToBriefing(int level, int points)
        {
            GameHost.ToMainMenu();
            GameHost.Do(() =>
            {
                // ResetGame comes first, then a single player on pad 1, the level and equal
                // current and total skill points for buying upgrades.
                GameData.engine.ResetGame();
                PlayerStatus.ClearPlayers();
                PlayerStatus.RegisterPlayer(GameInput.PlayerGamePad1);
                GameData.CurrentLevel = level;
                PlayerStatus.SkillPoints = PlayerStatus.TotalSkillPoints = points;
                // The briefing's focus group is tied to pad 1 before the screen is shown.
                GameData.ui.RetrieveScreen(UI.MenuScreen.Briefing).focusGroup.SpecifiedController = GameInput.PlayerGamePad1;
                GameData.ui.ShowScreen(UI.MenuScreen.Briefing, GameData.GetLevelData(level));
            }, 25);
            // The screen must first enable its focus group, then 25 more frames pass before any
            // press counts.
            GameHost.Until(() => Screen.focusGroup.Enabled);
            GameHost.Frames(25);
        }

        /// <summary>Through the briefing's Enter Battle and the story into the level.</summary>
        static void ToLevel()
        {
            ToBriefing(3, 0);
            // NewGame is cleared before entering battle; the how-to-play test shows the last page
            // clearing this flag as play starts.
            GameHost.Do(() => BrabeVik.GameData.NewGame = false, 1);
            // Element 7 is Enter Battle: the first A opens the story and the second leaves it for
            // the level.
            GameHost.Do(() => Screen.focusGroup.CurrentFocus = Screen.focusGroup.GetElement(7), 25);
            GameHost.Press(Buttons.A);
            GameHost.Frames(25);
            GameHost.Press(Buttons.A);
            // Done only when the engine is in game mode with the level world active.
            GameHost.Until(() => EngineCore.Mode == EngineCore.EngineMode.Game && EngineCore.activeWorlds.Contains(Level.Instance), 60);
            GameHost.Frames(10);
        }

        /// <summary>Start pauses; then the pause item at row is chosen.</summary>
        static void PauseAndChoose(int row)
        {
            GameHost.Press(Buttons.Start);
            Assert.IsType<Pause>(GameHost.Screen);
            GameHost.Frames(25);
            // Each DPadDown moves one row, from row 0 at the top.
            for (int i = 0; i < row; i++) GameHost.Press(Buttons.DPadDown);
            GameHost.Press(Buttons.A);
        }

        [Fact]
        public void PauseItemsDoWhatTheySay()
        {
            ToLevel();
            // Row 0 resumes the game and row 1 opens How To Play.
            PauseAndChoose(0);
            Assert.Equal(EngineCore.EngineMode.Game, EngineCore.Mode);

            PauseAndChoose(1);
            Assert.IsType<HowToPlay_0>(GameHost.Screen);

            // Rows 2, 3 and 5 each ask for confirmation and, once accepted, leave the level for
            // the named screen, so the level is entered again for each.
            foreach (var (row, next) in new[] { (2, typeof(Briefing)), (3, typeof(PlayersSelect)), (5, typeof(Start)) })
            {
                ToLevel();
                PauseAndChoose(row);
                Assert.IsType<Confirmation>(GameHost.Screen);
                GameHost.Frames(25);
                GameHost.Press(Buttons.A);
                Assert.IsType(next, GameHost.Screen);
            }

            ToLevel();
            // Row 6 also asks; DPadRight then A declines and returns to Pause.
            PauseAndChoose(6);
            GameHost.Frames(25);
            GameHost.Press(Buttons.DPadRight);
            GameHost.Press(Buttons.A);
            Assert.IsType<Pause>(GameHost.Screen);
        }

        [Fact]
        public void StartSequenceSkipsTheLogoAndThePadClaimsTheGame()
        {
            GameHost.ToMainMenu();
            // The company logo was the screen when the game first stood still, and the title
            // sequence made pad 1 the primary, logged-in input.
            Assert.IsType<CompanyLogo>(GameHost.FirstScreen);
            Assert.Same(GameInput.PlayerGamePad1, GameInput.PrimaryInput);
            Assert.True(GameData.LoggedInGamer(GameInput.PrimaryIndex));
            Assert.False(DaldeRio.engineCore.file.FileManager.loading);

            GameHost.Do(() => { GameData.ui.ShowScreen(UI.MenuScreen.CompanyLogo); GameData.ui.ShowScreen(UI.MenuScreen.CompanyLogo); });
            // Showing the logo twice is expected to leave the same screen object the UI returns,
            // with its decorations in place.
            Assert.Same(Screen, GameHost.Get(() => GameData.ui.RetrieveScreen(UI.MenuScreen.CompanyLogo)));
            Assert.NotEmpty(Screen.deco);
            GameHost.Do(() => GameData.ui.ShowScreen(UI.MenuScreen.Start));
        }

        [Fact]
        public void WheelTurnsWithBumpersAndStickAndOpensItsItems()
        {
            GameHost.ToMainMenu();
            // RightShoulder turns the wheel one item, and three frames of right stick are expected
            // to turn it on to Awards_Buy.
            Assert.Equal("Start", Focused);
            GameHost.Press(Buttons.RightShoulder);
            Assert.Equal("Options", Focused);
            GameHost.Stick(1, 0, 3);
            GameHost.Frames(3);
            Assert.Equal("Awards_Buy", Focused);
            GameHost.Press(Buttons.A);
            Assert.IsType<Start>(GameHost.Screen); // the trial's Buy: the marketplace sells nothing
            Assert.True(GameData.DEMO);
            GameHost.Frames(25);
            // LeftShoulder turns back to Options, and A opens it; Back returns to the main menu.
            GameHost.Press(Buttons.LeftShoulder);
            GameHost.Press(Buttons.A);
            GameHost.Until(() => GameHost.Screen is Options, 60);
            GameHost.Frames(25);
            GameHost.Press(Buttons.Back);
            Assert.IsType<Start>(GameHost.Screen);

            // Element (0, 4) is expected to open More.
            GameHost.Do(() => Screen.focusGroup.CurrentFocus = Screen.focusGroup.GetElement(0, 4), 25);
            GameHost.Press(Buttons.A);
            Assert.IsType<More>(GameHost.Screen);
        }

        [Fact]
        public void NewGameOverASaveAsksFirst()
        {
            GameHost.ToMainMenu();
            // With a save at level 4 and NewGame off, the menu focuses Continue.
            GameHost.Do(() => { GameData.CurrentLevel = 4; BrabeVik.GameData.NewGame = false; GameData.ui.ShowScreen(UI.MenuScreen.Start); }, 25);
            Assert.Equal("Continue", Focused);
            // Element (0, 0) starts a new game: with a save present it asks first, and DPadRight
            // then A declines, keeping level 4.
            GameHost.Do(() => Screen.focusGroup.CurrentFocus = Screen.focusGroup.GetElement(0, 0), 25);
            GameHost.Press(Buttons.A);
            Assert.IsType<Confirmation>(GameHost.Screen);
            GameHost.Frames(25);
            GameHost.Press(Buttons.DPadRight);
            GameHost.Press(Buttons.A);
            Assert.IsType<Start>(GameHost.Screen);
            Assert.Equal(4, GameData.CurrentLevel);

            GameHost.Do(() => Screen.focusGroup.CurrentFocus = Screen.focusGroup.GetElement(0, 0), 25);
            GameHost.Press(Buttons.A);
            GameHost.Frames(25);
            // Accepting this time goes to PlayersSelect.
            GameHost.Press(Buttons.A);
            Assert.IsType<PlayersSelect>(GameHost.Screen);
            Assert.Equal(1, GameData.CurrentLevel); // the reset of a trial starts at level 1
        }

        [Fact]
        public void PadsJoinAndLeaveThenStartOpensTheBriefing()
        {
            GameHost.ToMainMenu();
            Show(UI.MenuScreen.PlayersSelect);
            // Pad index 2 and then 3 join, and B on pad 2 leaves, so the only player left, pad 4,
            // becomes the primary player and its Start opens the briefing.
            GameHost.Press(Buttons.A, 2);
            GameHost.Press(Buttons.A, 3);
            Assert.Equal(2u, PlayerStatus.TotalPlayers);
            GameHost.Press(Buttons.B, 2);
            Assert.Equal(1u, PlayerStatus.TotalPlayers);
            Assert.Same(GameInput.PlayerGamePad4, PlayerStatus.PrimaryPlayer.Input);
            GameHost.Press(Buttons.Start, 3);
            Assert.IsType<Briefing>(GameHost.Screen);

            Show(UI.MenuScreen.PlayersSelect);
            // Back from pad 1 leaves PlayersSelect for the main menu.
            GameHost.Press(Buttons.Back);
            Assert.IsType<Start>(GameHost.Screen);
        }

        [Fact]
        public void BriefingBuysAndRefundsUpgradesThenEntersBattle()
        {
            ToBriefing(3, 5);
            // Right stick on the first upgrade spends points and left stick refunds them, back to
            // the full 5.
            GameHost.Stick(1, 0, 3);
            GameHost.Frames(3);
            int spent = 5 - PlayerStatus.SkillPoints;
            Assert.True(spent > 0);
            GameHost.Stick(-1, 0, 3);
            GameHost.Frames(3);
            Assert.Equal(5, PlayerStatus.SkillPoints);

            // Seven DPadDown presses reach the Start item, which opens the story.
            for (int i = 0; i < 7; i++) GameHost.Press(Buttons.DPadDown);
            Assert.Equal("Start", Focused);
            GameHost.Press(Buttons.A);
            Assert.IsType<Story>(GameHost.Screen);

            ToBriefing(3, 0);
            // A fresh briefing with no points; Back returns to the main menu.
            GameHost.Press(Buttons.Back);
            Assert.IsType<Start>(GameHost.Screen);
        }

        [Fact]
        public void HowToPlayPagesTurnAndTheLastGoesOn()
        {
            ToLevel();
            GameHost.Do(() =>
            {
                BrabeVik.GameData.NewGame = true;
                EngineCore.DoMode(EngineCore.EngineMode.Menu);
                // With NewGame set, the pages lead into play: A goes forward, B goes back and
                // Start on the last page enters game mode and clears NewGame.
                GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_0);
            }, 25);
            var pages = new[] { typeof(HowToPlay_1), typeof(HowToPlay_2), typeof(HowToPlay_3), typeof(HowToPlay_4) };
            foreach (var page in pages)
            {
                GameHost.Press(Buttons.A);
                GameHost.Frames(25);
                Assert.IsType(page, GameHost.Screen);
            }
            GameHost.Press(Buttons.B);
            GameHost.Frames(25);
            Assert.IsType<HowToPlay_3>(GameHost.Screen);
            GameHost.Press(Buttons.A);
            GameHost.Frames(25);
            GameHost.Press(Buttons.Start);
            GameHost.Frames(10);
            Assert.Equal(EngineCore.EngineMode.Game, EngineCore.Mode);
            Assert.False(BrabeVik.GameData.NewGame);

            // Opened from pause, the five pages are paged through with A and the last one returns
            // to Pause.
            PauseAndChoose(1);
            for (int i = 0; i < 5; i++)
            {
                GameHost.Frames(25);
                GameHost.Press(Buttons.A);
            }
            Assert.IsType<Pause>(GameHost.Screen);
        }

        [Fact]
        public void OptionsSetTheVolumesAndOpenControllerSetupAndCredits()
        {
            GameHost.ToMainMenu();
            GameHost.Do(() => { PlayerStatus.ClearPlayers(); PlayerStatus.RegisterPlayer(GameInput.PlayerGamePad1); }, 1);
            GameHost.Press(Buttons.RightShoulder);
            GameHost.Press(Buttons.A);
            GameHost.Frames(25);
            // Left stick on the music row is expected to lower the volume by 0.1 and store the
            // same value as MusicVolume.
            float music = DaldeRio.engineCore.sound.SoundManager.bgmVol;
            GameHost.Stick(-1, 0, 3);
            GameHost.Frames(3);
            Assert.Equal(music - 0.1f, DaldeRio.engineCore.sound.SoundManager.bgmVol, 3);
            Assert.Equal(DaldeRio.engineCore.sound.SoundManager.bgmVol, (float)GameData.GetData("MusicVolume"), 3);

            // Two rows down is controller setup: right stick changes the fire mode, and one row
            // further right stick raises sensitivity.
            GameHost.Press(Buttons.DPadDown);
            GameHost.Press(Buttons.DPadDown);
            GameHost.Press(Buttons.A);
            GameHost.Frames(25);
            Assert.IsType<ControllerSetup>(GameHost.Screen);
            var player = PlayerStatus.Players[0];
            var mode = player.CurrentFireMode;
            GameHost.Stick(1, 0, 3);
            GameHost.Frames(3);
            Assert.NotEqual(mode, player.CurrentFireMode);
            GameHost.Press(Buttons.DPadDown);
            float sensitivity = player.ControllerSensitivity;
            GameHost.Stick(1, 0, 3);
            GameHost.Frames(3);
            Assert.True(player.ControllerSensitivity > sensitivity);
            GameHost.Press(Buttons.Back);
            Assert.IsType<Options>(GameHost.Screen);

            GameHost.Frames(25);
            // Three rows down from the top after returning is Credits.
            for (int i = 0; i < 3; i++) GameHost.Press(Buttons.DPadDown);
            GameHost.Press(Buttons.A);
            Assert.IsType<Credits>(GameHost.Screen);
        }

        [Fact]
        public void CreditsCheatAwardsAndMaxesTheUpgrades()
        {
            GameHost.ToMainMenu();
            Show(UI.MenuScreen.Credits);
            // Polls the private cheatReady flag, for up to 3000 frames, before entering the button
            // sequence.
            GameHost.Until(() => (bool)typeof(Credits).GetField("cheatReady", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameHost.Screen), 3000);
            foreach (var b in new[] { Buttons.Start, Buttons.X, Buttons.RightShoulder, Buttons.Y, Buttons.Start })
                GameHost.Press(b);
            // The sequence is expected to grant achievement 11 and max out 7 upgrades.
            Assert.True(DaldeRio.engineCore.achievements.AchievementManager.GetAchievement(11).Achieved);
            Assert.Equal(7u, PlayerStatus.UpgradesMaxed);
        }

        [Fact]
        public void AwardsShowTheirDescriptionAndMoreTurnsItsPages()
        {
            GameHost.ToMainMenu();
            Show(UI.MenuScreen.Awards);
            // DPadRight then A opens the description of achievement 1, whose name is the first
            // text.
            GameHost.Press(Buttons.DPadRight);
            GameHost.Press(Buttons.A);
            Assert.IsType<AwardDescription>(GameHost.Screen);
            Assert.Equal(DaldeRio.engineCore.achievements.AchievementManager.GetAchievement(1).Name, ((TextObject)Screen.textObjects[0]).Text);
            GameHost.Frames(25);
            GameHost.Press(Buttons.Back);
            Assert.IsType<Awards>(GameHost.Screen);
            GameHost.Frames(25);
            GameHost.Press(Buttons.Back);
            Assert.IsType<Start>(GameHost.Screen);

            Show(UI.MenuScreen.More);
            GameHost.Press(Buttons.Back);
            Assert.IsType<Start>(GameHost.Screen);

            // When a description is opened from More, Back returns to More, and a further Back is
            // expected to stay on More.
            Show(UI.MenuScreen.More);
            Show(UI.MenuScreen.AwardDescription, 1u);
            GameHost.Press(Buttons.Back);
            Assert.IsType<More>(GameHost.Screen);
            GameHost.Frames(25);
            GameHost.Press(Buttons.Back);
            Assert.IsType<More>(GameHost.Screen);
        }

        [Fact]
        public void TheTrialEndsOnTheDemoOverScreen()
        {
            GameHost.ToMainMenu();
            Assert.True(GameData.DEMO);
            var game = GameHost.Game;
            GameHost.Frames(1);
            Assert.IsNotType<DemoOver>(GameHost.Screen);
            // One engine update with 7.3 minutes of total game time is expected to end the trial
            // on DemoOver, and Start does not leave that screen.
            GameHost.Do(() => ((Engine)GameData.engine).update(new Microsoft.Xna.Framework.GameTime(System.TimeSpan.FromMinutes(7.3), System.TimeSpan.FromMilliseconds(16))), 2);
            Assert.IsType<DemoOver>(GameHost.Screen);
            GameHost.Press(Buttons.Start);
            Assert.IsType<DemoOver>(GameHost.Screen);
        }
    }
}
