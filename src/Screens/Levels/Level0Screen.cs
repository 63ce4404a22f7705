/*
 * Sets up the first single-player level: a player homeworld on the left and an AI homeworld on the
 * right, both spinning and registered with the pause manager. Player 1 gets a combo bar with one
 * attack combo, which fires a mini rocket from its world at the AI world, and a power button that
 * stays hidden. The AI player uses a simple strategy with bombs, interceptors and fleet shields
 * turned off. The Schmok manager is tuned for this level. AddToManagers must run after Initialize,
 * because it hands the layers it creates to the players set up there.
 */
using ZenriTec.Objects.Base;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Game.Schmoks;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

namespace ZenriTec.Screens.Levels
{
    public class Level0Screen : GameScreen
    {
        public Level0Screen()
            : base("fail", "Level0")
        {
            mLevelNr = 0;
        }

        public override void Initialize(bool addToManagers)
        {
            #region HACK

            // Both worlds are placed 21 units either side of the centre. This one spins at half
            // the rate of the AI world.
            Homeworld mRedMoon = new Homeworld("model\\redMoon", 30, 30, this.ContentManagerName, Layers)
            {
                X = -21f,
                YRotationVelocity = 0.01f
            };


            // Registering with the pause manager lets the world's rotation stop while the game is
            // paused.
            PauseManager.Instance.AddPausable(mRedMoon);
            Homeworld mAiWorld = new Homeworld("model\\p1", 30, 30, this.ContentManagerName, Layers)
            {
                X = 21f,
                YRotationVelocity = 0.02f
            };
            PauseManager.Instance.AddPausable(mAiWorld);
            // FailPenalty is turned off on this bar.
            ComboBar mPlayerCB = new ComboBar(ContentManagerName, true, true, true, true, false, false, Layers)
            {
                X = -22f,
                Y = -12f,
                FailPenalty = false
            };


            // "ShootMissile" is looked up by name on this GameScreen at run time, so renaming that
            // method breaks this combo with no compile error. Its arguments are the source world,
            // the target world and the missile type.
            mPlayerCB.Manager.addCombo(DPadDirection.Right, new Combo("Mini Rocket", "AA", 200, 50, ComboType.Attack, 1d, new ReflectionAction<GameScreen>(this, "ShootMissile", mRedMoon, mAiWorld, Objects.Game.Missiles.MissileType.MiniRocket)));


            PowerButton mPlayerComboControl = new PowerButton(ContentManagerName, true, true)
            {
                X = -22f,
                Y = 12f
            };
            mPlayerComboControl.SetScale(0.4f);
            // The button is built and handed to player 1 below, but it is never shown on this
            // level.
            mPlayerComboControl.Visible = false;
            #endregion

            Sprite mRightDescriptionMr = new Sprite() { Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content\\sprite\\moveDesc_mr", ContentManagerName) };
            // The sprite's scale is half its extent, so half the texture size divided by pixels
            // per unit at the sprite's Z makes it draw at its native pixel size.
            mRightDescriptionMr.ScaleX = 0.5f * mRightDescriptionMr.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mRightDescriptionMr.Z);
            mRightDescriptionMr.ScaleY = 0.5f * mRightDescriptionMr.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mRightDescriptionMr.Z);
            mRightDescriptionMr.Visible = false;
            mAvailableMoveDescriptions.Add(mRightDescriptionMr);

            Player player1 = PlayerManager.Instance.Players[0];
            player1.HomePlanet = mRedMoon;
            player1.CB = mPlayerCB;
            // LevelUp and LevelDown are empty methods on this class that are called by name
            // through reflection. If they are renamed, these strings must change with them.
            player1.CB.LevelUpFunc = new ReflectionAction<Level0Screen>(this, "LevelUp", player1);
            player1.CB.LevelDownFunc = new ReflectionAction<Level0Screen>(this, "LevelDown", player1);
            player1.ComboControl = mPlayerComboControl;
            mRedMoon.Owner = player1;

            // The AI player is built with no controller and added to slot 1, after player 1 in
            // slot 0.
            Player aiPlayer1 = new Player(Objects.Game.PlayerType.AI, null)
            {
                HomePlanet = mAiWorld,
                AIBehaviour = new SimpleAI(true, 45d, false, 0d, false, 0d, false, ShipStrategy.Simple)
                {
                    UseQBombs = false,
                    UseInterceptors = false,
                    UseFleetShields = false
                }
            };

            mAiWorld.Owner = aiPlayer1;
            PlayerManager.Instance.addPlayer(aiPlayer1, 1);

            SchmokManager.Instance.MaxLength = 2;
            SchmokManager.Instance.SpawnInterval = 1.4d;
            SchmokManager.Instance.MaxActiveSchmoks = 6;
            SchmokManager.Instance.TechPercentage = 0;
            // The base class is initialized only after every world, player and manager setting
            // above is in place.
            base.Initialize(false);
        }

        public override void AddToManagers()
        {
            // The layers must exist before PlayerManager.AddToManagers, which places the players'
            // objects on them.
            for (int i = 0; i < mLayerCount; i++)
            {
                Layers.Add(FlatRedBall.SpriteManager.AddLayer());
            }

            PlayerManager.Instance.AddToManagers(Layers);
            // The energy bar is set only after the player objects have been added to the managers.
            PlayerManager.Instance.Players[0].CB.EnergyBar.Update(200);

            base.AddToManagers();
        }

        #region HACK Down below

        // simulate level up function
        public void LevelUp(Player player)
        {
        }

        // simulate level down function
        public void LevelDown(Player player)
        {
        }
        #endregion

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
