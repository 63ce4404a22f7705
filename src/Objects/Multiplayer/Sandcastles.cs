/*
 * Sets up the "Sandcastles" two-player level, which is based on ships: the homeworlds grow ships
 * on their own and the combo bars offer only Interceptor Missile and Fleet Shield. The constructor
 * stores the menu text, a hidden thumbnail and the content names. InitHomeworlds links each moon
 * with player slot 0 or 1, and InitPlayers reads those HomePlanet values to build its actions, so
 * it must run after InitHomeworlds. InitSatellites lays out twelve pausable satellites, and
 * InitSchmoks writes all four shared SchmokManager settings.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game.Satellites;
using Microsoft.Xna.Framework.Graphics;
using ZenriTec.Screens.Multiplayer;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Schmoks;
using Microsoft.Xna.Framework;


namespace ZenriTec.Objects.Multiplayer
{
    public class Sandcastles : MpLevelDescription
    {

        public Sandcastles()
		{
            mName = "Sandcastles";
            // Each "\n" starts a new line in the description, giving three dash-prefixed lines.
            mDescription = "- ships only\n"
                         + "- interceptor missiles available\n"
                         + "- fleet shields available";
            mThumb = new Sprite();
            mThumb.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\mp2thumb");
            // The thumbnail size works as in Reloaded: 175 by 120 pixels turned into world units
            // at depth 0 by PixelsPerUnitAt(0).
            mThumb.ScaleX = 175 / SpriteManager.Camera.PixelsPerUnitAt(0);
            mThumb.ScaleY = 120 / SpriteManager.Camera.PixelsPerUnitAt(0);
            mThumb.Y = 5;
            mThumb.Visible = false;

            // These are content names only. The environment, light rig and background each follow
            // a sandcastles naming pattern.
            mEnvironmentName = "sunburn\\environment\\sandcastles";
            mLightRigName = "sunburn\\light\\sandcastles_lr";
            
            mBackGroundMaterialName = "sunburn\\material\\sandcastlesBg";
		}


        /// <summary>
        /// Like the Reloaded moons, except that both moons also turn on AutoGrow with a
        /// ShipGrowthRate of 2 and a ShipGrowInterval of 1. Each moon is made pausable and linked
        /// both ways with player slot 0 or 1, so Players needs at least two entries.
        /// </summary>
        protected override void InitHomeworlds()
        {
            // Create red moon
            Homeworld redMoon = new Homeworld("model\\redMoon", 100, 100, mGs.ContentManagerName, mGs.Layers);
            redMoon.X = -21f;
            redMoon.YRotationVelocity = 0.01f;
            // These three growth settings are the only difference from the Reloaded homeworld
            // setup, and both moons use the same values.
            redMoon.AutoGrow = true;
            redMoon.MaxShips = 1000;
            redMoon.ShipGrowthRate = 2;
            redMoon.ShipGrowInterval = 1;

            // pauseable
            PauseManager.Instance.AddPausable(redMoon);

            // Assign with our red player
            PlayerManager.Instance.Players[0].HomePlanet = redMoon;
            redMoon.Owner = PlayerManager.Instance.Players[0];

            // Create blue moon
            Homeworld blueMoon = new Homeworld("model\\blueMoon", 100, 100, mGs.ContentManagerName, mGs.Layers);
            blueMoon.X = 21f;
            blueMoon.YRotationVelocity = 0.02f;
            blueMoon.AutoGrow = true;
            blueMoon.MaxShips = 1000;
            blueMoon.ShipGrowthRate = 2;
            blueMoon.ShipGrowInterval = 1;

            // pauseable
            PauseManager.Instance.AddPausable(blueMoon);

            // Assign home planet
            PlayerManager.Instance.Players[1].HomePlanet = blueMoon;
            blueMoon.Owner = PlayerManager.Instance.Players[1];
        }


        /// <summary>
        /// Places twelve satellites that are mirrored left to right and mostly top to bottom. Two
        /// Energy asteroids sit at (-21, 9) and (21, 9), above the homeworlds. Ten Ship cubes fill
        /// the middle: four at x = ±15 with the (0, 30, 1) arguments, and six nearer the centre
        /// with (0, 50, 2). Each one is added to mGs.Satellites and PauseManager before sat is
        /// reassigned.
        /// </summary>
        protected override void InitSatellites()
        {
            // Satellites
            Satellite sat;

            // Line em up
            // Far Left
            sat = new Satellite(SatelliteType.Energy, 20, 10, 0, 2, 1000, false, "model\\roid1", mGs.Layers);
            sat.X = -21f;
            sat.Y = 9f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            // Ship satellites use the cube model. The outer ones at x = ±15 pass 30 and 1 where
            // the inner ones pass 50 and 2.
            sat = new Satellite(SatelliteType.Ship, 0, 30, 1, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.X = -15f;
            sat.Y = 6f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.05f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 50, 2, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.X = -5f;
            sat.Y = 5f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            // The centre cubes on x = 0, at y = 10 and y = -9, are drawn larger (0.75) than the
            // others (0.5).
            sat = new Satellite(SatelliteType.Ship, 0, 50, 2, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.Y = 10f;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 50, 2, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.X = 5f;
            sat.Y = 5f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 30, 1, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.X = 15f;
            sat.Y = 6f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.05f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            // This right-hand Energy asteroid passes 3 as its fifth argument, while its left-hand
            // partner passes 2.
            sat = new Satellite(SatelliteType.Energy, 20, 10, 0, 3, 1000, false, "model\\roid1", mGs.Layers);
            sat.X = 21f;
            sat.Y = 9f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 30, 1, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.X = -15f;
            sat.Y = -6f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.05f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 50, 2, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.X = -5f;
            sat.Y = -5f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 50, 2, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.Y = -9f;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 50, 2, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.X = 5f;
            sat.Y = -5f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Ship, 0, 30, 1, 2, 1000, false, "model\\cube1", mGs.Layers);
            sat.X = 15f;
            sat.Y = -6f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.05f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);
        }


        /// <summary>
        /// Same structure as in Reloaded, but each combo bar holds only Interceptor Missile and
        /// Fleet Shield. Home planets are captured in the actions when they are built, own planet
        /// first and target second, and they are swapped for player 2.
        /// </summary>
        protected override void InitPlayers()
        {
            Player p1 = PlayerManager.Instance.Players[0];
            Player p2 = PlayerManager.Instance.Players[1];

            // construct combo bars
            ComboBar cb1 = new ComboBar(mGs.ContentManagerName, true, true, true, true, true, true, mGs.Layers);
            cb1.X = -22f;
            cb1.Y = -12f;
            // Player 1's attack goes on Right and defence on Left, and player 2 gets the mirror
            // image. With only two combos, no direction holds more than one.
            cb1.Manager.addCombo(DPadDirection.Right, new Combo("Interceptor Missile", "AAXB", 150, 100, ComboType.Attack,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShootMissile",
                                                                p1.HomePlanet, p2.HomePlanet, MissileType.Interceptor)));
            cb1.Manager.addCombo(DPadDirection.Left, new Combo("Fleet Shield", "BBXB", 150, 100, ComboType.Defense,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "FleetShieldsUp",
                                                                p1.HomePlanet)));

            // add power button
            PowerButton powerbutton1 = new PowerButton(mGs.ContentManagerName, true, true);
            powerbutton1.X = -22f;
            powerbutton1.Y = 12f;
            powerbutton1.SetScale(0.4f);

            // add selector
            Selector selector1 = new Selector(mGs.ContentManagerName, mGs.Layers, Vector3.Zero, true);
            selector1.Owner = p1;

            // assign to player 1
            p1.CB = cb1;
            // The method is bound by its name as a string, so it must stay in step with the
            // LevelUp and LevelDown overrides below.
            p1.CB.LevelUpFunc = new ReflectionAction<Sandcastles>(this, "LevelUp", p1);
            p1.CB.LevelDownFunc = new ReflectionAction<Sandcastles>(this, "LevelDown", p1);
            // A tech ceiling of 1 here, against 0 in Reloaded.
            p1.CB.MaxTechLevel = 1;
            p1.ComboControl = powerbutton1;
            p1.TargetPicker = selector1;
            p1.FleetBaseSpeed = 2.0f;



            // construct combo bars
            ComboBar cb2 = new ComboBar(mGs.ContentManagerName, true, true, true, true, true, true, mGs.Layers);
            // Player 2's combo bar sits at x = 16, but its power button sits at x = 22, the mirror
            // of player 1's -22.
            cb2.X = 16f;
            cb2.Y = -12f;
            cb2.Manager.addCombo(DPadDirection.Left, new Combo("Interceptor Missile", "AAXB", 150, 100, ComboType.Attack,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShootMissile",
                                                                p2.HomePlanet, p1.HomePlanet, MissileType.Interceptor)));
            cb2.Manager.addCombo(DPadDirection.Right, new Combo("Fleet Shield", "BBXB", 150, 100, ComboType.Defense,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "FleetShieldsUp",
                                                                p2.HomePlanet)));

            // add power button
            PowerButton powerbutton2 = new PowerButton(mGs.ContentManagerName, true, true);
            powerbutton2.X = 22f;
            powerbutton2.Y = 12f;
            powerbutton2.SetScale(0.4f);

            // add selector
            Selector selector2 = new Selector(mGs.ContentManagerName, mGs.Layers, new Vector3(0, 0, .8f), true);
            selector2.Owner = p2;

            // assign to player 2
            p2.CB = cb2;
            p2.CB.LevelUpFunc = new ReflectionAction<Sandcastles>(this, "LevelUp", p2);
            p2.CB.LevelDownFunc = new ReflectionAction<Sandcastles>(this, "LevelDown", p2);
            p2.CB.MaxTechLevel = 1;
            p2.ComboControl = powerbutton2;
            p2.TargetPicker = selector2;
            p2.FleetBaseSpeed = 2.0f;
        }

        /// <summary>
        /// This overwrites every SchmokManager value that Reloaded sets, so nothing carries over
        /// between the two levels: length 3 instead of 4, tech percentage 10 instead of 0, and at
        /// most 0 active schmoks instead of 8.
        /// </summary>
        protected override void InitSchmoks()
        {
            SchmokManager.Instance.MaxLength = 3;
            SchmokManager.Instance.SpawnInterval = 1;
            SchmokManager.Instance.TechPercentage = 10;
            SchmokManager.Instance.MaxActiveSchmoks = 0;
        }

        /// <summary>
        /// Called through the LevelUpFunc set in InitPlayers. It reads CurrentTechLevel into a
        /// local and changes no other state.
        /// </summary>
        public override void LevelUp(Player player)
        {
            int techLevel = player.CB.CurrentTechLevel;
        }

        /// <summary>
        /// Called through the LevelDownFunc set in InitPlayers. Like LevelUp, it only reads the
        /// player's current tech level.
        /// </summary>
        public override void LevelDown(Player player)
        {
            int techLevel = player.CB.CurrentTechLevel;
        }

    }
}
