/*
 * Defines the two-player "Step It Up" map. Its constructor sets the name, description, thumbnail
 * and scene resource names. The Init overrides build the scene: homeworlds, then four satellites,
 * then each player's combo bar, power button and target selector, and finally the schmok spawn
 * settings. InitPlayers reads each player's HomePlanet when it builds combo arguments, so it
 * depends on InitHomeworlds having run first. When a player's tech level rises, the combo bar
 * calls back into LevelUp. LevelUp adds new combos for tech levels 1 to 3, mirroring the D-pad
 * direction between the two players and aiming attacks at the other player's homeworld.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics.Particle;
using ZenriTec.Screens.Multiplayer;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Base;

using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Satellites;

using Microsoft.Xna.Framework.Graphics;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Game.Fleets;

namespace ZenriTec.Objects.Multiplayer
    {
        public class StepItUp : MpLevelDescription
        {
            /// <summary>
            /// Sets only descriptive data and resource paths; no game objects are created here.
            /// </summary>
            public StepItUp()
            {
                mName = "Step It Up";
                // The three lines match the three cases that LevelUp handles.
                mDescription = "- Tech Level 1 : Shields and Em-Torpedos\n" + "- Tech Level 2 : Fleet Shields and Interceptors\n" + "- Tech Level 3 : Quantum Bombs";

                // Dividing a pixel size by PixelsPerUnitAt(0) turns it into world units at Z = 0,
                // so the thumbnail's on-screen size stays fixed whatever the camera's distance. It
                // starts hidden.
                mThumb = new Sprite()
                {
                    Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\mp4thumb"),
                    ScaleX = 175f / SpriteManager.Camera.PixelsPerUnitAt(0),
                    ScaleY = 120f / SpriteManager.Camera.PixelsPerUnitAt(0),
                    Y = 5f,
                    Visible = false
                };

                // Only path strings are kept in the base-class fields; nothing is loaded here.
                mEnvironmentName = @"sunburn\environment\StepItUp";
                mLightRigName = @"sunburn\light\StepItUp_lr";
                mBackGroundMaterialName = @"sunburn\material\StepItUpBg";
            }

            #region Init
            /// <summary>
            /// Both homeworlds sit 21 units either side of the centre, each capped at 1000 ships.
            /// Players[0] gets the left world and Players[1] the right.
            /// </summary>
            protected override void InitHomeworlds()
            {
                Homeworld pHomeworld = new Homeworld(@"model\redMoon", 100, 100, mGs.ContentManagerName, mGs.Layers)
                {
                    X = -21,
                    YRotationVelocity = 0.01f,
                    MaxShips = 1000
                };
                PauseManager.Instance.AddPausable(pHomeworld);
                // Both players must already exist in PlayerManager. The HomePlanet set here is
                // what InitPlayers and LevelUp put into combo arguments.
                PlayerManager.Instance.Players[0].HomePlanet = pHomeworld;
                pHomeworld.Owner = PlayerManager.Instance.Players[0];

                Homeworld pHomeworld2 = new Homeworld(@"model\blueMoon", 100, 100, mGs.ContentManagerName, mGs.Layers)
                {
                    X = 21,
                    YRotationVelocity = 0.02f,
                    MaxShips = 1000
                };
                PauseManager.Instance.AddPausable(pHomeworld2);
                PlayerManager.Instance.Players[1].HomePlanet = pHomeworld2;
                pHomeworld2.Owner = PlayerManager.Instance.Players[1];
            }

            /// <summary>
            /// Places four satellites in a diagonal pattern. The Ship-type cubes sit at (-6, 10)
            /// and (6, -9), and the Energy-type asteroids at (6, 10) and (-6, -9). Each satellite
            /// is added to the screen's list and registered for pausing.
            /// </summary>
            protected override void InitSatellites()
            {
                Satellite SatelliteSpecial1 = new Satellite(SatelliteType.Ship, 0, 25, 2, 5, 1000, false, @"model\cube1", mGs.Layers)
                {
                    X = -6,
                    Y = 10,
                    Scale = 0.75f,
                    YRotationVelocity = 0.05f
                };
                mGs.Satellites.Add(SatelliteSpecial1);
                PauseManager.Instance.AddPausable(SatelliteSpecial1);

                Satellite Satellite1 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, @"model\roid1", mGs.Layers)
                {
                    X = 6,
                    Y = 10,
                    Scale = 0.75f,
                    YRotationVelocity = 0.04f
                };
                mGs.Satellites.Add(Satellite1);
                PauseManager.Instance.AddPausable(Satellite1);

                Satellite Satellite2 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, @"model\roid1", mGs.Layers)
                {
                    X = -6,
                    Y = -9,
                    Scale = 0.75f,
                    YRotationVelocity = 0.04f
                };
                mGs.Satellites.Add(Satellite2);
                PauseManager.Instance.AddPausable(Satellite2);

                Satellite SatelliteSpecial2 = new Satellite(SatelliteType.Ship, 0, 25, 2, 5, 1000, false, @"model\cube1", mGs.Layers)
                {
                    X = 6,
                    Y = -9,
                    Scale = 0.75f,
                    YRotationVelocity = 0.04f
                };
                mGs.Satellites.Add(SatelliteSpecial2);
                PauseManager.Instance.AddPausable(SatelliteSpecial2);
            }

            /// <summary>
            /// Builds the same set of controls for both human players, with positions mirrored and
            /// attack targets swapped.
            /// </summary>
            protected override void InitPlayers()
            {
                Player p1 = PlayerManager.Instance.Players[0];
                Player p2 = PlayerManager.Instance.Players[1];

                // Init human player 1

                ComboBar comboBar1 = new ComboBar(
                mGs.ContentManagerName,
                true,
                true,
                true,
                true,
                true,
                true,
                mGs.Layers)
                {
                    X = -22,
                    Y = -12
                };

                // The argument array is built right now, so it holds the homeworld objects as they
                // are at this point. For player 1 the Mini Rocket goes from p1's homeworld to
                // p2's.
                comboBar1.Manager.addCombo(DPadDirection.Right, new Combo(
                    "Mini Rocket",
                    "AA",
                    200,
                    100,
                    ComboType.Attack,
                    5,
                    new ReflectionAction<MpGameScreen>(mGs, "ShootMissile", new object[] { p1.HomePlanet, p2.HomePlanet, MissileType.MiniRocket })));

                comboBar1.Manager.addCombo(DPadDirection.Up, new Combo(
                    "Build Ships",
                    "YY",
                    200,
                    100,
                    ComboType.Defense,
                    5,
                    new ReflectionAction<MpGameScreen>(mGs, "BuildShips", new object[] { p1.HomePlanet, 10 })));


                // This button's position, (-22, 12), sits above the combo bar at (-22, -12).
                PowerButton comboActivationControl1 = new PowerButton(mGs.ContentManagerName, true, true)
                {
                    X = -22,
                    Y = 12
                };
                comboActivationControl1.SetScale(0.4f);

                // The selector is tied to p1 through Owner.
                Selector targetPicker1 = new Selector(mGs.ContentManagerName, mGs.Layers, Vector3.Zero, true)
                {
                    Owner = p1
                };
                p1.CB = comboBar1;
                // The combo bar calls these back on tech-level changes. Each one is bound to this
                // level object, with the player as its only argument.
                p1.CB.LevelUpFunc = new ReflectionAction<StepItUp>(this, "LevelUp", new object[] { p1 });
                p1.CB.LevelDownFunc = new ReflectionAction<StepItUp>(this, "LevelDown", new object[] { p1 });
                // Level 3 is the highest level that LevelUp adds combos for.
                p1.CB.MaxTechLevel = 3;
                p1.ComboControl = comboActivationControl1;
                p1.TargetPicker = targetPicker1;
                p1.FleetBaseSpeed = 2;

                // Init human player 2
                ComboBar comboBar2 = new ComboBar(
                mGs.ContentManagerName,
                true,
                true,
                true,
                true,
                true,
                true,
                mGs.Layers)
                {
                    X = 16,
                    Y = -12
                };

                // Mirrors player 1's setup. The Mini Rocket sits on Left instead of Right, and its
                // source and target homeworlds are swapped.
                comboBar2.Manager.addCombo(DPadDirection.Left, new Combo(
                    "Mini Rocket",
                    "AA",
                    200,
                    100,
                    ComboType.Attack,
                    5,
                    new ReflectionAction<MpGameScreen>(mGs, "ShootMissile", new object[] { p2.HomePlanet, p1.HomePlanet, MissileType.MiniRocket })));

                comboBar2.Manager.addCombo(DPadDirection.Up, new Combo(
                    "Build Ships",
                    "YY",
                    200,
                    100,
                    ComboType.Defense,
                    5,
                    new ReflectionAction<MpGameScreen>(mGs, "BuildShips", new object[] { p2.HomePlanet, 10 })));

                PowerButton comboActivationControl2 = new PowerButton(mGs.ContentManagerName, true, true)
                {
                    X = 22,
                    Y = 12
                };
                comboActivationControl2.SetScale(0.4f);
                // Player 2's selector starts at Z = 0.8, while player 1's starts at the origin.
                Selector targetPicker2 = new Selector(mGs.ContentManagerName, mGs.Layers, new Vector3(0, 0, 0.8f), true)
                {
                    Owner = p2
                };
                p2.CB = comboBar2;
                p2.CB.LevelUpFunc = new ReflectionAction<StepItUp>(this, "LevelUp", new object[] { p2 });
                p2.CB.LevelDownFunc = new ReflectionAction<StepItUp>(this, "LevelDown", new object[] { p2 });
                p2.CB.MaxTechLevel = 3;
                p2.ComboControl = comboActivationControl2;
                p2.TargetPicker = targetPicker2;
                p2.FleetBaseSpeed = 2;
            }

            /// <summary>
            /// These spawn values are tighter than Level7Screen's, which uses length 5, interval
            /// 1.75, tech percentage 0 and 6 active.
            /// </summary>
            protected override void InitSchmoks()
            {
                SchmokManager.Instance.MaxLength = 4;
                SchmokManager.Instance.SpawnInterval = 1;
                SchmokManager.Instance.TechPercentage = 10;
                SchmokManager.Instance.MaxActiveSchmoks = 8;
            }

            #endregion

            /// <summary>
            /// Reads CurrentTechLevel as the level just reached and adds that level's combos. Each
            /// case picks the D-pad direction from the player's index. The attack target is the
            /// other player's HomePlanet, chosen at the moment the combo is created.
            /// </summary>
            public override void LevelUp(Player player)
            {
                int newLevel = player.CB.CurrentTechLevel;

                switch (newLevel)
                {
                    case 1:
                        // Players[0] gets Shield on Up and EM Torpedo on Down; Players[1] gets the
                        // reverse. Up already holds Build Ships for both players.
                        player.CB.Manager.addCombo(player == PlayerManager.Instance.Players[0] ? DPadDirection.Up : DPadDirection.Down, new Combo(
                            "Shield",
                            "BB",
                            200,
                            100,
                            ComboType.Defense,
                            5,
                            new ReflectionAction<MpGameScreen>(mGs, "ShieldsUp", new object[] { player.HomePlanet, ShieldType.Kinetic, 50 })));

                        // The target is worked out from the player's index. For Players[1] the
                        // torpedo flies to Players[0].HomePlanet.
                        player.CB.Manager.addCombo(player == PlayerManager.Instance.Players[0] ? DPadDirection.Down : DPadDirection.Up, new Combo(
                            "EM Torpedo",
                            "AAX",
                            300,
                            150,
                            ComboType.Attack,
                            5,
                            new ReflectionAction<MpGameScreen>(mGs, "ShootMissile", new object[] { player.HomePlanet, player == PlayerManager.Instance.Players[0] ? PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet, MissileType.EMTorpedo })));

                        break;
                    // Tech level 2 adds the cheaper Interceptor, at cost 150 and fail cost 100,
                    // along with Fleet Shield. Fleet Shield's only argument is the player's
                    // homeworld.
                    case 2:
                        player.CB.Manager.addCombo(player == PlayerManager.Instance.Players[0] ? DPadDirection.Down : DPadDirection.Up, new Combo(
                            "Interceptor Missile",
                            "AAXB",
                            150,
                            100,
                            ComboType.Attack,
                            5,
                            new ReflectionAction<MpGameScreen>(mGs, "ShootMissile", new object[] { player.HomePlanet, player == PlayerManager.Instance.Players[0] ? PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet, MissileType.Interceptor })));

                        player.CB.Manager.addCombo(player == PlayerManager.Instance.Players[0] ? DPadDirection.Up : DPadDirection.Down, new Combo(
                            "Fleet Shield",
                            "BBXB",
                            150,
                            100,
                            ComboType.Defense,
                            5,
                            new ReflectionAction<MpGameScreen>(mGs, "FleetShieldsUp", new object[] { player.HomePlanet })));

                        break;
                    // Tech level 3 adds only the Quantum Bomb, the most expensive combo here at
                    // 400 and 200 on fail.
                    case 3:
                        player.CB.Manager.addCombo(player == PlayerManager.Instance.Players[0] ? DPadDirection.Down : DPadDirection.Up, new Combo(
                            "Quantum Bomb",
                            "AAXY",
                            400,
                            200,
                            ComboType.Attack,
                            5,
                            new ReflectionAction<MpGameScreen>(mGs, "ShootMissile", new object[] { player.HomePlanet, player == PlayerManager.Instance.Players[0] ? PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet, MissileType.QuantumBomb })));
                        break;
                    // Any level outside 1 to 3 adds nothing.
                    default:
                        return;
                }
            }

            /// <summary>
            /// Only reads the current level. Combos added by LevelUp stay registered.
            /// </summary>
            public override void LevelDown(Player player)
            {
                int newLevel = player.CB.CurrentTechLevel;
            }
        }
    }
