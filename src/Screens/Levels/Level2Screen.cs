/*
 * Sets up level two of the game. Initialize builds the two homeworlds, four satellites, the combo
 * bar with three moves, the combo meter, the target selector and three hidden move-description
 * sprites. It hands these to the local player in PlayerManager slot 0, registers an AI opponent in
 * slot 1 and then tunes SchmokManager. AddToManagers creates the graphics layers and adds the
 * players to them, and Activity triggers a star effect on each call. Combo moves and level-change
 * callbacks reach screen methods by name through ReflectionAction.
 */
using FlatRedBall;
using FlatRedBall.Audio;
using FlatRedBall.Input;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics.Model;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.AI;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Utilities;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Sounds;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.ParticleEngine;
using ZenriTec.Config;
using ZenriTec.Objects.Game.Shields;

namespace ZenriTec.Screens.Levels
{
    /// <summary>
    /// Level-specific screen; every override here does its own work first and calls the GameScreen
    /// base method last.
    /// </summary>
    public class Level2Screen : GameScreen
    {
        #region Fields
        #endregion
        #region Constructor
        /// <summary>
        /// The first base argument is the same name as one of the music tracks registered in
        /// SoundManager.Init.
        /// </summary>
        public Level2Screen() : base("weener", "Level2")
        {
            mLevelNr = 2;
        }
        #endregion
        #region Methods
        #region Initialization
        /// <summary>
        /// Builds every level object before calling base.Initialize, so the satellites in
        /// mSatellites, the sprites in mAvailableMoveDescriptions and both players already exist
        /// when the base runs.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            //init the homeworld
            Homeworld Planet = new Homeworld(@"model\redMoon", 30, 30, ContentManagerName, Layers)

            {
                X = -21f,
                YRotationVelocity = 0.01f,
            };
            // Each homeworld and satellite is registered with PauseManager right after it is
            // created, so it takes part in pausing along with the rest of the level.
            PauseManager.Instance.AddPausable(Planet);

            //init the enemy homeworld
            Homeworld EnemyPlanet = new Homeworld(@"model\p3", 100, 100, ContentManagerName, Layers)
            {
                X = 21f,
                YRotationVelocity = 0.02f,
            };
            PauseManager.Instance.AddPausable(EnemyPlanet);

            //create first set of satellites
            Satellite NewSatellite = new Satellite(SatelliteType.Energy, 20, 5, 0, 2, 1000, false, @"model\roid1", Layers)
            {
                X = -6.0f,
                Y = 10.0f,
                Scale = 0.75f,
                YRotationVelocity = 0.05f,
            };
            // Two Energy satellites mirror each other at X = -6 and 6 with Y = 10, and two Ship
            // satellites mirror each other at Y = -9; only the Energy pair differ in rotation
            // speed, 0.05 against 0.04.
            mSatellites.Add(NewSatellite);
            PauseManager.Instance.AddPausable(NewSatellite);

            //create first set of satellites
            NewSatellite = new Satellite(SatelliteType.Energy, 20, 5, 0, 2, 1000, false, @"model\roid1", Layers)
            {
                X = 6.0f,
                Y = 10.0f,
                Scale = 0.75f,
                YRotationVelocity = 0.04f,
            };
            mSatellites.Add(NewSatellite);
            PauseManager.Instance.AddPausable(NewSatellite);

            //create first set of satellites
            NewSatellite = new Satellite(SatelliteType.Ship, 0, 15, 2, 5, 1000, false, @"model\cube1", Layers)
            {
                X = -6.0f,
                Y = -9.0f,
                Scale = 0.75f,
                YRotationVelocity = 0.04f,
            };
            mSatellites.Add(NewSatellite);
            PauseManager.Instance.AddPausable(NewSatellite);

            //create first set of satellites
            NewSatellite = new Satellite(SatelliteType.Ship, 0, 15, 2, 5, 1000, false, @"model\cube1", Layers)
            {
                X = 6.0f,
                Y = -9.0f,
                Scale = 0.75f,
                YRotationVelocity = 0.04f,
            };
            mSatellites.Add(NewSatellite);
            PauseManager.Instance.AddPausable(NewSatellite);

            //init the combobar and set its XY
            ComboBar CB = new ComboBar(ContentManagerName, true, true, true, true, false, false, Layers)
            {
                X = -22,
                Y = -12,
                FailPenalty = false
            };

            //init combo moves
            int ComboReward = 200;
            // Reward and fail values are shared by all three combos; only the cost argument
            // differs, 1.0 for the missile and 5.0 for both ships and shield.
            int ComboFail = 100;
            double ComboCost = 1.0f;
            int ComboBigSchmokAmount = 10;
            double ComboBuildShips = 5.0f;
            double ComboPower = 5.0f;

            //give comboMoves to a newly created manager
            CB.Manager.addCombo(DPadDirection.Right, new Combo("Mini Rocket", "AA", ComboReward, ComboFail, ComboType.Attack, ComboCost, new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { Planet, EnemyPlanet, MissileType.MiniRocket })));
            CB.Manager.addCombo(DPadDirection.Up, new Combo("Build Ships", "YY", ComboReward, ComboFail, ComboType.Defense, ComboBuildShips, new ReflectionAction<GameScreen>(this, "BuildShips", new object[] { Planet, ComboBigSchmokAmount })));
            CB.Manager.addCombo(DPadDirection.Left, new Combo("Shield", "BB", ComboReward, ComboFail, ComboType.Defense, ComboPower, new ReflectionAction<GameScreen>(this, "ShieldsUp", new object[] { Planet, ShieldType.Kinetic, 50 })));

           //init the combo button meter
            PowerButton ComboMeter = new PowerButton(ContentManagerName, true, true)
            {
                X = -22,
                Y = 12
            };
            ComboMeter.SetScale(0.4f);

            //init selector
            Selector TargetPicker = new Selector(ContentManagerName, Layers, Vector3.Zero, false);

            //load instruction sprites
            Sprite MoveDescription = new Sprite()
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_mr", ContentManagerName),
            };
            // FlatRedBall scales are half the size, so half the texture size divided by pixels per
            // unit draws one texel per screen pixel. For example, a 256-pixel-wide texture at 32
            // pixels per unit gives ScaleX 4, which is 8 units or 256 pixels wide.
            MoveDescription.ScaleX = 0.5f * MoveDescription.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(MoveDescription.Z);
            MoveDescription.ScaleY = 0.5f * MoveDescription.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(MoveDescription.Z);
            // Starts hidden; the same load, scale and hide steps are repeated for each of the
            // three sprites.
            MoveDescription.Visible = false;
            mAvailableMoveDescriptions.Add(MoveDescription);

            MoveDescription = new Sprite()
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_bs", ContentManagerName),
            };
            MoveDescription.ScaleX = 0.5f * MoveDescription.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(MoveDescription.Z);
            MoveDescription.ScaleY = 0.5f * MoveDescription.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(MoveDescription.Z);
            MoveDescription.Visible = false;
            mAvailableMoveDescriptions.Add(MoveDescription);

            MoveDescription = new Sprite()
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_sh", ContentManagerName),
            };
            MoveDescription.ScaleX = 0.5f * MoveDescription.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(MoveDescription.Z);
            MoveDescription.ScaleY = 0.5f * MoveDescription.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(MoveDescription.Z);
            MoveDescription.Visible = false;
            mAvailableMoveDescriptions.Add(MoveDescription);

            //create player
            Player LocalPlayer = PlayerManager.Instance.Players[0];

            //give player its shit
            LocalPlayer.HomePlanet = Planet;
            LocalPlayer.CB = CB;
            // LevelUp and LevelDown are looked up by name on this screen with LocalPlayer as their
            // single argument, which matches the Player parameter of the methods below.
            LocalPlayer.CB.LevelUpFunc = new ReflectionAction<Level2Screen>(this, "LevelUp", new object[] { LocalPlayer });
            LocalPlayer.CB.LevelDownFunc = new ReflectionAction<Level2Screen>(this, "LevelDown", new object[] { LocalPlayer });
            LocalPlayer.ComboControl = ComboMeter;
            LocalPlayer.TargetPicker = TargetPicker;
            // Both players get the same FleetBaseSpeed of 1.3.
            LocalPlayer.FleetBaseSpeed = 1.3f;

            //homeworld is born free :)
            TargetPicker.Owner = Planet.Owner = LocalPlayer;

            //create ai player
            Player PL2 = new Player(PlayerType.AI, null)
            {
                HomePlanet = EnemyPlanet,
                AIBehaviour = new SimpleAI(true, 22, true, 30, true, 20, false, ShipStrategy.Simple)
                {
                    UseQBombs = false,
                    UseInterceptors = false,
                    UseFleetShields = false
                },
                FleetBaseSpeed = 1.3f
            };

            //give it to the enemy
            EnemyPlanet.Owner = PL2;

            // The AI player goes into slot 1, next to the local player read from slot 0.
            PlayerManager.Instance.addPlayer(PL2, 1);

            //construct schmok manager
            SchmokManager.Instance.MaxLength = 3;
            // SchmokManager is a singleton, so these values stay on its instance until another
            // screen sets them again.
            SchmokManager.Instance.SpawnInterval = 1.5;
            SchmokManager.Instance.MaxActiveSchmoks = 6;
            SchmokManager.Instance.TechPercentage = 0;

            // Runs last, after both players, their planets and the level lists are in place.
            base.Initialize(addToManagers);
        }
        #endregion
        #region Layer
        /// <summary>
        /// Add this screen to graphic layers.
        /// </summary>
        public override void AddToManagers()
        {
            //initialize all layers
            for(int i = 0; i < mLayerCount; i++)
                Layers.Add(SpriteManager.AddLayer());     

            // Layers is filled by the loop above before it is handed to PlayerManager; Initialize
            // already passed the same Layers list to the level objects' constructors.
            PlayerManager.Instance.AddToManagers(Layers);
            // Goes through Players[0], which Initialize set up with this level's combo bar.
            PlayerManager.Instance.Players[0].CB.EnergyBar.Update(200);

            base.AddToManagers();
        }
        #endregion

        #region Level ups

        /// <summary>
        /// Empty body, reached through the combo bar's LevelUpFunc set in Initialize, so a level-up
        /// in this level runs nothing here.
        /// </summary>
        public void LevelUp(Player player)
        {
        }

        /// <summary>
        /// Empty as well, reached through LevelDownFunc.
        /// </summary>
        public void LevelDown(Player player)
        {
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Triggers the blinkyStars particle effect at the origin on every call, not just the
        /// first, before the base activity runs.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            ParticleManager.Instance.TriggerEffect("blinkyStars", new Vector3(0,0,0));
            base.Activity(firstTimeCalled);
        }

        /// <summary>
        /// Adds no cleanup of its own and defers entirely to the base screen.
        /// </summary>
        public override void Destroy()
        {

            base.Destroy();
        }

        #endregion
        #endregion
    }
}
