using System;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;
using ZenriTec.Objects.Game;
using ZenriTec.Screens;
using ZenriTec.Screens.Levels;

namespace GameTests
{
    public class ProbeTests
    {
        readonly ITestOutputHelper mOut;
        public ProbeTests(ITestOutputHelper o) { mOut = o; }

        [Fact]
        public void Probe()
        {
            MainMenuScreen menu = Session.MainMenu();
            mOut.WriteLine("menustate " + menu.MenuState + " power " + menu.PowerButton.Enabled);
            Session.Press(Buttons.LeftShoulder);
            Session.Run(0.6);
            mOut.WriteLine("menustate " + menu.MenuState + " power " + menu.PowerButton.Enabled);
            Session.Combo("AA");
            mOut.WriteLine("after combo " + Session.Field<object>(menu, "mScreenState") + " load " + menu.AsyncLoadingState);
            Session.Run(1);
            mOut.WriteLine("after 1s " + Session.Field<object>(menu, "mScreenState") + " load " + menu.AsyncLoadingState + " boxZ " + Session.Field<FlatRedBall.Sprite>(menu, "mLoadingBoxSprite").Z);
            var sw = System.Diagnostics.Stopwatch.StartNew();
            bool ok = Session.RunUntil(() => Session.Current is SpLevelSelectScreen, 60);
            mOut.WriteLine("real " + sw.Elapsed);
            Assert.True(ok, "map " + Session.Current);
            Session.Run(0.5);
            Session.Press(Buttons.A);
            Assert.True(Session.RunUntil(() => Session.Current is Level0Screen, 5), "level0 " + Session.Current);
            var gs = (GameScreen)Session.Current;
            Session.Run(1);
            mOut.WriteLine("state " + Session.Field<object>(gs, "mLevelState"));
            Session.Press(Buttons.A);
            Session.Run(7);
            mOut.WriteLine("state " + Session.Field<object>(gs, "mLevelState"));
            var p1 = PlayerManager.Instance.Players[0];
            var p2 = PlayerManager.Instance.Players[1];
            mOut.WriteLine("energy " + p1.ComboControl + " hp " + p2.HomePlanet.HealthBar.Current);
            Session.Combo("AA", Buttons.DPadRight);
            Session.Run(20);
            mOut.WriteLine("hp " + p2.HomePlanet.HealthBar.Current + " p1hp " + p1.HomePlanet.HealthBar.Current);
        }
    }
}
