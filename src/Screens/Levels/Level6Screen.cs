/*
 * Sets up and runs one battle level: a human-owned homeworld on the left faces an AI-owned one on
 * the right, with eight satellites between them, a combo bar whose moves call screen methods by
 * name, and a pulsing wave effect. Initialize builds every object, registers each homeworld and
 * satellite with the pause manager, wires the human and AI players, and only then hands over to
 * the base screen. AddToManagers creates the render layers before anything is placed on them.
 * Activity drives the star effect and the wave each frame, and Destroy removes the wave before the
 * base cleanup runs.
 */
using Microsoft.Xna.Framework;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Objects.Base;
using ZenriTec.ParticleEngine;
using FlatRedBall.Graphics;
using FlatRedBall;
using Microsoft.Xna.Framework.Graphics;


namespace ZenriTec.Screens.Levels
{
    public class Level6Screen : GameScreen
    {
        public Level6Screen()
            : base("lost","Level6")
        {
            // The level number plays well with the methods defined in GameScreen
            mLevelNr = 6;
        }

        /// <summary>
        /// The homeworlds must exist before the combos, the player and the AI, because all of these
        /// refer to them.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {

            // The good homeworld
            Homeworld hwg = new Homeworld("model\\redMoon",
                                          100,
                                          100,
                                          ContentManagerName,
                                          Layers)
            {
                X = -21f,
                YRotationVelocity = 0.01f,
                AutoGrow = true,
                MaxShips = 1000,
                ShipGrowthRate = 2,
                ShipGrowInterval = 2
            };
            // Registering with PauseManager lets the pause system reach this homeworld; each
            // satellite below is registered the same way right after it is added to mSatellites.
            PauseManager.Instance.AddPausable(hwg);


            // The bad homeworld
            Homeworld hwb = new Homeworld("model\\p7",
                                              100,
                                              100,
                                              ContentManagerName,
                                              Layers)
            {
                X = 21f,
                YRotationVelocity = 0.02f,
                AutoGrow = true,
                MaxShips = 1000,
                ShipGrowthRate = 2,
                ShipGrowInterval = 2
            };
            // The growth settings match the player's world exactly; only the model, the side (X 21
            // against -21) and the spin speed differ.
            PauseManager.Instance.AddPausable(hwb);

            // One variable is reused for all eight satellites; each instance is stored in
            // mSatellites before the next assignment replaces the reference.
            Satellite sat;

            // The satellites form pairs mirrored through the origin, each pair with the same type
            // and arguments: (-15,6) with (15,-6), (5,5) with (-5,-5), and (15,6) with (-15,-6).
            // The two larger ship satellites sit at Y 10 and Y -9.
            sat = new Satellite(SatelliteType.Energy, 10, 20, 0, 3, 1000, false, "model\\roid1", Layers)
            {
                X = -15f,
                Y = 6f,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 50, 1, 2, 1000, false, "model\\cube1", Layers)
            {
                Y = 10f,
                Scale = 0.75f,
                YRotationVelocity = 0.04f
            };
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 10, 50, 0, 2, 1000, false, "model\\roid1", Layers)
            {
                X = 5f,
                Y = 5f,
                Scale = 0.5f,
                YRotationVelocity = 0.04f
            };
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 20, 1, 3, 1000, false, "model\\cube1", Layers)
            {
                X = 15f,
                Y = 6f,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 20, 1, 3, 1000, false, "model\\cube1", Layers)
            {
                X = -15f,
                Y = -6f,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 10, 50, 0, 2, 1000, false, "model\\roid1", Layers)
            {
                X = -5f,
                Y = -5f,
                Scale = 0.5f,
                YRotationVelocity = 0.04f
            };
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 50, 1, 2, 1000, false, "model\\cube1", Layers)
            {
                Y = -9f,
                Scale = 0.75f,
                YRotationVelocity = 0.04f
            };
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 10, 20, 0, 3, 1000, false, "model\\roid1", Layers)
            {
                X = 15f,
                Y = -6f,
                Scale = 0.5f,
                YRotationVelocity = 0.05f
            };
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);


            // The bar sits at X -22, Y -12, directly below the power button at X -22, Y 12.
            ComboBar playerCb = new ComboBar(ContentManagerName, true, true, true, true, false, false, Layers)
            {
                X = -22,
                Y = -12
            };

            // Each combo's action is a ReflectionAction that calls a GameScreen method by its
            // string name with the listed argument array. Renaming ShootMissile, ShieldsUp or
            // BuildShips, or changing their parameters, breaks these bindings without any compile
            // error.
            playerCb.Manager.addCombo(DPadDirection.Right,
                            new Combo("Mini Rocket",
                                      "AA",
                                      200,
                                      50,
                                      ComboType.Attack,
                                      1f,
                                      new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { hwg, hwb, MissileType.MiniRocket })));
            playerCb.Manager.addCombo(DPadDirection.Left,
                            new Combo("Shield",
                                      "BB",
                                      200,
                                      50,
                                      ComboType.Defense,
                                      5f,
                                      new ReflectionAction<GameScreen>(this, "ShieldsUp", new object[] { hwg, ShieldType.Kinetic, 50 })));
            playerCb.Manager.addCombo(DPadDirection.Up,
                                      new Combo("Build Ships",
                                                "YY",
                                                200,
                                                50,
                                                ComboType.Defense,
                                                5f,
                                                new ReflectionAction<GameScreen>(this, "BuildShips", new object[] { hwg, 10 })));
            // This is the second combo bound to DPadDirection.Right; its input AAX extends the
            // Mini Rocket's AA.
            playerCb.Manager.addCombo(DPadDirection.Right,
                                      new Combo("EM Torpedo", 
                                                "AAX", 
                                                300, 
                                                80, 
                                                ComboType.Attack, 
                                                1f, 
                                                new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { hwg, hwb, MissileType.EMTorpedo })));

            // Power button
            PowerButton pb = new PowerButton(ContentManagerName, true, true)
            {
                X = -22,
                Y = 12
            };
            pb.SetScale(0.4f);

            // Target picker
            Selector s = new Selector(ContentManagerName, Layers, Vector3.Zero, false);

            // The move-description sprites start invisible and are appended to
            // mAvailableMoveDescriptions in the order mr, bs, sh, torp; any code that indexes that
            // list depends on this order.
            Sprite temp = new Sprite 
            { 
                Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\moveDesc_mr", ContentManagerName) 
            };
            // Scale is half of the sprite's size in world units, so half the pixel size divided by
            // pixels per unit at the sprite's Z shows the texture at its native size. Example: a
            // 200-pixel-wide texture at 20 pixels per unit gives ScaleX 5, which is 10 units wide
            // and covers 200 pixels.
            temp.ScaleX = 0.5f * temp.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(temp.Z);
            temp.ScaleY = 0.5f * temp.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(temp.Z);
            temp.Visible = false;
            mAvailableMoveDescriptions.Add(temp);

            temp = new Sprite 
            { 
                Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\moveDesc_bs", ContentManagerName) 
            };
            temp.ScaleX = 0.5f * temp.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(temp.Z);
            temp.ScaleY = 0.5f * temp.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(temp.Z);
            temp.Visible = false;
            mAvailableMoveDescriptions.Add(temp);

            temp = new Sprite 
            { 
                Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\moveDesc_sh", ContentManagerName) 
            };
            temp.ScaleX = 0.5f * temp.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(temp.Z);
            temp.ScaleY = 0.5f * temp.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(temp.Z);
            temp.Visible = false;
            mAvailableMoveDescriptions.Add(temp);

            temp = new Sprite 
            { 
                Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\moveDesc_torp", ContentManagerName) 
            };
            temp.ScaleX = 0.5f * temp.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(temp.Z);
            temp.ScaleY = 0.5f * temp.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(temp.Z);
            temp.Visible = false;
            mAvailableMoveDescriptions.Add(temp);

            // Setup Player
            Player player = PlayerManager.Instance.Players[0];
            // The player in the first slot gets the left homeworld, the combo bar, the power
            // button and the target picker.
            player.HomePlanet = hwg;
            player.CB = playerCb;
            // LevelUp and LevelDown on this class are reached by name through reflection, with the
            // player as their argument, so they must keep these names and a single Player
            // parameter.
            player.CB.LevelUpFunc = new ReflectionAction<Level6Screen>(this, "LevelUp", new object[] { player});
            player.CB.LevelDownFunc = new ReflectionAction<Level6Screen>(this, "LevelDown", new object[] { player});
            player.ComboControl = pb;
            player.TargetPicker = s;
            player.FleetBaseSpeed = 2f;
            // This chained assignment gives the picker and the left homeworld the same owner
            // object.
            s.Owner = hwg.Owner = player;

            // Setup Player 2
            Player player2 = new Player(PlayerType.AI, null) { HomePlanet = hwb,
                                                         AIBehaviour = new SimpleAI(true, 10, true, 6, true, 3, true, ShipStrategy.Turtle) {UseQBombs = false, UseInterceptors = false, UseFleetShields = false },
                                                         FleetBaseSpeed = 2f };
            // The AI gets no combo bar or picker here. It only gets the right homeworld, a Turtle
            // SimpleAI with UseQBombs, UseInterceptors and UseFleetShields off, and the same fleet
            // base speed of 2 as the human player.
            hwb.Owner = player2;
            PlayerManager.Instance.addPlayer(player2, 1);

            // Schmok setup
            SchmokManager.Instance.MaxLength = 5;
            // These limits are set on the shared SchmokManager instance, so they stay in effect
            // after this level unless other code sets them again.
            SchmokManager.Instance.MaxActiveSchmoks = 3;
            SchmokManager.Instance.SpawnInterval = 12.0;
            SchmokManager.Instance.TechPercentage = 0;

            // The wave is created here, but it is added to the managers only in AddToManagers and
            // removed in Destroy.
            mPulsarWave = new PulsarWave(ContentManagerName, Layers );

            // The base initialization is called after all of this level's setup, so it runs with
            // the homeworlds, satellites and players already in place.
            base.Initialize(addToManagers);
        }

        /// <summary>
        /// The layers are created first because PlayerManager, and the wave built with Layers, are
        /// added onto them in the calls that follow.
        /// </summary>
        public override void AddToManagers()
        {
            // Create layers for object rendering
            for (int i = 0; i < mLayerCount; ++i)
            {
                Layers.Add(SpriteManager.AddLayer());
            }

            PlayerManager.Instance.AddToManagers(Layers);

            mPulsarWave.UpdateWaveProperties(0.75f, -0.075f);
            mPulsarWave.AddToManagers();

            base.AddToManagers();
        }

        public void LevelUp(Player player)
        {

        }

        public void LevelDown(Player player)
        {

        }

        public override void Activity(bool firstTimeCalled)
        {
            // The effect is triggered on every Activity call, which is once per frame while the
            // screen runs, and always at the origin.
            ParticleManager.Instance.TriggerEffect("blinkyStars", new Vector3(0, 0, 0));

            mPulsarWave.Activity();

            base.Activity(firstTimeCalled);
        }

        public override void Destroy()
        {
            // This screen owns the wave, so the wave is removed here before base.Destroy runs.
            mPulsarWave.Destroy();

            base.Destroy();
        }
    }
}
