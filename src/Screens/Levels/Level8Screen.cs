/*
 * Sets up level 8 before the shared GameScreen logic runs. Initialize places two homeworlds at x =
 * ±21 and ten satellites in a mirror pattern, and gives the human player a combo bar with seven
 * moves and seven hidden move-description sprites. It then creates an AI opponent, sets the schmok
 * spawn limits and calls base.Initialize last. AddToManagers must create the layers before
 * PlayerManager receives them. Each Activity call triggers a particle effect and then the base
 * logic.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Screens;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System.IO.IsolatedStorage;
using FlatRedBall.Utilities;
using EasyStorage;
using SynapseGaming.LightingSystem;
using ZenriTec.SunBurn;
using ZenriTec.ParticleEngine;
using ZenriTec.Objects;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.ComboSystem;

namespace ZenriTec.Screens.Levels {
    public class Level8Screen : GameScreen {
        /// <summary>
        /// Two strings are passed to the base constructor, and mLevelNr is set to 8 for this
        /// screen.
        /// </summary>
        public Level8Screen() : base("destruction_imminent", "Level8") {
            mLevelNr = 8;
        }

        public override void Initialize(bool addToManagers) {
            // Player 1's homeworld is at x = -21 and player 2's is its mirror at x = 21. Both have
            // the same growth settings and a cap of 1000 ships, so the two sides differ only in
            // model and spin speed.
            Homeworld player1Homeworld = new Homeworld("model\\redMoon", 100, 100, ContentManagerName, Layers) {
                X = -21,
                YRotationVelocity = 0.01f,
                AutoGrow = true,
                MaxShips = 1000,
                ShipGrowthRate = 1,
                ShipGrowInterval = 2
            };
            // Every homeworld and satellite made here is passed to PauseManager right after it is
            // created.
            PauseManager.Instance.AddPausable(player1Homeworld);

            Homeworld player2Homeworld = new Homeworld("model\\p9", 100, 100, ContentManagerName, Layers) {
                X = 21,
                YRotationVelocity = 0.02f,
                AutoGrow = true,
                MaxShips = 1000,
                ShipGrowthRate = 1,
                ShipGrowInterval = 2
            };
            PauseManager.Instance.AddPausable(player2Homeworld);

            //left top
            Satellite leftTop1 = new Satellite(SatelliteType.Energy, 10, 20, 0, 2, 100, false, "model\\roid1", Layers) {
                X = -15,
                Y = 6,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };
            // mSatellites is the inherited list that the base screen works with; each satellite is
            // added to it as soon as it is built.
            mSatellites.Add(leftTop1);
            PauseManager.Instance.AddPausable(leftTop1);

            // Energy satellites come in two sizes: scale 0.5 with arguments 10, 20 … 100 at x =
            // ±15, and scale 0.75 with 25, 15 … 1000 at x = ±6.
            Satellite leftTop2 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, "model\\roid1", Layers) {
                X = -6,
                Y = 10,
                Scale = 0.75f,
                YRotationVelocity = 0.05f
            };
            mSatellites.Add(leftTop2);
            PauseManager.Instance.AddPausable(leftTop2);

            // X is never set, so this Ship satellite sits on the centre line at x = 0. Its partner
            // leftBottom3 does the same below, at y = -6.
            Satellite leftTop3 = new Satellite(SatelliteType.Ship, 0, 25, 2, 5, 100, false, "model\\cube1", Layers) {
                Y = 6,
                Scale = 0.75f,
                YRotationVelocity = 0.04f
            };
            mSatellites.Add(leftTop3);
            PauseManager.Instance.AddPausable(leftTop3);

            Satellite rightTop2 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, "model\\roid1", Layers) {
                X = 6,
                Y = 10,
                Scale = 0.75f,
                YRotationVelocity = 0.04f
            };
            mSatellites.Add(rightTop2);
            PauseManager.Instance.AddPausable(rightTop2);

            Satellite rightTop1 = new Satellite(SatelliteType.Energy, 10, 20, 0, 2, 100, false, "model\\roid1", Layers) {
                X = 15,
                Y = 6,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };
            mSatellites.Add(rightTop1);
            PauseManager.Instance.AddPausable(rightTop1);

            //left bottom
            Satellite leftBottom1 = new Satellite(SatelliteType.Energy, 10, 20, 0, 2, 100, false, "model\\roid1", Layers) {
                X = -15,
                Y = -6,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };
            mSatellites.Add(leftBottom1);
            PauseManager.Instance.AddPausable(leftBottom1);

            // The bottom ring is not an exact mirror of the top: the inner satellites sit at y =
            // -9 here but at y = 10 above.
            Satellite leftBottom2 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, "model\\roid1", Layers) {
                X = -6,
                Y = -9,
                Scale = 0.75f,
                YRotationVelocity = 0.04f
            };
            mSatellites.Add(leftBottom2);
            PauseManager.Instance.AddPausable(leftBottom2);

            Satellite leftBottom3 = new Satellite(SatelliteType.Ship, 0, 25, 2, 5, 100, false, "model\\cube1", Layers) {
                Y = -6,
                Scale = 0.75f,
                YRotationVelocity = 0.04f
            };
            mSatellites.Add(leftBottom3);
            PauseManager.Instance.AddPausable(leftBottom3);

            Satellite rightBottom2 = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, "model\\roid1", Layers) {
                X = 6,
                Y = -9,
                Scale = 0.75f,
                YRotationVelocity = 0.04f
            };
            mSatellites.Add(rightBottom2);
            PauseManager.Instance.AddPausable(rightBottom2);

            Satellite rightBottom1 = new Satellite(SatelliteType.Energy, 10, 20, 0, 2, 100, false, "model\\roid1", Layers) {
                X = 15,
                Y = -6,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };
            mSatellites.Add(rightBottom1);
            PauseManager.Instance.AddPausable(rightBottom1);

            /*** Initialize comboboxes ***/
            //Player 1, Green
            ComboBar p1CB = new ComboBar(ContentManagerName, true, true, true, true, false, false, Layers) {
                X = -22,
                Y = -12
            };
            // Each move is given by its target method's name as a string, so the compiler does not
            // check that ShootMissile, ShieldsUp, BuildShips or FleetShieldsUp exist on this
            // screen or accept these arguments.
            p1CB.Manager.addCombo(DPadDirection.Right, new Combo("Mini Rocket", "AA", 200, 50, ComboType.Attack, 5, new ReflectionAction<GameScreen>(this, "ShootMissile", player1Homeworld, player2Homeworld, MissileType.MiniRocket)));
            p1CB.Manager.addCombo(DPadDirection.Left, new Combo("Shield", "BB", 200, 50, ComboType.Defense, 5, new ReflectionAction<GameScreen>(this, "ShieldsUp", player1Homeworld, ShieldType.Kinetic, 50)));
            p1CB.Manager.addCombo(DPadDirection.Up, new Combo("Build Ships", "YY", 200, 50, ComboType.Defense, 5, new ReflectionAction<GameScreen>(this, "BuildShips", player1Homeworld, 10)));

            // EM Torpedo, Quantum Bomb and Interceptor share the Right direction with Mini Rocket,
            // and their sequences AAX, AAXY and AAXB all begin with its AA.
            p1CB.Manager.addCombo(DPadDirection.Right, new Combo("EM Torpedo", "AAX", 300, 80, ComboType.Attack, 5, new ReflectionAction<GameScreen>(this, "ShootMissile", player1Homeworld, player2Homeworld, MissileType.EMTorpedo)));
            p1CB.Manager.addCombo(DPadDirection.Right, new Combo("Quantum Bomb", "AAXY", 400, 100, ComboType.Attack, 5, new ReflectionAction<GameScreen>(this, "ShootMissile", player1Homeworld, player2Homeworld, MissileType.QuantumBomb)));

            p1CB.Manager.addCombo(DPadDirection.Right, new Combo("Interceptor Missile", "AAXB", 150, 50, ComboType.Attack, 5, new ReflectionAction<GameScreen>(this, "ShootMissile", player1Homeworld, player2Homeworld, MissileType.Interceptor)));
            p1CB.Manager.addCombo(DPadDirection.Left, new Combo("Fleet Shield", "BBXB", 150, 50, ComboType.Defense, 5, new ReflectionAction<GameScreen>(this, "FleetShieldsUp", player1Homeworld)));

            //activation button
            PowerButton selectButton1 = new PowerButton(ContentManagerName, true, true) { X = -22f, Y = 12f };
            // Shrinks the activation button, which sits in the top-left corner opposite the combo
            // bar at y = -12.
            selectButton1.SetScale(0.4f);

            //target picker
            Selector targetPicker1 = new Selector(ContentManagerName, Layers, Microsoft.Xna.Framework.Vector3.Zero, false);

            //Your move button label
            var moveDesc1 = new Sprite {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_mr", ContentManagerName)
            };
            // FlatRedBall scales are half extents, so half the texture size divided by pixels per
            // unit draws the sprite at its native pixel size. For example, a 256-pixel texture at
            // 32 pixels per unit gives ScaleX 4, which spans 8 units, or 256 pixels.
            moveDesc1.ScaleX = 0.5f * moveDesc1.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.ScaleY = 0.5f * moveDesc1.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.Visible = false;
            // Seven sprites go in hidden, one for each combo, though in a different order from the
            // combos; this file never makes them visible.
            mAvailableMoveDescriptions.Add(moveDesc1);

            moveDesc1 = new Sprite {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_bs", ContentManagerName)
            };
            moveDesc1.ScaleX = 0.5f * moveDesc1.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.ScaleY = 0.5f * moveDesc1.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc1);

            moveDesc1 = new Sprite {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_sh", ContentManagerName)
            };
            moveDesc1.ScaleX = 0.5f * moveDesc1.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.ScaleY = 0.5f * moveDesc1.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc1);

            moveDesc1 = new Sprite {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_torp", ContentManagerName)
            };
            moveDesc1.ScaleX = 0.5f * moveDesc1.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.ScaleY = 0.5f * moveDesc1.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc1);

            moveDesc1 = new Sprite {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_qb", ContentManagerName)
            };
            moveDesc1.ScaleX = 0.5f * moveDesc1.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.ScaleY = 0.5f * moveDesc1.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc1);

            moveDesc1 = new Sprite {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_im", ContentManagerName)
            };
            moveDesc1.ScaleX = 0.5f * moveDesc1.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.ScaleY = 0.5f * moveDesc1.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc1);

            moveDesc1 = new Sprite {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_fs", ContentManagerName)
            };
            moveDesc1.ScaleX = 0.5f * moveDesc1.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.ScaleY = 0.5f * moveDesc1.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc1.Z);
            moveDesc1.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc1);

            /***  player0 for floating button ***/
            Player player0 = PlayerManager.Instance.Players[0];
            player0.HomePlanet = player1Homeworld;
            player0.CB = p1CB;
            // LevelUp and LevelDown are bound by name to the empty methods below, so combo-bar
            // level changes do nothing on this level.
            player0.CB.LevelUpFunc = new ReflectionAction<Level8Screen>(this, "LevelUp", player0);
            player0.CB.LevelDownFunc = new ReflectionAction<Level8Screen>(this, "LevelDown", player0);
            player0.ComboControl = selectButton1;
            player0.TargetPicker = targetPicker1;
            player0.FleetBaseSpeed = 2.0f;

            // The owner links run both ways, homeworld to player and player to homeworld, so each
            // side can reach the other.
            player1Homeworld.Owner = player0;
            targetPicker1.Owner = player0;

            // The AI player is built here with a null second argument. It uses quantum bombs every
            // 60 and interceptors on a 35 cooldown, has fleet shields turned off, and gets a
            // slower fleet base speed than the human (1.75 against 2.0).
            Player player2 = new Player(PlayerType.AI, null) {
                HomePlanet = player2Homeworld,
                AIBehaviour = new SimpleAI(true, 14, true, 11, true, 6, true, ShipStrategy.Turtle) {
                    UseQBombs = true,
                    QBombInterval = 60,
                    UseInterceptors = true,
                    InterceptorCooldown = 35,
                    UseFleetShields = false,
                    FleetShieldsCooldown = 30
                },
                FleetBaseSpeed = 1.75f
            };
            player2Homeworld.Owner = player2;
            // The AI player is handed to PlayerManager with 1 as the second argument, after its
            // homeworld's owner is set.
            PlayerManager.Instance.addPlayer(player2, 1);

            // Spawn stuff...
            SchmokManager.Instance.MaxLength = 5;
            SchmokManager.Instance.MaxActiveSchmoks = 6;
            SchmokManager.Instance.SpawnInterval = 2;
            // TechPercentage 0 together with at most 6 active schmoks sets the spawn rules for
            // this level.
            SchmokManager.Instance.TechPercentage = 0;

            // Runs last so the base screen sees the homeworlds, satellites, players and spawn
            // settings already in place.
            base.Initialize(addToManagers);
        }

        /// <summary>
        /// Players[0].CB below must already have been set by Initialize, so Initialize has to run
        /// before this method.
        /// </summary>
        public override void AddToManagers() {
            //add layers to LayerManager
            for (int i = 0; i < mLayerCount; i++)
                Layers.Add(SpriteManager.AddLayer());

            // addToManagers for Playermanager
            PlayerManager.Instance.AddToManagers(Layers);

            // Call EnergyBar.Update so it looks correct IMMEDIATELY.
            PlayerManager.Instance.Players[0].CB.EnergyBar.Update(200);

            // Layers are created and the players are added before the base class adds the rest of
            // the screen.
            base.AddToManagers();
        }

        public void LevelUp(Player player) {
        }

        public void LevelDown(Player player) {
        }

        public override void Activity(bool firstTimeCalled) {
            // Each call triggers the effect again at the origin.
            ParticleManager.Instance.TriggerEffect("blinkyStars", new Microsoft.Xna.Framework.Vector3(0, 0, 0));

            base.Activity(firstTimeCalled);
        }

        public override void Destroy() {
            base.Destroy();
        }
    }
}
