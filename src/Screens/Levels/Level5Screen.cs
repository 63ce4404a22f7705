/*
 * Builds level 5: two homeworlds, four energy satellites between them, a combo bar with four
 * combos, a power button, a target selector, four hidden move-description sprites, an AI opponent
 * and a barrier, then hands control to GameScreen. Initialize constructs and links everything and
 * registers the homeworlds and satellites with PauseManager before base.Initialize runs. The
 * barrier belongs to this screen, not to the base class. It is added to the managers in
 * AddToManagers, advanced each frame in Activity and destroyed in Destroy, each time before the
 * matching base call.
 */
using ZenriTec.Objects.Base;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.Schmoks;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZenriTec.Screens.Levels
{
    public class Level5Screen : GameScreen
    {
        public Level5Screen()
            : base("scewerTheTurkey", "Level5")
        {
            mLevelNr = 5;
        }

        public override void Initialize(bool addToManagers)
        {
            //Setup players, their combobars and homeplanets
            Homeworld hwPlayer = new Homeworld("model\\redMoon", 100, 100, ContentManagerName, Layers);
            hwPlayer.X = -21;
            hwPlayer.YRotationVelocity = 1 * 0.01f;
            // Registering with PauseManager hands this homeworld to the pause system. The enemy
            // world and each satellite are registered the same way.
            PauseManager.Instance.AddPausable(hwPlayer);

            Homeworld hwEnemy = new Homeworld("model\\p6", 100, 100, ContentManagerName, Layers);
            hwEnemy.X = 21;
            hwEnemy.YRotationVelocity = 2 * 0.01f;
            PauseManager.Instance.AddPausable(hwEnemy);

            //Setup Satellites
            Satellite satellite;
            // The four satellites share the same settings and differ only in position and spin
            // speed. They sit at (±6, 10) and (±6, -9), and each one is kept in mSatellites.
            satellite = new Satellite(SatelliteType.Energy, 25, 15, 0, 50.0 / 25.0, 1000, false, "model\\roid1", Layers);
            satellite.X = -6; satellite.Y = 10; satellite.Scale = 0.75f; satellite.YRotationVelocity = 5 * 0.01f;
            mSatellites.Add(satellite);
            PauseManager.Instance.AddPausable(satellite);
            satellite = new Satellite(SatelliteType.Energy, 25, 15, 0, 50.0 / 25.0, 1000, false, "model\\roid1", Layers);
            satellite.X = 6; satellite.Y = 10; satellite.Scale = 0.75f; satellite.YRotationVelocity = 4 * 0.01f;
            mSatellites.Add(satellite);
            PauseManager.Instance.AddPausable(satellite);
            satellite = new Satellite(SatelliteType.Energy, 25, 15, 0, 50.0 / 25.0, 1000, false, "model\\roid1", Layers);
            satellite.X = -6; satellite.Y = -9; satellite.Scale = 0.75f; satellite.YRotationVelocity = 4 * 0.01f;
            mSatellites.Add(satellite);
            PauseManager.Instance.AddPausable(satellite);
            satellite = new Satellite(SatelliteType.Energy, 25, 15, 0, 50.0 / 25.0, 1000, false, "model\\roid1", Layers);
            satellite.X = 6; satellite.Y = -9; satellite.Scale = 0.75f; satellite.YRotationVelocity = 4 * 0.01f;
            mSatellites.Add(satellite);
            PauseManager.Instance.AddPausable(satellite);

            ComboBar combobar = new ComboBar(ContentManagerName, true, true, true, true, false, false, Layers);
            combobar.X = -22; combobar.Y = -12;
            // Each combo calls a GameScreen method by name through ReflectionAction with the
            // listed arguments, so those method names and parameter lists must keep matching.
            combobar.Manager.addCombo(DPadDirection.Right, new Combo("Mini Rocket", "AA", 200, 50, ComboType.Attack, 1, new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { hwPlayer, hwEnemy, MissileType.MiniRocket })));
            combobar.Manager.addCombo(DPadDirection.Left, new Combo("Shield", "BB", 200, 50, ComboType.Defense, 5, new ReflectionAction<GameScreen>(this, "ShieldsUp", new object[] { hwPlayer, ShieldType.Kinetic, 50 })));
            combobar.Manager.addCombo(DPadDirection.Up, new Combo("Build Ships", "YY", 200, 50, ComboType.Defense, 5, new ReflectionAction<GameScreen>(this, "BuildShips", new object[] { hwPlayer, 10 })));
            // This is the second combo registered under DPadDirection.Right, next to Mini Rocket.
            // Its button sequence AAX extends Mini Rocket's AA.
            combobar.Manager.addCombo(DPadDirection.Right, new Combo("EM Torpedo", "AAX", 300, 80, ComboType.Attack, 1, new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { hwPlayer, hwEnemy, MissileType.EMTorpedo })));

            PowerButton powerButton = new PowerButton(ContentManagerName, true, true);
            powerButton.X = -22;
            powerButton.Y = 12;
            powerButton.SetScale(0.4f);

            // The selector starts at the origin; its owner is set further down, once the player is
            // known.
            Selector targetPicker = new Selector(ContentManagerName, Layers, Vector3.Zero, false);


            // Create the needed move descriptions
            Sprite moveDesc_mr = new Sprite();
            // Each move description is scaled so that one texel covers one screen pixel at its
            // depth. FlatRedBall scales are half-extents, so a 256-pixel-wide texture at 32 pixels
            // per unit gives ScaleX 4, which is 8 units wide. The sprites start hidden and are
            // only collected in mAvailableMoveDescriptions here.
            moveDesc_mr.Texture = FlatRedBallServices.Load<Texture2D>(ContentPaths.Content_sprite_moveDesc_mr, ContentManagerName);
            moveDesc_mr.ScaleX = 0.5f * moveDesc_mr.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc_mr.Z);
            moveDesc_mr.ScaleY = 0.5f * moveDesc_mr.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc_mr.Z);
            moveDesc_mr.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc_mr);

            Sprite moveDesc_bs = new Sprite();
            moveDesc_bs.Texture = FlatRedBallServices.Load<Texture2D>(ContentPaths.Content_sprite_moveDesc_bs, ContentManagerName);
            moveDesc_bs.ScaleX = 0.5f * moveDesc_bs.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc_bs.Z);
            moveDesc_bs.ScaleY = 0.5f * moveDesc_bs.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc_bs.Z);
            moveDesc_bs.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc_bs);

            Sprite moveDesc_sh = new Sprite();
            moveDesc_sh.Texture = FlatRedBallServices.Load<Texture2D>(ContentPaths.Content_sprite_moveDesc_sh, ContentManagerName);
            moveDesc_sh.ScaleX = 0.5f * moveDesc_sh.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc_sh.Z);
            moveDesc_sh.ScaleY = 0.5f * moveDesc_sh.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc_sh.Z);
            moveDesc_sh.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc_sh);

            Sprite moveDesc_torp = new Sprite();
            moveDesc_torp.Texture = FlatRedBallServices.Load<Texture2D>(ContentPaths.Content_sprite_moveDesc_torp, ContentManagerName);
            moveDesc_torp.ScaleX = 0.5f * moveDesc_torp.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(moveDesc_torp.Z);
            moveDesc_torp.ScaleY = 0.5f * moveDesc_torp.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(moveDesc_torp.Z);
            moveDesc_torp.Visible = false;
            mAvailableMoveDescriptions.Add(moveDesc_torp);

            //Setup Player
            Player player = PlayerManager.Instance.Players[0];
            player.HomePlanet = hwPlayer;
            player.CB = combobar;
            // LevelUp and LevelDown are invoked by name with player as their one argument, so they
            // must stay public with a single Player parameter.
            player.CB.LevelUpFunc = new ReflectionAction<Level5Screen>(this, "LevelUp", new object[] { player });
            player.CB.LevelDownFunc = new ReflectionAction<Level5Screen>(this, "LevelDown", new object[] { player });
            player.ComboControl = powerButton;
            player.TargetPicker = targetPicker;
            player.FleetBaseSpeed = 2;

            // Chained assignment: player becomes the owner of both the homeworld and the target
            // picker.
            targetPicker.Owner = hwPlayer.Owner = player;

            //Setup AI
            Player ai = new Player(PlayerType.AI, null);
            ai.HomePlanet = hwEnemy;
            // The casts below turn off Q-bombs, interceptors and fleet shields for this level.
            // They rely on AIBehaviour holding the SimpleAI created on this line.
            ai.AIBehaviour = new SimpleAI(true, 13, true, 10, true, 25, true, ShipStrategy.Simple);
            (ai.AIBehaviour as SimpleAI).UseQBombs = false;
            (ai.AIBehaviour as SimpleAI).UseInterceptors = false;
            (ai.AIBehaviour as SimpleAI).UseFleetShields = false;
            hwEnemy.Owner = ai;
            ai.FleetBaseSpeed = 2;
            PlayerManager.Instance.addPlayer(ai, 1);

            //Setup Schmok Manager
            SchmokManager.Instance.MaxLength = 4;
            SchmokManager.Instance.MaxActiveSchmoks = 8;
            SchmokManager.Instance.SpawnInterval = 1;
            SchmokManager.Instance.TechPercentage = 0;

            // The barrier must exist before AddToManagers and Activity run, since both use
            // mBarrier directly.
            mBarrier = new Barrier(ContentManagerName, Layers);

            //Add new objects above
            base.Initialize(addToManagers);
         }

        public override void AddToManagers()
        {
            // Layers are created before PlayerManager and the barrier are added, because
            // PlayerManager is handed this list and the barrier was built with it.
            for (int i = 0; i < mLayerCount; i++)
            {
                Layers.Add(SpriteManager.AddLayer());
            }
            PlayerManager.Instance.AddToManagers(Layers);

            mBarrier.AddToManagers();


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
            // Advances the barrier each frame, before the base screen's activity.
            mBarrier.Activity();

            base.Activity(firstTimeCalled);
        }

        public override void Destroy()
        {
            // Destroyed before base.Destroy, in the same order as it was added.
            mBarrier.Destroy();
            
            base.Destroy();
        }

    }
}
