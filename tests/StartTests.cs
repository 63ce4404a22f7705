/*
 * Checks that startup runs through two splash screens into a running main menu with player one at
 * index 0, and that a pool hands out items in turn, skipping those in use.
 */
using Xunit;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Game;
using ZenriTec.Screens;

namespace GameTests
{
    public class StartTests
    {
        [Fact]
        public void SplashChainReachesMainMenuWherePadOneSignsInThenClaims()
        {
            // The asserts below read what Session recorded while it drove startup to the menu.
            MainMenuScreen menu = Session.MainMenu();

            Assert.Equal(new[] { "SplashScreen", "FrbSplashScreen", "MainMenuScreen" }, Session.StartChain.ConvertAll(t => t.Name));
            Assert.True(Session.IntroShownFor14Seconds);
            Assert.True(Session.SignInWaited);
            // Reads the private field mScreenState by name, so renaming that field breaks this
            // test.
            Assert.Equal(MainMenuScreen.ScreenState.Running, Session.Field<MainMenuScreen.ScreenState>(menu, "mScreenState"));
            Assert.Equal(0, PlayerManager.Instance.Players[0].Index);
        }

        /// <summary>
        /// A bare IPoolable, so the pool test needs no game object.
        /// </summary>
        class Pooled : IPoolable
        {
            public int Index { get; set; }
            public bool Used { get; set; }
        }

        [Fact]
        public void PoolListHandsOutItemsInTurnAndEachOnceUntilMadeUnused()
        {
            var pool = new PoolList<Pooled>();
            Pooled first = new Pooled(), second = new Pooled(), third = new Pooled();
            pool.AddToPool(first);
            pool.AddToPool(second);
            pool.AddToPool(third);

            Assert.Same(first, pool.GetNextAvailable());
            pool.MakeUnused(first);
            // Freeing first does not make it next: the pool moves on past the last item handed
            // out.
            Assert.Same(second, pool.GetNextAvailable());
            Assert.Same(third, pool.GetNextAvailable());
            // The pool wraps round to first, which is free again.
            Assert.Same(first, pool.GetNextAvailable());
            // All three are now in use, so there is nothing to hand out.
            Assert.Null(pool.GetNextAvailable());
        }
    }
}
