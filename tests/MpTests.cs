/*
 * Drives two-player matches from the main menu through the lobby into MpGameScreen, using
 * simulated pads and private fields read through Field. The helpers build on each other: Lobby
 * opens the lobby and selects a map, Ready joins pad one and readies both players, and Match waits
 * until the countdown reaches Running. The tests check lobby joins and drops, each map's setup,
 * tech-level combo changes, pause and countdown, winning and streaks, and rumble. Combos flattens
 * a player's combo table into one sorted string so whole sets can be compared in one assert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using ZenriTec.Config;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Rumble;
using ZenriTec.Screens;
using ZenriTec.Screens.Multiplayer;
using ZenriTec.Screens.Windows;
using static GameTests.Session;
using State = ZenriTec.Screens.Multiplayer.MpGameScreen.LevelState;

namespace GameTests
{
    public class MpTests
    {
        [Fact]
        public void LobbyPicksMapJoinsPlayerTwoAndStartsTheMatchWhenBothAreReady()
        {
            MpLevelSelectScreen lobby = Lobby("Standoff");
            var names = new List<string>();
            // From Standoff, four rights cycle through Sandcastles, Reloaded and Step It Up back
            // to Standoff, and one left wraps back to Step It Up.
            for (int i = 0; i < 4; i++)
            {
                Press(Buttons.DPadRight);
                names.Add(Text(lobby, "mLevelName"));
            }
            Press(Buttons.DPadLeft);
            names.Add(Text(lobby, "mLevelName"));
            Assert.Equal(new[] { "Sandcastles", "Reloaded", "Step It Up", "Standoff", "Step It Up" }, names);

            // Pad one is connected by Hold; its first Start joins player two as a human named
            // Player2, and its second Start sets ready.
            Hold(1);
            Press(1, Buttons.Start);
            Player two = PlayerManager.Instance.Players[1];
            Assert.Equal((PlayerType.Human, 1, "Player2"), (two.Type, two.Index, Text(lobby, "mPlayer2Head")));
            Press(1, Buttons.Start);
            Assert.True(Field<bool>(lobby, "mPlayer2Ready"));
            Press(Buttons.Start);
            Assert.True(RunUntil(() => Current is MpGameScreen, 10), "no match");
            // The match is played on the map shown in the lobby when Start was pressed.
            Assert.Equal("Step It Up", MpOptionManager.Instance.getCurrentLevel().Name);
        }

        [Fact]
        public void LobbyDropsTheReadyOfAPadThatLeavesAndBackReturnsToTheMainMenu()
        {
            Lobby("Standoff");
            Press(Buttons.Back);
            Assert.True(RunUntil(() => Current is MainMenuScreen, 10), "no main menu");

            MpLevelSelectScreen lobby = Lobby("Standoff");
            Hold(1);
            Press(1, Buttons.Start);
            Press(1, Buttons.Start);
            Assert.True(Field<bool>(lobby, "mPlayer2Ready"));
            // Unplugging pad one clears its ready flag and its player slot within a frame.
            // Unplugging pad zero clears player one's ready flag the same way.
            Unplug(1);
            Run(Frame);
            Assert.False(Field<bool>(lobby, "mPlayer2Ready"));
            Assert.Null(PlayerManager.Instance.Players[1]);
            Press(Buttons.Start);
            Assert.True(Field<bool>(lobby, "mPlayer1Ready"));
            Unplug(0);
            Run(Frame);
            Assert.False(Field<bool>(lobby, "mPlayer1Ready"));

            Hold(0);
            Hold(1);
            Press(1, Buttons.Start);
            // B on pad zero removes the joined player two and returns to the main menu.
            Press(Buttons.B);
            Assert.Null(PlayerManager.Instance.Players[1]);
            Assert.True(RunUntil(() => Current is MainMenuScreen, 10), "no main menu");
        }

        [Fact]
        public void EachMapSetsUpItsPlanetsSatellitesCombosAndSchmoks()
        {
            // Each row holds the map, the satellite type initials in sorted order, each player's
            // combos, the maximum tech level, the schmok settings (max length, spawn interval,
            // tech percentage, max active), whether both home planets grow on their own, and
            // whether target picking is in use.
            var maps = new (string map, string sats, string p1, string p2, int tech, string schmoks, bool grow, bool pick)[]
            {
                ("Standoff", "", "Right:AA", "Left:AA", 1, "3 1 10 10", false, false),
                ("Sandcastles", "EESSSSSSSSSS", "Left:BBXB Right:AAXB", "Left:AAXB Right:BBXB", 1, "3 1 10 0", true, true),
                ("Reloaded", "EEEEHH", "Left:BB Left:BBXB Right:AA Right:AAX Right:AAXB Right:AAXY Up:YY",
                    "Left:AA Left:AAX Left:AAXB Left:AAXY Right:BB Right:BBXB Up:YY", 0, "4 1 0 8", false, true),
                ("Step It Up", "EESS", "Right:AA Up:YY", "Left:AA Up:YY", 3, "4 1 10 8", false, true),
            };
            foreach (var m in maps)
            {
                MpGameScreen gs = Match(m.map);
                Player p1 = P(0), p2 = P(1);
                SchmokManager s = SchmokManager.Instance;
                // Each satellite type name is reduced to its first letter and the letters are
                // sorted, so the satellite order does not matter.
                Assert.Equal(m.sats, string.Concat(gs.Satellites.Select(x => x.Type.ToString()[0]).OrderBy(c => c)));
                Assert.Equal((m.p1, m.p2), (Combos(p1), Combos(p2)));
                Assert.Equal((m.tech, m.tech), (p1.CB.MaxTechLevel, p2.CB.MaxTechLevel));
                Assert.Equal(m.schmoks, $"{s.MaxLength} {s.SpawnInterval} {s.TechPercentage} {s.MaxActiveSchmoks}");
                // On every map, the home planets are owned by their players, placed at x -21 and
                // 21, and start at 100 health.
                Assert.Equal((p1, p2, -21f, 21f, 100, 100), (p1.HomePlanet.Owner, p2.HomePlanet.Owner, p1.HomePlanet.X, p2.HomePlanet.X, p1.HomePlanet.HealthBar.Current, p2.HomePlanet.HealthBar.Current));
                Assert.Equal((m.grow, m.pick, m.pick), (p1.HomePlanet.AutoGrow && p2.HomePlanet.AutoGrow, p1.ComboControl.Visible, p2.TargetPicker != null));
            }
        }

        [Fact]
        public void StandoffTechLevelOneAddsQuantumBombAndLevelZeroTakesItAway()
        {
            Match("Standoff");
            // Player two levels up twice but stays at tech level 1, the Standoff maximum. Both
            // players gain the AAXY quantum bomb combo on their own direction.
            Do(() => { P(0).CB.LevelUp(); P(1).CB.LevelUp(); P(1).CB.LevelUp(); });
            Assert.Equal(("Down:AAXY Right:AA", "Left:AA Up:AAXY"), (Combos(P(0)), Combos(P(1))));
            Assert.Equal(1, P(1).CB.CurrentTechLevel);
            Do(() => { P(0).CB.LevelDown(); P(1).CB.LevelDown(); });
            Assert.Equal(("Right:AA", "Left:AA"), (Combos(P(0)), Combos(P(1))));
        }

        [Fact]
        public void StepItUpGivesQuantumBombToBothPlayersOnlyAtTechLevelThree()
        {
            Match("Step It Up");
            Assert.Equal("Left:AA Up:YY", Combos(P(1)));
            // Both players level up four times while the maximum is 3; AAXY is still absent at
            // level 2.
            for (int level = 1; level <= 4; level++)
            {
                Do(() => { P(0).CB.LevelUp(); P(1).CB.LevelUp(); });
                if (level == 2) Assert.DoesNotContain("AAXY", Combos(P(0)) + Combos(P(1)));
            }
            Assert.Equal("Down:AAX Down:AAXB Down:AAXY Right:AA Up:BB Up:BBXB Up:YY", Combos(P(0)));
            Assert.Equal("Down:BB Down:BBXB Left:AA Up:AAX Up:AAXB Up:AAXY Up:YY", Combos(P(1)));
            Run(Frame);
            // After a frame at the top tech level, the schmok tech percentage reads 0.
            Assert.Equal(0, SchmokManager.Instance.TechPercentage);

            // Both energy bars are filled so both quantum bombs can be fired. Each player's home
            // planet then has exactly one incoming bomb from the other player.
            Do(() => { P(0).CB.UpdateEnergyBar(1000, false); P(1).CB.UpdateEnergyBar(1000, false); });
            PadCombo(0, "AAXY", Buttons.DPadDown);
            PadCombo(1, "AAXY", Buttons.DPadUp);
            Assert.Equal((1, 1), (MissileManager.Instance.GetIncoming(MissileType.QuantumBomb, P(1).HomePlanet),
                MissileManager.Instance.GetIncoming(MissileType.QuantumBomb, P(0).HomePlanet)));
        }

        [Fact]
        public void CountdownStartsTheMatchStartPausesAResumesAndBackLeavesToTheLobby()
        {
            MpGameScreen gs = Ready("Standoff");
            Run(0.5);
            // Half a second into the intro, the notice shows the first countdown step.
            Assert.Equal((State.Intro, "Starting in 3"), (Field<State>(gs, "mLevelState"), Text(gs, "mMainNoticeText")));
            Assert.True(RunUntil(() => Field<State>(gs, "mLevelState") == State.Running, 10), "no fight");
            Assert.True(Field<double>(gs, "mStartTime") >= Field<double>(gs, "mCountDownFinished"));
            Assert.Equal("Fight!", Text(gs, "mMainNoticeText"));

            // Pad one pauses the match; over one second, mPlayTime stays frozen and the pause box
            // is shown.
            Press(1, Buttons.Start);
            double played = Field<double>(gs, "mPlayTime");
            Run(1);
            Assert.Equal((true, true, played), (Field<bool>(gs, "mPaused"), Field<FlatRedBall.Sprite>(gs, "mPauseBoxSprite").Visible, Field<double>(gs, "mPlayTime")));
            // Opening and closing the guide while paused keeps the pause.
            Microsoft.Xna.Framework.GamerServices.Guide.IsVisible = true;
            Run(Frame);
            Microsoft.Xna.Framework.GamerServices.Guide.IsVisible = false;
            Run(Frame);
            Assert.True(Field<FlatRedBall.Sprite>(gs, "mPauseBoxSprite").Visible);
            // A on pad zero resumes the match that pad one paused, and play time advances again.
            Press(0, Buttons.A);
            Run(1);
            Assert.False(Field<bool>(gs, "mPaused"));
            Assert.True(Field<double>(gs, "mPlayTime") > played);

            Press(0, Buttons.Start);
            // While paused, Back leaves the match for the lobby.
            Press(1, Buttons.Back);
            Assert.True(RunUntil(() => Current is MpLevelSelectScreen, 10), "no lobby");
        }

        [Fact]
        public void MatchEndsWhenAHomePlanetFallsNamesTheWinnerCountsStreaksAndAReturnsToTheLobby()
        {
            MpGameScreen gs = Match("Standoff");
            MpOptionManager.Instance.Player1Streak = 2;
            MpOptionManager.Instance.Player2Streak = 4;
            // Player one's planet health is lowered by 95 and player two's energy is filled, so
            // that one AA shot from player two leads to the win.
            Do(() => { P(0).HomePlanet.HealthBar.Update(-95); P(1).CB.UpdateEnergyBar(1000, false); });
            PadCombo(1, "AA", Buttons.DPadLeft);
            Assert.True(RunUntil(() => Field<State>(gs, "mLevelState") == State.Win, 30), "no win");
            Assert.Equal("Player2 wins !", Field<MsgBoxWindow>(gs, "mWinBox").Message.DisplayText);
            // The loser's streak resets to 0 and the winner's goes from 4 to 5.
            Assert.Equal((0, 5), (MpOptionManager.Instance.Player1Streak, MpOptionManager.Instance.Player2Streak));
            Press(1, Buttons.A);
            Assert.True(RunUntil(() => Current is MpLevelSelectScreen, 10), "no lobby");
        }

        [Fact]
        public void AHitOnAPlanetRumblesItsOwnersPadUnlessVibrationIsOff()
        {
            Match("Standoff");
            // The rumble controller of the player who is hit and that of the shooter are both
            // read, so the test can check that only the owner of the hit planet rumbles.
            object hit = Field<object>(P(1), "mRumbleController"), shooter = Field<object>(P(0), "mRumbleController");
            Do(() => P(0).CB.UpdateEnergyBar(1000, false));
            try
            {
                // The same shot is fired with vibration on and then off. Each pass waits until the
                // health drops, then one more frame before checking the rumble state.
                foreach (bool on in new[] { true, false })
                {
                    ConfigManager.Instance.Vibration = on;
                    int health = P(1).HomePlanet.HealthBar.Current;
                    PadCombo(0, "AA", Buttons.DPadRight);
                    Assert.True(RunUntil(() => P(1).HomePlanet.HealthBar.Current < health, 30), "no hit");
                    Run(Frame);
                    Assert.Equal(on, Field<bool>(hit, "mActive"));
                    // With vibration on, the hit leaves 0.4 s of rumble and an empty queue; with
                    // it off, nothing is active.
                    Assert.Equal(on ? 0.4 : 0, Field<double>(hit, "mFxTimeLeft"), 2);
                    Assert.Empty(Field<Queue<RumbleFx>>(hit, "mFxQueue"));
                    Assert.False(Field<bool>(shooter, "mActive"));
                    // A second passes before the next shot.
                    Run(1);
                }
            }
            finally { ConfigManager.Instance.Vibration = true; }
        }

        static Player P(int slot) => PlayerManager.Instance.Players[slot];

        static string Text(object owner, string name) => Field<Text>(owner, name).DisplayText;

        /// <summary>
        /// Each combo becomes "Direction:Keys", the list is sorted ordinally and joined by spaces.
        /// For example, a player with AA on Left and YY on Up gives "Left:AA Up:YY".
        /// </summary>
        static string Combos(Player p) => string.Join(" ", Field<Dictionary<DPadDirection, Dictionary<string, Combo>>>(p.CB.Manager, "mCombos")
            .SelectMany(d => d.Value.Keys.Select(k => d.Key + ":" + k)).OrderBy(s => s, StringComparer.Ordinal));

        /// <summary>Opens the lobby from the main menu's second entry, on the given map.</summary>
        static MpLevelSelectScreen Lobby(string map)
        {
            MainMenuScreen menu = MainMenu();
            // Trial mode is turned off so the Multiplayer entry leads to the lobby instead of the
            // locked box.
            Guide.IsTrialMode = false;
            object window = Field<object>(menu, "mMainMenuWindow");
            while (Field<int>(window, "mSelection") != 1) Press(Buttons.DPadDown);
            Press(Buttons.A);
            Assert.True(RunUntil(() => Current is MpLevelSelectScreen, 10), "no lobby");
            // A short run lets the lobby settle before the map selection starts taking input.
            Run(0.2);
            while (MpOptionManager.Instance.getCurrentLevel().Name != map) Press(Buttons.DPadRight);
            return (MpLevelSelectScreen)Current;
        }

        /// <summary>Pad two joins, both ready; returns the match in its intro.</summary>
        static MpGameScreen Ready(string map)
        {
            Lobby(map);
            Hold(1);
            Press(1, Buttons.Start);
            // The first Start on pad one joins player two and the second marks it ready; Start on
            // pad zero then begins the match.
            Press(1, Buttons.Start);
            Press(Buttons.Start);
            Assert.True(RunUntil(() => Current is MpGameScreen, 10), "no match");
            return (MpGameScreen)Current;
        }

        static MpGameScreen Match(string map)
        {
            MpGameScreen gs = Ready(map);
            // Waits through the intro countdown, so combos can be fired as soon as this returns.
            Assert.True(RunUntil(() => Field<State>(gs, "mLevelState") == State.Running, 10), "no fight");
            return gs;
        }

        /// <summary>Enters a combo on any pad with the D-pad held.</summary>
        static void PadCombo(int pad, string sequence, Buttons dpad)
        {
            foreach (char c in sequence)
            {
                // Each letter is parsed as the Buttons value of the same name and pressed together
                // with the held direction, for example 'A' gives Buttons.A.
                Press(pad, dpad, Enum.Parse<Buttons>(c.ToString()));
                Run(0.1);
            }
            // The longer run after the last button gives the game time to act on the whole
            // sequence before the caller's asserts.
            Run(0.7);
        }
    }
}
