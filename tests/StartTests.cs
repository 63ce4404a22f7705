using Xunit;
using ZenriTec.Objects.Game;
using ZenriTec.Screens;

namespace GameTests
{
    public class StartTests
    {
        [Fact]
        public void SplashChainSkipsToMainMenuWherePadOneIsClaimed()
        {
            MainMenuScreen menu = Session.MainMenu();

            Assert.Equal(new[] { "SplashScreen", "FrbSplashScreen", "MainMenuScreen" }, Session.StartChain.ConvertAll(t => t.Name));
            Assert.Equal(MainMenuScreen.ScreenState.Running, GetState(menu));
            Assert.NotNull(PlayerManager.Instance.Players[0]);
        }

        static MainMenuScreen.ScreenState GetState(MainMenuScreen menu) =>
            (MainMenuScreen.ScreenState)typeof(MainMenuScreen).GetField("mScreenState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(menu);
    }
}
