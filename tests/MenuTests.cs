/*
 * Drives the running game's main menu through simulated pad input and checks both its private
 * state and its files on disk. Each test starts from MainMenu() and uses the shared session
 * helpers: Press, Combo and Run to feed input and advance time, and Field to read private members.
 * Pick and ComboBarMode are local helpers on top of those. Tests that change shared singletons
 * (player progress, awardments, config, the exit flag) put the old values back in a finally block,
 * so the next test meets the same starting state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FlatRedBall;
using FlatRedBall.Audio;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using ZenriTec.Awardments;
using ZenriTec.Config;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Screens;
using ZenriTec.Screens.Multiplayer;
using ZenriTec.Screens.Windows;
using ZenriTec.Sounds;
using ZenriTec.Storage;
using static GameTests.Session;
using State = ZenriTec.Screens.MainMenuScreen.InputState;

namespace GameTests
{
    public class MenuTests
    {
        /// <summary>
        /// Slot zero of the player manager; it reads null while pad zero is unplugged, so any use
        /// after Unplug must check it.
        /// </summary>
        static Player P1 => PlayerManager.Instance.Players[0];
        /// <summary>
        /// Private _shouldExit flag of the XNA Game base class, read through reflection. The exit
        /// test sets it to false before and after, so it can see the confirm box raise it without
        /// the flag staying set for later tests.
        /// </summary>
        static readonly FieldInfo sShouldExit = typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>Moves a window's selection (mSelection) down to the entry.</summary>
        static void Pick(object window, int entry)
        {
            // The loop is capped at eight presses, so a selection that never reaches the entry
            // fails the assert below instead of hanging. The menu wraps, so from entry 0 it takes
            // five presses to reach entry 5.
            for (int i = 0; i < 8 && Field<int>(window, "mSelection") != entry; i++) Press(Buttons.DPadDown);
            Assert.Equal(entry, Field<int>(window, "mSelection"));
        }

        /// <summary>LB: slides the menu window out so the combo bar takes input.</summary>
        static void ComboBarMode(MainMenuScreen menu)
        {
            // Sliding the window takes time, so 0.6 s is run before checking that MenuState is off
            // and the power button is enabled.
            Press(Buttons.LeftShoulder);
            Run(0.6);
            Assert.False(menu.MenuState);
            Assert.True(menu.PowerButton.Enabled);
        }

        [Fact]
        public void PulledPadWaitsForStartWhichClaimsItAgainWithSavedProgress()
        {
            MainMenuScreen menu = MainMenu();
            // The current progress and mask are kept so the finally block can put them back.
            int progress = P1.SpProgress, mask = AwardmentManager.Instance.AwardmentMask;
            Awardment locked = AwardmentManager.Instance.Awardments.Values.First(a => !a.Unlocked);
            // The awardment's dictionary key is used as its bit in AwardmentMask.
            AwardmentId id = AwardmentManager.Instance.Awardments.First(p => p.Value == locked).Key;
            Do(() =>
            {
                // The save is written with progress 4 and the locked awardment's bit set, then the
                // in-memory mask is put back. After that, only the save file carries the unlock,
                // and the assertions after Start prove the data was reloaded.
                P1.SpProgress = 4;
                AwardmentManager.Instance.AwardmentMask = mask | (int)id;
                StorageManager.Instance.SaveSpData();
                AwardmentManager.Instance.AwardmentMask = mask;
            });
            try
            {
                // Pulling pad zero must drop the menu to WaitForController, clear player one, show
                // the press-start sprite and hide the menu window.
                Unplug(0);
                Run(0.6);
                Assert.Equal(MainMenuScreen.ScreenState.WaitForController, Field<MainMenuScreen.ScreenState>(menu, "mScreenState"));
                Assert.Null(P1);
                Assert.True(Field<Sprite>(menu, "mPressStartSprite").Visible);
                MainMenuWindow window = Field<MainMenuWindow>(menu, "mMainMenuWindow");
                Assert.Equal(window.HiddenPos, window.Position);

                // Pad zero is held again before Start, so the Start press claims the slot and
                // loads the saved progress.
                Hold(0);
                Run(0.1);
                Press(Buttons.Start);
                Run(0.6);
                Assert.Equal(4, P1.SpProgress);
                Assert.True(locked.Unlocked);
                var entries = Field<List<AwardmentListEntry>>(Field<AwardsWindow>(menu, "mAwardsWindow"), "mEntries");
                // The awards window is expected to hold ten entries, and their mState flags must
                // match each awardment's Unlocked value in the same order.
                Assert.Equal(10, entries.Count);
                Assert.Equal(AwardmentManager.Instance.Awardments.Values.Select(a => a.Unlocked), entries.Select(e => Field<bool>(e, "mState")));
                Assert.True(menu.MenuState);
                Assert.False(menu.PowerButton.Enabled);
                Assert.Equal(window.ShownPos, window.Position);
            }
            finally
            {
                Do(() =>
                {
                    locked.Unlocked = false;
                    AwardmentManager.Instance.AwardmentMask = mask;
                    // P1 can still be null if an assert failed while the pad was out; the progress
                    // is only restored and saved when a player exists.
                    if (P1 != null) { P1.SpProgress = progress; StorageManager.Instance.SaveSpData(); }
                    // The awards window entries are rebuilt so they stop showing the awardment
                    // this test unlocked.
                    Field<AwardsWindow>(menu, "mAwardsWindow").UpdateAwards(menu.Layers);
                });
            }
        }

        [Fact]
        public void LbSwitchesWindowAndComboBarAndTheWindowSelectionWrapsAndOpens()
        {
            MainMenuScreen menu = MainMenu();
            MainMenuWindow window = Field<MainMenuWindow>(menu, "mMainMenuWindow");
            Assert.True(menu.MenuState);
            Assert.False(menu.PowerButton.Enabled);
            Pick(window, 0);
            // The selection wraps upward: from entry 0, DPadUp lands on entry 5, the last one.
            Press(Buttons.DPadUp);
            Assert.Equal(5, Field<int>(window, "mSelection"));
            Assert.Equal(-9.3f, Field<Sprite>(window, "mSelectBox").RelativeY);
            // Three downs from 5 wrap through 0 and 1 to 2, which is the Options entry that A
            // opens.
            Press(Buttons.DPadDown);
            Press(Buttons.DPadDown);
            Press(Buttons.DPadDown);
            Assert.Equal(2, Field<int>(window, "mSelection"));
            Press(Buttons.A);
            Assert.Equal(State.Options, menu.MainInputState);
            Press(Buttons.B);
            Assert.Equal(State.Main, menu.MainInputState);
            // While the menu window is shown, the power button stays disabled even after returning
            // to Main.
            Assert.False(menu.PowerButton.Enabled);

            ComboBarMode(menu);
            Assert.Equal(window.HiddenPos, window.Position);
            // In combo-bar mode the window ignores the D-pad, so its selection stays at 2.
            Press(Buttons.DPadDown);
            Assert.Equal(2, Field<int>(window, "mSelection"));

            Press(Buttons.LeftShoulder);
            Run(0.6);
            Assert.True(menu.MenuState);
            Assert.False(menu.PowerButton.Enabled);
            Assert.Equal(window.ShownPos, window.Position);
            // Start acts like A on the selected entry and reopens Options.
            Press(Buttons.Start);
            Assert.Equal(State.Options, menu.MainInputState);
        }

        [Fact]
        public void ComboBarOpensEachWindowRejectsOtherStringsAndAaStartsSinglePlayer()
        {
            MainMenuScreen menu = MainMenu();
            ComboBarMode(menu);
            // Each two- or three-button string opens one window. Closing it with B returns to Main
            // with the power button enabled again, because the menu window is still out.
            foreach (var (combo, state) in new[] { ("XX", State.Options), ("YY", State.Help), ("AB", State.Extras), ("XBX", State.ConfirmExit) })
            {
                Combo(combo);
                Assert.Equal(state, menu.MainInputState);
                Assert.False(menu.PowerButton.Enabled);
                Press(Buttons.B);
                Assert.Equal(State.Main, menu.MainInputState);
                Assert.True(menu.PowerButton.Enabled);
            }
            // Backing out of ConfirmExit with B must also hide the exit box.
            Assert.False(Field<MsgBoxWindow>(menu, "mConfirmExitBox").Visible);

            ComboBar bar = Field<ComboBar>(menu, "mComboBar");
            // XYB matches no combo: the bar's sound field reads 0, the input state stays Main and
            // the screen keeps Running.
            Combo("XYB");
            Assert.Equal(0, Field<int>(bar, "mComboSoundToPlay"));
            Assert.Equal(State.Main, menu.MainInputState);
            Assert.Equal(MainMenuScreen.ScreenState.Running, Field<MainMenuScreen.ScreenState>(menu, "mScreenState"));

            Combo("AA");
            // AA sets the bar's sound field to -1 and moves on to single-player level select
            // within ten seconds.
            Assert.Equal(-1, Field<int>(bar, "mComboSoundToPlay"));
            Assert.True(RunUntil(() => Current is SpLevelSelectScreen, 10));
        }

        [Fact]
        public void OptionsRowsChangeValuesLabelsAndVolumesAndBCloses()
        {
            MainMenuScreen menu = MainMenu();
            ConfigManager config = ConfigManager.Instance;
            // Both volumes start at 10 and both toggles start on, so the expected values below
            // follow from a known start.
            Do(() => { config.MusicVolume = config.SoundFxVolume = 10; config.Vibration = config.Hints = true; });
            OptionsWindow options = Field<OptionsWindow>(menu, "mOptionsWindow");
            Pick(Field<MainMenuWindow>(menu, "mMainMenuWindow"), 2);
            Press(Buttons.A);
            Run(0.6);
            Assert.Equal(options.ShownPos, options.Position);
            try
            {
                Pick(options, 0);
                // Music is already at 10, so right does not raise it; left lowers it to 9, and the
                // label shows 90 %.
                Press(Buttons.DPadRight);
                Assert.Equal(10, config.MusicVolume);
                Press(Buttons.DPadLeft);
                Assert.Equal(9, config.MusicVolume);
                Assert.EndsWith("Music Volume  90 %", Field<Text>(options, "mMusicMenuItem").DisplayText);
                // Changing the volume must reach the playing music's Volume variable as well as
                // the config value.
                Assert.Equal(4f, SoundManager.Instance.CurrentMusic.Variables["Volume"]);

                Press(Buttons.DPadDown);
                Press(Buttons.DPadLeft);
                Press(Buttons.DPadLeft);
                Assert.Equal(8, config.SoundFxVolume);
                Assert.Equal("Sound FX Volume  80 %", Field<Text>(options, "mFxMenuItem").DisplayText);
                // The sound-effect volume is checked on the "step1" sound held in SoundManager's
                // private effect dictionary.
                Assert.Equal(2f, Field<Dictionary<string, Sound>>(SoundManager.Instance, "mSoundFx")["step1"].Variables["Volume"]);

                Press(Buttons.DPadDown);
                // On the Vibration row, DPadRight flips the flag off; on the Hints row below,
                // DPadLeft does the same.
                Press(Buttons.DPadRight);
                Assert.False(config.Vibration);
                Assert.Equal("Vibration  Off", Field<Text>(options, "mVibrationMenuItem").DisplayText);

                Pick(options, 0);
                // Up from row 0 wraps to row 3, the Hints row.
                Press(Buttons.DPadUp);
                Assert.Equal(3, Field<int>(options, "mSelection"));
                Press(Buttons.DPadLeft);
                Assert.False(config.Hints);
                Assert.Equal("Hints  Disabled", Field<Text>(options, "mHintMenuItem").DisplayText);

                // Back closes Options like B does, and the window slides to its hidden position.
                Press(Buttons.Back);
                Run(0.6);
                Assert.Equal(State.Main, menu.MainInputState);
                Assert.Equal(options.HiddenPos, options.Position);
            }
            finally
            {
                // The config values are restored and UpdateVolumes is called, so the live sounds
                // match the config again.
                Do(() => { config.MusicVolume = config.SoundFxVolume = 10; config.Vibration = config.Hints = true; SoundManager.Instance.UpdateVolumes(); });
            }
        }

        [Fact]
        public void ExitBoxASavesOptionsThatTheMenuStartLoads()
        {
            MainMenuScreen menu = MainMenu();
            ConfigManager config = ConfigManager.Instance;
            try
            {
                // Music volume 3 is chosen so the saved file can be told apart from the default of
                // 10 restored later.
                Do(() => { config.MusicVolume = 3; sShouldExit.SetValue(Game, false); });
                Pick(Field<MainMenuWindow>(menu, "mMainMenuWindow"), 5);
                Press(Buttons.A);
                Assert.Equal(State.ConfirmExit, menu.MainInputState);
                Assert.True(Field<MsgBoxWindow>(menu, "mConfirmExitBox").Visible);
                // A on the exit box hides it, raises the game's exit flag and writes options.dat.
                Press(Buttons.A);
                Assert.False(Field<MsgBoxWindow>(menu, "mConfirmExitBox").Visible);
                Assert.True((bool)sShouldExit.GetValue(Game));
                Assert.Contains("<MusicVolume>3</MusicVolume>", File.ReadAllText(SaveFile("options.dat")));

                // The volume is reset to 10 in memory first, so reading 3 back proves LoadOptions
                // read the file.
                Do(() => { config.MusicVolume = 10; StorageManager.Instance.LoadOptions(); });
                Assert.Equal(3, config.MusicVolume);
            }
            finally
            {
                Do(() => { config.MusicVolume = 10; sShouldExit.SetValue(Game, false); });
            }
        }

        [Fact]
        public void HelpPagesExtrasAwardsAndCreditsReturnWhereTheCodeSays()
        {
            MainMenuScreen menu = MainMenu();
            MainMenuWindow window = Field<MainMenuWindow>(menu, "mMainMenuWindow");
            HelpWindow help = Field<HelpWindow>(menu, "mHelpWindow");
            Sprite[] pages = Field<Sprite[]>(help, "mPages");
            Pick(window, 3);
            // Start opens the selected entry just like A does.
            Press(Buttons.Start);
            Assert.Equal(State.Help, menu.MainInputState);
            int page = Field<int>(help, "mCurrentPageIndex");
            Press(Buttons.DPadRight);
            // Help has four pages and wraps. For example, from page 0, right gives page 1, and two
            // lefts give 0 and then 3.
            Assert.Equal((page + 1) % 4, Field<int>(help, "mCurrentPageIndex"));
            // Pressing left page+2 times from page+1 always ends on index 3, whatever page was
            // current at the start.
            for (int i = 0; i <= page + 1; i++) Press(Buttons.DPadLeft);
            Assert.Equal(3, Field<int>(help, "mCurrentPageIndex"));
            // Only the current page sprite is visible.
            Assert.Equal(new[] { false, false, false, true }, pages.Select(p => p.Visible));
            Press(Buttons.Back);
            Assert.Equal(State.Main, menu.MainInputState);

            ExtrasWindow extras = Field<ExtrasWindow>(menu, "mExtrasWindow");
            AwardsWindow awards = Field<AwardsWindow>(menu, "mAwardsWindow");
            CreditsWindow credits = Field<CreditsWindow>(menu, "mCreditsWindow");
            Pick(window, 4);
            Press(Buttons.A);
            Assert.Equal(State.Extras, menu.MainInputState);
            Pick(extras, 0);
            Press(Buttons.A);
            Run(0.6);
            Assert.Equal(State.Awards, menu.MainInputState);
            Assert.Equal(awards.ShownPos, awards.Position);
            // Back from Awards returns to Extras rather than to Main.
            Press(Buttons.Back);
            Run(0.6);
            Assert.Equal(State.Extras, menu.MainInputState);
            Assert.Equal(awards.HiddenPos, awards.Position);

            // Up from entry 0 wraps to entry 2, the last entry of Extras, which opens Credits.
            Press(Buttons.DPadUp);
            Assert.Equal(2, Field<int>(extras, "mSelection"));
            Press(Buttons.A);
            Run(0.6);
            Assert.Equal(State.Credits, menu.MainInputState);
            Assert.Equal(credits.ShownPos, credits.Position);
            // Start also closes Credits back to Extras; B then leaves Extras for Main.
            Press(Buttons.Start);
            Assert.Equal(State.Extras, menu.MainInputState);
            Press(Buttons.B);
            Assert.Equal(State.Main, menu.MainInputState);
            Assert.False(menu.PowerButton.Enabled);
        }

        [Fact]
        public void ResetConfirmBCancelsAndAZeroesSavedProgressAndKeepsComboBarRouting()
        {
            MainMenuScreen menu = MainMenu();
            int progress = P1.SpProgress;
            MsgBoxWindow box = Field<MsgBoxWindow>(menu, "mConfirmResetSpBox");
            try
            {
                // Progress is set to a nonzero 3 first, so the reset to 0 can be seen.
                Do(() => P1.SpProgress = 3);
                ComboBarMode(menu);
                // Extras is opened from the combo bar, so the menu window stays out and the bar
                // must regain input afterward.
                Combo("AB");
                ExtrasWindow extras = Field<ExtrasWindow>(menu, "mExtrasWindow");
                Pick(extras, 1);
                Press(Buttons.A);
                Assert.Equal(State.ConfirmSpReset, menu.MainInputState);
                Assert.True(box.Visible);
                // B cancels the confirm box and leaves the progress untouched.
                Press(Buttons.B);
                Assert.Equal(State.Extras, menu.MainInputState);
                Assert.False(box.Visible);
                Assert.Equal(3, P1.SpProgress);

                Press(Buttons.A);
                Assert.True(box.Visible);
                Press(Buttons.A);
                Assert.False(box.Visible);
                Assert.Equal(State.Extras, menu.MainInputState);
                Assert.Equal(0, P1.SpProgress);
                // The reset is saved at once: sp.dat must hold level 0.
                Assert.Contains("<Level>0</Level>", File.ReadAllText(SaveFile("sp.dat")));

                // Back out of Extras: the combo bar must take input again, as the window is out.
                Press(Buttons.B);
                Assert.Equal(State.Main, menu.MainInputState);
                Assert.True(menu.PowerButton.Enabled);
                Combo("XX");
                Assert.Equal(State.Options, menu.MainInputState);
            }
            finally
            {
                // Progress is restored and saved again, so sp.dat matches the starting state.
                Do(() => { P1.SpProgress = progress; StorageManager.Instance.SaveSpData(); });
            }
        }

        [Fact]
        public void TrialLocksMultiplayerAndBuyingKeepsTrialUntilPaidBbStartsMultiplayer()
        {
            MainMenuScreen menu = MainMenu();
            Sprite lockedBox = Field<Sprite>(menu, "mLockedTrialBoxSprite");
            Pick(Field<MainMenuWindow>(menu, "mMainMenuWindow"), 1);
            Press(Buttons.A);
            // Right after A on the Multiplayer entry in trial mode, the locked box is opaque;
            // after one second it has faded to about 0.6.
            Assert.Equal(1f, lockedBox.Alpha, 1);
            Run(1);
            Assert.Equal(0.6f, lockedBox.Alpha, 1);
            // Y shows the second trial box but leaves trial mode on.
            Press(Buttons.Y);
            Assert.True(Guide.IsTrialMode);
            Assert.True(Field<Sprite>(menu, "mTrialBoxSprite2").Visible);

            ComboBarMode(menu);
            // The first trial box is visible in combo-bar mode while trial mode is on.
            Assert.True(Field<Sprite>(menu, "mTrialBoxSprite").Visible);
            Run(2);
            // BB in trial mode raises the locked box's alpha above 0.5 again instead of starting
            // multiplayer.
            Combo("BB");
            Assert.True(lockedBox.Alpha > 0.5f);
            // AAA keeps trial mode on and leaves the menu in Main and Running.
            Combo("AAA");
            Assert.True(Guide.IsTrialMode);
            Assert.Equal(State.Main, menu.MainInputState);
            Assert.Equal(MainMenuScreen.ScreenState.Running, Field<MainMenuScreen.ScreenState>(menu, "mScreenState"));

            Guide.IsTrialMode = false;
            // One short run after trial mode ends is enough to hide the trial box.
            Run(0.1);
            Assert.False(Field<Sprite>(menu, "mTrialBoxSprite").Visible);
            Combo("BB");
            // With trial mode off, BB starts the loading animation and then the multiplayer lobby.
            Assert.Equal(MainMenuScreen.ScreenState.LoadingAnimation, Field<MainMenuScreen.ScreenState>(menu, "mScreenState"));
            Assert.True(RunUntil(() => Current is MpLevelSelectScreen, 10));
        }

        [Fact]
        public void YyaxTogglesTheFpsCounterAndYyxxPlaysARandomTrack()
        {
            MainMenuScreen menu = MainMenu();
            ComboBarMode(menu);
            var components = FlatRedBallServices.Game.Components;
            // YYAX adds exactly one FrameRateCounter component to the game; the same combo again
            // removes it.
            Combo("YYAX");
            FrameRateCounter fps = Assert.Single(components.OfType<FrameRateCounter>());
            Run(2.1);
            // After about two seconds of frames, the counter text reads 59 to 61 fps.
            Assert.Matches("^fps: (59|60|61)$", Field<System.Text.StringBuilder>(fps, "mFpsBuilder").ToString());
            Combo("YYAX");
            Assert.Empty(components.OfType<FrameRateCounter>());

            // A known track is started first, so the test can tell that YYXX stopped it and
            // started another.
            Do(() => SoundManager.Instance.StartMusic("pwn"));
            Sound pwn = SoundManager.Instance.CurrentMusic;
            Combo("YYXX");
            Sound track = SoundManager.Instance.CurrentMusic;
            Assert.False(pwn.IsPlaying);
            Assert.True(track.IsPlaying);
            // The new track is neither "drone" nor "pwn".
            Assert.DoesNotContain(track.Name, new[] { "drone", "pwn" });
        }
    }
}
