/*
 * Defines the two-player Standoff level: its name, description, thumbnail and environment content,
 * plus the overridden setup hooks. Each player gets a home moon, a combo bar that starts with a
 * Mini Rocket combo aimed at the other moon, and a hidden power button. Reaching tech level 1 adds
 * a Quantum Bomb combo, and dropping back to 0 removes it. No satellites are set up, and the
 * schmok spawn settings are fixed in InitSchmoks.
 */
using ZenriTec.Objects.Base;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Screens.Multiplayer;
using FlatRedBall;

namespace ZenriTec.Objects.Multiplayer
{
    public class Standoff : MpLevelDescription
    {
        public Standoff()
        {
            mName = "Standoff";
            mDescription = "- missiles only\n- Quantum Bombs available at tech level 1";

			// Each scale is half the drawn size, so these give a 350 by 240 pixel thumbnail at Z
			// 0, and it starts hidden.
			mThumb = new Sprite()
			{
                Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Content\\sprite\\mp1thumb"),
				ScaleX = 175.0f / SpriteManager.Camera.PixelsPerUnitAt(0),
				ScaleY = 120.0f / SpriteManager.Camera.PixelsPerUnitAt(0),
				Y = 5,
				Visible = false,
			};

            mEnvironmentName = "sunburn\\environment\\standoff";
            mLightRigName = "sunburn\\light\\standoff_lr";
            mBackGroundMaterialName = "sunburn\\material\\standoffBg";
        }

        protected override void InitHomeworlds()
        {
            // Players[0] owns the red moon at X -21 and Players[1] the blue moon at X 21; both
            // moons are registered with PauseManager.
            Homeworld redMoon = new Homeworld("model\\redMoon", 100, 100, mGs.ContentManagerName, mGs.Layers) { X = -21.0f, YRotationVelocity = 0.01f };
            PauseManager.Instance.AddPausable(redMoon);
            PlayerManager.Instance.Players[0].HomePlanet = redMoon;
            redMoon.Owner = PlayerManager.Instance.Players[0];
            Homeworld blueMoon = new Homeworld("model\\blueMoon", 100, 100, mGs.ContentManagerName, mGs.Layers) { X = 21.0f, YRotationVelocity = 0.02f };
            PauseManager.Instance.AddPausable(blueMoon);
            PlayerManager.Instance.Players[1].HomePlanet = blueMoon;
            blueMoon.Owner = PlayerManager.Instance.Players[1];
        }

        protected override void InitSatellites()
        {
            /* empty */
        }

        protected override void InitPlayers()
        {
            // HomePlanet is read right away to build the missile arguments, so InitHomeworlds must
            // already have set both home planets.
            Player p1 = PlayerManager.Instance.Players[0];
            Player p2 = PlayerManager.Instance.Players[1];


            ComboBar cb;
            cb = new ComboBar(mGs.ContentManagerName, true, true, true, true, true, true, mGs.Layers) { X = -22.0f, Y = -12.0f };
            // The Mini Rocket combo fires from p1's planet at p2's through a ReflectionAction that
            // names the screen's ShootMissile method. p2's mirror copy below uses the opposite
            // D-pad direction and swapped planets.
            cb.Manager.addCombo(DPadDirection.Right, new Combo("Mini Rocket", "AA", 200, 100, ComboType.Attack, 5.0, new ReflectionAction<Screens.Multiplayer.MpGameScreen>           //5sec
                (mGs, "ShootMissile", new object[] { p1.HomePlanet, p2.HomePlanet, MissileType.MiniRocket })));
            PowerButton pb = new PowerButton(mGs.ContentManagerName, true, true) { X = -22.0f, Y = 12.0f };
            pb.SetScale(0.4f);
            pb.Visible = false;
            p1.CB = cb;
            // The level callbacks name this class's LevelUp and LevelDown with the player as the
            // argument. MaxTechLevel 1 matches the single extra combo they add.
            p1.CB.LevelUpFunc = new ReflectionAction<Standoff>(this, "LevelUp", new object[] { p1 });
            p1.CB.LevelDownFunc = new ReflectionAction<Standoff>(this, "LevelDown", new object[] { p1 });
            p1.CB.MaxTechLevel = 1;
            p1.ComboControl = pb;

            cb = new ComboBar(mGs.ContentManagerName, true, true, true, true, true, true, mGs.Layers) { X = 16.0f, Y = -12.0f };
            cb.Manager.addCombo(DPadDirection.Left, new Combo("Mini Rocket", "AA", 200, 100, ComboType.Attack, 5.0, new ReflectionAction<Screens.Multiplayer.MpGameScreen>          //5sec
                (mGs, "ShootMissile", new object[] { p2.HomePlanet, p1.HomePlanet, MissileType.MiniRocket })));
            pb = new PowerButton(mGs.ContentManagerName, true, true) { X = 22.0f, Y = 12.0f };
            pb.SetScale(0.4f);
            pb.Visible = false;
            p2.CB = cb;
            p2.CB.LevelUpFunc = new ReflectionAction<Standoff>(this, "LevelUp", new object[] { p2 });
            p2.CB.LevelDownFunc = new ReflectionAction<Standoff>(this, "LevelDown", new object[] { p2 });
            p2.CB.MaxTechLevel = 1;
            p2.ComboControl = pb;
        }

        protected override void InitSchmoks()
        {
            SchmokManager.Instance.MaxLength = 3;
            SchmokManager.Instance.SpawnInterval = 1.0;
            SchmokManager.Instance.TechPercentage = 10;
            SchmokManager.Instance.MaxActiveSchmoks = 10;
        }

        public override void LevelUp(Player player)
        {
            // Only tech level 1 adds anything: the Quantum Bomb combo "AAXY", on Down for the
            // first player and Up for the second, aimed at the opponent's home planet.
            int level = player.CB.CurrentTechLevel;

            switch (level)
            {
                case 1:
                {
                    player.CB.Manager.addCombo(player == PlayerManager.Instance.Players[0] ? DPadDirection.Down : DPadDirection.Up,
                        new Combo("Quantum Bomb", "AAXY", 400, 200, ComboType.Attack, 5.0, new ReflectionAction<Screens.Multiplayer.MpGameScreen>  //5sec
                            (mGs, "ShootMissile", new object[] { player.HomePlanet, (player == PlayerManager.Instance.Players[0] ?
                            PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet), MissileType.QuantumBomb })));
                } break;
            }
        }

        public override void LevelDown(Player player)
        {
            // Dropping to level 0 removes the combo by the same direction and sequence that
            // LevelUp used, so the two methods must stay in step.
            int level = player.CB.CurrentTechLevel;

            switch (level)
            {
                case 0:
                {
                    player.CB.Manager.removeCombo(player == PlayerManager.Instance.Players[0] 
                        ? DPadDirection.Down : DPadDirection.Up, "AAXY");
                } break;
            }
        }
    }
}
