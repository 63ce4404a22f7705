/*
 * Sets up the "Reloaded" two-player level, in which every combo move is on offer. The constructor
 * fills in the menu name, the description, a hidden thumbnail sprite and the names of the
 * environment, light rig and background content. InitHomeworlds creates the two moons and links
 * each one both ways with player slots 0 and 1. InitPlayers then reads those HomePlanet values to
 * build each player's combo actions, so it must run after InitHomeworlds. InitSatellites adds six
 * pausable satellites to the game screen, and InitSchmoks writes the shared SchmokManager settings
 * for this level.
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
using ZenriTec.Objects.Game.Shields;


namespace ZenriTec.Objects.Multiplayer
{
    public class Reloaded : MpLevelDescription
    {
        public Reloaded()
		{
            // The name and the short dash-prefixed description are the text that describes this
            // level.
            mName = "Reloaded";
            mDescription = "- all moves available";
            mThumb = new Sprite();
            // The texture path uses escaped backslashes, so at run time it reads
            // Content\sprite\mp3thumb.
            mThumb.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\mp3thumb");
            // Dividing a pixel count by PixelsPerUnitAt(0) turns it into world units at depth 0,
            // so the thumbnail keeps the same pixel size at any camera setting. For example, at 10
            // pixels per unit ScaleX is 175 / 10 = 17.5.
            mThumb.ScaleX = 175 / SpriteManager.Camera.PixelsPerUnitAt(0);
            mThumb.ScaleY = 120 / SpriteManager.Camera.PixelsPerUnitAt(0);
            mThumb.Y = 5;
            // The thumbnail starts hidden, so creating the level does not put it on screen.
            mThumb.Visible = false;

            // These are content names for the environment, light rig and background material, not
            // loaded objects.
            mEnvironmentName = "sunburn\\environment\\reloaded";
            mLightRigName = "sunburn\\light\\reloaded_lr";

            mBackGroundMaterialName = "sunburn\\material\\reloadedBg";
        }


        /// <summary>
        /// Creates two mirrored moons at x = -21 and x = 21 that spin at different rates and each
        /// cap at 1000 ships. Each moon is registered with PauseManager so it stops during a pause.
        /// It then becomes the HomePlanet of a player slot, and that player becomes its Owner.
        /// Players must already hold at least two entries, or the indexing fails.
        /// </summary>
        protected override void InitHomeworlds()
        {
            // Create red moon
            Homeworld redMoon = new Homeworld("model\\redMoon", 100, 100, mGs.ContentManagerName, mGs.Layers);
            redMoon.X = -21f;
            redMoon.YRotationVelocity = 0.01f;
            redMoon.MaxShips = 1000;

            // pauseable
            PauseManager.Instance.AddPausable(redMoon);

            // Assign with our red player
            PlayerManager.Instance.Players[0].HomePlanet = redMoon;
            // The link is set in both directions, player to planet and planet to player, so code
            // starting from either side finds the other.
            redMoon.Owner = PlayerManager.Instance.Players[0];

            // Create blue moon
            Homeworld blueMoon = new Homeworld("model\\blueMoon", 100, 100, mGs.ContentManagerName, mGs.Layers);
            blueMoon.X = 21f;
            blueMoon.YRotationVelocity = 0.02f;
            blueMoon.MaxShips = 1000;

            // pauseable
            PauseManager.Instance.AddPausable(blueMoon);

            // Assign home planet
            PlayerManager.Instance.Players[1].HomePlanet = blueMoon;
            blueMoon.Owner = PlayerManager.Instance.Players[1];
        }


        /// <summary>
        /// Places six satellites in a symmetric layout. Energy asteroids sit at (-6, 10), (6, 10),
        /// (-6, -9) and (6, -9), and Heal pyramids sit on the centre line at y = 5 and y = -6. The
        /// single sat variable is reused, and each instance is added to mGs.Satellites and to
        /// PauseManager before the variable is reassigned.
        /// </summary>
        protected override void InitSatellites()
        {
            // Satellites
            Satellite sat;

            // Line em up
            sat = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, "model\\roid1", mGs.Layers);
            sat.X = -6f;
            sat.Y = 10f;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = 0.05f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            // Heal satellites are drawn at scale 0.5 rather than 0.75 and get a HealthBonus of 1,
            // which the energy asteroids do not set.
            sat = new Satellite(SatelliteType.Heal, 0, 25, 0, 2, 1000, false, "model\\pyr1", mGs.Layers);
            sat.Y = 5f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.03f;
            sat.HealthBonus = 1;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, "model\\roid1", mGs.Layers);
            sat.X = 6f;
            sat.Y = 10f;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, "model\\roid1", mGs.Layers);
            sat.X = -6f;
            sat.Y = -9f;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Heal, 0, 25, 0, 2, 1000, false, "model\\pyr1", mGs.Layers);
            sat.Y = -6f;
            sat.Scale = 0.5f;
            sat.YRotationVelocity = 0.03f;
            sat.HealthBonus = 1;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);

            sat = new Satellite(SatelliteType.Energy, 25, 15, 0, 2, 1000, false, "model\\roid1", mGs.Layers);
            sat.X = 6f;
            sat.Y = -9f;
            sat.Scale = 0.75f;
            sat.YRotationVelocity = 0.04f;
            mGs.Satellites.Add(sat);

            // pauseable
            PauseManager.Instance.AddPausable(sat);
        }


        /// <summary>
        /// Builds a combo bar, power button and target selector for each player and attaches them
        /// to that player. Every ReflectionAction takes a screen method name followed by its
        /// arguments, and the HomePlanet values are captured at this point. For missiles the
        /// player's own planet comes first and the opponent's second, so player 2's lists are
        /// swapped.
        /// </summary>
        protected override void InitPlayers()
        {
            Player p1 = PlayerManager.Instance.Players[0];
            Player p2 = PlayerManager.Instance.Players[1];

            // construct combo bars
            ComboBar cb1 = new ComboBar(mGs.ContentManagerName, true, true, true, true, false, false, mGs.Layers);
            cb1.X = -22f;
            cb1.Y = -12f;
            // Player 1's attack combos go on Right and its defence combos on Left, and Build Ships
            // goes on Up. Player 2 uses the mirror image, except for Up.
            cb1.Manager.addCombo(DPadDirection.Right, new Combo("Mini Rocket", "AA", 200, 100, ComboType.Attack,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShootMissile",
                                                                p1.HomePlanet, p2.HomePlanet, MissileType.MiniRocket)));
            cb1.Manager.addCombo(DPadDirection.Left, new Combo("Shield", "BB", 200, 100, ComboType.Defense,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShieldsUp",
                                                                p1.HomePlanet, ShieldType.Kinetic, 50)));
            cb1.Manager.addCombo(DPadDirection.Up, new Combo("Build Ships", "YY", 200, 100, ComboType.Defense,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "BuildShips",
                                                                p1.HomePlanet, 10)));
            // EM Torpedo, Quantum Bomb and Interceptor Missile share the Right direction, and
            // their input strings (AAX, AAXY, AAXB) all begin with the Mini Rocket sequence AA.
            cb1.Manager.addCombo(DPadDirection.Right, new Combo("EM Torpedo", "AAX", 300, 150, ComboType.Attack,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShootMissile",
                                                                p1.HomePlanet, p2.HomePlanet, MissileType.EMTorpedo)));
            cb1.Manager.addCombo(DPadDirection.Right, new Combo("Quantum Bomb", "AAXY", 400, 200, ComboType.Attack,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShootMissile",
                                                                p1.HomePlanet, p2.HomePlanet, MissileType.QuantumBomb)));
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
            // The target method is named by a string, so "LevelUp" and "LevelDown" must match the
            // override names below, and a rename has to change both places.
            p1.CB.LevelUpFunc = new ReflectionAction<Reloaded>(this, "LevelUp", p1);
            p1.CB.LevelDownFunc = new ReflectionAction<Reloaded>(this, "LevelDown", p1);
            // A MaxTechLevel of 0 here, against 1 in Sandcastles, is what this level sets as its
            // tech ceiling.
            p1.CB.MaxTechLevel = 0;
            p1.ComboControl = powerbutton1;
            p1.TargetPicker = selector1;
            p1.FleetBaseSpeed = 2.0f;



            // construct combo bars
            ComboBar cb2 = new ComboBar(mGs.ContentManagerName, true, true, true, true, false, false, mGs.Layers);
            // Player 2's bar sits at x = 16, while its power button sits at x = 22, the mirror of
            // player 1's -22.
            cb2.X = 16f;
            cb2.Y = -12f;
            cb2.Manager.addCombo(DPadDirection.Left, new Combo("Mini Rocket", "AA", 200, 100, ComboType.Attack,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShootMissile",
                                                                p2.HomePlanet, p1.HomePlanet, MissileType.MiniRocket)));
            cb2.Manager.addCombo(DPadDirection.Right, new Combo("Shield", "BB", 200, 100, ComboType.Defense,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShieldsUp",
                                                                p2.HomePlanet, ShieldType.Kinetic, 50)));
            cb2.Manager.addCombo(DPadDirection.Up, new Combo("Build Ships", "YY", 200, 100, ComboType.Defense,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "BuildShips",
                                                                p2.HomePlanet, 10)));
            cb2.Manager.addCombo(DPadDirection.Left, new Combo("EM Torpedo", "AAX", 300, 150, ComboType.Attack,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShootMissile",
                                                                p2.HomePlanet, p1.HomePlanet, MissileType.EMTorpedo)));
            cb2.Manager.addCombo(DPadDirection.Left, new Combo("Quantum Bomb", "AAXY", 400, 200, ComboType.Attack,
                                                                5, new ReflectionAction<MpGameScreen>(mGs, "ShootMissile",
                                                                p2.HomePlanet, p1.HomePlanet, MissileType.QuantumBomb)));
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
            p2.CB.LevelUpFunc = new ReflectionAction<Reloaded>(this, "LevelUp", p2);
            p2.CB.LevelDownFunc = new ReflectionAction<Reloaded>(this, "LevelDown", p2);
            p2.CB.MaxTechLevel = 0;
            p2.ComboControl = powerbutton2;
            p2.TargetPicker = selector2;
            p2.FleetBaseSpeed = 2.0f;
        }

        /// <summary>
        /// SchmokManager is a shared singleton, so these values stay in place after this level
        /// unless another level sets them again. Sandcastles assigns the same four properties.
        /// </summary>
        protected override void InitSchmoks()
        {
            SchmokManager.Instance.MaxLength = 4;
            SchmokManager.Instance.SpawnInterval = 1;
            SchmokManager.Instance.TechPercentage = 0;
            SchmokManager.Instance.MaxActiveSchmoks = 8;
        }

        /// <summary>
        /// Called through the LevelUpFunc set in InitPlayers. It reads the player's current tech
        /// level into a local and changes no other state.
        /// </summary>
        public override void LevelUp(Player player)
        {
            int techLevel = player.CB.CurrentTechLevel;
        }

        /// <summary>
        /// Called through the LevelDownFunc set in InitPlayers. Like LevelUp, it only reads
        /// CurrentTechLevel into a local.
        /// </summary>
        public override void LevelDown(Player player)
        {
            int techLevel = player.CB.CurrentTechLevel;
        }
    }
}
