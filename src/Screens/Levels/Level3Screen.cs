/*
 * Sets up the third level: two homeworlds facing each other at X = -21 and X = 21, six satellites
 * between them (four energy rocks and two ship cubes, roughly symmetric), a combo bar with four
 * combos, hidden move-description sprites, the local player on the left world and an AI player on
 * the right, and the schmok spawn settings. Each world and satellite is registered with the pause
 * manager as soon as it is made. Initialize does all of this before it calls base.Initialize.
 * AddToManagers then creates the layers, adds the players to the managers and fills the combo
 * bar's energy.
 */
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Math;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Graphics;
using Keyboard = Microsoft.Xna.Framework.Input.Keyboard;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using FlatRedBall;
using FlatRedBall.Input;
using ZenriTec.Screens;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Game;
using Microsoft.Xna.Framework;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Schmoks;

namespace ZenriTec.Screens.Levels
{
	public class Level3Screen : GameScreen
	{
        public Level3Screen()
            : base("omgomg", "Level3")
		{
            mLevelNr = 3;
		}

        /// <summary>
        /// Every object, player and setting below is created before base.Initialize, which is the
        /// last call here.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            // Two Homeworlds

            #region HW1

            var h1 = new Homeworld("model\\redMoon", 100, 100, ContentManagerName, Layers)
            {
                X = -21.0f,
                YRotationVelocity = 0.01f
            };

            // Registering with PauseManager lets this world pause with the rest of the game; every
            // world and satellite below is registered the same way.
            PauseManager.Instance.AddPausable(h1);
            #endregion

            #region HW2

            var h2 = new Homeworld("model\\p4", 100, 100, ContentManagerName, Layers)
            {
                X = 21.0f,
                YRotationVelocity = 0.02f
            };

            PauseManager.Instance.AddPausable(h2);
            #endregion

            #region Stationaries
            // Each Energy satellite below uses this same argument set, and each Ship satellite
            // uses the one on the next satellite; only position, scale and spin differ.
            var s = new Satellite(SatelliteType.Energy, 10, 20, 0, 2, 100, false, "model\\roid1", Layers)
            {
                X = -15,
                Y = 6,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };

            mSatellites.Add(s);

            PauseManager.Instance.AddPausable(s);

            // The variable s is reused for each satellite, so each one is added to mSatellites and
            // to the pause manager before s is assigned again.
            s = new Satellite(SatelliteType.Ship, 0, 25, 2, 5, 100, false, "model\\cube1", Layers)
                {
                    Y = 10,
                    Scale = 0.75f,
                    YRotationVelocity = 0.04f
                };

            mSatellites.Add(s);
            PauseManager.Instance.AddPausable(s);
            #endregion

            #region Mobiles
            s = new Satellite(SatelliteType.Energy, 10, 20, 0, 2, 100, false, "model\\roid1", Layers)
            {
                X = 15,
                Y = 6,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };

            mSatellites.Add(s);

            PauseManager.Instance.AddPausable(s);

            s = new Satellite(SatelliteType.Energy, 10, 20, 0, 2, 100, false, "model\\roid1", Layers)
            {
                X = -15,
                Y = -6,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };

            mSatellites.Add(s);
            PauseManager.Instance.AddPausable(s);

            s = new Satellite(SatelliteType.Ship, 0, 25, 2, 5, 100, false, "model\\cube1", Layers)
            {
                Y = -9,
                Scale = 0.75f,
                YRotationVelocity = 0.04f
            };

            mSatellites.Add(s);

            PauseManager.Instance.AddPausable(s);
            s = new Satellite(SatelliteType.Energy, 10, 20, 0, 2, 100, false, "model\\roid1", Layers)
            {
                X = 15,
                Y = -6,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };

            mSatellites.Add(s);

            PauseManager.Instance.AddPausable(s);
            #endregion

            #region ComboBar

            // The combo bar sits at the lower left, and the power button below sits above it at
            // (-22, 12).
            var cb1 = new ComboBar(ContentManagerName, true, true, true, true, false, false, Layers)
                {
                    X = -22,
                    Y = -12
                };
            // Each combo binds a GameScreen method by its name, given as a string, together with
            // the arguments it will get (here h1 and h2 in that order). The compiler does not
            // check that string, so renaming the method means changing it here too.
            cb1.Manager.addCombo(DPadDirection.Right,
                                 new Combo(
                                           "Mini Rocket", "AA", 200, 50, ComboType.Attack, 1,
                                           new ReflectionAction<GameScreen>(this, "ShootMissile", h1, h2, MissileType.MiniRocket)));

            cb1.Manager.addCombo(DPadDirection.Left,
                                 new Combo(
                                           "Shield", "BB", 200, 50, ComboType.Defense, 5,
                                           new ReflectionAction<GameScreen>(this, "ShieldsUp", h1, Objects.Game.Shields.ShieldType.Kinetic, 50)));

            cb1.Manager.addCombo(DPadDirection.Up,
                     new Combo(
                               "Build Ships", "YY", 200, 50, ComboType.Defense, 5,
                               new ReflectionAction<GameScreen>(this, "BuildShips", h1, 10)));

            // This is a second combo on DPadDirection.Right, with the longer input "AAX", so it
            // shares the direction with Mini Rocket.
            cb1.Manager.addCombo(DPadDirection.Right,
                                 new Combo(
                                           "EM Torpedo", "AAX", 300, 80, ComboType.Attack, 1,
                                           new ReflectionAction<GameScreen>(this, "ShootMissile", h1, h2, MissileType.EMTorpedo)));
            #endregion

            #region Combocontrol
            var powerButton = new PowerButton(ContentManagerName, true, true);
            powerButton.X = -22;
            powerButton.Y = 12;
            powerButton.SetScale(0.4f);

            // The selector starts at the origin and becomes the player's target picker further
            // down.
            var selector = new Selector(ContentManagerName, Layers, Vector3.Zero, false);

            // Each move description is sized so that one texture pixel covers one screen pixel at
            // its Z. ScaleX is half the width in world units, so a 256-pixel-wide texture at 32
            // pixels per unit gives ScaleX = 0.5 * 256 / 32 = 4, a sprite 8 units wide. All four
            // start hidden and are only collected into mAvailableMoveDescriptions here.
            var md = new Sprite();
            md.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_mr", ContentManagerName);
            md.ScaleX = 0.5f * md.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(md.Z);
            md.ScaleY = 0.5f * md.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(md.Z);
            md.Visible = false;
            mAvailableMoveDescriptions.Add(md);
            md = new Sprite();
            md.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_bs", ContentManagerName);
            md.ScaleX = 0.5f * md.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(md.Z);
            md.ScaleY = 0.5f * md.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(md.Z);
            md.Visible = false;
            mAvailableMoveDescriptions.Add(md);
            md = new Sprite();
            md.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_sh", ContentManagerName);
            md.ScaleX = 0.5f * md.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(md.Z);
            md.ScaleY = 0.5f * md.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(md.Z);
            md.Visible = false;
            mAvailableMoveDescriptions.Add(md);
            md = new Sprite();
            md.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_torp", ContentManagerName);
            md.ScaleX = 0.5f * md.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(md.Z);
            md.ScaleY = 0.5f * md.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(md.Z);
            md.Visible = false;
            mAvailableMoveDescriptions.Add(md);

            #endregion

            #region Player settings
            // Players[0] must already exist in PlayerManager. The local player gets h1, the combo
            // bar, the power button and the selector, and h1 and the selector point back at the
            // player, so the link is set in both directions.
            var player = PlayerManager.Instance.Players[0];
            player.HomePlanet = h1;
            player.CB = cb1;
            // LevelUp and LevelDown are bound by name on this screen, with the player as their
            // argument, and must match the public methods below.
            player.CB.LevelUpFunc = new ReflectionAction<Level3Screen>(this, "LevelUp", player);
            player.CB.LevelDownFunc = new ReflectionAction<Level3Screen>(this, "LevelDown", player);
            player.ComboControl = powerButton;
            player.TargetPicker = selector;
            player.FleetBaseSpeed = 1.5f;
            h1.Owner = player;
            selector.Owner = player;

            // The AI player gets no combo bar or selector. Its SimpleAI is built with fixed
            // settings and has quantum bombs, interceptors and fleet shields switched off. Its
            // fleet base speed equals the local player's 1.5.
            var ai = new Player(PlayerType.AI, null)
            {
                HomePlanet = h2,
                AIBehaviour = new SimpleAI(true, 30f, true, 10f, true, 20f, true, ShipStrategy.Simple)
                    {
                        UseQBombs = false,
                        UseInterceptors = false,

                        UseFleetShields = false
                    },

                FleetBaseSpeed = 1.5f
            };

            // h2 gets its owner before the AI is handed to the player manager, just as h1 does
            // with the local player.
            h2.Owner = ai;

            PlayerManager.Instance.addPlayer(ai, 1);

            #endregion

            #region Schmok Settings

            // These values are set on the shared SchmokManager instance rather than on this
            // screen, so they stay as set here until something assigns them again.
            SchmokManager.Instance.MaxLength = 3;
            SchmokManager.Instance.SpawnInterval = 1.5;
            SchmokManager.Instance.MaxActiveSchmoks = 6;
            SchmokManager.Instance.TechPercentage = 0;

            #endregion

            // lastly, done with setup
            base.Initialize(addToManagers);
        }

        /// <summary>
        /// Creates mLayerCount new layers and appends them to Layers before
        /// PlayerManager.AddToManagers receives that list.
        /// </summary>
        public override void AddToManagers()
        {
            for (var i = 0; i < mLayerCount; ++i)
            {
                Layers.Add(SpriteManager.AddLayer());
            }
            PlayerManager.Instance.AddToManagers(Layers);

            // CB is cb1, assigned to the player in Initialize, so Initialize must have run before
            // this line.
            PlayerManager.Instance.Players[0].CB.EnergyBar.Update(200);
            
            base.AddToManagers();
        }

        /// <summary>
        /// Does nothing. It is public and takes a Player so that the by-name LevelUpFunc binding
        /// made in Initialize matches it; LevelDown below is bound the same way.
        /// </summary>
        public void LevelUp(Player player)
        {
        }

        public void LevelDown(Player player)
        {
        }

		/// <summary>
		/// Adds no per-frame work of its own to the base screen.
		/// </summary>
		public override void Activity(bool firstTimeCalled)
		{
			base.Activity(firstTimeCalled);
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}
}
