/*
 * Drives the single-player part of the game through the shared Session. Each test returns to the
 * main menu, goes to the level map with a chosen progress and setup, then feeds pad one frame by
 * frame. It checks private fields read by reflection, the player records and the sp.dat save file.
 * All tests share one game instance and run one after another, so records, trial mode, the
 * awardment mask and config left by one test carry into the next unless the test's setup
 * overwrites them. The helpers at the end delete and read sp.dat, relock awardments, force a win
 * and join the map box's visible lines.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using ZenriTec.Awardments;
using ZenriTec.Config;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.FX;
using ZenriTec.Objects.Game.Fleets;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Screens;
using ZenriTec.Screens.Levels;
using ZenriTec.Storage;
using static GameTests.Session;

namespace GameTests
{
    /// <summary>Single-player map, level intro, combos, pause, win and lose, awardments.</summary>
    public class SpTests
    {
        /// <summary>
        /// The player on pad one; the awards test shows it becomes null while pad one is unplugged.
        /// </summary>
        static Player P1 => PlayerManager.Instance.Players[0];
        static AwardmentManager Awards => AwardmentManager.Instance;

        [Fact]
        public void MapBrowsesPlanetsAndShowsRecordsAndLocks()
        {
            // Progress 1 leaves levels 0 and 1 open, and the map opens on level 0. A top time of 0
            // with no player shows as "Record: 00:00" and "by nobody".
            SpLevelSelectScreen map = ToMap(1, () =>
            {
                P1.LevelTopTime[0] = 0; P1.LevelTopPlayer[0] = null;
                P1.LevelTopTime[1] = 125; P1.LevelTopPlayer[1] = "Ace";
            });
            // The box is read once; Info reads its Text fields again on each call, so it follows
            // the selection.
            object box = Field<object>(map, "mSelectionBox");
            Assert.Equal("Into the Unknown|Record: 00:00|by nobody", Info(box));
            // Left on the first level keeps the selection at 0.
            Press(Buttons.DPadLeft);
            Assert.Equal(0, Field<int>(map, "mSelectedLevel"));
            // 125 seconds shows as 02:05.
            Press(Buttons.RightShoulder);
            Assert.Equal("Serious Business|Record: 02:05|by Ace", Info(box));
            // In trial mode level 2 shows a single visible line, because Info drops hidden lines.
            Press(Buttons.RightTrigger);
            Assert.Equal("locked in trial mode", Info(box));
            // One frame after trial ends, level 2 shows its name and "locked", since progress 1
            // has not reached it.
            Guide.IsTrialMode = false;
            Run(Frame);
            Assert.Equal("Invasion|locked", Info(box));
            // The stick right and then DPadUp each move one level forward: 2, then 3, then 4.
            Stick(new Vector2(1, 0));
            Press(Buttons.DPadUp);
            Assert.Equal(4, Field<int>(map, "mSelectedLevel"));
            // Five backward inputs below bring the selection back to 4, so these seven forward
            // steps from 4 stopped at the last level, 9.
            for (int i = 0; i < 7; i++) Press(Buttons.DPadRight);
            Assert.Equal("End of Line|locked", Info(box));
            foreach (Buttons b in new[] { Buttons.LeftTrigger, Buttons.LeftShoulder, Buttons.DPadDown }) Press(b);
            Stick(new Vector2(0, -1));
            Stick(new Vector2(-1, 0));
            Assert.Equal(4, Field<int>(map, "mSelectedLevel"));
        }

        [Fact]
        public void MapRefusesLockedAndTrialLevelsAndBackGoesToMainMenu()
        {
            // Progress outside 0..10 counts as 0, so level 1 is locked and A is refused.
            SpLevelSelectScreen map = ToMap(11);
            Press(Buttons.DPadRight);
            Assert.Equal("Serious Business|locked", Info(Field<object>(map, "mSelectionBox")));
            // A on a locked level is refused. One second later the same map is current and still
            // Running, rather than in the loading animation that a valid pick starts.
            Press(Buttons.A);
            Run(1);
            Assert.Same(map, Current);
            Assert.Equal(SpLevelSelectScreen.ScreenState.Running, Field<SpLevelSelectScreen.ScreenState>(map, "mScreenState"));
            Press(Buttons.B);
            Assert.True(RunUntil(() => Current is MainMenuScreen, 10), "B did not lead to the main menu");

            // An open level 2 in trial takes the buy path: nothing is bought and the map stays.
            map = ToMap(2);
            Press(Buttons.DPadRight);
            Press(Buttons.DPadRight);
            // Start on level 2 while still in trial mode.
            Press(Buttons.Start);
            Run(1);
            Assert.Same(map, Current);
            Assert.Equal(SpLevelSelectScreen.ScreenState.Running, Field<SpLevelSelectScreen.ScreenState>(map, "mScreenState"));
            Assert.True(Guide.IsTrialMode);
        }

        [Fact]
        public void LevelIntroShowsHintUntilAThenCountsDownAndTimesPlay()
        {
            SpLevelSelectScreen map = ToMap(0);
            // The map opens on level 0, so Start picks it at once, and the loading animation has
            // already begun when the press returns.
            Press(Buttons.Start);
            Assert.Equal(SpLevelSelectScreen.ScreenState.LoadingAnimation, Field<SpLevelSelectScreen.ScreenState>(map, "mScreenState"));
            Assert.True(RunUntil(() => Current is Level0Screen, 10), "level 0 not loaded");
            GameScreen level = (GameScreen)Current;
            Assert.True(RunUntil(() => Field<bool>(level, "mPaused"), 10), "no hint pause");
            // The hint does not time out: three seconds later the level is still in PreHint.
            Run(3);
            Assert.Equal(LevelState.PreHint, State(level));
            Assert.True(Field<Sprite>(level, "mPreHintSprite").Visible);
            Press(Buttons.A);
            Assert.Equal(LevelState.Intro, State(level));
            Assert.False(Field<Sprite>(level, "mPreHintSprite").Visible);
            // The countdown is 6 s: at 5.8 s it is still Intro, and within the next 0.4 s it is
            // Running.
            Run(5.8);
            Assert.Equal(LevelState.Intro, State(level));
            Assert.True(RunUntil(() => State(level) == LevelState.Running, 0.4), "countdown did not end after 6 s");
            // 1310 steps of 0.05 s; the timer may read 01:04 or 01:05.
            Run(65.5, 0.05);
            Assert.Matches("^01:0[45]$", Field<Text>(level, "mTimerText").DisplayText);

            // With hints off the countdown starts at once.
            MainMenu();
            ConfigManager.Instance.Hints = false;
            try
            {
                ToMap(0);
                // A picks the level just as Start does.
                Press(Buttons.A);
                Assert.True(RunUntil(() => Current is Level0Screen, 10), "level 0 not loaded");
                level = (GameScreen)Current;
                Assert.Equal(LevelState.Intro, State(level));
                Run(5.8);
                Assert.False(Field<bool>(level, "mPaused"));
                Assert.True(RunUntil(() => State(level) == LevelState.Running, 0.4), "countdown did not end after 6 s");
            }
            finally { ConfigManager.Instance.Hints = true; }
        }

        [Fact]
        public void CombosCostEnergyFailWhenTooSlowOrShortOfEnergy()
        {
            Enter(ToMap(0), 0);
            EnergyBar energy = P1.CB.EnergyBar;
            Text said = Field<Text>(P1.CB, "mLastComboName");
            // The bar starts at 200, and one Mini Rocket takes all of it.
            Assert.Equal(200, energy.Current);
            Combo("AA", Buttons.DPadRight);
            Assert.Equal(0, energy.Current);
            Assert.Single(MissileManager.Instance.ActiveMissiles);
            Assert.Equal("Mini Rocket", said.DisplayText);

            // Adds 150 on the game thread, giving 150.
            Do(() => energy.Update(150));
            // Second A inside the 0.5 s gap, but the sequence closes after the combo's 1 s.
            Hold(0, Buttons.A, Buttons.DPadRight); Run(Frame);
            // A single 0.45 s tick, then one frame of A, then a single 0.55 s tick: about 1.03 s
            // after the first A, just past the combo's 1 s.
            Hold(0, Buttons.DPadRight); Run(0.45, 0.45);
            Hold(0, Buttons.A, Buttons.DPadRight); Run(Frame);
            Hold(0); Run(0.55, 0.55);
            Assert.Equal("Too Slow Fail!!", said.DisplayText);
            // The failed attempt leaves 100, 50 below the 150, and fires no second missile.
            Assert.Equal(100, energy.Current);
            Assert.Single(MissileManager.Instance.ActiveMissiles);

            // With 100 energy the same combo ends at 50 and still fires nothing new.
            Combo("AA", Buttons.DPadRight);
            Assert.Equal(50, energy.Current);
            Assert.Single(MissileManager.Instance.ActiveMissiles);
        }

        [Fact]
        public void PauseShowsBoxAndMovesAndShiftsAiTimersAndBackLeaves()
        {
            // Level 2 needs progress 2 and trial mode off.
            GameScreen level = Enter(ToMap(2, () => Guide.IsTrialMode = false), 2);
            Press(Buttons.Start);
            Assert.True(Field<bool>(level, "mPaused"));
            Assert.True(Field<Sprite>(level, "mPauseBoxSprite").Visible);
            // Pulling the pad while paused leaves the game paused, and so does plugging it back in.
            Unplug(0);
            Run(Frame);
            Assert.True(Field<bool>(level, "mPaused"));
            Hold(0);
            Run(Frame);
            Assert.True(Field<Sprite>(level, "mPauseBoxSprite").Visible);
            // Longer than the AI's ship-action (20 s) and rocket (22 s) intervals.
            Run(25, 0.1);
            Press(Buttons.A);
            Assert.False(Field<bool>(level, "mPaused"));
            Assert.False(Field<Sprite>(level, "mPauseBoxSprite").Visible);
            Run(0.5);
            // After 25 s of pause and 0.5 s of play, the AI (player two) has sent no fleet and no
            // missile flies. Its timers moved with the pause rather than firing at once.
            Assert.DoesNotContain(FleetManager.Instance.ActiveFleets, f => f.Owner == PlayerManager.Instance.Players[1]);
            Assert.Empty(MissileManager.Instance.ActiveMissiles);

            // RB shows the moves window with every move description visible.
            Press(Buttons.RightShoulder);
            Assert.True(Field<Sprite>(level, "mMovesWindow").Visible);
            Assert.All(Field<System.Collections.Generic.List<Sprite>>(level, "mAvailableMoveDescriptions"), s => Assert.True(s.Visible));
            // While the moves window is open, Back does not leave the level. A then closes the
            // window and play resumes.
            Press(Buttons.Back);
            Run(0.5);
            Assert.Same(level, Current);
            Press(Buttons.A);
            Assert.False(Field<Sprite>(level, "mMovesWindow").Visible);
            Assert.False(Field<bool>(level, "mPaused"));

            // Start pauses, and Back from the pause leaves the level.
            Press(Buttons.Start);
            Press(Buttons.Back);
            Assert.True(RunUntil(() => Current is MainMenuScreen, 10), "Back did not leave to the main menu");
        }

        [Fact]
        public void WinByRocketsRecordsFasterTimeSavesAndLeavesToACleanMap()
        {
            // A slower record of 999 s is set, so this win should replace it.
            GameScreen level = Enter(ToMap(0, () => { P1.LevelTopTime[0] = 999; P1.LevelTopPlayer[0] = "Slowpoke"; }), 0);
            // Deleting the file first shows that the file read below was written by this win.
            DeleteSpDat();
            // 200 plus 600 gives 800 energy, enough for four Mini Rockets at 200 each.
            Do(() => P1.CB.EnergyBar.Update(600));
            for (int i = 0; i < 4; i++) Combo("AA", Buttons.DPadRight);
            Assert.True(RunUntil(() => State(level) == LevelState.Exit, 30), "no win");
            Assert.True(Field<Sprite>(level, "mWinBoxSprite").Visible);
            double time = P1.LevelTopTime[0];
            // The stored record is the level's play time, allowing up to one frame of difference.
            Assert.InRange(Field<double>(level, "mPlayTime") - time, 0, Frame + 1e-6);
            Assert.InRange(time, 10, 30);
            // A win on level 0 at progress 0 raises progress to 1.
            Assert.Equal(1, P1.SpProgress);
            Assert.Equal("Player1", P1.LevelTopPlayer[0]);
            SpSaveData saved = ReadSpDat();
            Assert.Equal(1, saved.Level);
            Assert.Equal(time, saved.LevelTopTime[0]);
            Assert.Equal("Player1", saved.LevelTopPlayer[0]);

            // The fourth rocket is still flying and the third's damage text showing when the level is left.
            Assert.NotEmpty(MissileManager.Instance.ActiveMissiles);
            Assert.NotEmpty(Field<IList>(FXManager.Instance, "mActiveFlyTexts"));
            Press(Buttons.A);
            Assert.True(RunUntil(() => Current is SpLevelSelectScreen, 10), "A did not lead to the map");
            // Leaving to the map clears missiles, fleets, explosions and damage texts.
            Assert.Empty(MissileManager.Instance.ActiveMissiles);
            Assert.Empty(FleetManager.Instance.ActiveFleets);
            Assert.Empty(Field<IList>(FXManager.Instance, "mActiveExplosions"));
            Assert.Empty(Field<IList>(FXManager.Instance, "mActiveFlyTexts"));
        }

        [Fact]
        public void WinRulesKeepFasterRecordAndHigherProgressWithoutSaving()
        {
            // Progress 5 is already past level 0, and the 1 s record is faster than any real win.
            GameScreen level = Enter(ToMap(5, () => { P1.LevelTopTime[0] = 1; P1.LevelTopPlayer[0] = "Ace"; }), 0);
            DeleteSpDat();
            // Two seconds of play make sure the win is slower than the 1 s record.
            Run(2);
            Win(level);
            Assert.Equal(5, P1.SpProgress);
            Assert.Equal(1, P1.LevelTopTime[0]);
            Assert.Equal("Ace", P1.LevelTopPlayer[0]);
            // Nothing improved, so no save file was written.
            Assert.False(File.Exists(SaveFile("sp.dat")));
        }

        [Fact]
        public void LosingShowsFailBoxAndAReturnsToMap()
        {
            GameScreen level = Enter(ToMap(0), 0);
            // The AI fires a Mini Rocket every 45 s; the third empties the 30 HP home.
            Assert.True(RunUntil(() => State(level) == LevelState.Exit, 200, 0.05), "no loss");
            Assert.True(Field<Sprite>(level, "mFailBoxSprite").Visible);
            Assert.False(Field<Sprite>(level, "mWinBoxSprite").Visible);
            // A loss leaves progress at 0.
            Assert.Equal(0, P1.SpProgress);
            Press(Buttons.A);
            Assert.True(RunUntil(() => Current is SpLevelSelectScreen, 10), "A did not lead to the map");
        }

        [Fact]
        public void LevelNineWinUnlocksDestroyerOfWorldsOnMapWithPopupAndSavesIt()
        {
            SpLevelSelectScreen map = ToMap(9, () =>
            {
                Guide.IsTrialMode = false;
                // Ten records of 400 s add up to 4000 s, above 50:59, so Total Domination cannot
                // be earned here.
                for (int i = 0; i < 10; i++) P1.LevelTopTime[i] = 400;
                Relock(AwardmentId.Domination);
            });
            Win(Enter(map, 9));
            // The award is only queued at the win; it unlocks once the map is shown, about 0.1 s
            // after the map appears.
            Assert.Equal(AwardmentId.Domination, Field<AwardmentId>(Awards, "mQueuedAward"));
            Assert.False(Awards.Awardments[AwardmentId.Domination].Unlocked);
            Press(Buttons.A);
            Assert.True(RunUntil(() => Current is SpLevelSelectScreen, 10), "A did not lead to the map");
            Run(0.1);
            Assert.True(Awards.Awardments[AwardmentId.Domination].Unlocked);
            AwardmentPopup popup = Field<AwardmentPopup>(Awards, "mPopup");
            Assert.True(popup.Visible);
            Assert.Equal("Destroyer of worlds", popup.Title.DisplayText);
            // The saved mask holds the Domination bit.
            Assert.Equal((int)AwardmentId.Domination, ReadSpDat().AwardmentMask & (int)AwardmentId.Domination);
        }

        [Fact]
        public void WinQueuesOrlyOversupplyAndTotalDominationByTheirRules()
        {
            ToMap(10, () =>
            {
                Guide.IsTrialMode = false;
                for (int i = 0; i < 10; i++) P1.LevelTopTime[i] = 400;
            });
            // Level 6 with no setup queues Orly, but not when the pulsar wave hit the player.
            Assert.Equal(AwardmentId.Orly, WinQueues(6, null));
            Assert.Equal(AwardmentId.None, WinQueues(6, l => l.HitByPulsarWave = true));
            // Oversupply on level 5 needs every satellite owned; all but the first is not enough.
            Assert.Equal(AwardmentId.Oversupply, WinQueues(5, l => l.Satellites.ForEach(s => s.Owner = P1)));
            Assert.Equal(AwardmentId.None, WinQueues(5, l => l.Satellites.Skip(1).ToList().ForEach(s => s.Owner = P1)));
            // Best times summing to at most 50:59 at progress 10.
            for (int i = 0; i < 10; i++) P1.LevelTopTime[i] = 300;
            // Ten records of 300 s add up to 3000 s (50:00). The pulsar hit rules out Orly, so
            // Total Domination is the award queued.
            Assert.Equal(AwardmentId.TotalDomination, WinQueues(6, l => l.HitByPulsarWave = true));
        }

        [Fact]
        public void AwardsWindowShowsAwardmentsLoadedWhenPadOneIsClaimedAgain()
        {
            MainMenuScreen menu = MainMenu();
            Do(() =>
            {
                // The Orly bit is saved to the file and then cleared in memory, so only the file
                // holds it.
                Awards.AwardmentMask |= (int)AwardmentId.Orly;
                StorageManager.Instance.SaveSpData();
                Relock(AwardmentId.Orly);
            });
            // Unplugging pad one releases the player; plugging it in and pressing Start claims it
            // again.
            Unplug(0);
            Run(0.5);
            Assert.Null(P1);
            Hold(0);
            Run(Frame);
            Press(Buttons.Start);
            Assert.NotNull(P1);
            Run(0.6);
            Press(Buttons.LeftShoulder);
            // Hides the menu window, then the combo AB opens the extras window.
            Combo("AB");
            object extras = Field<object>(menu, "mExtrasWindow");
            while (Field<int>(extras, "mSelection") != 0) Press(Buttons.DPadUp);
            Press(Buttons.A);
            Run(0.6);
            object window = Field<object>(menu, "mAwardsWindow");
            // The window at the origin means it is on screen.
            Assert.Equal(Vector3.Zero, ((PositionedObject)window).Position);
            AwardmentListEntry orly = Field<System.Collections.Generic.List<AwardmentListEntry>>(window, "mEntries").Single(e => e.Title.DisplayText == "orly ?");
            // Orly shows as unlocked, so claiming the pad reloaded the saved mask.
            Assert.True(orly.State);
        }

        static void DeleteSpDat()
        {
            if (File.Exists(SaveFile("sp.dat"))) File.Delete(SaveFile("sp.dat"));
        }

        static SpSaveData ReadSpDat()
        {
            using Stream s = File.OpenRead(SaveFile("sp.dat"));
            // sp.dat is XML in the SpSaveData shape.
            return (SpSaveData)new XmlSerializer(typeof(SpSaveData)).Deserialize(s);
        }

        static void Relock(params AwardmentId[] ids)
        {
            foreach (AwardmentId id in ids)
            {
                // Both the saved mask bit and the in-memory flag are cleared, so the award can be
                // earned again.
                Awards.AwardmentMask &= ~(int)id;
                Awards.Awardments[id].Unlocked = false;
            }
        }

        /// <summary>Wins the level from the map with the setup applied; the award it queued, or None.</summary>
        static AwardmentId WinQueues(int levelNr, Action<GameScreen> setup)
        {
            // The four awards are relocked so each call starts with all of them locked.
            Relock(AwardmentId.Orly, AwardmentId.Oversupply, AwardmentId.TotalDomination, AwardmentId.Domination);
            GameScreen level = Enter((SpLevelSelectScreen)Current, levelNr);
            // The setup runs on the game thread after the level is running and before the win.
            if (setup != null) Do(() => setup(level));
            Win(level);
            // mQueuedAward is read only when mAwardQueued is set; otherwise the result is None.
            AwardmentId queued = Field<bool>(Awards, "mAwardQueued") ? Field<AwardmentId>(Awards, "mQueuedAward") : AwardmentId.None;
            // Back to the map, so the next call can Enter from Current.
            Press(Buttons.A);
            Assert.True(RunUntil(() => Current is SpLevelSelectScreen, 10), "A did not lead to the map");
            return queued;
        }

        /// <summary>Empties the AI home's health (the rule after it is what is tested).</summary>
        static void Win(GameScreen level)
        {
            // A large negative update empties the AI home's health on the game thread.
            Do(() => PlayerManager.Instance.Players[1].HomePlanet.HealthBar.Update(-100000));
            Assert.True(RunUntil(() => State(level) == LevelState.Exit, 10), "no win");
        }

        static void Stick(Vector2 direction)
        {
            // The stick is held for one frame and then released, as Press does for buttons.
            Hold(0, direction);
            Run(Frame);
            Hold(0);
            Run(Frame);
        }

        /// <summary>The visible lines of the map's info box.</summary>
        static string Info(object box) => string.Join("|", new[] { "mLevelName", "mLevelState", "mTopTime", "mTopPlayer" }
            .Select(n => Field<Text>(box, n)).Where(t => t.Visible).Select(t => t.DisplayText));
    }
}
