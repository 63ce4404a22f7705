/*
 * Sets up level nine, a two-planet duel between the local player (red, left) and a SimpleAI
 * opponent (blue, right). Initialize creates both homeworlds and five unclaimed satellites, and
 * registers each with the PauseManager. It then builds the combo bar, power button, target
 * selector and move-description sprites, binds red to player slot 0 and adds blue as an AI player
 * in slot 1. It configures the SchmokManager and calls base.Initialize last. AddToManagers creates
 * the layers before the players and base objects are added. Activity triggers a star particle
 * effect each frame before the base logic runs.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Particle;
using Microsoft.Xna.Framework;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework.Input;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Font;
using ZenriTec.ParticleEngine;

namespace ZenriTec.Screens.Levels
{
    public class Level9Screen : GameScreen
    {
        public Level9Screen()
            : base("endOfLine", "Level9")
        {
            // Passed to the base constructor alongside the "endOfLine" and "Level9" arguments;
            // mLevelNr identifies this level to the shared GameScreen code.
            mLevelNr = 9;
        }

        public override void Initialize(bool addToManagers)
        {
            #region Homeworlds

            // Homeworld keeps this Layers reference and reads Layers[2] only in its own
            // AddToManagers, so layers added to the list later are still seen.
            Homeworld red = new Homeworld("model\\redMoon", 100, 100, this.ContentManagerName, this.Layers);
            red.X = -21;
            red.YRotationVelocity = .01f;

            // Registered so its ship-growth timer is shifted on unpause; each satellite below is
            // registered the same way.
            PauseManager.Instance.AddPausable(red);

            Homeworld blue = new Homeworld("model\\p10", 100, 100, this.ContentManagerName, this.Layers);
            blue.X = 21;
            blue.YRotationVelocity = .02f;

            PauseManager.Instance.AddPausable(blue);

            #endregion

            #region Satellites

            // unclaimed satellites //   
            // middle:
            Satellite sat = new Satellite(SatelliteType.Energy, 25, 15, 0, 2.0f, 1000, false, "model\\roid1", Layers);
            sat.X = -6;
            sat.Y = 10;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = .05f;
            // Goes into the mSatellites list inherited from GameScreen; the four Energy satellites
            // are placed symmetrically at x = ±6, y = 10 and y = -9.
            mSatellites.Add(sat);

            PauseManager.Instance.AddPausable(sat);

            // The only Heal satellite, placed on the centre line at (0, 5) with a HealthBonus of
            // 1.
            sat = new Satellite(SatelliteType.Heal, 0, 25, 0, 2.0f, 1000, false, "model\\pyr1", Layers);
            sat.Y = 5;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = .03f;
            sat.HealthBonus = 1;

            mSatellites.Add(sat);

            PauseManager.Instance.AddPausable(sat);
            
            // halves:
            sat = new Satellite(SatelliteType.Energy, 25, 15, 0, 2.0f, 1000, false, "model\\roid1", Layers);
            sat.X = 6;
            sat.Y = 10;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = .04f;

            mSatellites.Add(sat);

            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 25, 15, 0, 2.0f, 1000, false, "model\\roid1", Layers);
            sat.X = -6;
            sat.Y = -9;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = .04f;
            mSatellites.Add(sat);

            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 25, 15, 0, 2.0f, 1000, false, "model\\roid1", Layers);
            sat.X = 6;
            sat.Y = -9;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = .04f;
            mSatellites.Add(sat);

            PauseManager.Instance.AddPausable(sat);

            #endregion

            #region Combos

            // The combos that follow share DPad directions. Right holds "AA", "AAX", "AAXY" and
            // "AAXB", and Left holds "BB" and "BBXB", so the longer button sequences extend the
            // shorter ones.
            ComboBar cb = new ComboBar(this.ContentManagerName,
                                    true, true, true, true,
                                    false, false,
                                    Layers
                                    );
            cb.X = -22;
            cb.Y = -12;

            //Combos ->
            cb.Manager.addCombo(DPadDirection.Right,
                new Combo("Mini Rocket", "AA",
                    200, 100, ComboType.Attack, 5.0, new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { red, blue, MissileType.MiniRocket }))
            );

            // Each action names its target method as a string, so renaming ShootMissile,
            // ShieldsUp, BuildShips or FleetShieldsUp without changing these strings breaks the
            // binding. Every missile combo passes red as the shooter and blue as the target.
            cb.Manager.addCombo(DPadDirection.Left,
                new Combo("Shield", "BB",
                    200, 100, ComboType.Defense, 5.0, new ReflectionAction<GameScreen>(this, "ShieldsUp", new object[] { red, ShieldType.Kinetic, 50 }))
            );

            cb.Manager.addCombo(DPadDirection.Up,
                new Combo("Build Ships", "YY",
                    200, 100, ComboType.Defense, 5.0, new ReflectionAction<GameScreen>(this, "BuildShips", new object[] { red, 10 }))
            );

            //Advanced Combos:
            cb.Manager.addCombo(DPadDirection.Right,
                new Combo("EM Torpedo", "AAX",
                    300, 150, ComboType.Attack, 5.0, new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { red, blue, MissileType.EMTorpedo }))
            );


            //Killer MultiCombos:
            cb.Manager.addCombo(DPadDirection.Right,
                new Combo("Quantum Bomb", "AAXY",
                    400, 200, ComboType.Attack, 5.0, new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { red, blue, MissileType.QuantumBomb }))
            );

            cb.Manager.addCombo(DPadDirection.Right,
                new Combo("Interceptor Missile", "AAXB",
                    150, 100, ComboType.Attack, 5.0, new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { red, blue, MissileType.Interceptor }))
            );

            cb.Manager.addCombo(DPadDirection.Left,
                new Combo("Fleet Shield", "BBXB",
                   150, 100, ComboType.Defense, 5.0, new ReflectionAction<GameScreen>(this, "FleetShieldsUp", new object[] { red }))
            );

            //Combo control:
            PowerButton pb = new PowerButton(this.ContentManagerName, true, true);

            // Placed at the top-left corner (-22, 12), mirroring the combo bar at the bottom-left
            // (-22, -12).
            pb.X = -22;
            pb.Y = 12;
            pb.SetScale(0.4f);

            //fleet target picker:
            Selector target = new Selector(this.ContentManagerName, this.Layers, Vector3.Zero, false);

            //Move Descriptions:
            Sprite desc = new Sprite();
            desc.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\moveDesc_mr", ContentManagerName);
            // The factor of 0.5 makes the half-extent scale cover the texture at its pixel size.
            // For example, a 256-pixel texture at 32 pixels per unit gives ScaleX 4, spanning 8
            // units, or 256 pixels.
            desc.ScaleX = (0.5f * desc.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.ScaleY = (0.5f * desc.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.Visible = false;
            // Seven descriptions are added in the order mr, bs, sh, torp, qb, im, fs, all hidden
            // at first.
            mAvailableMoveDescriptions.Add(desc);

            desc = new Sprite();
            desc.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\moveDesc_bs", ContentManagerName);
            desc.ScaleX = (0.5f * desc.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.ScaleY = (0.5f * desc.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.Visible = false;
            mAvailableMoveDescriptions.Add(desc);

            desc = new Sprite();
            desc.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\moveDesc_sh", ContentManagerName);
            desc.ScaleX = (0.5f * desc.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.ScaleY = (0.5f * desc.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.Visible = false;
            mAvailableMoveDescriptions.Add(desc);

            desc = new Sprite();
            desc.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\moveDesc_torp", ContentManagerName);
            desc.ScaleX = (0.5f * desc.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.ScaleY = (0.5f * desc.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.Visible = false;
            mAvailableMoveDescriptions.Add(desc);

            desc = new Sprite();
            desc.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\moveDesc_qb", ContentManagerName);
            desc.ScaleX = (0.5f * desc.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.ScaleY = (0.5f * desc.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.Visible = false;
            mAvailableMoveDescriptions.Add(desc);

            desc = new Sprite();
            desc.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\moveDesc_im", ContentManagerName);
            desc.ScaleX = (0.5f * desc.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.ScaleY = (0.5f * desc.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.Visible = false;
            mAvailableMoveDescriptions.Add(desc);

            desc = new Sprite();
            desc.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\moveDesc_fs", ContentManagerName);
            desc.ScaleX = (0.5f * desc.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.ScaleY = (0.5f * desc.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(desc.Z);
            desc.Visible = false;
            mAvailableMoveDescriptions.Add(desc);

            #endregion

            #region player red

            // Red reuses the player already in slot 0 of the PlayerManager rather than creating a
            // new one.
            Player pRed = PlayerManager.Instance.Players[0];
            pRed.HomePlanet = red;
            pRed.CB = cb;
            // LevelUp and LevelDown are looked up by name on this screen, so they must stay public
            // and take a Player.
            pRed.CB.LevelUpFunc = new ReflectionAction<Level9Screen>(this, "LevelUp", new object[] { pRed });
            pRed.CB.LevelDownFunc = new ReflectionAction<Level9Screen>(this, "LevelDown", new object[] { pRed });
            pRed.ComboControl = pb;
            pRed.TargetPicker = target;
            pRed.FleetBaseSpeed = 2.0f;
            // The chained assignment gives both the selector and the red homeworld the same owner.
            // Homeworld needs this before Battle, enableShield or disableShield run.
            target.Owner = red.Owner = pRed;

            #endregion

            #region player blue

            Player pBlue = new Player(PlayerType.AI, null);
            pBlue.HomePlanet = blue;
            // The AI behaviour is a SimpleAI, which Homeworld.disableShield relies on when it
            // casts an AI owner's behaviour. Blue may also use quantum bombs every 45 and
            // interceptors and fleet shields with 30-unit cooldowns.
            pBlue.AIBehaviour = new SimpleAI(true, 10d, true, 5d, true, 15d, true, ShipStrategy.Simple);
            ((SimpleAI)pBlue.AIBehaviour).UseQBombs = true;
            ((SimpleAI)pBlue.AIBehaviour).QBombInterval = 45;
            ((SimpleAI)pBlue.AIBehaviour).UseInterceptors = true;
            ((SimpleAI)pBlue.AIBehaviour).InterceptorCooldown = 30;
            ((SimpleAI)pBlue.AIBehaviour).UseFleetShields = true;
            ((SimpleAI)pBlue.AIBehaviour).FleetShieldsCooldown = 30;
            pBlue.FleetBaseSpeed = 2.0f;

            blue.Owner = pBlue;

            // Blue is added to slot 1, while red stays in slot 0.
            PlayerManager.Instance.addPlayer(pBlue, 1);

            #endregion

            #region schmok manager
            // Tunes the SchmokManager for this level: up to 6 active at once, spawned every 1.75
            // and with TechPercentage at 0.
            SchmokManager.Instance.MaxLength = 5;
            SchmokManager.Instance.MaxActiveSchmoks = 6;
            SchmokManager.Instance.SpawnInterval = 1.75;
            SchmokManager.Instance.TechPercentage = 0;
            #endregion

            // Called after every level object and player exists, so the base setup sees the
            // finished configuration.
            base.Initialize(addToManagers);
        }

        public override void AddToManagers()
        {
            // Creates mLayerCount new layers in the list that the homeworlds already hold, before
            // the players and base objects are added to the managers.
            for (int i = 0; i < mLayerCount; ++i)
            {
                Layers.Add(FlatRedBall.SpriteManager.AddLayer());
            }

            PlayerManager.Instance.AddToManagers(Layers);

            base.AddToManagers();
        }

        /// <summary>
        /// Empty targets for the combo bar callbacks; they exist so the name lookup bound in
        /// Initialize succeeds.
        /// </summary>
        public void LevelUp(Player player)
        {
        }

        public void LevelDown(Player player)
        {
        }

        public override void Activity(bool firstTimeCalled)
        {
            // Fired on every Activity call at the origin before the base game logic runs.
            ParticleManager.Instance.TriggerEffect("blinkyStars", new Vector3(0, 0, 0));
            base.Activity(firstTimeCalled);
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
