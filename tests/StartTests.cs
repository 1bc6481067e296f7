using System.Reflection;
using BrabeVik.ui;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BrabeVik.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainGameStartsTheEngineOnTheCompanyLogo()
        {
            GameHost.Start();
            Assert.Same(GameHost.Game, MainGame.instance);
            Assert.NotNull(GameData.SPRITEBATCH);
            Assert.NotNull(MainGame.BossSpriteBatch);
            Assert.NotSame(GameData.SPRITEBATCH, MainGame.BossSpriteBatch);
            Assert.IsType<CompanyLogo>(GameHost.FirstScreen);
            Assert.Equal(EngineCore.EngineMode.Menu, GameHost.FirstMode);
            Assert.Contains(GameData.ui, GameHost.FirstWorlds);
        }

        public class Target
        {
            public int calls;
            public string got;
            public void Run(string s) { calls++; got = s; }
        }

        [Fact]
        public void ConfirmationYesRunsTheMethodAndNoGoesBack()
        {
            GameHost.ToMainMenu();
            var target = new Target();
            var ask = new confirmationDelegate("SURE?", typeof(Target).GetMethod("Run"), target, new object[] { "yes" });
            GameHost.Do(() => { GameData.ui.ShowScreen(UI.MenuScreen.Credits); GameData.ui.ShowScreen(UI.MenuScreen.Confirmation, ask); }, 30);
            GameHost.Press(Buttons.DPadRight);
            GameHost.Press(Buttons.A);
            Assert.Equal(0, target.calls);
            Assert.IsType<Credits>(GameHost.Screen);

            GameHost.Do(() => GameData.ui.ShowScreen(UI.MenuScreen.Confirmation, ask), 30);
            GameHost.Press(Buttons.A);
            Assert.Equal(1, target.calls);
            Assert.Equal("yes", target.got);
        }
    }
}
