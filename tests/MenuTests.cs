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
        static MenuScreen Screen => (MenuScreen)GameHost.Screen;
        static string Focused => Screen.focusGroup.CurrentFocus?.name;

        /// <summary>Shows a screen and waits out its input delay.</summary>
        static void Show(UI.MenuScreen s, object args = null) => GameHost.Do(() => GameData.ui.ShowScreen(s, args), 25);

        /// <summary>From the main menu with a fresh game and pad 1 joined, to the briefing of the given level.</summary>
        static void ToBriefing(int level, int points)
        {
            GameHost.ToMainMenu();
            GameHost.Do(() =>
            {
                GameData.engine.ResetGame();
                PlayerStatus.ClearPlayers();
                PlayerStatus.RegisterPlayer(GameInput.PlayerGamePad1);
                GameData.CurrentLevel = level;
                PlayerStatus.SkillPoints = PlayerStatus.TotalSkillPoints = points;
                GameData.ui.RetrieveScreen(UI.MenuScreen.Briefing).focusGroup.SpecifiedController = GameInput.PlayerGamePad1;
                GameData.ui.ShowScreen(UI.MenuScreen.Briefing, GameData.GetLevelData(level));
            }, 25);
            GameHost.Until(() => Screen.focusGroup.Enabled);
            GameHost.Frames(25);
        }

        [Fact]
        public void StartSequenceSkipsTheLogoAndThePadClaimsTheGame()
        {
            GameHost.ToMainMenu();
            Assert.IsType<CompanyLogo>(GameHost.FirstScreen);
            Assert.Same(GameInput.PlayerGamePad1, GameInput.PrimaryInput);
            Assert.True(GameData.LoggedInGamer(GameInput.PrimaryIndex));
            Assert.False(DaldeRio.engineCore.file.FileManager.loading);
        }

        [Fact]
        public void WheelTurnsWithBumpersAndStickAndOpensItsItems()
        {
            GameHost.ToMainMenu();
            Assert.Equal("Start", Focused);
            GameHost.Press(Buttons.RightShoulder);
            Assert.Equal("Options", Focused);
            GameHost.Stick(1, 0, 3);
            GameHost.Frames(3);
            Assert.Equal("Awards_Buy", Focused);
            GameHost.Press(Buttons.LeftShoulder);
            GameHost.Press(Buttons.A);
            GameHost.Until(() => GameHost.Screen is Options, 60);
            GameHost.Frames(25);
            GameHost.Press(Buttons.Back);
            Assert.IsType<Start>(GameHost.Screen);

            GameHost.Do(() => Screen.focusGroup.CurrentFocus = Screen.focusGroup.GetElement(0, 4), 25);
            GameHost.Press(Buttons.A);
            Assert.IsType<More>(GameHost.Screen);
        }

        [Fact]
        public void NewGameOverASaveAsksFirst()
        {
            GameHost.ToMainMenu();
            GameHost.Do(() => { GameData.CurrentLevel = 4; BrabeVik.GameData.NewGame = false; GameData.ui.ShowScreen(UI.MenuScreen.Start); }, 25);
            Assert.Equal("Continue", Focused);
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
            GameHost.Press(Buttons.A);
            Assert.IsType<PlayersSelect>(GameHost.Screen);
            Assert.Equal(1, GameData.CurrentLevel); // the reset of a trial starts at level 1
        }

        [Fact]
        public void PadsJoinAndLeaveThenStartOpensTheBriefing()
        {
            GameHost.ToMainMenu();
            Show(UI.MenuScreen.PlayersSelect);
            GameHost.Press(Buttons.A, 2);
            GameHost.Press(Buttons.A, 3);
            Assert.Equal(2u, PlayerStatus.TotalPlayers);
            GameHost.Press(Buttons.B, 2);
            Assert.Equal(1u, PlayerStatus.TotalPlayers);
            Assert.Same(GameInput.PlayerGamePad4, PlayerStatus.PrimaryPlayer.Input);
            GameHost.Press(Buttons.Start, 3);
            Assert.IsType<Briefing>(GameHost.Screen);

            Show(UI.MenuScreen.PlayersSelect);
            GameHost.Press(Buttons.Back);
            Assert.IsType<Start>(GameHost.Screen);
        }

        [Fact]
        public void BriefingBuysAndRefundsUpgradesThenEntersBattle()
        {
            ToBriefing(3, 5);
            GameHost.Stick(1, 0, 3);
            GameHost.Frames(3);
            int spent = 5 - PlayerStatus.SkillPoints;
            Assert.True(spent > 0);
            GameHost.Stick(-1, 0, 3);
            GameHost.Frames(3);
            Assert.Equal(5, PlayerStatus.SkillPoints);

            for (int i = 0; i < 7; i++) GameHost.Press(Buttons.DPadDown);
            Assert.Equal("Start", Focused);
            GameHost.Press(Buttons.A);
            Assert.IsType<Story>(GameHost.Screen);

            ToBriefing(3, 0);
            GameHost.Press(Buttons.Back);
            Assert.IsType<Start>(GameHost.Screen);
        }
    }
}
