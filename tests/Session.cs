using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using ZenriTec.Screens;
using ZenriTec.Screens.Base;
using ZenriTec.Screens.Levels;
using ZenriTec.Screens.Multiplayer;
using Game = ZenriTec.ZenriTec;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>
    /// Runs the one real game of this test run on a thread of its own (graphics calls must stay on
    /// the thread that made the device) and steps it frame by frame with a chosen game time, so
    /// seconds of play take no real time. Pads are fed through the input stand-in.
    /// </summary>
    public static class Session
    {
        public const double Frame = 1 / 60.0;
        static readonly BlockingCollection<Action> sWork = new BlockingCollection<Action>();
        static readonly MethodInfo sUpdate = typeof(Microsoft.Xna.Framework.Game).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo sDraw = typeof(Microsoft.Xna.Framework.Game).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);
        static TimeSpan sTotal = TimeSpan.FromSeconds(1);
        public static readonly string SaveDir = Path.Combine(Path.GetTempPath(), "zenritec-tests-" + Environment.ProcessId);
        public static Game Game { get; private set; }

        static readonly Lazy<bool> sStarted = new Lazy<bool>(() =>
        {
            Environment.SetEnvironmentVariable("ZENRITEC_SAVE_DIR", SaveDir);
            new Thread(() => { foreach (Action work in sWork.GetConsumingEnumerable()) work(); }) { IsBackground = true }.Start();
            Post(() =>
            {
                Game = new Game();
                Game.RunOneFrame();
            });
            return true;
        });

        public static Screen Current => ScreenManager.CurrentScreen;

        /// <summary>Runs work on the game's thread and rethrows what it throws.</summary>
        public static void Do(Action work)
        {
            _ = sStarted.Value;
            Post(work);
        }

        static void Post(Action work)
        {
            Exception error = null;
            using var done = new ManualResetEventSlim();
            sWork.Add(() =>
            {
                try { work(); }
                catch (Exception e) { error = e is TargetInvocationException t ? t.InnerException : e; }
                done.Set();
            });
            done.Wait();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static void Run(double seconds, double step = Frame) => Do(() =>
        {
            for (double t = 0; t < seconds - 1e-9; t += step) Tick(step);
        });

        /// <summary>Runs frames until the condition holds; false when it did not within the time.</summary>
        public static bool RunUntil(Func<bool> condition, double maxSeconds, double step = Frame)
        {
            bool met = false;
            Do(() =>
            {
                for (double t = 0; !(met = condition()) && t < maxSeconds; t += step) Tick(step);
            });
            return met;
        }

        static void Tick(double step)
        {
            // A screen loads the next one on another thread in real time; frames wait for it as a
            // running game's frames would.
            if (Current != null && Current.AsyncLoadingState == AsyncLoadingState.LoadingScreen) Thread.Sleep(20);

            TimeSpan elapsed = TimeSpan.FromSeconds(step);
            sTotal += elapsed;
            GameTime time = new GameTime(sTotal, elapsed);
            sUpdate.Invoke(Game, new object[] { time });
            sDraw.Invoke(Game, new object[] { time });
        }

        /// <summary>Screen types seen while the game started, in order.</summary>
        public static readonly System.Collections.Generic.List<Type> StartChain = new System.Collections.Generic.List<Type>();
        public static bool IntroShownFor14Seconds, SignInWaited;

        /// <summary>
        /// Starts the game through its splash chain, skipping each splash with a button, then signs
        /// pad one in and claims it on the main menu (press Start, sign in, press Start again).
        /// </summary>
        public static MainMenuScreen MainMenu()
        {
            if (StartChain.Count == 0)
            {
                Hold(0);
                Assert.True(RunUntil(() => Current is SplashScreen, 5), "no intro");
                StartChain.Add(typeof(SplashScreen));
                // The intro ends by itself after 15 seconds; the logo splash is skipped with a button.
                Run(14);
                IntroShownFor14Seconds = Current is SplashScreen;
                Assert.True(RunUntil(() => !(Current is SplashScreen), 2), "the intro did not end");
                StartChain.Add(Current.GetType());
                Run(0.5);
                Press(Buttons.A);
                Assert.True(RunUntil(() => Current is MainMenuScreen, 3), "no main menu");
                StartChain.Add(typeof(MainMenuScreen));
                Press(Buttons.Start);
                SignInWaited = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[PlayerIndex.One] != null &&
                    ZenriTec.Objects.Game.PlayerManager.Instance.Players[0] == null;
            }
            // Returns from wherever the last test left the game, the way a player would.
            Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode = true;
            Hold(0);
            for (int pad = 1; pad < 4; pad++) Pad(pad).SimulatedState = null;
            for (int tries = 0; tries < 6 && !(Current is MainMenuScreen); tries++)
            {
                Screen from = Current;
                if (from is GameScreen level)
                {
                    LevelState state = Field<LevelState>(level, "mLevelState");
                    if (state == LevelState.PreHint || state == LevelState.Exit) Press(Buttons.A);
                    else
                    {
                        if (!Field<bool>(level, "mPaused")) Press(Buttons.Start);
                        Press(Buttons.Back);
                    }
                }
                else if (from is MpGameScreen)
                {
                    if (!Field<bool>(from, "mPaused")) Press(Buttons.Start);
                    Press(Buttons.Back);
                }
                else Press(Buttons.B);
                RunUntil(() => Current != from, 10);
            }
            MainMenuScreen menu = Assert.IsType<MainMenuScreen>(Current);
            for (int tries = 0; tries < 4 && menu.MainInputState != MainMenuScreen.InputState.Main; tries++) Press(Buttons.B);
            Run(0.6);
            if (ZenriTec.Objects.Game.PlayerManager.Instance.Players[0] == null)
            {
                Press(Buttons.Start);
                Run(0.6);
            }
            if (!menu.MenuState)
            {
                Press(Buttons.LeftShoulder);
                Run(0.6);
            }
            return menu;
        }

        /// <summary>A save file the game wrote in this test run.</summary>
        public static string SaveFile(string name) => Path.Combine(SaveDir, "ZenriTec", name);

        /// <summary>From the main menu (menu window hidden with LB, combo AA) to the map.</summary>
        public static SpLevelSelectScreen ToMap(int progress, Action setup = null)
        {
            MainMenu();
            ZenriTec.Objects.Game.PlayerManager.Instance.Players[0].SpProgress = progress;
            setup?.Invoke();
            Press(Buttons.LeftShoulder);
            Combo("AA");
            Assert.True(RunUntil(() => Current is SpLevelSelectScreen, 10), "no map");
            Run(0.5);
            return (SpLevelSelectScreen)Current;
        }

        /// <summary>Picks the level on the map with A, dismisses the hint and waits for Running.</summary>
        public static GameScreen Enter(SpLevelSelectScreen map, int levelNr)
        {
            for (int i = 0; i < levelNr; i++) Press(Buttons.DPadRight);
            Press(Buttons.A);
            Assert.True(RunUntil(() => Current is GameScreen, 10), "level not loaded");
            GameScreen level = (GameScreen)Current;
            Assert.True(RunUntil(() => Field<bool>(level, "mPaused"), 10), "no hint");
            Press(Buttons.A);
            Assert.True(RunUntil(() => State(level) == LevelState.Running, 10), "level not running");
            return level;
        }

        public static LevelState State(GameScreen level) => Field<LevelState>(level, "mLevelState");

        /// <summary>Reads a private field of the game's own code.</summary>
        public static T Field<T>(object owner, string name)
        {
            Type type = owner.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) == null) type = type.BaseType;
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public static Xbox360GamePad Pad(int index) => InputManager.Xbox360GamePads[index];

        /// <summary>Holds the buttons (and stick) on a connected pad; nothing held when empty.</summary>
        public static void Hold(int pad, Vector2 stick, params Buttons[] buttons) =>
            Pad(pad).SimulatedState = new GamePadState(stick, Vector2.Zero, 0, 0, buttons);

        public static void Hold(int pad, params Buttons[] buttons) => Hold(pad, Vector2.Zero, buttons);

        public static void Unplug(int pad) => Pad(pad).SimulatedState = GamePadState.Default;

        /// <summary>Presses and releases the buttons together, one frame each.</summary>
        public static void Press(int pad, params Buttons[] buttons)
        {
            Hold(pad, buttons);
            Run(Frame);
            Hold(pad);
            Run(Frame);
        }

        public static void Press(params Buttons[] buttons) => Press(0, buttons);

        /// <summary>Enters face buttons one by one, then waits for the combo bar to close the sequence.</summary>
        public static void Combo(string sequence, Buttons dpad = 0)
        {
            foreach (char c in sequence)
            {
                Buttons face = (Buttons)Enum.Parse(typeof(Buttons), c.ToString());
                Press(dpad == 0 ? new[] { face } : new[] { face, dpad });
                Run(0.1);
            }
            Run(0.7);
        }
    }
}
