namespace ZenriTec
{
    #region Using directives

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;

    using FlatRedBall;
    using FlatRedBall.Graphics;
    using FlatRedBall.Audio;

    using global::ZenriTec.ParticleEngine;
    using global::ZenriTec.Sounds;
    using global::ZenriTec.Storage;
    using global::ZenriTec.Screens;
    using global::ZenriTec.Screens.Base;
    using global::ZenriTec.SunBurn;
    using global::ZenriTec.Config;
    using global::ZenriTec.Awardments;

    using global::ZenriTec.Objects.ComboSystem;
    using global::ZenriTec.Screens.Multiplayer;
    using SynapseGaming.LightingSystem.Rendering;
    using SpriteManager = FlatRedBall.SpriteManager;
    using Microsoft.Xna.Framework.Graphics;

    using EasyStorage;
    #endregion

    /// <summary>
    /// This is the main type for your game
    /// </summary>
	public class ZenriTec : Microsoft.Xna.Framework.Game
	{
        private readonly GraphicsDeviceManager mGDM;
        private bool mSunburnSplashFinished;

		public ZenriTec()
		{
			mGDM = new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";
			// Gamer services must be registered here, before Initialize, so the save device and
			// profile features can use them.
			Components.Add(new GamerServicesComponent(this));
		    // The save device is a game component, so it gets updated with the game and is handed
		    // to the storage manager before any screen asks to load or save.
		    var device = new SharedSaveDevice();
            Components.Add(device);
            StorageManager.Instance.InitDevice(device);
		}

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
		{
            // SunBurn is set up before FlatRedBall so its render states can be saved once both
            // have touched the device.
            SunBurnManager.Instance.Init(SunburnRenderer.Forward, this, mGDM);

            // FlatRedBall draws straight to the back buffer here, and SunBurn handles the frame.
            Renderer.UseRenderTargets = false;

            FlatRedBallServices.InitializeFlatRedBall(this, mGDM);
		    // Leaving depth alone stops FlatRedBall from wiping what SunBurn has already drawn
		    // this frame.
		    SpriteManager.Camera.ClearsDepthBuffer = false;
            SpriteManager.Camera.BackgroundColor = new Color(123, 146, 155);
            IsFixedTimeStep = true;

            // These states are captured after both engines are set up, so SunBurn can restore them
            // around its own drawing.
            SunBurnManager.Instance.SaveRenderStates();

            AudioManager.Initialize("Content//Audio//combo.xgs", "Content//Audio//Wave Bank.xwb", "Content//Audio//Sound Bank.xsb");

            FlatRedBallServices.GraphicsOptions.SetResolution(ConfigManager.Instance.ResX, ConfigManager.Instance.ResY);

            AwardmentManager.Instance.Init(FlatRedBallServices.GlobalContentManager);
            MpOptionManager.Instance.Init();
            ButtonFactory.Instance.Init();

            SoundManager.Instance.Init();

            ScreenManager.WarnIfNotEmptyBetweenScreens = false;
            // The chain runs SplashScreen, then FrbSplashScreen, then MainMenuScreen; both links
            // must be set before the first screen starts.
            FrbSplashScreen.NextScreen = typeof(MainMenuScreen).FullName;
            SplashScreen.NextScreen = typeof(FrbSplashScreen).FullName;

			base.Initialize();
		}

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // While the SunBurn splash component is still showing, only the engines tick; screens,
            // awardments and particles wait.
            if (!SplashScreenGameComponent.DisplayComplete)
            {
                FlatRedBallServices.Update(gameTime);
                SunBurnManager.Instance.Update();

                base.Update(gameTime);
                return;
            }

            // This runs once, on the first frame after the SunBurn splash ends, and starts the
            // game's own splash chain.
            if (!mSunburnSplashFinished)
            {
                mSunburnSplashFinished = true;
                ScreenManager.Start(typeof (SplashScreen).FullName);
            }
            
            FlatRedBallServices.Update(gameTime);
            ScreenManager.Activity();
            AwardmentManager.Instance.Activity();
            SunBurnManager.Instance.Update();
            
            ParticleManager.Instance.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // During the SunBurn splash only the components draw, so the scene is not rendered
            // under it.
            if (!SplashScreenGameComponent.DisplayComplete)
            {
                base.Draw(gameTime);
                return;
            }

            SunBurnManager.Instance.Draw(SpriteManager.Camera);

            base.Draw(gameTime);
        }
	}
}
