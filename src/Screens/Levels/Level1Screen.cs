/*
 * Sets up the first level. It builds two homeworlds at X = -21 and 21, an energy satellite and a
 * ship satellite, a combo bar with two moves, a power button, a target selector and two hidden
 * move-description sprites. Initialize wires player 1 to these controls, creates an AI player 2
 * for the other homeworld and sets the schmok limits, and only then calls the base Initialize.
 * AddToManagers creates the layers before adding players and the base screen, and Activity
 * triggers a star effect every frame before the base update.
 */
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Multiplayer;
using FlatRedBall;
using FlatRedBall.Input;

namespace ZenriTec.Screens.Levels {
    public class Level1Screen : GameScreen {
        public Level1Screen()
            : base("aaaargh", "Level1") {
            mLevelNr = 1;
        }

        public override void Initialize(bool addToManagers) {
            Homeworld redMoon = new Homeworld("model\\redMoon", 50, 50, ContentManagerName, Layers) { X = -21, YRotationVelocity = 0.01f };
            PauseManager.Instance.AddPausable(redMoon);

            Homeworld blueMoon = new Homeworld("model\\p2", 50, 50, ContentManagerName, Layers) { X = 21, YRotationVelocity = 0.02f };
            PauseManager.Instance.AddPausable(blueMoon);

            Satellite energySatellite = new Satellite(SatelliteType.Energy, 20, 5, 0, 2, 20, false, "model\\roid1", Layers) { Y = 10, Scale = 0.75f, YRotationVelocity = 0.05f };
            mSatellites.Add(energySatellite);
            PauseManager.Instance.AddPausable(energySatellite);

            Satellite shipSatellite = new Satellite(SatelliteType.Ship, 0, 5, 2, 5, 100, false, "model\\cube1", Layers) { Y = -9, Scale = 0.75f, YRotationVelocity = 0.04f };
            mSatellites.Add(shipSatellite);
            PauseManager.Instance.AddPausable(shipSatellite);

            ComboBar ccb = new ComboBar(ContentManagerName, true, true, true, true, false, false, Layers) { X = -22, Y = -12, FailPenalty = false };
            // Each action names its method as a string, so renaming ShootMissile or BuildShips on
            // GameScreen won't be caught by the compiler.
            ccb.Manager.addCombo(DPadDirection.Right, new Combo("Mini Rocket", "AA", 200, 50, ComboType.Attack, 1, new ReflectionAction<GameScreen>(this, "ShootMissile", redMoon, blueMoon, MissileType.MiniRocket)));
            ccb.Manager.addCombo(DPadDirection.Up, new Combo("Build Ships", "YY", 200, 50, ComboType.Defense, 5, new ReflectionAction<GameScreen>(this, "BuildShips", redMoon, 10)));

            PowerButton powerButton = new PowerButton(ContentManagerName, true, true) { X = -22, Y = 12 };
            powerButton.SetScale(0.4f);

            Selector targetPicker = new Selector(ContentManagerName, Layers, Vector3.Zero, false);

            //Add move descriptions
            FlatRedBall.Sprite desc = new FlatRedBall.Sprite();
            desc.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content\\sprite\\moveDesc_mr", ContentManagerName);
            // Half the texture size over pixels per unit draws the description at its native pixel
            // size.
            desc.ScaleX = 0.5f * desc.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.ScaleY = 0.5f * desc.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.Visible = false;
            // The mini-rocket description goes in first and the build-ships one second.
            mAvailableMoveDescriptions.Add(desc);

            desc = new FlatRedBall.Sprite();
            desc.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content\\sprite\\moveDesc_bs", ContentManagerName);
            desc.ScaleX = 0.5f * desc.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.ScaleY = 0.5f * desc.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.Visible = false;
            mAvailableMoveDescriptions.Add(desc);

            Player player1 = PlayerManager.Instance.Players[0];
            player1.HomePlanet = redMoon;
            player1.CB = ccb;
            // LevelUp and LevelDown are referenced here by name, so they must stay public under
            // these names. Both are empty for this level.
            player1.CB.LevelUpFunc = new ReflectionAction<Level1Screen>(this, "LevelUp", player1);
            player1.CB.LevelDownFunc = new ReflectionAction<Level1Screen>(this, "LevelDown", player1);
            player1.ComboControl = powerButton;
            player1.TargetPicker = targetPicker;
            player1.FleetBaseSpeed = 1.2f;

            // The chained assignment makes player 1 own both the selector and the red homeworld.
            targetPicker.Owner = redMoon.Owner = player1;

            // The AI has q-bombs, interceptors and fleet shields off, and the same base fleet
            // speed as player 1.
            Player player2 = new Player(PlayerType.AI, null) { HomePlanet = blueMoon, AIBehaviour = new global::ZenriTec.Objects.Game.AI.SimpleAI(true, 35, false, 0, false, 0, false, global::ZenriTec.Objects.Game.AI.ShipStrategy.Simple) { UseQBombs = false, UseInterceptors = false, UseFleetShields = false }, FleetBaseSpeed = 1.2f };
            blueMoon.Owner = player2;
            // Index 1 is the second player that FleetManager and Barrier read.
            PlayerManager.Instance.addPlayer(player2, 1);

            SchmokManager.Instance.MaxLength = 3;
            SchmokManager.Instance.SpawnInterval = 1.5;
            SchmokManager.Instance.MaxActiveSchmoks = 6;
            SchmokManager.Instance.TechPercentage = 0;

            // Runs last, once all level objects and players exist.
            base.Initialize(addToManagers);
        }

        public override void AddToManagers() {
            // Initialize already handed this same list to the homeworlds, satellites, combo bar
            // and selector. The layers must exist before PlayerManager receives it.
            for (int i = 0; i < mLayerCount; i++) {
                Layers.Add(SpriteManager.AddLayer());
            }
            PlayerManager.Instance.AddToManagers(Layers);
            PlayerManager.Instance.Players[0].CB.EnergyBar.Update(200);

            base.AddToManagers();
        }

        public void LevelUp(Player player) {

        }

        public void LevelDown(Player player) {

        }

        public override void Activity(bool firstTimeCalled) {
            global::ZenriTec.ParticleEngine.ParticleManager.Instance.TriggerEffect("blinkyStars", new Vector3(0, 0, 0));
            base.Activity(firstTimeCalled);
        }

        public override void Destroy() {
            base.Destroy();
        }
    }
}
