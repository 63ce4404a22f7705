/*
 * Sets up single-player level 7, where human player 1 faces an AI opponent. Initialize builds the
 * homeworlds, four energy satellites, a combo bar with five fixed combos, the move-description
 * sprites, both players and the schmok settings. It calls base.Initialize last. Unlike the
 * multiplayer map, every combo is registered at the start, and the LevelUp and LevelDown hooks add
 * nothing. AddToManagers creates the layers before handing them to PlayerManager and the base
 * class.
 */
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Satellites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.AI.Pathfinding;

using FlatRedBall.Math.Geometry;
using Color = Microsoft.Xna.Framework.Color;
using ZenriTec.Screens.Levels;
using ZenriTec.Objects.Base;

using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Shields;

using FlatRedBall.Graphics;
using EasyStorage;
using Xna = Microsoft.Xna.Framework;
using ZenriTec.Objects.Game.AI;
using FlatRedBall.Graphics.Particle;
namespace ZenriTec.Screens.Levels
    {
        /// <summary>
        /// Game screen for level 7.
        /// </summary>
        public class Level7Screen : GameScreen
        {
            /// <summary>
            /// Passes two fixed strings to GameScreen and records level number 7 in mLevelNr.
            /// </summary>
            public Level7Screen()
                : base("unlimitedPower", "Level7")
            {
                mLevelNr = 7;
            }

            /// <summary>
            /// Creates and wires every level object before calling base.Initialize.
            /// PlayerManager.Instance.Players[0] must already exist, because it is used as the
            /// human player.
            /// </summary>
            public override void Initialize(bool addToManagers)
            {
                #region Initialize Homeworlds

                // Unlike the multiplayer map, MaxShips is not set on either homeworld here.
                Homeworld pHomeworld = new Homeworld(@"model\redMoon", 100, 100, ContentManagerName, Layers)
                {
                    X = -21,
                    YRotationVelocity = 0.01f
                };
                PauseManager.Instance.AddPausable(pHomeworld);

                Homeworld pHomeworld2 = new Homeworld(@"model\p8", 100, 100, ContentManagerName, Layers)
                {
                    X = 21,
                    YRotationVelocity = 0.02f
                };
                PauseManager.Instance.AddPausable(pHomeworld2);

                #endregion}

                #region Initialize Satellites

                // All four satellites are Energy-type asteroids, including the two whose variable
                // names say Special. The positions match the multiplayer map.
                Satellite SatelliteSpecial1 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, @"model\roid1", Layers)
                {
                    X = -6,
                    Y = 10,
                    Scale = 0.75f,
                    YRotationVelocity = 0.05f
                };
                mSatellites.Add(SatelliteSpecial1);
                PauseManager.Instance.AddPausable(SatelliteSpecial1);

                Satellite Satellite1 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, @"model\roid1", Layers)
                {
                    X = 6,
                    Y = 10,
                    Scale = 0.75f,
                    YRotationVelocity = 0.04f
                };
                mSatellites.Add(Satellite1);
                PauseManager.Instance.AddPausable(Satellite1);

                Satellite Satellite2 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, @"model\roid1", Layers)
                {
                    X = -6,
                    Y = -9,
                    Scale = 0.75f,
                    YRotationVelocity = 0.04f
                };
                mSatellites.Add(Satellite2);
                PauseManager.Instance.AddPausable(Satellite2);

                Satellite SatelliteSpecial2 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, @"model\roid1", Layers)
                {
                    X = 6,
                    Y = -9,
                    Scale = 0.75f,
                    YRotationVelocity = 0.04f
                };
                mSatellites.Add(SatelliteSpecial2);
                PauseManager.Instance.AddPausable(SatelliteSpecial2);
                #endregion}

                #region Initialize Comboware
                // The last two bool arguments are false here, while the multiplayer bars pass true
                // for all six.
                ComboBar comboBar1 = new ComboBar(
                    ContentManagerName,
                    true,
                    true,
                    true,
                    true,
                    false,
                    false,
                    Layers)
                {
                    X = -22,
                    Y = -12
                };

                // The source and target arrays are fixed now: from pHomeworld to pHomeworld2. Fail
                // costs here (50, 80, 100) are lower than the multiplayer values.
                comboBar1.Manager.addCombo(DPadDirection.Right, new Combo(
                    "Mini Rocket",
                    "AA",
                    200,
                    50,
                    ComboType.Attack,
                    5,
                    new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { pHomeworld, pHomeworld2, MissileType.MiniRocket })));

                comboBar1.Manager.addCombo(DPadDirection.Left, new Combo(
                    "Shield",
                    "BB",
                    200,
                    50,
                    ComboType.Defense,
                    5,
                    new ReflectionAction<GameScreen>(this, "ShieldsUp", new object[] { pHomeworld, ShieldType.Kinetic, 50 })));

                comboBar1.Manager.addCombo(DPadDirection.Up, new Combo(
                    "Build Ships",
                    "YY",
                    200,
                    50,
                    ComboType.Defense,
                    5,
                    new ReflectionAction<GameScreen>(this, "BuildShips", new object[] { pHomeworld, 10 })));

                // Three combos share Right. Their sequences AA, AAX and AAXY each extend the one
                // before.
                comboBar1.Manager.addCombo(DPadDirection.Right, new Combo(
                    "EM Torpedo",
                    "AAX",
                    300,
                    80,
                    ComboType.Attack,
                    5,
                    new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { pHomeworld, pHomeworld2, MissileType.EMTorpedo })));

                comboBar1.Manager.addCombo(DPadDirection.Right, new Combo(
                    "Quantum Bomb",
                    "AAXY",
                    400,
                    100,
                    ComboType.Attack,
                    5,
                    new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { pHomeworld, pHomeworld2, MissileType.QuantumBomb })));

                // This button sits above the combo bar, at the same X of -22.
                PowerButton comboActivationControl1 = new PowerButton(ContentManagerName, true, true)
                {
                    X = -22,
                    Y = 12
                };
                comboActivationControl1.SetScale(0.4f);
                // The selector's Owner is not set here; it is assigned along with the homeworld
                // owner further down.
                Selector targetPicker1 = new Selector(ContentManagerName, Layers, Vector3.Zero, false);
                #endregion}

                #region Initialize MoveDescriptions
                // Builds five hidden hint sprites and adds them to mAvailableMoveDescriptions. The
                // order is mini rocket, build ships, shield, torpedo, quantum bomb, which is not
                // the order the combos were added in.
                Sprite newMoveDescription;

                newMoveDescription = new Sprite()
                {
                    Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_mr", ContentManagerName)
                };
                // Scale is half the texture's pixel size turned into world units at the sprite's
                // Z. For example, a 200-pixel-wide texture with PixelsPerUnitAt(Z) = 20 gives
                // ScaleX = 0.5 * 200 / 20 = 5.
                newMoveDescription.ScaleX = 0.5f * newMoveDescription.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.ScaleY = 0.5f * newMoveDescription.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.Visible = false;
                mAvailableMoveDescriptions.Add(newMoveDescription);

                newMoveDescription = new Sprite()
                {
                    Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_bs", ContentManagerName)
                };
                newMoveDescription.ScaleX = 0.5f * newMoveDescription.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.ScaleY = 0.5f * newMoveDescription.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.Visible = false;
                mAvailableMoveDescriptions.Add(newMoveDescription);

                newMoveDescription = new Sprite()
                {
                    Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_sh", ContentManagerName)
                };
                newMoveDescription.ScaleX = 0.5f * newMoveDescription.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.ScaleY = 0.5f * newMoveDescription.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.Visible = false;
                mAvailableMoveDescriptions.Add(newMoveDescription);

                newMoveDescription = new Sprite()
                {
                    Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_torp", ContentManagerName)
                };
                newMoveDescription.ScaleX = 0.5f * newMoveDescription.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.ScaleY = 0.5f * newMoveDescription.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.Visible = false;
                mAvailableMoveDescriptions.Add(newMoveDescription);

                newMoveDescription = new Sprite()
                {
                    Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_qb", ContentManagerName)
                };
                newMoveDescription.ScaleX = 0.5f * newMoveDescription.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.ScaleY = 0.5f * newMoveDescription.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(newMoveDescription.Z);
                newMoveDescription.Visible = false;
                mAvailableMoveDescriptions.Add(newMoveDescription);

                #endregion

                #region Init Players h
                // The human player is the existing Players[0]. It receives the homeworld, combo
                // bar, button and selector created above.
                Player p1 = PlayerManager.Instance.Players[0];
                p1.HomePlanet = pHomeworld;
                p1.CB = comboBar1;
                // These callbacks are built from the method names "LevelUp" and "LevelDown" on
                // this screen, so those strings and the method names have to stay in step.
                p1.CB.LevelUpFunc = new ReflectionAction<Level7Screen>(this, "LevelUp", new object[] { p1 });
                p1.CB.LevelDownFunc = new ReflectionAction<Level7Screen>(this, "LevelDown", new object[] { p1 });
                p1.ComboControl = comboActivationControl1;
                p1.TargetPicker = targetPicker1;
                p1.FleetBaseSpeed = 2;

                // A chained assignment that makes p1 the owner of both the selector and the left
                // homeworld.
                targetPicker1.Owner = pHomeworld.Owner = p1;

                // A new AI player owns the right homeworld. Its flags turn on quantum bombs and
                // turn off interceptors and fleet shields, matching the combo set the human has on
                // this level.
                Player aiP = new Player(PlayerType.AI, null)
                {
                    HomePlanet = pHomeworld2,
                    AIBehaviour = new SimpleAI(true, 12, true, 6, true, 18, true, ShipStrategy.Simple)
                    {
                        UseQBombs = true,
                        UseInterceptors = false,
                        UseFleetShields = false
                    },
                    FleetBaseSpeed = 2
                };
                pHomeworld2.Owner = aiP;
                // Registers the AI in slot 1, the same index the multiplayer map uses for the
                // second player.
                PlayerManager.Instance.addPlayer(aiP, 1);
                #endregion

                #region Init Schmoks h
                // Compared with the multiplayer map, chains can be longer and spawns are slower
                // and fewer, with no tech schmoks.
                SchmokManager.Instance.MaxLength = 5;
                SchmokManager.Instance.MaxActiveSchmoks = 6;
                SchmokManager.Instance.SpawnInterval = 1.75f;
                SchmokManager.Instance.TechPercentage = 0;
                #endregion}

                // Runs only after every object above is created and registered, so anything the
                // base reads from them is already in place.
                base.Initialize(addToManagers);
            }

            /// <summary>
            /// Adds mLayerCount new sprite layers first, so PlayerManager and the base class
            /// receive a list that is already filled.
            /// </summary>
            public override void AddToManagers()
            {
                for (int i = 0; i < mLayerCount; i++)
                    Layers.Add(SpriteManager.AddLayer());

                PlayerManager.Instance.AddToManagers(Layers);
                base.AddToManagers();
            }

            /// <summary>
            /// Registered as the combo bar's level-change callbacks; neither method changes the
            /// combos on this level.
            /// </summary>
            public void LevelUp(Player player)
            {

            }
            public void LevelDown(Player player)
            {

            }

            /// <summary>
            /// All per-frame work comes from GameScreen.
            /// </summary>
            public override void Activity(bool firstTimeCalled)
            {
                base.Activity(firstTimeCalled);
            }

            /// <summary>
            /// Teardown is left entirely to GameScreen.
            /// </summary>
            public override void Destroy()
            {
                base.Destroy();
            }
        }
    }
