/*
 * Drives single-player levels end to end through the statically imported Session helpers. Each
 * test enters a level with EnterLevel and usually silences the AI with QuietAi. It then presses
 * pad buttons or types combos, makes direct state changes inside Do, advances game time with Run
 * or RunUntil, and asserts on homes, fleets, missiles, satellites and awardments. Much private
 * state is reached by name through Field and reflection, so renaming those fields breaks these
 * tests only when they run. The static shortcuts read the managers' live lists, so they always
 * show the level currently entered.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;
using ZenriTec.Awardments;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Game.Fleets;
using ZenriTec.Objects.Game.FX;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Screens;
using ZenriTec.Screens.Levels;
using static GameTests.Session;

namespace GameTests
{
    /// <summary>Single-player levels: set-ups, combos, selector and fleets, schmoks, AI, satellites, specials, awardments.</summary>
    public class LevelTests
    {
        static Player P1 => PlayerManager.Instance.Players[0];
        /// <summary>
        /// P1 and AI are the first and second entries of the player list. QuietAi and Describe cast
        /// AI.AIBehaviour to SimpleAI, so the second player must be driven by that type.
        /// </summary>
        static Player AI => PlayerManager.Instance.Players[1];
        static List<Fleet> Fleets => FleetManager.Instance.ActiveFleets;
        static List<Missile> Missiles => MissileManager.Instance.ActiveMissiles;

        /// <summary>From the main menu through the map into level n, past the hint and the countdown.</summary>
        static GameScreen EnterLevel(int n) =>
            Enter(ToMap(n, () => Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode = n < 2), n);

        /// <summary>Stops the AI acting, so only what the test does happens.</summary>
        static void QuietAi()
        {
            SimpleAI ai = (SimpleAI)AI.AIBehaviour;
            ai.UseRockets = ai.UseShips = ai.UseShield = ai.UseInterceptors = ai.UseFleetShields = false;
        }

        /// <summary>
        /// Update is used as a delta here, not an absolute value: Energy(1000) tops up the bar
        /// before costly combos, just as HealthBar.Update(-2) later takes a home from 100 to 98.
        /// </summary>
        static void Energy(int amount) => Do(() => P1.CB.EnergyBar.Update(amount));

        static Fleet Launch(Homeworld from, Homeworld to, int ships)
        {
            // The fleet is assigned inside the lambda, so Launch returns it only if Do has run the
            // action by the time it returns.
            Fleet fleet = null;
            Do(() => FleetManager.Instance.AddFleet(fleet = FleetFactory.Instance.RequestFleet(from, null, to, null, ships, 1)));
            return fleet;
        }

        static void Fire(MissileType type, Homeworld from, Homeworld to) =>
            Do(() => MissileManager.Instance.addMissile(MissileFactory.Instance.requestMissile(type, from, to)));

        /// <summary>
        /// Single throws unless sp.dat holds exactly one AwardmentMask element.
        /// </summary>
        static int SavedMask() =>
            int.Parse(XDocument.Load(SaveFile("sp.dat")).Descendants("AwardmentMask").Single().Value);

        /// <summary>
        /// The awardment must be unlocked, its popup shown, and its bit set in the saved mask, so
        /// AwardmentId values are used as bit flags.
        /// </summary>
        static void AssertUnlockedAndSaved(AwardmentId id)
        {
            Assert.True(AwardmentManager.Instance.checkAward(id), id + " not unlocked");
            // The private popup is fetched twice and its Visible property read by reflection. "is
            // true" fails for false or any non-bool value; a missing property makes GetValue
            // throw.
            Assert.True(Field<object>(AwardmentManager.Instance, "mPopup").GetType().GetProperty("Visible").GetValue(Field<object>(AwardmentManager.Instance, "mPopup")) is true, "no popup");
            Assert.NotEqual(0, SavedMask() & (int)id);
        }

        /// <summary>
        /// Builds a one-line fingerprint of the level just entered. Take "2Energy,2Ship 30/100
        /// LBB,RAA,UYY ai 22/20Simple schmoks 3/6". It reads as two Energy and two Ship satellites,
        /// P1 home at 30 and AI home at 100, and combos Left+BB, Right+AA and Up+YY. Then come the
        /// AI rocket interval 22, ship interval 20 with strategy Simple, and schmok MaxLength 3 and
        /// MaxActiveSchmoks 6.
        /// </summary>
        static string Describe(GameScreen level)
        {
            string sats = string.Join(",", level.Satellites.GroupBy(s => s.Type).OrderBy(g => g.Key.ToString()).Select(g => g.Count() + g.Key.ToString()));
            // Each combo key is prefixed with the first letter of its D-pad direction, then all
            // are sorted. Up "YY" becomes "UYY".
            string combos = string.Join(",", Field<Dictionary<DPadDirection, Dictionary<string, Combo>>>(P1.CB.Manager, "mCombos")
                .SelectMany(d => d.Value.Keys.Select(k => d.Key.ToString()[0] + k)).OrderBy(s => s));
            SimpleAI ai = (SimpleAI)AI.AIBehaviour;
            // Each special starts with a space, so with none the string ends right after the
            // schmok numbers.
            string specials = (level.Barrier != null ? " barrier" : "") + (level.PulsarWave != null ? " wave" : "") + (AI.HomePlanet.AutoGrow ? " grow" : "");
            return $"{sats} {P1.HomePlanet.HealthBar.Current}/{AI.HomePlanet.HealthBar.Current} {combos} " +
                   $"ai {ai.ShootRocketInterval}/{(ai.UseShips ? ai.ShipActionInterval + "" + ai.ShipStrategy : "-")}{(ai.UseQBombs ? " qb" : "")}{(ai.UseInterceptors ? " int" : "")}" +
                   $" schmoks {SchmokManager.Instance.MaxLength}/{SchmokManager.Instance.MaxActiveSchmoks}{specials}";
        }

        [Fact]
        public void EveryLevelStartsWithItsOwnSetUp()
        {
            // There is one entry per level, from 0 to 9. Level 0 starts with a blank because it
            // has no satellites, so the satellite join is empty.
            string[] expected =
            {
                " 30/30 RAA ai 45/- schmoks 2/6",
                "1Energy,1Ship 50/50 RAA,UYY ai 35/- schmoks 3/6",
                "2Energy,2Ship 30/100 LBB,RAA,UYY ai 22/20Simple schmoks 3/6",
                "4Energy,2Ship 100/100 LBB,RAA,RAAX,UYY ai 30/20Simple schmoks 3/6",
                "6Energy,6Ship 100/100 LBB,RAA,RAAX,UYY ai 35/10Smart schmoks 0/0 grow",
                "4Energy 100/100 LBB,RAA,RAAX,UYY ai 13/25Simple schmoks 4/8 barrier",
                "4Energy,4Ship 100/100 LBB,RAA,RAAX,UYY ai 10/3Turtle schmoks 5/3 wave grow",
                "4Energy 100/100 LBB,RAA,RAAX,RAAXY,UYY ai 12/18Simple qb schmoks 5/6",
                "8Energy,2Ship 100/100 LBB,LBBXB,RAA,RAAX,RAAXB,RAAXY,UYY ai 14/6Turtle qb int schmoks 5/6 grow",
                "4Energy,1Heal 100/100 LBB,LBBXB,RAA,RAAX,RAAXB,RAAXY,UYY ai 10/15Simple qb int schmoks 5/6",
            };
            // EnterLevel starts from the main menu for every level. Levels 0 and 1 are entered in
            // trial mode and the rest unlocked. Prefixing n makes a failure name the level that
            // differs.
            for (int n = 0; n < expected.Length; n++)
                Assert.Equal(n + ": " + expected[n], n + ": " + Describe(EnterLevel(n)));
        }

        [Fact]
        public void SelectorSendsAShareOfHomeShipsThatCapturesASatellite()
        {
            GameScreen level = EnterLevel(2);
            QuietAi();
            Homeworld home = P1.HomePlanet;
            // Zeroing home ships first makes the count after the YY combo exactly the combo's 10
            // ships.
            home.CurrentShips = 0;
            Combo("YY", Buttons.DPadUp);
            Assert.Equal(10, home.CurrentShips);

            Satellite target = level.Satellites[0];
            Assert.Equal(5, target.CurrentShipCount);
            Press(Buttons.LeftShoulder); // selector: source is the home planet
            Press(Buttons.A);            // destination: the first satellite
            Press(Buttons.DPadDown);     // send 90 %
            Press(Buttons.A);
            // Ninety percent of 10 is 9 ships sent, and 1 stays at home.
            Assert.Equal(1, home.CurrentShips);
            Assert.Equal(9, Assert.Single(Fleets).ShipCount);

            Assert.True(RunUntil(() => target.Owner == P1, 30), "satellite not captured");
            // Nine arriving ships beat the satellite's 5 and leave 4 as the new owner's garrison.
            Assert.Equal(4, target.CurrentShipCount);
            Assert.Empty(Fleets);

            Press(Buttons.DPadRight);    // source: the owned satellite
            Press(Buttons.A);
            Press(Buttons.A);
            // This time A is pressed without choosing a share; 3 of the satellite's 4 ships leave
            // and 1 stays.
            Assert.Equal(1, target.CurrentShipCount);
            Assert.Same(target, Assert.Single(Fleets).SatSource);
        }

        [Fact]
        public void FleetAtEnemyHomeHitsShieldThenShipsThenHealth()
        {
            EnterLevel(2);
            QuietAi();
            Homeworld enemy = AI.HomePlanet;
            P1.HomePlanet.CurrentShips = 0;
            Combo("YY", Buttons.DPadUp);
            // The enemy home gets a kinetic shield of 5 and 3 ships, so the 10 arriving ships are
            // used up in that order.
            Do(() => { enemy.enableShield(ShieldType.Kinetic, 5); enemy.CurrentShips = 3; });

            Press(Buttons.LeftShoulder);
            Press(Buttons.A);
            Press(Buttons.DPadLeft); // from the first satellite back round to the enemy home
            Press(Buttons.A);
            Assert.Equal(10, Assert.Single(Fleets).ShipCount);

            Assert.True(RunUntil(() => Fleets.Count == 0, 40), "fleet never arrived");
            Assert.False(enemy.ShieldActive);
            Assert.Equal(0, enemy.CurrentShips);
            Assert.Equal(98, enemy.HealthBar.Current); // 10 - 5 shield - 3 ships
            // The explosion at the home runs its 5x5 sheet from the top row to the bottom one.
            FlatRedBall.Graphics.Animation.AnimationChain rows = Field<FlatRedBall.Sprite>(Assert.Single(Field<List<Explosion>>(FXManager.Instance, "mActiveExplosions")), "mSprite").CurrentChain;
            // rows[24] is the last of the 25 frames. Rounding its bottom to three places allows
            // for float error, and 0 to 1 means the chain spans the whole texture.
            Assert.Equal((0f, 1f), (rows[0].TopCoordinate, (float)System.Math.Round(rows[24].BottomCoordinate, 3)));
        }

        [Fact]
        public void KineticShieldAbsorbsMissilesEmTorpedoKnocksItDownAndCrossingRocketsTradeDamageOnce()
        {
            EnterLevel(3);
            QuietAi();
            Homeworld home = P1.HomePlanet, enemy = AI.HomePlanet;
            Energy(1000);
            Combo("BB", Buttons.DPadLeft);
            Assert.True(home.ShieldActive);

            Fire(MissileType.MiniRocket, enemy, home);
            // The rocket is absorbed: health stays at 100 and only the shield drops, to 40.
            Assert.True(RunUntil(() => Missiles.Count == 0, 30));
            Assert.True(home.ShieldActive);
            Assert.Equal(40, home.ShieldEnergy);
            Assert.Equal(100, home.HealthBar.Current);

            Do(() => enemy.enableShield(ShieldType.Kinetic, 50));
            // Right+AAX fires an EM torpedo. It removes the enemy's 50-point kinetic shield but
            // leaves health at 100.
            Combo("AAX", Buttons.DPadRight);
            Assert.Equal(MissileType.EMTorpedo, Assert.Single(Missiles).Type);
            Assert.True(RunUntil(() => Missiles.Count == 0, 30));
            Assert.False(enemy.ShieldActive);
            Assert.Equal(100, enemy.HealthBar.Current);

            // A rocket that dies crossing one rocket does no damage to a second one beside it.
            Microsoft.Xna.Framework.Vector3 middle = (home.Position + enemy.Position) / 2;
            // Fires a rocket and moves it straight to a given point. This relies on the new
            // missile being last in ActiveMissiles.
            Missile Place(Homeworld from, Homeworld to, Microsoft.Xna.Framework.Vector3 at)
            {
                Fire(MissileType.MiniRocket, from, to);
                Missile m = Missiles.Last();
                Do(() => m.Position = at);
                return m;
            }
            Place(home, enemy, middle);
            Place(enemy, home, middle);
            Missile spared = Place(enemy, home, middle);
            Run(Frame);
            Assert.Same(spared, Assert.Single(Missiles));
            Assert.Equal(10, spared.Health);
            // Waiting for the spared rocket to finish keeps it out of the next scenario.
            Assert.True(RunUntil(() => Missiles.Count == 0, 30));

            // A rocket that lands on its planet takes no part in a crossing in the same frame.
            Place(enemy, home, home.Position);
            Missile outgoing = Place(home, enemy, home.Position);
            Run(Frame);
            Assert.Same(outgoing, Assert.Single(Missiles));
        }

        [Fact]
        public void QuantumBombDoesFiftyDamage()
        {
            EnterLevel(7);
            QuietAi();
            Energy(1000);
            // Right+AAXY is only in the combo list from level 7 on. The bomb takes the AI home
            // from 100 to 50.
            Combo("AAXY", Buttons.DPadRight);
            Assert.Equal(MissileType.QuantumBomb, Assert.Single(Missiles).Type);
            Assert.True(RunUntil(() => Missiles.Count == 0, 60));
            Assert.Equal(50, AI.HomePlanet.HealthBar.Current);
        }

        [Fact]
        public void InterceptorCostsAnEnemyFleetFiftyShipsUnlessShieldedAndTheTenthKillUnlocksUmadBro()
        {
            EnterLevel(8);
            QuietAi();
            Energy(1000);
            Fleet fleet = Launch(AI.HomePlanet, P1.HomePlanet, 80);
            Combo("AAXB", Buttons.DPadRight);
            Assert.True(RunUntil(() => Missiles.Count == 0, 6));
            // The 80-ship fleet ends with 30, so one interceptor costs it 50 ships.
            Assert.Equal(30, fleet.ShipCount);

            Do(() => FleetManager.Instance.EnableShields(AI));
            Combo("AAXB", Buttons.DPadRight);
            Assert.True(RunUntil(() => Missiles.Count == 0, 6));
            Assert.Equal(30, fleet.ShipCount);

            Assert.True(RunUntil(() => !fleet.ShieldActive, 6));
            // Nine kills are set directly so that the next destroyed fleet counts as the tenth.
            // Its 30 ships are fewer than the interceptor's 50, so it is destroyed.
            typeof(FleetManager).GetField("mTotalEnemyFleetsDestroyed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(FleetManager.Instance, 9);
            Combo("AAXB", Buttons.DPadRight);
            Assert.True(RunUntil(() => Fleets.Count == 0, 6), "fleet not destroyed");
            AssertUnlockedAndSaved(AwardmentId.UMadBro);

            // An interceptor keeps chasing its fleet when another fleet of that side lands.
            Energy(1000);
            Fleet chased = Launch(AI.HomePlanet, P1.HomePlanet, 80);
            // The chased fleet gets three seconds of head start before the interceptor is fired.
            Run(3);
            Combo("AAXB", Buttons.DPadRight);
            InterceptorMissile interceptor = (InterceptorMissile)Assert.Single(Missiles);
            Assert.Same(chased, interceptor.FleetTarget);
            Fleet landing = Launch(AI.HomePlanet, P1.HomePlanet, 5);
            // The second fleet is placed on P1's home, so it lands in the next frame and leaves
            // the list.
            Do(() => landing.Position = P1.HomePlanet.Position);
            Run(Frame);
            Assert.DoesNotContain(landing, Fleets);
            Assert.Same(chased, interceptor.FleetTarget);
        }

        [Fact]
        public void FleetShieldComboShieldsOwnFleetsForFiveSeconds()
        {
            EnterLevel(8);
            QuietAi();
            Energy(1000);
            Fleet fleet = Launch(P1.HomePlanet, AI.HomePlanet, 20);
            Run(15);
            Combo("BBXB", Buttons.DPadLeft);
            Assert.True(fleet.ShieldActive);
            Fire(MissileType.Interceptor, AI.HomePlanet, P1.HomePlanet);
            Assert.True(RunUntil(() => Missiles.Count == 0, 6));
            // The shielded fleet keeps all 20 ships when the enemy interceptor reaches it.
            Assert.Equal(20, fleet.ShipCount);
            // The shield must lapse within the next 5 seconds.
            Assert.True(RunUntil(() => !fleet.ShieldActive, 5));
        }

        [Fact]
        public void SchmokSequencesGiveEnergyTimesStreakAndAWrongOneResetsIt()
        {
            EnterLevel(3);
            QuietAi();
            ComboBar cb = P1.CB;
            List<Schmok> schmoks = Field<List<Schmok>>(SchmokManager.Instance, "mActiveSchmoks");
            // Waits for a schmok, types the newest one's sequence and returns the energy gained
            // per key. At streak 0 a 3-key schmok gives 30, so Type returns 10.
            int Type()
            {
                Assert.True(RunUntil(() => schmoks.Count > 0, 5));
                string seq = schmoks.OrderBy(s => s.BirthTime).Last().Sequence;
                int before = cb.EnergyBar.Current;
                Combo(seq);
                return (cb.EnergyBar.Current - before) / seq.Length;
            }
            System.Reflection.FieldInfo streak = typeof(ComboBar).GetField("mStreakCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            Assert.Equal(10, Type());
            Assert.True(RunUntil(() => schmoks.Count > 0, 5));
            Run(Frame);
            Schmok shown = schmoks.First();
            // After one frame the schmok's backdrop sits 0.001 above the schmok in Z, checked to
            // five decimals.
            Assert.Equal(shown.Z + 0.001f, Field<FlatRedBall.Sprite>(shown, "mBackDrop").Z, 5);
            // With the streak at 14, the next schmok is the 15th in a row: it still pays 10 per
            // key, and the one after pays 20.
            streak.SetValue(cb, 14);
            Assert.Equal(10, Type()); // the 15th in a row raises the multiplier for the next
            Assert.Equal(20, Type());

            int energy = cb.EnergyBar.Current;
            Combo("XXXX"); // no schmok is longer than 3
            // The wrong 4-key sequence costs 40 energy, 10 per key, and sets the streak back to 0.
            Assert.Equal(energy - 40, cb.EnergyBar.Current);
            Assert.Equal(0, (int)streak.GetValue(cb));
            Assert.Equal(10, Type());

            // With 49 sequences already counted, the next typed schmok is the 50th and must unlock
            // ApprenticeCollector.
            typeof(ComboBar).GetField("mSequenceCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(cb, 49);
            Type();
            AssertUnlockedAndSaved(AwardmentId.ApprenticeCollector);
        }

        [Fact]
        public void AiFiresRocketsAndSendsFleets()
        {
            EnterLevel(2);
            // With only 4 ships at home, the AI's fleet carries all 4 and empties the home.
            Do(() => AI.HomePlanet.CurrentShips = 4);
            Assert.True(RunUntil(() => Fleets.Any(f => f.Owner == AI), 25), "no AI fleet");
            // With no satellite of its own the AI sends up to 10 ships, taken from home.
            Assert.Equal((4, 0), (Fleets.Single(f => f.Owner == AI).ShipCount, AI.HomePlanet.CurrentShips));
            // P1's home starts level 2 at 30, so any drop below 30 means an AI rocket hit.
            Assert.True(RunUntil(() => P1.HomePlanet.HealthBar.Current < 30, 40), "no AI rocket hit");
        }

        [Fact]
        public void SatellitesGrowShipsOrPayEnergyOnlyWhileOwnedAndRearAdmiralCountsOwnedShips()
        {
            GameScreen level = EnterLevel(2);
            QuietAi();
            Satellite energySat = level.Satellites[0], shipSat = level.Satellites[2], neutral = level.Satellites[3];
            Assert.Equal(SatelliteType.Energy, energySat.Type);
            Assert.Equal(SatelliteType.Ship, shipSat.Type);
            // A neutral satellite with 1000 ships must not trigger RearAdmiral, which shows that
            // only owned ships are counted.
            Do(() => neutral.CurrentShipCount = 1000);
            int energy = P1.CB.EnergyBar.Current, ships = shipSat.CurrentShipCount;
            // For 6 seconds with both satellites unowned, neither pays energy nor grows ships.
            Run(6);
            Assert.Equal(energy, P1.CB.EnergyBar.Current);
            Assert.Equal(ships, shipSat.CurrentShipCount);
            Assert.False(AwardmentManager.Instance.checkAward(AwardmentId.RearAdmiral));

            Do(() => energySat.Owner = shipSat.Owner = P1);
            // Within 0.1 s of being owned, each satellite pays once: 20 energy and 2 ships.
            Run(0.1);
            Assert.Equal(energy + 20, P1.CB.EnergyBar.Current);
            Assert.Equal(ships + 2, shipSat.CurrentShipCount);
            Run(5.5);
            // A second payout of the same size arrives within the next 5.5 seconds.
            Assert.Equal(energy + 40, P1.CB.EnergyBar.Current);
            Assert.Equal(ships + 4, shipSat.CurrentShipCount);

            // Home and ship satellite together now hold 999 ships, and the award must follow
            // within 6 seconds.
            Do(() => shipSat.CurrentShipCount = 999 - P1.HomePlanet.CurrentShips);
            Assert.True(RunUntil(() => AwardmentManager.Instance.checkAward(AwardmentId.RearAdmiral), 6));
            AssertUnlockedAndSaved(AwardmentId.RearAdmiral);
        }

        [Fact]
        public void BarrierIsPushedByMissilesAndKillsAHomeItTouches()
        {
            GameScreen level = EnterLevel(5);
            QuietAi();
            Barrier barrier = level.Barrier;
            Energy(200);
            Combo("AA", Buttons.DPadRight);
            Assert.True(RunUntil(() => Missiles.Count == 0, 20));
            // The rocket does not reach the AI home; it hits the barrier and leaves it moving at
            // 0.1 in X.
            Assert.Equal(0.1f, barrier.XVelocity, 3);
            Assert.Equal(100, AI.HomePlanet.HealthBar.Current);

            Do(() => barrier.X = AI.HomePlanet.X);
            // Putting the barrier on the AI home must end the match within 2 seconds.
            Assert.True(RunUntil(() => State(level) == LevelState.Outro, 2), "match did not end");
            Assert.True(Field<FlatRedBall.Sprite>(level, "mWinBoxSprite").Visible); // the AI lost
            Assert.Equal(100, P1.HomePlanet.HealthBar.Current);
        }

        [Fact]
        public void PulsarWaveDropsShieldsAndDestroysFleetsAndMissiles()
        {
            GameScreen level = EnterLevel(6);
            QuietAi();
            Homeworld home = P1.HomePlanet;
            PulsarWave wave = level.PulsarWave;
            Do(() =>
            {
                // The wave is set to scale 1, centred on P1's home, and the home given a shield,
                // so one short run shows everything the wave hits.
                Field<FlatRedBall.Sprite>(wave, "mSprite").ScaleX = 1;
                wave.X = home.X;
                wave.Y = home.Y;
                home.enableShield(ShieldType.Kinetic, 50);
            });
            Launch(home, AI.HomePlanet, 20);
            Fire(MissileType.MiniRocket, home, AI.HomePlanet);
            Run(0.2);
            Assert.False(home.ShieldActive);
            Assert.Empty(Fleets);
            Assert.Empty(Missiles);
            Assert.True(level.HitByPulsarWave);
        }

        [Fact]
        public void HealPyramidHealsItsOwnersHomeAndUnlocksMedic()
        {
            GameScreen level = EnterLevel(9);
            QuietAi();
            // Level 9 must have exactly one Heal satellite, or Single throws.
            Satellite pyramid = level.Satellites.Single(s => s.Type == SatelliteType.Heal);
            // P1's home drops to 98 and the AI's to 99; neither heals while the pyramid is
            // unowned.
            Do(() => { P1.HomePlanet.HealthBar.Update(-2); AI.HomePlanet.HealthBar.Update(-1); });
            Run(6);
            Assert.Equal(98, P1.HomePlanet.HealthBar.Current);

            Do(() => pyramid.Owner = AI);
            // The pyramid heals only its owner's home, so owning it brings the AI back to 100
            // without giving P1 the award.
            Assert.True(RunUntil(() => AI.HomePlanet.HealthBar.Current == 100, 6));
            Assert.False(AwardmentManager.Instance.checkAward(AwardmentId.Medic));

            Do(() => pyramid.Owner = P1);
            // P1's home heals one point at a time, to 99 and then 100, and only the full heal
            // unlocks Medic.
            Assert.True(RunUntil(() => P1.HomePlanet.HealthBar.Current == 99, 6));
            Assert.False(AwardmentManager.Instance.checkAward(AwardmentId.Medic));
            Assert.True(RunUntil(() => P1.HomePlanet.HealthBar.Current == 100, 6));
            AssertUnlockedAndSaved(AwardmentId.Medic);
        }
    }
}
