/*
 * Runs the game's main menu. It waits for any of four gamepads to press Start, claims that pad as
 * player slot 0, then each frame hands that pad to one handler: the main menu window, one of the
 * sub-windows, a confirm box, or a combo bar that turns button sequences into menu actions. There
 * are two set-up paths. Initialize() creates everything and registers it with the sprite, layer
 * and SunBurn managers in one go. Initialize(bool) only creates objects, and AddToManagers then
 * registers those same objects. Choosing a game fades in an overlay and moves a loading box to Z
 * 0; Activity then starts an async load of the chosen screen and moves on once the load reports
 * Done. mScreenState, mMainInputState and mMenuState are shared by all the callbacks, and the
 * power button is toggled in matching pairs around them.
 */
namespace ZenriTec.Screens
{
	#region Using Statements
	
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Diagnostics;
	
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	
	using FlatRedBall;
	using FlatRedBall.Input;
	using FlatRedBall.Audio;
	using FlatRedBall.Instructions;
	using FlatRedBall.Graphics;
	using FlatRedBall.Graphics.Animation;
	using FlatRedBall.Graphics.Particle;
	using SynapseGaming.LightingSystem.Core;
	using SynapseGaming.LightingSystem.Rendering;
	using SpriteManager = FlatRedBall.SpriteManager;
	using SynapseGaming.LightingSystem.Effects;
	
	using global::ZenriTec.Screens.Base;
	using global::ZenriTec.Screens.Windows;
	using global::ZenriTec.ParticleEngine;
	using global::ZenriTec.Objects.ComboSystem;
	using global::ZenriTec.Objects.Game;
	using global::ZenriTec.Objects.Base;
	using global::ZenriTec.Awardments;
	using global::ZenriTec.Sounds;
	using global::ZenriTec.Storage;
	using global::ZenriTec.Config;
	using global::ZenriTec.SunBurn;
	#endregion
	public class MainMenuScreen : Screen
	{
		/// <summary>
		/// Number of sprite layers added on each set-up; the code below places its own sprites on
		/// Layers[1] to Layers[3].
		/// </summary>
		private const int mLayerCount = 8;
		/// <summary>
		/// WaitForController lasts until a pad pushes Start; Running holds while slot 0's pad stays
		/// connected; LoadingAnimation starts when a game is chosen and lasts until the async load
		/// begins.
		/// </summary>
		public enum ScreenState
		{
			WaitForController,
			Running,
			LoadingAnimation
		}
		#region Nested Classes
		/// <summary>
		/// Picks which handler HandleInput passes the pad to; there is one value for each window
		/// and for each confirm box.
		/// </summary>
		public enum InputState
		{
			Main,
			Options,
			Help,
			Extras,
			Credits,
			Awards,
			ConfirmExit,
			ConfirmSpReset
		}
		#endregion

		#region Fields
		/// <summary>
		/// SunBurn sprite container holding the screen-sized background quad, drawn with
		/// mBgMaterial.
		/// </summary>
		SpriteContainer mSBBackGround;
        BaseRenderableEffect mBgMaterial;

        /// <summary>
        /// Loaded in Initialize(bool) and wrapped in a SceneObject by AddToManagers; the full
        /// Initialize loads its title model separately through FlatRedBallServices.
        /// </summary>
        Model mTitleModel;
        SceneObject mTitle;
		ComboBar mComboBar;
		/// <summary>
		/// In trial mode, mTrialBoxSprite shows while the main menu is hidden and mTrialBoxSprite2
		/// shows while it is out; ToggleMainMenu swaps the two.
		/// </summary>
		Sprite mTrialBoxSprite;
        Sprite mTrialBoxSprite2;
        Sprite mPressStartSprite;
		Sprite mLockedTrialBoxSprite;
        /// <summary>
        /// Animated four-frame box that ShowLoadingAnimation moves to Z 0; Activity waits for it to
        /// arrive before loading starts.
        /// </summary>
        Sprite mLoadingBoxSprite;
        /// <summary>
        /// Screen-sized overlay that fades in behind the loading box.
        /// </summary>
        Sprite mBlackBgOverlay;
		
		/// <summary>
		/// HandleMainInput reads its Enabled flag to choose between the combo bar and the main menu
		/// window; every opening or closing path calls Toggle on it.
		/// </summary>
		PowerButton mPowerButton;
		
		MainMenuWindow mMainMenuWindow;
		OptionsWindow mOptionsWindow;
		HelpWindow mHelpWindow;
		CreditsWindow mCreditsWindow;
		ExtrasWindow mExtrasWindow;
		AwardsWindow mAwardsWindow;
		MsgBoxWindow mConfirmExitBox;
		MsgBoxWindow mConfirmResetSpBox;
		
		/// <summary>
		/// True while the main menu window sits at its shown position; only ToggleMainMenu flips
		/// it, and SwitchToWaitForControllerState sets it back to false.
		/// </summary>
		bool mMenuState = false;
		ScreenState mScreenState = ScreenState.WaitForController;
		InputState mMainInputState = InputState.Main;
		/// <summary>
		/// Snapshot of trial mode taken at set-up; Activity compares it with the live flag to
		/// detect a purchase made on this screen and swap the combos once.
		/// </summary>
		private bool mWasTrial;

		/// <summary>
		/// Static, so every instance of the screen shares one counter, and ToggleFpsCounter finds
		/// it in Game.Components again on later visits.
		/// </summary>
		static readonly FrameRateCounter mFpsCounter = new FrameRateCounter(FlatRedBall.FlatRedBallServices.Game);
        // Loading state
        AsyncLoadingState mLoadState;
        /// <summary>
        /// Full type name of the screen to load; set by StartSpGame or StartMpGame and passed to
        /// StartAsyncLoad.
        /// </summary>
        string mNextScreen; // screen to jump to 
		#endregion

		#region Properties
		/// <summary>
		/// Settable, so code holding this screen, such as the windows that receive it in
		/// HandleInput, can change which handler gets the next frame's input.
		/// </summary>
		public InputState MainInputState { get { return mMainInputState; } set { mMainInputState = value; } }
		public bool MenuState { get { return mMenuState; } set { mMenuState = value; } }
		public PowerButton PowerButton {get { return mPowerButton; } }
		#endregion
		
		#region Base and Initialize Methods

        /// <summary>
        /// constructor
        /// </summary>
		public MainMenuScreen() : base("MainMenuScreen") {}

        /// <summary>
        /// Screen initialization, this should only instantiate things
        /// Use <see cref="AddToManagers"/> to Add things to managers
        /// </summary>
        /// <param name="addToManagers">Ignored</param>
		public override void Initialize(bool addToManagers)
		{
            // mLightRig and mEnvironment are kept so AddToManagers can submit them later; nothing
            // here is registered with a manager.
            mLightRig = SunBurnManager.Instance.CM.Load<Scene>("sunburn\\light\\mainscreen_lr");
            mEnvironment = SunBurnManager.Instance.CM.Load<SceneEnvironment>("sunburn\\environment\\mainscreen");
            mBgMaterial = SunBurnManager.Instance.CM.Load<BaseRenderableEffect>("sunburn\\material\\mainBg");
            mTitleModel = SunBurnManager.Instance.CM.Load<Model>("model\\title");

			// Created only; AddToManagers adds them to Layers.
			mMainMenuWindow = new MainMenuWindow(ContentManagerName);
			mOptionsWindow = new OptionsWindow(ContentManagerName);
			mHelpWindow = new HelpWindow(ContentManagerName);
			mExtrasWindow = new ExtrasWindow(ContentManagerName);
			mCreditsWindow = new CreditsWindow(ContentManagerName);
			mAwardsWindow = new AwardsWindow(ContentManagerName);

            // Starts hidden at Z -200. ShowLoadingAnimation moves it to Z 0, and Activity polls
            // for exactly that Z before it starts loading.
            mLoadingBoxSprite = new Sprite{Visible = false, Z = -200.0f};

            // One texture holds four frames stacked vertically. Each pass cuts a quarter of the V
            // range: frame 0 covers 0 to 0.25, frame 1 covers 0.25 to 0.5, and so on to 1. Each
            // frame is shown for 0.25.
            AnimationChain animLoadingBox = new AnimationChain();
            float tempYpos = 0;
            for(int i=0; i<4; i++)
            {
                animLoadingBox.Add(new AnimationFrame("Content\\sprite\\loadingBoxAni", 0.25f, ContentManagerName));
                animLoadingBox[i].TopCoordinate = tempYpos;
                animLoadingBox[i].BottomCoordinate = tempYpos+0.25f;
                animLoadingBox[i].LeftCoordinate = 0;
                animLoadingBox[i].RightCoordinate = 1;
                tempYpos += 0.25f;
            }
            // FlatRedBall scale is half the size, so 0.5 × pixels ÷ pixels-per-unit at Z 0 draws
            // one texel per pixel. Height uses a quarter of the texture because one frame is a
            // quarter. For example, a 256-pixel strip at 8 pixels per unit gives 0.5 × 64 ÷ 8 = 4.
            mLoadingBoxSprite.ScaleX = 0.5f * (animLoadingBox[0].Texture.Width) / (SpriteManager.Camera.PixelsPerUnitAt(0.0f));
            mLoadingBoxSprite.ScaleY = 0.5f * ((animLoadingBox[0].Texture.Height)*0.25f) / (SpriteManager.Camera.PixelsPerUnitAt(0.0f));
            mLoadingBoxSprite.SetAnimationChain(animLoadingBox);
            mLoadingBoxSprite.Animate = true;

            // Scaled from ResX and ResY rather than from the texture, so it covers the whole
            // screen.
            mBlackBgOverlay = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\bgOverlayTransBlack", ContentManagerName) };
            mBlackBgOverlay.ScaleX = 0.5f * ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.ScaleY = 0.5f * ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.Visible = false;

            mTrialBoxSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\trialBox", ContentManagerName), Y = -9 };
            mTrialBoxSprite.ScaleX = 0.5f * mTrialBoxSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite.Z);
            mTrialBoxSprite.ScaleY = 0.5f * mTrialBoxSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite.Z);
            // mScreenState still holds its WaitForController initial value here unless something
            // set it earlier, so both trial boxes start hidden; AddToManagers recomputes
            // mTrialBoxSprite's visibility.
            mTrialBoxSprite.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running && !mMenuState;

            mTrialBoxSprite2 = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\trialBox2", ContentManagerName), Y = -9 };
            mTrialBoxSprite2.ScaleX = 0.5f * mTrialBoxSprite2.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite2.Z);
            mTrialBoxSprite2.ScaleY = 0.5f * mTrialBoxSprite2.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite2.Z);
            mTrialBoxSprite2.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running && mMenuState;

            mPressStartSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\pressStartBox", ContentManagerName), Y = -9 };
            mPressStartSprite.ScaleX = 0.5f * mPressStartSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mPressStartSprite.Z);
            mPressStartSprite.ScaleY = 0.5f * mPressStartSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mPressStartSprite.Z);

			// Left at the default position. LockedMsg makes it visible by raising its alpha.
			mLockedTrialBoxSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\lockedTrialBox", ContentManagerName), };
			mLockedTrialBoxSprite.ScaleX = 0.5f * mLockedTrialBoxSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mLockedTrialBoxSprite.Z);
            mLockedTrialBoxSprite.ScaleY = 0.5f * mLockedTrialBoxSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mLockedTrialBoxSprite.Z);
			
			// Each box is given its handler, HandleExitConfirmInput or HandleResetSpConfirmInput,
			// and fades in at rate 1.3 when shown.
			mConfirmExitBox = new MsgBoxWindow("really exit ?", 300, 150, true, MsgBoxStyle.YesNo, HandleExitConfirmInput, ContentManagerName) { FadeIn = true, FadeInRate = 1.3f};
			mConfirmResetSpBox = new MsgBoxWindow("reset single player progress ?", 300, 150, true, MsgBoxStyle.YesNo, HandleResetSpConfirmInput, ContentManagerName) { FadeIn = true, FadeInRate = 1.3f};

            // Every combo uses DPadDirection.None and names its target method by string through
            // ReflectionAction, so renaming any callback below also means changing its string
            // here.
            mComboBar = new ComboBar(ContentManagerName, true, true, true, false, false, false, Layers) { X = -22, Y = -12, ShowMessages = false };
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Start SP Game", "AA", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "StartSpGame", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Options", "XX", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ShowOptionsWindow", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Help", "YY", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ShowHelpWindow", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Extras", "AB", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ShowExtrasWindow", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Exit Game", "XBX", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ShowExitConfirmBox", null)));
            // additional easter egg
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Fps", "YYAX", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ToggleFpsCounter", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Music", "YYXX", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ToggleRandomMusic", null)));
            // In trial mode, "AAA" opens the marketplace and "BB" only shows the locked notice.
            // Activity replaces both with the full-game "BB" if the trial ends while this screen
            // runs.
            if (Guide.IsTrialMode)
            {
                mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Buy Game", "AAA", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "BuyGame", null)));
                mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Start MP Game", "BB", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "LockedMsg", null)));
            }
            else
            {
                mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Start MP Game", "BB", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "StartMpGame", null)));
            }

            // Placed at (-22, 12) and scaled to 0.4.
            mPowerButton = new PowerButton(ContentManagerName, true, false) { X = -22, Y = 12 };
            mPowerButton.SetScale(0.4f);

			// Every set-up starts with the main menu handler.
			mMainInputState = InputState.Main;

            // Initiate Screen Base stuff
            base.Initialize(false);
        }
		/// <summary>
        /// Full screen initialization, instantiates everything
        /// and adds it to the managers
        /// </summary>
        public override void Initialize()
        {
            SpriteManager.Camera.BackgroundColor = Color.Transparent;

			// Create particle system
			ParticleManager.Instance.Init(SunBurnManager.Instance.Gdm, ParticleRenderer.QuadRenderer);
			// Load options
            StorageManager.Instance.LoadOptions();
			// Load sounds and set volumes according to options
			SoundManager.Instance.UpdateVolumes();
			// Clear all active instructions and flags
            PauseManager.Instance.ClearAll();
			// update trial flag
			mWasTrial = Guide.IsTrialMode;
			
            #region Add layers
            // A fresh set of mLayerCount layers is appended to Layers; the sprites below index
            // into it.
            for (int i = 0; i < mLayerCount; i++)
            {
                Layers.Add(SpriteManager.AddLayer());
            }
            #endregion

            #region Set, determine and update screen state
			// Update player states
            mScreenState = (PlayerManager.Instance.Players[0] == null) ? ScreenState.WaitForController : ScreenState.Running;

			// Check if player needs to login
            if (mScreenState == ScreenState.Running)
            {
                // The slot 0 player's stored pad index picks the gamer. If that gamer is missing
                // or offline, a one-pane, online-only sign-in is opened. This only happens when
                // the Guide is not already showing, and any exception is swallowed, so the menu
                // carries on without sign-in.
                SignedInGamer signedInGamer = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];
                if (signedInGamer == null || !signedInGamer.IsSignedInToLive)
                {
                    try
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(1, true);
                        }
                    }
                    catch { }
                }
            }
            #endregion

            // Set environment, light, materials
            mLightRig = SunBurnManager.Instance.CM.Load<Scene>("sunburn\\light\\mainscreen_lr");
            // The light rig must be submitted for SunBurn to light the title and background.
            SunBurnManager.Instance.SceneInterface.LightManager.Submit(mLightRig);

            SunBurnManager.Instance.Environment = SunBurnManager.Instance.CM.Load<SceneEnvironment>("sunburn\\environment\\mainscreen");
            mBgMaterial = SunBurnManager.Instance.CM.Load<BaseRenderableEffect>("sunburn\\material\\mainBg");

            // The quad is sized from ResX and ResY in units at Z -5. It is pushed to Z 5 and
            // turned 3.14 radians (about a half turn) around Y.
            mSBBackGround = SunBurnManager.Instance.SBSpriteManager.CreateSpriteContainer();
            mSBBackGround.Visibility = ObjectVisibility.Rendered;
            mSBBackGround.Begin();
            mSBBackGround.Add(mBgMaterial, new Vector2((ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(-5)), (ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(-5))), Vector2.Zero, 3.14f,0);
            mSBBackGround.End();
            mSBBackGround.World = Matrix.CreateTranslation(0, 0, 5f) * Matrix.CreateRotationY(3.14f);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mSBBackGround);

            // Create game objects
            Model m = FlatRedBallServices.Load<Model>(@"Content\model\title");
            // UpdateType.None and Z 1 here, while AddToManagers uses Automatic and Z 0.
            mTitle = new SceneObject(m);
            mTitle.UpdateType = UpdateType.None;
            mTitle.World = Matrix.CreateTranslation(-12, 0, 1.0f);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mTitle);

            #region Add to managers
			
			// Windows are created again and added to the layers at once, replacing any made by
			// Initialize(bool).
			mMainMenuWindow = new MainMenuWindow(ContentManagerName);
			mMainMenuWindow.AddToManagers(Layers);
			mOptionsWindow = new OptionsWindow(ContentManagerName);
			mOptionsWindow.AddToManagers(Layers);
			mHelpWindow = new HelpWindow(ContentManagerName);
			mHelpWindow.AddToManagers(Layers);
			mExtrasWindow = new ExtrasWindow(ContentManagerName);
			mExtrasWindow.AddToManagers(Layers);
			mCreditsWindow = new CreditsWindow(ContentManagerName);
			mCreditsWindow.AddToManagers(Layers);
            mAwardsWindow = new AwardsWindow(ContentManagerName);
            mAwardsWindow.AddToManagers(Layers);

            mLoadingBoxSprite = new Sprite{Visible = false, Z = -200.0f};

            AnimationChain animLoadingBox = new AnimationChain();
            float tempYpos = 0;
            for(int i=0; i<4; i++)
            {
                animLoadingBox.Add(new AnimationFrame("Content\\sprite\\loadingBoxAni", 0.25f, ContentManagerName));
                animLoadingBox[i].TopCoordinate = tempYpos;
                animLoadingBox[i].BottomCoordinate = tempYpos+0.25f;
                animLoadingBox[i].LeftCoordinate = 0;
                animLoadingBox[i].RightCoordinate = 1;
                tempYpos += 0.25f;
            }
            mLoadingBoxSprite.ScaleX = 0.5f * (animLoadingBox[0].Texture.Width) / (SpriteManager.Camera.PixelsPerUnitAt(0.0f));
            mLoadingBoxSprite.ScaleY = 0.5f * ((animLoadingBox[0].Texture.Height)*0.25f) / (SpriteManager.Camera.PixelsPerUnitAt(0.0f));
            mLoadingBoxSprite.SetAnimationChain(animLoadingBox);
            mLoadingBoxSprite.Animate = true;
            // Layer 3 puts the loading box above the overlay on layer 2.
            SpriteManager.AddSprite(mLoadingBoxSprite);
            SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[3]);

            // Layer 2 also holds the locked trial box; the trial boxes and Press Start sit on
            // layer 1.
            mBlackBgOverlay = SpriteManager.AddSprite(@"Content\sprite\bgOverlayTransBlack", ContentManagerName, Layers[2]);
            mBlackBgOverlay.ScaleX = 0.5f * ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.ScaleY = 0.5f * ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.Visible = false;

            mTrialBoxSprite = SpriteManager.AddSprite(@"Content\sprite\trialBox", ContentManagerName, Layers[1]);
            mTrialBoxSprite.Y = -9;
            mTrialBoxSprite.ScaleX = 0.5f * mTrialBoxSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite.Z);
            mTrialBoxSprite.ScaleY = 0.5f * mTrialBoxSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite.Z);
            mTrialBoxSprite.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running && !mMenuState;

            mTrialBoxSprite2 = SpriteManager.AddSprite(@"Content\sprite\trialBox2", ContentManagerName, Layers[1]);
            mTrialBoxSprite2.Y = -9;
            mTrialBoxSprite2.ScaleX = 0.5f * mTrialBoxSprite2.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite2.Z);
            mTrialBoxSprite2.ScaleY = 0.5f * mTrialBoxSprite2.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite2.Z);
            mTrialBoxSprite2.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running && mMenuState;

            mPressStartSprite = SpriteManager.AddSprite(@"Content\sprite\pressStartBox", ContentManagerName, Layers[1]);
            mPressStartSprite.Y = -9;
            mPressStartSprite.ScaleX = 0.5f * mPressStartSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mPressStartSprite.Z);
            mPressStartSprite.ScaleY = 0.5f * mPressStartSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mPressStartSprite.Z);
            // Press Start shows only while no pad has been claimed.
            mPressStartSprite.Visible = mScreenState == ScreenState.WaitForController;

            mLockedTrialBoxSprite = SpriteManager.AddSprite(@"Content\sprite\lockedTrialBox", ContentManagerName, Layers[2]);
            mLockedTrialBoxSprite.ScaleX = 0.5f * mLockedTrialBoxSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mLockedTrialBoxSprite.Z);
            mLockedTrialBoxSprite.ScaleY = 0.5f * mLockedTrialBoxSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mLockedTrialBoxSprite.Z);
            // Animate trial box on game launch
            if (!Guide.IsTrialMode)
            {
                mLockedTrialBoxSprite.Visible = false;
            }
            else
            {
                // In trial mode the box stays registered but invisible: its alpha starts at 0 with
                // a falling rate until LockedMsg raises it.
                mLockedTrialBoxSprite.Alpha = 0.0f;
                mLockedTrialBoxSprite.AlphaRate = -0.4f;
            }
			
            mConfirmExitBox = new MsgBoxWindow("really exit ?", 300, 150, true, MsgBoxStyle.YesNo, HandleExitConfirmInput, ContentManagerName) { FadeIn = true, FadeInRate = 1.3f};
            mConfirmExitBox.AddToManagers(Layers);
            mConfirmResetSpBox = new MsgBoxWindow("reset single player progress ?", 300, 150, true, MsgBoxStyle.YesNo, HandleResetSpConfirmInput, ContentManagerName) { FadeIn = true, FadeInRate = 1.3f};
            mConfirmResetSpBox.AddToManagers(Layers);

            mComboBar = new ComboBar(ContentManagerName, true, true, true, false, false, false, Layers) { X = -22, Y = -12, ShowMessages = false };
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Start SP Game", "AA", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "StartSpGame", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Options", "XX", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ShowOptionsWindow", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Help", "YY", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ShowHelpWindow", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Extras", "AB", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ShowExtrasWindow", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Exit Game", "XBX", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ShowExitConfirmBox", null)));
            // additional easter egg
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Fps", "YYAX", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ToggleFpsCounter", null)));
            mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Music", "YYXX", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "ToggleRandomMusic", null)));
            if (Guide.IsTrialMode)
            {
                mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Buy Game", "AAA", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "BuyGame", null)));
                mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Start MP Game", "BB", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "LockedMsg", null)));
            }
            else
            {
                mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Start MP Game", "BB", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "StartMpGame", null)));
            }
			// Registered only after all combos are added.
			mComboBar.AddToManagers();

            mPowerButton = new PowerButton(ContentManagerName, true, false) { X = -22, Y = 12 };
			mPowerButton.AddToManagers(Layers);
            mPowerButton.SetScale(0.4f);
			#endregion

            // Background music starts once set-up is finished.
            SoundManager.Instance.StartMusic("pwn");
            
            // start on main menu layout
			mMainInputState = InputState.Main;

            // Base initialisation runs last, after every object exists and is registered.
            base.Initialize();

        }
		/// <summary>
        /// AddToManagers , this should only add things to managers that have
        /// just been initialised. Use <see cref="Initialize"/> to instantiate things
        /// </summary>
		public override void AddToManagers()
		{
            // Clears paused instructions and flags left by the previous screen before anything new
            // is registered.
            PauseManager.Instance.ClearAll();
			
			mWasTrial = Guide.IsTrialMode;
			
            #region Add layers
            // Layers are appended again on every call, so the Layers indices below refer to the
            // entries added here.
            for (int i = 0; i < mLayerCount; i++)
            {
                Layers.Add(SpriteManager.AddLayer());
            }
            #endregion

            #region Set, determine and update screen state
			// Update player states
            mScreenState = (PlayerManager.Instance.Players[0] == null) ? ScreenState.WaitForController : ScreenState.Running;
            mPressStartSprite.Visible = mScreenState == ScreenState.WaitForController;
            // This ignores mMenuState. The ToggleMainMenu call at the end then flips mMenuState to
            // true, hides this box and shows mTrialBoxSprite2.
            mTrialBoxSprite.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running;
            mPowerButton.Visible = mScreenState == ScreenState.Running;

			// Check if player needs to login
            if (mScreenState == ScreenState.Running)
            {
                // Same sign-in check as in Initialize(): an offline or missing gamer for slot 0's
                // pad gets the sign-in prompt, and failures are swallowed.
                SignedInGamer signedInGamer = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];
                if (signedInGamer == null || !signedInGamer.IsSignedInToLive)
                {
                    try
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(1, true);
                        }
                    }
                    catch { }
                }
            }
            #endregion

            // Add windows and sprites to manager and layers
			mMainMenuWindow.AddToManagers(Layers);
			mOptionsWindow.AddToManagers(Layers);
			mHelpWindow.AddToManagers(Layers);
			mExtrasWindow.AddToManagers(Layers);
			mCreditsWindow.AddToManagers(Layers);
            mAwardsWindow.AddToManagers(Layers);
            // Layer assignment matches Initialize(): 3 for the loading box, 2 for the overlay and
            // locked box, 1 for the trial boxes and Press Start.
            SpriteManager.AddSprite(mLoadingBoxSprite);
            SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[3]);
            SpriteManager.AddSprite(mBlackBgOverlay);
            SpriteManager.AddToLayer(mBlackBgOverlay, Layers[2]);
			SpriteManager.AddSprite(mTrialBoxSprite);
            SpriteManager.AddToLayer(mTrialBoxSprite, Layers[1]);
            SpriteManager.AddSprite(mTrialBoxSprite2);
            SpriteManager.AddToLayer(mTrialBoxSprite2, Layers[1]);
            SpriteManager.AddSprite(mPressStartSprite);
            SpriteManager.AddToLayer(mPressStartSprite, Layers[1]);
            SpriteManager.AddSprite(mLockedTrialBoxSprite);
            SpriteManager.AddToLayer(mLockedTrialBoxSprite, Layers[2]);
            // Animate trial box on game launch
            if (!Guide.IsTrialMode)
            {
                mLockedTrialBoxSprite.Visible = false;
            }
            else
            {
                // Trial mode only: starts invisible and fading, and LockedMsg raises it to full
                // alpha.
                mLockedTrialBoxSprite.Alpha = 0.0f;
                mLockedTrialBoxSprite.AlphaRate = -0.4f;
            }
            mConfirmExitBox.AddToManagers(Layers);
            mConfirmResetSpBox.AddToManagers(Layers);

			mComboBar.AddToManagers();
			mPowerButton.AddToManagers(Layers);

            #region Create Background
            // A new container is built on each call from the cached mBgMaterial, with the same
            // size and transform as in Initialize().
            mSBBackGround = SunBurnManager.Instance.SBSpriteManager.CreateSpriteContainer();
            mSBBackGround.Begin();
            mSBBackGround.Add(mBgMaterial, new Vector2((ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(-5)), (ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(-5))), Vector2.Zero, 3.14f, 0);
            mSBBackGround.End();
            mSBBackGround.World = Matrix.CreateTranslation(0, 0, 5f) * Matrix.CreateRotationY(3.14f);
            #endregion

            #region Create scene
            // Uses the model cached by Initialize(bool); unlike the full Initialize, it updates
            // automatically and sits at Z 0.
            mTitle = new SceneObject(mTitleModel);
            mTitle.UpdateType = UpdateType.Automatic;
            mTitle.World = Matrix.CreateTranslation(-12, 0, 0);
            #endregion

            // Submit all renderables for current frame
            SunBurnManager.Instance.SceneInterface.LightManager.Submit(mLightRig);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mSBBackGround);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mTitle);
            
            SunBurnManager.Instance.Environment = mEnvironment;
            
            // Music restarts on every registration.
            SoundManager.Instance.StartMusic("pwn");
            
			// mMenuState is false at this point, so the menu starts slid into view once a player
			// is in slot 0. In WaitForController it stays out until Start claims a pad.
			if (mScreenState == ScreenState.Running)
				ToggleMainMenu();
		}
        #endregion
        
        #region Destroy Method
        /// <summary>
        /// Destroys everyting created in this screen
        /// </summary>
		public override void Destroy()
		{
            // Particles are reset and the SunBurn scene cleared first, which drops the light rig,
            // background and title submitted during set-up.
            ParticleManager.Instance.Reset();
            SunBurnManager.Instance.SceneInterface.Clear();
			mMainMenuWindow.Destroy();
			mOptionsWindow.Destroy();
			mHelpWindow.Destroy();
			mExtrasWindow.Destroy();
            mAwardsWindow.Destroy();
			mCreditsWindow.Destroy();
			mComboBar.Destroy();
			mPowerButton.Destroy();
			mConfirmExitBox.Destroy();
			mConfirmResetSpBox.Destroy();

			// Each sprite added in set-up is removed here one by one.
			SpriteManager.RemoveSprite(mLockedTrialBoxSprite);
            SpriteManager.RemoveSprite(mPressStartSprite);
            SpriteManager.RemoveSprite(mTrialBoxSprite);
            SpriteManager.RemoveSprite(mTrialBoxSprite2);
            SpriteManager.RemoveSprite(mLoadingBoxSprite);
            SpriteManager.RemoveSprite(mBlackBgOverlay);

			// Music is stopped before the base screen's teardown runs.
			SoundManager.Instance.StopMusic();
		
			base.Destroy();
		}
        #endregion

        #region Async Loading
        private void ShowLoadingAnimation()
        {
            // Switching state first makes Activity stop routing input and start polling the
            // loading box.
            mScreenState = ScreenState.LoadingAnimation;
            mBlackBgOverlay.Visible = true;
            // At an AlphaRate of 2 the overlay goes from 0 to full in 0.5.
            mBlackBgOverlay.Alpha = 0.0f;
            mBlackBgOverlay.AlphaRate = 2.0f;

            mLoadingBoxSprite.Visible = true;
            // Old instructions are cleared so an earlier move cannot fight the new one. The box
            // keeps its X and Y and travels to Z 0 over 0.4.
            mLoadingBoxSprite.Instructions.Clear();
            InstructionManager.MoveToAccurate(mLoadingBoxSprite, mLoadingBoxSprite.X, mLoadingBoxSprite.Y, 0, 0.4f);
            SoundManager.Instance.PlaySoundFx("wsh5", false);
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Start the game
        /// </summary>
        public void StartSpGame()
        {
            ShowLoadingAnimation();
            // The loading animation only begins the wait; StartAsyncLoad reads mNextScreen in a
            // later Activity frame, once the box reaches Z 0.
            mNextScreen = typeof(SpLevelSelectScreen).FullName;
        }
        public void StartMpGame()
        {
            ShowLoadingAnimation();
            // Same flow as StartSpGame, but targets the multiplayer level select; in trial mode
            // the "BB" combo calls LockedMsg instead.
            mNextScreen = typeof(MpLevelSelectScreen).FullName;
        }
		/// <summary>
        /// Show the options menu
		/// </summary>
		public void ShowOptionsWindow()
		{
			// Routes input to the options window, then slides it to ShownPos over 0.5. Its old
			// instructions are cleared first so a leftover slide does not fight this one.
			mMainInputState = InputState.Options;
			mOptionsWindow.Instructions.Clear();
			InstructionManager.MoveToAccurate(mOptionsWindow, mOptionsWindow.ShownPos.X, mOptionsWindow.ShownPos.Y, mOptionsWindow.ShownPos.Z, 0.5);
            // The button is toggled here only while the main menu is hidden; when the menu is out
            // it was already toggled by ToggleMainMenu.
            if (!mMenuState)
            {
                mPowerButton.Toggle();
            }
            SoundManager.Instance.PlaySoundFx("Smp020");
		}
		/// <summary>
		/// Show the help menu
		/// </summary>
		public void ShowHelpWindow()
		{
			// Same show pattern as the options window: set the input state, clear, then slide to
			// ShownPos.
			mMainInputState = InputState.Help;
			mHelpWindow.Instructions.Clear();
			InstructionManager.MoveToAccurate(mHelpWindow, mHelpWindow.ShownPos.X, mHelpWindow.ShownPos.Y, mHelpWindow.ShownPos.Z, 0.5);
            // Toggled only when the main menu is hidden, under the same pairing rule as
            // ShowOptionsWindow.
            if (!mMenuState)
            {
                mPowerButton.Toggle();
            }
            SoundManager.Instance.PlaySoundFx("Smp020");
		}
		/// <summary>
		/// Show the credits menu
		/// </summary>
		public void ShowCreditsWindow()
		{
			// Input goes to the credits window from the next frame on.
			mMainInputState = InputState.Credits;
			mCreditsWindow.Instructions.Clear();
			InstructionManager.MoveToAccurate(mCreditsWindow, mCreditsWindow.ShownPos.X, mCreditsWindow.ShownPos.Y, mCreditsWindow.ShownPos.Z, 0.5);
            if (!mMenuState)
            {
                mPowerButton.Toggle();
            }
            SoundManager.Instance.PlaySoundFx("Smp020");
		}
		/// <summary>
		/// Show the extras menu
		/// </summary>
		public void ShowExtrasWindow()
		{
			// Extras shares the same show pattern; its confirm-reset answers return input here.
			mMainInputState = InputState.Extras;
			mExtrasWindow.Instructions.Clear();
			InstructionManager.MoveToAccurate(mExtrasWindow, mExtrasWindow.ShownPos.X, mExtrasWindow.ShownPos.Y, mExtrasWindow.ShownPos.Z, 0.5);
            if (!mMenuState)
            {
                mPowerButton.Toggle();
            }
			SoundManager.Instance.PlaySoundFx("Smp020");
		}
		/// <summary>
		/// Show the awardments menu
		/// </summary>
		public void ShowAwardsWindow()
		{
            // The awards list shown is whatever SwitchToRunningState last built through
            // UpdateAwards.
            mMainInputState = InputState.Awards;
			mAwardsWindow.Instructions.Clear();
			InstructionManager.MoveToAccurate(mAwardsWindow, mAwardsWindow.ShownPos.X, mAwardsWindow.ShownPos.Y, mAwardsWindow.ShownPos.Z, 0.5);
            if (!mMenuState)
            {
                mPowerButton.Toggle();
            }
			SoundManager.Instance.PlaySoundFx("Smp020");
		}
		/// <summary>
		/// Show the confirm exit box
		/// </summary>
		public void ShowExitConfirmBox()
		{
			// The confirm box is only made visible rather than slid in; its own fade-in handles
			// the appearance.
			SoundManager.Instance.PlaySoundFx("wsh5", true);
			mMainInputState = InputState.ConfirmExit;
			if (!mMenuState)
			{
				mPowerButton.Toggle();
			}
			mConfirmExitBox.Visible = true;
		}
		/// <summary>
		/// Show the confirm sp reset box
		/// </summary>
		public void ShowResetSpConfirmBox()
		{
			SoundManager.Instance.PlaySoundFx("wsh5", true);
			// Routes input to the reset box; both of its answers send input back to Extras.
			mMainInputState = InputState.ConfirmSpReset;
			if (!mMenuState)
			{
				mPowerButton.Toggle();
			}
			mConfirmResetSpBox.Visible = true;
		}
		/// <summary>
		/// Callback for the confirm exit box
		/// </summary>
		public void HandleExitConfirmInput(FlatRedBall.Input.Xbox360GamePad gamePad)
		{
			// A hides the box and exits the game; the input state is left as ConfirmExit.
			if (gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.A)) // A
			{
				mConfirmExitBox.Visible = false;
				SoundManager.Instance.PlaySoundFx("beep3", true);
				ExitGame();
			}
			else if (gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.B)) // B
			{
				mConfirmExitBox.Visible = false;
				mMainInputState = InputState.Main;
				SoundManager.Instance.PlaySoundFx("SFX029", true);
				if (!MenuState)
				{
					mPowerButton.Toggle();
				}
			}
		}
		
		/// <summary>
		/// Callback for the confirm sp reset box
		/// </summary>
		public void HandleResetSpConfirmInput(FlatRedBall.Input.Xbox360GamePad gamePad)
		{
			// A restores the input state and power button before resetting progress, so the menu
			// is consistent even though ResetSpProgress saves to storage.
			if (gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.A)) // A
			{
				mConfirmResetSpBox.Visible = false;
				mMainInputState = InputState.Extras;
				SoundManager.Instance.PlaySoundFx("beep3", true);
				if (!MenuState)
				{
					mPowerButton.Toggle();
				}
				ResetSpProgress();
			}
			else if (gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.B)) // B
			{
				mConfirmResetSpBox.Visible = false;
				mMainInputState = InputState.Extras;
				SoundManager.Instance.PlaySoundFx("SFX029", true);
				if (!MenuState)
				{
					mPowerButton.Toggle();
				}
			}
		}
		/// <summary>
		/// Reset single player game progress
		/// </summary>
		public void ResetSpProgress()
		{
            // Requires a player in slot 0, which holds in Running, the only state in which input
            // reaches this box. Progress is cleared first, then saved.
            PlayerManager.Instance.Players[0].SpProgress = 0x00;
			StorageManager.Instance.SaveSpData();
		}
		/// <summary>
		/// Exit the game
		/// </summary>
        public static void ExitGame()
        {
            // Options are saved before SunBurn is shut down and the game is told to exit.
            StorageManager.Instance.SaveOptions();
            SunBurnManager.Instance.ShutDown();
            FlatRedBallServices.Game.Exit();
        }
		/// <summary>
		/// Toggle the fps counter
		/// </summary>
        public void ToggleFpsCounter()
        {
            // Add and remove use the one static instance, so each call flips the counter on or
            // off.
            if (FlatRedBallServices.Game.Components.Contains(mFpsCounter))
            {
                FlatRedBallServices.Game.Components.Remove(mFpsCounter);
            }
            else
            {
                FlatRedBallServices.Game.Components.Add(mFpsCounter);
            }
        }
		/// <summary>
		/// Toggle random music
		/// </summary>
        public void ToggleRandomMusic()
        {
            // Bound to the "YYXX" combo.
            SoundManager.Instance.StartMusic(string.Empty);
        }
		#endregion
		#region Activity
		/// <summary>
        /// Screen Activity method, called every frame
        /// Manages all input and animations
		/// </summary>
		/// <param name="firstTimeCalled">first call indicator</param>
		public override void Activity(bool firstTimeCalled)
		{
            // A single read under mLocker gives every branch below the same loading state for this
            // frame.
            lock (mLocker)
            {
                mLoadState = AsyncLoadingState;
            }
            // While loading has started but is not yet Done, neither branch runs and only the base
            // Activity is called.
            if (mLoadState == AsyncLoadingState.NotStarted)
            {
                #region Non Static Particle Effects
                // Triggered on every menu frame, not only the first.
                ParticleManager.Instance.TriggerEffect("ScreenMidLine", new Vector3(0, 0, 0));
                ParticleManager.Instance.TriggerEffect("MainSubTitle", new Vector3(-6, -4, 0));
                ParticleManager.Instance.TriggerEffect("blinkyStars", new Vector3(0, 0, 0));
                #endregion

                // Handling of non-gamepad specific input
                if (mScreenState == ScreenState.WaitForController)
                {
                    // Pads 0 to 3 are checked in order and the first connected pad with Start
                    // pushed claims the screen. The break stops a second pad from claiming it in
                    // the same frame: if pads 1 and 3 both push Start, pad 1 wins.
                    for (int i = 0; i < 4; i++)
                    {
                        if (InputManager.Xbox360GamePads[i].IsConnected)
                        {
                            if (InputManager.Xbox360GamePads[i].ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.Start))
                            {
                                SwitchToRunningState(InputManager.Xbox360GamePads[i], i);
                                break;
                            }
                        }
                    }
                }
                // Handling of gamepad specific input 
                else if (mScreenState == ScreenState.Running)
                {
                    // The trial ended while the menu was open: the trial combos are swapped for
                    // the full-game "BB" and both trial boxes are hidden. Clearing mWasTrial makes
                    // this run only once.
                    if (!Guide.IsTrialMode && mWasTrial)
                    {
                        mComboBar.Manager.removeCombo(DPadDirection.None, "AAA");
                        mComboBar.Manager.removeCombo(DPadDirection.None, "BB");
                        mComboBar.Manager.addCombo(DPadDirection.None, new Combo("Start MP Game", "BB", 0, 0, ComboType.Menu, 5.0f, new ReflectionAction<MainMenuScreen>(this, "StartMpGame", null)));
                        mTrialBoxSprite.Visible = false;
                        mTrialBoxSprite2.Visible = false;
                        mWasTrial = false;
                    }

                    // A disconnect of slot 0's pad drops back to waiting, and the return skips
                    // base.Activity for this frame.
                    Xbox360GamePad gamePad = PlayerManager.Instance.Players[0].Controller;
                    if (!gamePad.IsConnected)
                    {
                        SwitchToWaitForControllerState();
                        return;
                    }
                    else
                    {
                        HandleInput(gamePad);
                    }
                }
                else if (mScreenState == ScreenState.LoadingAnimation)
                {
                    // The loading box's move from ShowLoadingAnimation ends at Z 0; loading starts
                    // only once it has arrived.
                    if (mLoadingBoxSprite.Z == 0)
                    {
                        StartAsyncLoad(mNextScreen);
                    }
                }
            }
            else if (mLoadState == AsyncLoadingState.Done)
            {
                // Loading is finished, so the screen hands over through MoveToScreen.
                MoveToScreen(string.Empty);
            }

            // Call Base Screen's Activity
            base.Activity(firstTimeCalled);
		}
		#endregion
		/// <summary>
		/// Handles all menu-relevant input
		/// </summary>
		/// <param name="gamePad">player's controller</param>
		private void HandleInput(Xbox360GamePad gamePad)
		{
			// While the Guide overlay is showing, no menu input is processed, so presses made
			// inside the Guide do not also drive the menu.
			if (Guide.IsVisible)
			{
				return;
			}
			
			// Exactly one handler receives the pad each frame, chosen by mMainInputState.
			switch (mMainInputState)
			{
				case InputState.Main:
					HandleMainInput(gamePad);
					break;
				case InputState.Options:
					mOptionsWindow.HandleInput(gamePad, this);
					break;
				case InputState.Help:
					mHelpWindow.HandleInput(gamePad, this);
					break;
				case InputState.Extras:
					mExtrasWindow.HandleInput(gamePad, this);
					break;
				case InputState.Credits:
					mCreditsWindow.HandleInput(gamePad, this);
					break;
                case InputState.Awards:
                    mAwardsWindow.HandleInput(gamePad, this);
                    break;
				case InputState.ConfirmExit:
					mConfirmExitBox.HandleInput(gamePad, this);
					break;
				case InputState.ConfirmSpReset:
					mConfirmResetSpBox.HandleInput(gamePad, this);
					break;
			}
		}
		/// <summary>
		/// Handle main input
		/// </summary>
		/// <param name="gamePad">player's controller</param>
		private void HandleMainInput(Xbox360GamePad gamePad)
		{
			// Toggle main menu
			if (gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.LeftShoulder)) // LB
			{
				ToggleMainMenu();
			}
			
			// With the button enabled the combo bar reads sequences; otherwise the main menu
			// window reads the pad.
			if (mPowerButton.Enabled)
			{
				mComboBar.Activity(gamePad);
			}
			else
			{
			    mMainMenuWindow.HandleInput(gamePad, this);
			}
		}
		/// <summary>
		/// Toggle the main menu in and out of view
		/// </summary>
		private void ToggleMainMenu()
		{
			// Both branches clear old slides, move the window over 0.5, toggle the power button
			// and play a sound; they differ only in the target position and sound.
			if (mMenuState)
			{
				mMainMenuWindow.Instructions.Clear();
				InstructionManager.MoveToAccurate(mMainMenuWindow, mMainMenuWindow.HiddenPos.X, mMainMenuWindow.HiddenPos.Y, mMainMenuWindow.HiddenPos.Z, 0.5);
				mPowerButton.Toggle();
				SoundManager.Instance.PlaySoundFx("SFX029");
			}
			else
			{
				mMainMenuWindow.Instructions.Clear();
				InstructionManager.MoveToAccurate(mMainMenuWindow, mMainMenuWindow.ShownPos.X, mMainMenuWindow.ShownPos.Y, mMainMenuWindow.ShownPos.Z, 0.5);
				mPowerButton.Toggle();
				SoundManager.Instance.PlaySoundFx("Smp020");
			}
			
			// Flipped after the move, so the test above read the old value. For example, false
			// slides to ShownPos and then becomes true.
			mMenuState = !mMenuState;
			
			// Trial boxes follow the new value: with the menu out, mTrialBoxSprite hides and
			// mTrialBoxSprite2 shows.
			if (Guide.IsTrialMode)
			{
				mTrialBoxSprite.Visible = !mMenuState;
                mTrialBoxSprite2.Visible = mMenuState;
			}
		}
		/// <summary>
		/// Show trial game locked message
		/// </summary>
		public void LockedMsg()
		{
			// Full alpha makes the box appear; the AlphaRate of -0.4 set at set-up then fades it
			// from 1 to 0 in 2.5.
			if (Guide.IsTrialMode)
			{
				SoundManager.Instance.PlaySoundFx("Smp012", true);
				mLockedTrialBoxSprite.Alpha = 1.0f;
			}
		}
		
		/// <summary>
		/// Switch to running state
		/// </summary>
		private void SwitchToRunningState(Xbox360GamePad gamePad, int playerIndex)
		{
			// A pad whose gamer is missing or offline only gets the sign-in prompt, the state
			// stays WaitForController, and Start must be pushed again after signing in.
			SignedInGamer signedInGamer = Gamer.SignedInGamers[(PlayerIndex)playerIndex];
			
			if (signedInGamer == null || !signedInGamer.IsSignedInToLive)
			{
				try
				{
					if (!Guide.IsVisible)
					{
						Guide.ShowSignIn(1, true);
					}
				}
				catch { }
			}
			else
			{
				// The claimed pad becomes slot 0 and keeps its pad number as Index; later sign-in
				// and marketplace calls read that Index.
				PlayerManager.Instance.addPlayer(new Player(PlayerType.Human, gamePad) { Index = playerIndex }, 0);
	
				mPressStartSprite.Visible = false;
                mTrialBoxSprite.Visible = Guide.IsTrialMode && !mMenuState;
                mTrialBoxSprite2.Visible = Guide.IsTrialMode && mMenuState;
				mPowerButton.Visible = true;
				// Single-player data is loaded before awardment states are updated and the awards
				// window rebuilt.
				StorageManager.Instance.LoadSpData();
                AwardmentManager.Instance.UpdateAwardmentStates();
                mAwardsWindow.UpdateAwards(Layers);
				// Running is set before ToggleMainMenu, which finds mMenuState false and slides
				// the menu in.
				mScreenState = ScreenState.Running;
				
                ToggleMainMenu();
			}
		}
		/// <summary>
		/// Switch to wait for controller state
		/// </summary>
		private void SwitchToWaitForControllerState()
		{
			SoundManager.Instance.PlaySoundFx("SFX029");
			
			// Every window is sent to its hidden position whatever is currently open; existing
			// instructions are not cleared first.
			InstructionManager.MoveToAccurate(mMainMenuWindow, mMainMenuWindow.HiddenPos.X, mMainMenuWindow.HiddenPos.Y, mMainMenuWindow.HiddenPos.Z, 0.5);
			InstructionManager.MoveToAccurate(mOptionsWindow, mOptionsWindow.HiddenPos.X, mOptionsWindow.HiddenPos.Y, mOptionsWindow.HiddenPos.Z, 0.5);
			InstructionManager.MoveToAccurate(mHelpWindow, mHelpWindow.HiddenPos.X, mHelpWindow.HiddenPos.Y, mHelpWindow.HiddenPos.Z, 0.5);
			InstructionManager.MoveToAccurate(mExtrasWindow, mExtrasWindow.HiddenPos.X, mExtrasWindow.HiddenPos.Y, mExtrasWindow.HiddenPos.Z, 0.5);
			InstructionManager.MoveToAccurate(mAwardsWindow, mAwardsWindow.HiddenPos.X, mAwardsWindow.HiddenPos.Y, mAwardsWindow.HiddenPos.Z, 0.5);
			InstructionManager.MoveToAccurate(mCreditsWindow, mCreditsWindow.HiddenPos.X, mCreditsWindow.HiddenPos.Y, mCreditsWindow.HiddenPos.Z, 0.5);
			
			// Emptying slot 0 is what lets the Start poll in Activity claim a pad again.
			PlayerManager.Instance.Players[0] = null;
			
			// Power button enabled and Press Start shown.
			mPowerButton.Enabled = mPressStartSprite.Visible = true;
			// mMenuState returns to false, so the ToggleMainMenu in the next SwitchToRunningState
			// slides the menu back in.
			mTrialBoxSprite.Visible = mTrialBoxSprite2.Visible = mPowerButton.Visible = mMenuState = false;
			mConfirmExitBox.Visible = mConfirmResetSpBox.Visible = false;
			mScreenState = ScreenState.WaitForController;
			mMainInputState = InputState.Main;
		}
		/// <summary>
		/// Buy the game if possible
		/// </summary>
		public void BuyGame()
		{
            // Uses the stored pad index of the slot 0 player, so it needs Running state.
            PlayerIndex playerIndex = (PlayerIndex)PlayerManager.Instance.Players[0].Index;
            // The marketplace opens only when the gamer may buy and the game is still a trial; an
            // already visible Guide or any exception leaves things as they are.
            if (playerIndex.CanBuyGame() && Guide.IsTrialMode)
            {
                try
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.ShowMarketplace(playerIndex);
                    }
                }
                catch { }
            }
            else if (Guide.IsTrialMode)
            {
                // A gamer who cannot buy gets the sign-in prompt only if missing or offline; a
                // signed-in gamer who cannot buy gets no response.
                SignedInGamer signedInGamer = Gamer.SignedInGamers[playerIndex];
                if (signedInGamer == null || !signedInGamer.IsSignedInToLive)
                {
                    try
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(1, true);
                        }
                    }
                    catch { }
                }
            }
		}
	}
}
