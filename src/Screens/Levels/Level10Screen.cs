/*
 * Builds level 10: a player homeworld at x = -21, an enemy homeworld at x = 21, a combo bar with
 * one attack combo and one shield combo, a power button and an AI opponent. Initialize wires these
 * objects into player 0 and into a new AI player at index 1, configures the shared Schmok spawner,
 * and only then calls base.Initialize. AddToManagers creates the sprite layers and registers the
 * players before the base class registers the rest.
 */
using ZenriTec.Config;
using ZenriTec.Objects;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Screens.Base;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;

using Microsoft.Xna.Framework;

namespace ZenriTec.Screens.Levels
{
    public class Level10Screen : GameScreen
    {
        public Level10Screen()
            : base("fail", "Level10")
        {
            mLevelNr = 10;
        }

        public override void Initialize(bool addToManagers)
        {
            //Setup players, their combobars and homeplanets
            Homeworld hwPlayer = new Homeworld("Content\\model\\redMoon", 100, 100, ContentManagerName, Layers);
            hwPlayer.X = -21;
            hwPlayer.YRotationVelocity = 1 * 0.01f;

            Homeworld hwEnemy = new Homeworld("Content\\model\\p1", 100, 100, ContentManagerName, Layers);
            hwEnemy.X = 21;
            hwEnemy.YRotationVelocity = 2 * 0.01f;

            ComboBar combobar = new ComboBar(ContentManagerName, true, true, true, true, false, false, Layers);
            combobar.X = -22; combobar.Y = -12;
            // Combo actions are ReflectionActions that call a GameScreen method by name with the
            // given argument array. Renaming ShootMissile or ShieldsUp, or changing their
            // parameters, breaks these combos only when they fire, not at compile time.
            combobar.Manager.addCombo(DPadDirection.Right, new Combo("Mini Rocket", "AA", 100, 80, ComboType.Attack, 1, new ReflectionAction<GameScreen>(this, "ShootMissile", new object[] { hwPlayer, hwEnemy, MissileType.MiniRocket })));
            combobar.Manager.addCombo(DPadDirection.Left, new Combo("Missile Shield", "BB", 100, 80, ComboType.Defense, 5, new ReflectionAction<GameScreen>(this, "ShieldsUp", new object[] { hwPlayer, ShieldType.Kinetic, 40 })));

            PowerButton powerButton = new PowerButton(ContentManagerName, true, true);
            powerButton.X = -22;
            powerButton.Y = 12;
            powerButton.SetScale(0.5f);

            //Setup Player
            Player player = PlayerManager.Instance.Players[0];
            player.HomePlanet = hwPlayer;
            player.CB = combobar;
            player.ComboControl = powerButton;
            // LevelUp and LevelDown below are reached the same way, by name, with player as the
            // only argument, so they must stay public and take a single Player.
            player.CB.LevelUpFunc = new ReflectionAction<Level10Screen>(this, "LevelUp", new object[] { player });
            player.CB.LevelDownFunc = new ReflectionAction<Level10Screen>(this, "LevelDown", new object[] { player });

            hwPlayer.Owner = player;

            //Setup AI
            Player ai = new Player(PlayerType.AI, null);
            ai.HomePlanet = hwEnemy;
            ai.AIBehaviour = new SimpleAI(true, 5, true, 5, false, 0, true, ShipStrategy.Simple);
            hwEnemy.Owner = ai;
            PlayerManager.Instance.addPlayer(ai, 1);

            //Setup Schmok Manager
            SchmokManager.Instance.MaxLength = 2;
            SchmokManager.Instance.SpawnInterval = 1;
            SchmokManager.Instance.TechPercentage = 0;

            //Add new objects above
            base.Initialize(addToManagers);
         }

        public override void AddToManagers()
        {
            // Creates mLayerCount layers here, before PlayerManager and the base class add objects
            // to them.
            for (int i = 0; i < mLayerCount; i++)
            {
                Layers.Add(SpriteManager.AddLayer());
            }
            PlayerManager.Instance.AddToManagers(Layers);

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
            base.Activity(firstTimeCalled);
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
