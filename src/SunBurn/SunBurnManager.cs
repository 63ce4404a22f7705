/*
 * Wraps the SunBurn lighting library in one shared instance and combines its rendering with
 * FlatRedBall's. Init must run first: it sets the back buffer to 1280x720 with a 24-bit depth and
 * 8-bit stencil format, no multisampling and no vertical sync. It also builds the content manager,
 * splash component, scene interface and its managers, frame buffers, preferences and wireframe
 * effect. Each frame, Update advances the scene unless paused, and Draw renders the lit scene,
 * then particles, then FlatRedBall. SaveRenderStates and RestoreRenderStates share two saved
 * device states, and ShutDown unloads the scene, the lighting manager and the content manager.
 */
using FlatRedBall;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Rendering.Deferred;
using SynapseGaming.LightingSystem.Rendering.Forward;
using SynapseGaming.LightingSystem.Shadows;
using ZenriTec.Objects.Base;
using ZenriTec.ParticleEngine;

namespace ZenriTec.SunBurn
{
	public sealed class SunBurnManager : IPausable
	{
		#region Fields

		/// <summary>
		/// Created once, when the class is first used; the private constructor keeps it the only
		/// instance.
		/// </summary>
		private static readonly SunBurnManager mInstance = new SunBurnManager();
		private SunburnRenderer mRendererType;

		private ContentManager mCM;
		private GraphicsDeviceManager mGdm;

		private SceneInterface mSceneInterface;
		private SceneState mSceneState;
		private LightingSystemEditor mEditor;
		private SceneEnvironment mEnvironment;
		private LightingSystemPreferences mPreferences;

		private LightingSystemManager mLightingSystemManager;
		private SplashScreenGameComponent mSplashScreenGameComponent;

		private FrameBuffers mFrameBuffers;
		/// <summary>
		/// When true, Draw calls FlatRedBall inside the scene frame even with dynamic range on.
		/// </summary>
		private bool mFrbOverride;
		/// <summary>
		/// While true, Draw skips the particle pass.
		/// </summary>
		private bool mLoading;

		private SynapseGaming.LightingSystem.Rendering.SpriteManager mSpriteManager;

		private Effect mWireFrameFx;

		/// <summary>
		/// Captured by SaveRenderStates and written back to the device by RestoreRenderStates.
		/// </summary>
		private BlendState mOldBlendState;
		private DepthStencilState mOldDepthStencilState;
		#endregion

        #region Properties

        public static SunBurnManager Instance
        {
            get
            {
                return mInstance;
            }
        }

        public SceneInterface SceneInterface
        {
            get { return mSceneInterface; }
			set { mSceneInterface = value; }
        }

		public SceneState SceneState
		{
			get { return mSceneState; }
			set { mSceneState = value; }
		}

		public LightingSystemEditor Editor
		{
			get { return mEditor; }
			set { mEditor = value; }
		}

		public SceneEnvironment Environment
		{
			get { return mEnvironment; }
			set { mEnvironment = value; }
		}

		public LightingSystemPreferences Preferences
		{
			get { return mPreferences; }
			set { mPreferences = value; }
		}

		public LightingSystemManager LightingSystemManager
		{
			get { return mLightingSystemManager; }
			set { mLightingSystemManager = value; }
		}

		public SplashScreenGameComponent SplashScreenGameComponent
		{
			get { return mSplashScreenGameComponent; }
			set { mSplashScreenGameComponent = value; }
		}
        #endregion

	    #region Getters/Setters

        public float X
        {
            get; set;
        }

        public float Y
        {
            get; set;
        }

        public float Z
        {
            get; set;
        }

        public bool UpdateEveryFrame
        {
            get { return true; }
        }

        public bool isPaused
        {
            get; set;
        }
        #endregion

		#region Constructor

		private SunBurnManager()
		{
		}
		#endregion

		#region Methods
		public ContentManager CM
		{
			get { return mCM; }
			set { mCM = value; }
		}

		public SynapseGaming.LightingSystem.Rendering.SpriteManager SBSpriteManager
		{
			get { return mSpriteManager; }
		}

		public GraphicsDeviceManager Gdm
		{
			get { return mGdm; }
		}

		/// <summary>
		/// Must be called once before Update, Draw, EnableHDR or ShutDown, since those use the
		/// scene objects built here.
		/// </summary>
		public void Init(SunburnRenderer rendererType, Game game, GraphicsDeviceManager gdm)
		{
		    mRendererType = rendererType;
		    mGdm = gdm;
		    // The wireframe effect path below is relative to this root, and ShutDown unloads this
		    // manager.
		    mCM = new ContentManager(game.Services) {RootDirectory = "Content"};
			mSplashScreenGameComponent = new SplashScreenGameComponent(game, gdm) {
											ShowDuringDevelopment = true
			                             };
			game.Components.Add(mSplashScreenGameComponent);

			gdm.PreferredBackBufferWidth = 1280;
			gdm.PreferredBackBufferHeight = 720;
			gdm.PreferMultiSampling = false;
			gdm.SynchronizeWithVerticalRetrace = false;
			gdm.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
			// This runs when the device settings are prepared, so it is hooked here, before the
			// device is created from these preferences.
			gdm.PreparingDeviceSettings += PrepareDeviceSettings;

		    mLightingSystemManager = new LightingSystemManager(game.Services, mCM);

			mSceneState = new SceneState();

			mSceneInterface = new SceneInterface(gdm);
			// The flag is true for every SunburnRenderer value except Forward. The render manager
			// this produces is tested below before the deferred options are set.
			mSceneInterface.CreateDefaultManagers(mRendererType != SunburnRenderer.Forward);

			mSpriteManager = new SynapseGaming.LightingSystem.Rendering.SpriteManager(Gdm);
			mSceneInterface.AddManager(mSpriteManager);

			((BaseRenderManager)mSceneInterface.RenderManager).ClearBackBufferEnabled = true;

			mFrameBuffers = new FrameBuffers(gdm,
				DetailPreference.Medium, // Sets the preference for using HDR buffers.
				DetailPreference.Medium);  // Sets the preference for soft buffers.
			// The scene's resource manager is given ownership of the buffers, so they are handled
			// together with the scene's other resources.
			mSceneInterface.ResourceManager.AssignOwnership(mFrameBuffers);

			mSceneInterface.Editor.LaunchKey = Keys.F11;

			// Depth-fill optimisation and occlusion queries are set only when the default render
			// manager is the deferred one.
			if (mSceneInterface.RenderManager is DeferredRenderManager)
			{
				var deferredRenderer = mSceneInterface.RenderManager as DeferredRenderManager;
				deferredRenderer.DepthFillOptimizationEnabled = true;
                deferredRenderer.OcclusionQueryEnabled = false;
			}

			mPreferences = new LightingSystemPreferences
			{
                LightingDetail      = DetailPreference.High,     // per-pixel lighting choice
				EffectDetail        = DetailPreference.Medium,   // HQ or basic custom shaders
				ShadowDetail        = DetailPreference.Low,      // quality of shadows preference
				MaxAnisotropy       = 4,
                PostProcessingDetail = DetailPreference.High,  // sets none/SD/HD preference choice
                ShadowQuality       = 1.0f,                      // quality of shadows preference
				TextureSampling     = SamplingPreference.Anisotropic  // quality of texture (if preferred)
			};

			mWireFrameFx = mCM.Load<Effect>(@"sunburn\material\wireframe");

			// Called last because it needs mSceneInterface and its post-process manager, both set
			// up above.
			EnableHDR();
		}

		public void ShutDown()
		{
			// Unload scene
			mSceneInterface.Clear();
			// The scene is cleared and unloaded before the lighting manager and content manager
			// that supplied its content.
			mSceneInterface.Unload();

			// Unload custom shaders and materials
			mLightingSystemManager.Unload();
			mCM.Unload();
		}

		public void Update()
		{
			// While paused the scene is not advanced, but Draw still renders it.
			if(isPaused == false)
				mSceneInterface.Update(TimeManager.LastUpdateGameTime);
		}

		public void EnableHDR()
		{
			// Without a post-process manager, no HDR processor is added and the call does nothing.
			if(mSceneInterface.PostProcessManager != null)
			{
				var hdrPostProcess = new HighDynamicRangePostProcessor(Gdm);
				mSceneInterface.PostProcessManager.AddPostProcessor(hdrPostProcess);
			}
		}

		/// <summary>
		/// The scene state is begun before the scene interface and ended after it.
		/// FlatRedBallServices.Draw runs once per call: inside the frame when FrbOverride is set or
		/// dynamic range is off, otherwise after both frames have ended. In both cases the render
		/// states are restored first.
		/// </summary>
		public void Draw(Camera camera)
		{
			// Prepare the SceneState for rendering
			mSceneState.BeginFrameRendering(
				camera.View, camera.Projection, TimeManager.LastUpdateGameTime,
				mEnvironment, mFrameBuffers, true);

			mSceneInterface.BeginFrameRendering(mSceneState);

			// Render the entire scene.
			mSceneInterface.RenderManager.Render();

			if (mLoading == false)
			{
				// Particles use FlatRedBall's camera and are drawn after the lit scene but before
				// FlatRedBall's own pass.
				ParticleManager.Instance.Draw(FlatRedBall.SpriteManager.Camera);
			}

			if (mFrbOverride || !mSceneState.Environment.DynamicRangeEnabled)
			{
				RestoreRenderStates();

				// draw meshes and primitives

				FlatRedBallServices.Draw();
			}

			mSceneInterface.EndFrameRendering();
			mSceneState.EndFrameRendering();

			if (!mFrbOverride && mSceneState.Environment.DynamicRangeEnabled)
			{
				RestoreRenderStates();

				// draw meshes and primitives

				FlatRedBallServices.Draw();
			}
		}

		/// <summary>
		/// Records the device's current blend and depth-stencil states so that later restores
		/// return to them.
		/// </summary>
		public void SaveRenderStates()
		{
			mOldBlendState = FlatRedBallServices.GraphicsDevice.BlendState;
			mOldDepthStencilState = FlatRedBallServices.GraphicsDevice.DepthStencilState;
		}

		public void RestoreRenderStates()
		{
			FlatRedBallServices.GraphicsDevice.BlendState = mOldBlendState;
			FlatRedBallServices.GraphicsDevice.DepthStencilState = mOldDepthStencilState;
		}

		public void Destroy()
		{
		}

		/// <summary>
		/// Asks for the platform's default handling of back-buffer contents when render targets
		/// change.
		/// </summary>
		private static void PrepareDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
		{
			e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage =
				RenderTargetUsage.PlatformContents;
		}
		#endregion


		public void Pause()
		{
			// Render states are put back before the pause takes effect, so drawing during the
			// pause uses the saved states.
			RestoreRenderStates();
			isPaused = true;
		}

		public void UnPause(double diff)
		{
			// Clearing the flag lets Update advance the scene again.
			isPaused = false;
		}

		public bool FrbOverride
		{
			get { return mFrbOverride; }
			set { mFrbOverride = value; }
		}

		public Effect WireFrameFx
		{
			get { return mWireFrameFx; }
		}

		public bool Loading
		{
			get { return mLoading; }
			set { mLoading = value; }
		}
	}
}
