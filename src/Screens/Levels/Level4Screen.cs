/*
 * Builds a two-planet duel: a player-controlled homeworld at X = -21 and an AI-controlled one at X
 * = 21, with twelve satellites laid out symmetrically about X = 0 between them. Initialize creates
 * these objects and registers both planets and all twelve satellites with PauseManager. It then
 * wires player 1's combo bar, power button, target selector and move-description sprites, adds an
 * AI player in slot 1, and only then calls base.Initialize. AddToManagers runs afterwards to
 * create the layers, hand them to PlayerManager and fill player 1's energy bar.
 */
#region Usings

using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Base;
using FlatRedBall;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

#endregion

namespace ZenriTec.Screens.Levels
{
    public class Level4Screen : GameScreen
    {
        /// <summary>
        /// Sets mLevelNr to 4 as soon as the screen is constructed, before Initialize runs.
        /// </summary>
        public Level4Screen()
            : base("doomsday", "Level4")
        {
            mLevelNr = 4;
        }

        #region Methods
        public override void Initialize(bool addToManagers)
        {
            // Both homeworlds get identical growth settings, so the match starts even; they differ
            // only in model, mirrored X position and spin speed (0.01 versus 0.02).
            Homeworld leftPlanet = new Homeworld("model\\redMoon", 100, 100, ContentManagerName, Layers);
            leftPlanet.X = -21;
            leftPlanet.YRotationVelocity = 0.01f;
            leftPlanet.AutoGrow = true;
            leftPlanet.MaxShips = 1000;
            leftPlanet.ShipGrowthRate = 2;
            leftPlanet.ShipGrowInterval = 1;
            PauseManager.Instance.AddPausable(leftPlanet);
            
            Homeworld rightPlanet = new Homeworld("model\\p5", 100, 100, ContentManagerName, Layers);
            rightPlanet.X = 21;
            rightPlanet.YRotationVelocity = 0.02f;
            rightPlanet.AutoGrow = true;
            rightPlanet.MaxShips = 1000;
            rightPlanet.ShipGrowthRate = 2;
            rightPlanet.ShipGrowInterval = 1;
            PauseManager.Instance.AddPausable(rightPlanet);

            // The satellites mirror each other about X = 0. The upper row is at (±21, 9), (±15,
            // 6), (±5, 5) and (0, 10), and the lower row at (±15, -6), (±5, -5) and (0, -9).
            // Energy satellites use roid1 and Ship satellites cube1; the two centre ones are
            // scaled 0.75, the rest 0.5.
            Satellite sat = new Satellite(SatelliteType.Energy, 20, 10, 0, 2, 1000, false, "model\\roid1", Layers);
            sat.X = -21;
            sat.Y = 9;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            // The single sat variable is reused for every satellite, so each block must finish
            // adding its satellite to mSatellites and PauseManager before the next new.
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 30, 1, 2, 1000, false, "model\\cube1", Layers);
            sat.X = -15;
            sat.Y = 6; 
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.05f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 30, 50, 0, 2, 1000, false, "model\\roid1", Layers);
            sat.X = -5;
            sat.Y = 5;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            // X is left unset, so this satellite stays on the centre line at X = 0.
            sat = new Satellite(SatelliteType.Ship, 0, 50, 2, 2, 1000, false, "model\\cube1", Layers);
            sat.Y = 10;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = 0.04f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 30, 50, 0, 2, 1000, false, "model\\roid1", Layers);
            sat.X = 5;
            sat.Y = 5;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 30, 1, 2, 1000, false, "model\\cube1", Layers);
            sat.X = 15;
            sat.Y = 6; 
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.05f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 20, 10, 0, 2, 1000, false, "model\\roid1", Layers);
            sat.X = 21;
            sat.Y = 9;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 30, 1, 2, 1000, false, "model\\cube1", Layers);
            sat.X = -15;
            sat.Y = -6; 
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.05f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 30, 50, 0, 2, 1000, false, "model\\roid1", Layers);
            sat.X = -5;
            sat.Y = -5;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 50, 2, 2, 1000, false, "model\\cube1", Layers);
            sat.Y = -9;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = 0.04f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 30, 50, 0, 2, 1000, false, "model\\roid1", Layers);
            sat.X = 5;
            sat.Y = -5;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 30, 1, 2, 1000, false, "model\\cube1", Layers);
            sat.X = 15;
            sat.Y = -6; 
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.05f;
            mSatellites.Add(sat);
            PauseManager.Instance.AddPausable(sat);

            #region Combo Bar for player 1
            // Player 1's combo bar sits at (-22, -12), straight below the power button at (-22,
            // 12). Each ReflectionAction names its target method by string, so renaming that
            // method also means changing the string here.
            ComboBar cb = new ComboBar(ContentManagerName, true, true, true, true, false, false, Layers);
            cb.X = -22;
            cb.Y = -12;
            Combo combo = new Combo("Mini Rocket", "AA", 200, 50, ComboType.Attack, 1.0, 
                new ReflectionAction<GameScreen>(this, "ShootMissile", leftPlanet, rightPlanet, MissileType.MiniRocket));
            cb.Manager.addCombo(DPadDirection.Right, combo);
            combo = new Combo("Shield", "BB", 200, 50, ComboType.Defense, 5.0, 
                new ReflectionAction<GameScreen>(this, "ShieldsUp", leftPlanet, ShieldType.Kinetic, 50));
            cb.Manager.addCombo(DPadDirection.Left, combo);
            combo = new Combo("Build Ships", "YY", 200, 50, ComboType.Defense, 5.0, 
                new ReflectionAction<GameScreen>(this, "BuildShips", leftPlanet, 10));
            cb.Manager.addCombo(DPadDirection.Up, combo);            
            // EM Torpedo shares DPadDirection.Right with Mini Rocket; the two differ in sequence,
            // AA versus AAX.
            combo = new Combo("EM Torpedo", "AAX", 300, 80, ComboType.Attack, 1.0, 
                new ReflectionAction<GameScreen>(this, "ShootMissile", leftPlanet, rightPlanet, MissileType.EMTorpedo));
            cb.Manager.addCombo(DPadDirection.Right, combo);
            #endregion

            PowerButton button = new PowerButton(ContentManagerName, true, true);
            button.X = -22;
            button.Y = 12;
            button.SetScale(0.4f);
            
            Selector selector = new Selector(ContentManagerName, Layers, Vector3.Zero, false);

            #region Move descriptions
            // Each description sprite is sized pixel-perfect at its Z, because Scale is a
            // half-extent. For example, a 256-pixel-wide texture at 32 pixels per unit gives
            // ScaleX = 0.5 * 256 / 32 = 4, so the sprite spans 8 units, which is 256 pixels. All
            // four start hidden and are stored in the order mr, bs, sh, torp.
            Sprite s = new Sprite();
            s.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_mr", ContentManagerName);
            s.ScaleX = 0.5f * s.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(s.Z);
            s.ScaleY = 0.5f * s.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(s.Z);
            s.Visible = false;
            mAvailableMoveDescriptions.Add(s);
            s = new Sprite();
            s.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_bs", ContentManagerName);
            s.ScaleX = 0.5f * s.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(s.Z);
            s.ScaleY = 0.5f * s.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(s.Z);
            s.Visible = false;
            mAvailableMoveDescriptions.Add(s);
            s = new Sprite();
            s.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_sh", ContentManagerName);
            s.ScaleX = 0.5f * s.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(s.Z);
            s.ScaleY = 0.5f * s.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(s.Z);
            s.Visible = false;
            mAvailableMoveDescriptions.Add(s);
            s = new Sprite();
            s.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\moveDesc_torp", ContentManagerName);
            s.ScaleX = 0.5f * s.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(s.Z);
            s.ScaleY = 0.5f * s.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(s.Z);
            s.Visible = false;
            mAvailableMoveDescriptions.Add(s);
            #endregion


            #region Player 1 setup
            // Player 1 comes from slot 0 of PlayerManager, so that slot must already hold a player
            // when the level initializes.
            Player player = PlayerManager.Instance.Players[0];
            player.HomePlanet = leftPlanet;
            player.CB = cb;
            // LevelUp and LevelDown are named by string, so the compiler will not catch a rename
            // of either method.
            player.CB.LevelUpFunc = new ReflectionAction<Level4Screen>(this, "LevelUp", player);
            player.CB.LevelDownFunc = new ReflectionAction<Level4Screen>(this, "LevelDown", player);
            player.ComboControl = button;
            player.TargetPicker = selector;
            player.FleetBaseSpeed = 2f;
            selector.Owner = leftPlanet.Owner = player;
            #endregion

            #region Player 2 setup
            // The AI opponent is built here rather than taken from PlayerManager, and it is added
            // at index 1 only after its planet, behaviour and speed are set.
            Player player2 = new Player(PlayerType.AI, null);
            player2.HomePlanet = rightPlanet;
            player2.AIBehaviour = new SimpleAI(true, 35, true, 10.0, true, 10, true, ShipStrategy.Smart) { UseQBombs = false, UseInterceptors = false, UseFleetShields = false };
            player2.FleetBaseSpeed = 2f;
            rightPlanet.Owner = player2;
            PlayerManager.Instance.addPlayer(player2,1);
            #endregion

            #region Schmok setup
            // SchmokManager is a shared instance, so this level writes all four of its settings
            // itself, with MaxLength and MaxActiveSchmoks at zero.
            SchmokManager.Instance.MaxLength = 0;
            SchmokManager.Instance.SpawnInterval = 1;
            SchmokManager.Instance.MaxActiveSchmoks = 0;
            SchmokManager.Instance.TechPercentage = 0;
            #endregion

            // Runs last, once every object, player and SchmokManager setting for the level exists.
            base.Initialize(addToManagers);
        }

        public override void AddToManagers()
        {
            // Creates mLayerCount sprite layers and appends them to Layers before
            // PlayerManager.AddToManagers receives the list.
            for(int i = 0; i < mLayerCount; i++)
                Layers.Add(SpriteManager.AddLayer());
            PlayerManager.Instance.AddToManagers(Layers);
            // Player 1's energy bar is updated with 200 only after the players are added to the
            // managers.
            PlayerManager.Instance.Players[0].CB.EnergyBar.Update(200);
            base.AddToManagers();
        }

        /// <summary>
        /// This method is the target named by the LevelUpFunc string, and its body is empty, so
        /// levelling up adds no behaviour specific to this level.
        /// </summary>
        public void LevelUp(Player player)
        {
        }

        /// <summary>
        /// This method is the target named by the LevelDownFunc string, and its body is empty as
        /// well.
        /// </summary>
        public void LevelDown(Player player)
        {
        }

        /// <summary>
        /// Adds no per-frame logic; all the work happens in GameScreen.Activity.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);
        }

        public override void Destroy()
        {
            base.Destroy();
        }
        #endregion
    }
}
