/*
 * Shows ten levels as rotating planets joined in order by particle link lines, with a selection
 * box describing the chosen one. Each frame, Activity reads the pad to move the selection, start a
 * level or go back. Starting a level or going back does not switch screens at once. It sets
 * mNextScreen and plays a loading animation: a black overlay fades in and a loading box moves
 * forward to Z 0. Once the box reaches Z 0, an async load of mNextScreen starts, and when that
 * load reports Done the screen moves on. Initialize must run before AddToManagers, which uses the
 * levels and sprites it creates; Destroy undoes what AddToManagers registered.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using ProjectMercury.Proxies;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Effects;
using ZenriTec.Awardments;
using ZenriTec.Config;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Map;
using ZenriTec.Objects.Base;
using ZenriTec.ParticleEngine;
using System.Linq;
using ZenriTec.Sounds;
using ZenriTec.SunBurn;

namespace ZenriTec.Screens
{
	public class SpLevelSelectScreen : Base.Screen
	{
        //Graphics
        Sprite mLoadingBoxSprite;
        Sprite mBlackBgOverlay;
        SpriteContainer mSBBackGround;
        BaseRenderableEffect mBgMaterial;
        /// <summary>
        /// Starts as mid grey. AnimateBackground changes all three channels by the same amount each
        /// frame, so the colour stays grey while it pulses.
        /// </summary>
        Vector3 mEmissiveColor = new Vector3(0.4f, 0.4f, 0.4f);
        /// <summary>
        /// Per-frame step for the emissive colour. Its sign flips at the bounds in
        /// AnimateBackground.
        /// </summary>
        float mEmissiveChange = 0.005f;

        Levels.SpPlanetSelectBox mSelectionBox = null;
        /// <summary>
        /// Index into mLevels, kept from 0 to 9 by the input handling in Activity.
        /// </summary>
        int mSelectedLevel = 0;

        readonly Level[] mLevels = new Level[10];
        /// <summary>
        /// One link line for each pair of neighbouring levels: line x runs from level x to level x
        /// + 1.
        /// </summary>
        readonly PointToPointProxy[] mLinkLineProxies = new PointToPointProxy[9];

        /// <summary>
        /// Copy of AsyncLoadingState taken under the shared lock at the start of each Activity
        /// call.
        /// </summary>
        Base.AsyncLoadingState mLoadState;
        /// <summary>
        /// Defaults to Running, the first enum value, so input is handled from the first frame.
        /// </summary>
        ScreenState mScreenState;
        string mNextScreen;

        public enum ScreenState
        {
            Running,
            LoadingAnimation,
        }

        /// <summary>
        /// Lets Activity notice the change from trial to full game while this screen is open and
        /// refresh the selection box once.
        /// </summary>
        bool mWasTrial = true;

        public SpLevelSelectScreen()
			: base("SpLevelSelectScreen")
		{
		}

        public override void Initialize(bool addToManagers)
		{
            // Records the trial state at entry, so a later purchase can be detected by comparison.
            mWasTrial = Guide.IsTrialMode;

            // The light rig, environment and background material come from the SunBurn content
            // manager, not from this screen's content manager.
            mLightRig = SunBurnManager.Instance.CM.Load<Scene>("sunburn\\light\\spselectscreen_lr");
            mEnvironment = SunBurnManager.Instance.CM.Load<SceneEnvironment>("sunburn\\environment\\spselectscreen");
            mBgMaterial = SunBurnManager.Instance.CM.Load<BaseRenderableEffect>("sunburn\\material\\spSelectBg");

            mSelectionBox = new Levels.SpPlanetSelectBox(this.ContentManagerName, Layers);

            // Hidden and far behind at Z -200. ShowLoadingAnimation moves it to Z 0, and Activity
            // waits for exactly that Z.
            mLoadingBoxSprite = new Sprite() { Visible = false, Z = -200f };
            AnimationChain lChain = new AnimationChain();
			float lV = 0f;
            // Builds four frames from one texture, each showing a quarter-height band. Frame x
            // covers V from 0.25x to 0.25x + 0.25; for example, frame 2 covers 0.5 to 0.75. At
            // 0.25 s per frame, the loop takes one second.
            for (int x = 0; x < 4; x++)
			{
				lChain.Add( new AnimationFrame( "Content\\sprite\\loadingBoxAni", 0.25f, this.ContentManagerName ) );
				lChain[ x ].TopCoordinate = lV;
				lChain[ x ].BottomCoordinate = lV + 0.25f;
				lChain[ x ].LeftCoordinate = 0f;
				lChain[ x ].RightCoordinate = 1f;
				lV += 0.25f;
			}
			// Computed at Z 0, where the box ends its move. The height uses a quarter of the
			// texture, because one frame shows only one band.
			mLoadingBoxSprite.ScaleX = 0.5f * lChain[ 0 ].Texture.Width / SpriteManager.Camera.PixelsPerUnitAt( 0f );
			mLoadingBoxSprite.ScaleY = 0.5f * ( lChain[ 0 ].Texture.Height * 0.25f ) / SpriteManager.Camera.PixelsPerUnitAt( 0f );
			mLoadingBoxSprite.SetAnimationChain( lChain );
			mLoadingBoxSprite.Animate = true;

            mBlackBgOverlay = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\bgOverlayTransBlack", ContentManagerName) };
            // Sized from the configured resolution, so the overlay covers the whole view at its Z.
            mBlackBgOverlay.ScaleX = 0.5f * ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.ScaleY = 0.5f * ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.Visible = false;

            int mTierProgress = PlayerManager.Instance.Players[0].SpProgress;
            // Progress outside 0 to 10 is reset to 0, which leaves only the first level open.
            if (mTierProgress < 0 || mTierProgress > 10) { mTierProgress = 0; }

            // Level 0 is never locked. Level i is locked while progress is below i, so a progress
            // of 3 opens levels 0 to 3. Levels 2 to 9 also carry TrialLock. Top time and top
            // player come from player 1's arrays at the same index.
            mLevels[0] = new Level(typeof(Levels.Level0Screen).FullName, "model\\p1", false, Layers) { X = -18f, Y = -9f, YRotationVelocity = 0.02f, LevelName = "Into the Unknown",  TopTime = PlayerManager.Instance.Players[0].LevelTopTime[0], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[0]};
            mLevels[1] = new Level(typeof(Levels.Level1Screen).FullName, "model\\p2", (mTierProgress < 1), Layers) { X = -14f, Y = -1.5f, YRotationVelocity = 0.01f, LevelName = "Serious Business", TopTime = PlayerManager.Instance.Players[0].LevelTopTime[1], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[1] };
            mLevels[2] = new Level(typeof(Levels.Level2Screen).FullName, "model\\p3", (mTierProgress < 2), Layers) { X = -18f, Y = 5f, YRotationVelocity = 0.01f, LevelName = "Invasion", TrialLock = true, TopTime = PlayerManager.Instance.Players[0].LevelTopTime[2], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[2] };
            mLevels[3] = new Level(typeof(Levels.Level3Screen).FullName, "model\\p4", (mTierProgress < 3), Layers) { X = -11f, Y = 11f, YRotationVelocity = 0.03f, LevelName = "Fallen", TrialLock = true, TopTime = PlayerManager.Instance.Players[0].LevelTopTime[3], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[3] };
            mLevels[4] = new Level(typeof(Levels.Level4Screen).FullName, "model\\p5", (mTierProgress < 4), Layers) { X = -5f, Y = -7f, YRotationVelocity = 0.02f, LevelName = "Spaceship Landing", TrialLock = true, TopTime = PlayerManager.Instance.Players[0].LevelTopTime[4], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[4] };
            mLevels[5] = new Level(typeof(Levels.Level5Screen).FullName, "model\\p6", (mTierProgress < 5), Layers) { X = 6f, Y = -7f, YRotationVelocity = 0.01f, LevelName = "The Divide", TrialLock = true, TopTime = PlayerManager.Instance.Players[0].LevelTopTime[5], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[5] };
            mLevels[6] = new Level(typeof(Levels.Level6Screen).FullName, "model\\p7", (mTierProgress < 6), Layers) { X = 13f, Y = 11f, YRotationVelocity = 0.03f, LevelName = "Lost", TrialLock = true, TopTime = PlayerManager.Instance.Players[0].LevelTopTime[6], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[6] };
            mLevels[7] = new Level(typeof(Levels.Level7Screen).FullName, "model\\p8", (mTierProgress < 7), Layers) { X = 18f, Y = 5f, YRotationVelocity = 0.03f, LevelName = "Molten Universe", TrialLock = true, TopTime = PlayerManager.Instance.Players[0].LevelTopTime[7], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[7] };
            mLevels[8] = new Level(typeof(Levels.Level8Screen).FullName, "model\\p9", (mTierProgress < 8), Layers) { X = 14f, Y = -1.5f, YRotationVelocity = 0.005f, LevelName = "Miniblast", TrialLock = true, TopTime = PlayerManager.Instance.Players[0].LevelTopTime[8], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[8] };
            mLevels[9] = new Level(typeof(Levels.Level9Screen).FullName, "model\\p10", (mTierProgress < 9), Layers) { X = 18f, Y = -9f, YRotationVelocity = 0.02f, LevelName = "End of Line", TrialLock = true, TopTime = PlayerManager.Instance.Players[0].LevelTopTime[9], TopPlayer = PlayerManager.Instance.Players[0].LevelTopPlayer[9] };
			base.Initialize( false );
		}

        public override void AddToManagers()
        {
            // Four new layers: the overlay goes on the third and the loading box on the fourth, so
            // the box draws above the overlay.
            Layers.Add(SpriteManager.AddLayer());
            Layers.Add(SpriteManager.AddLayer());
            Layers.Add(SpriteManager.AddLayer());
            Layers.Add(SpriteManager.AddLayer()); // topmost
            SpriteManager.AddSprite(mBlackBgOverlay);
            SpriteManager.AddToLayer(mBlackBgOverlay, Layers[2]);
            SpriteManager.AddSprite(mLoadingBoxSprite);
            SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[3]);

            if (mSelectionBox != null)
            {
                mSelectionBox.AddToManagers();
                // Shows the level selected at start, which is level 0 on a fresh screen.
                mSelectionBox.Update(mLevels[mSelectedLevel]);
            }
            
            // No null check is made here, because Initialize fills all ten slots.
            foreach (Objects.Map.Level kLevel in mLevels)
            {
                kLevel.AddToManagers();
            }


            for (int x = 0; x < 9; x++)
            {
                // Each line gets its own effect from the particle manager.
                mLinkLineProxies[x] = new PointToPointProxy(ParticleManager.Instance.GetEffect("LinkLine"));
                mLinkLineProxies[x].Start = new Vector3(mLevels[x].Position.X, mLevels[x].Position.Y, mLevels[x].Position.Z);
                mLinkLineProxies[x].End = new Vector3(mLevels[x + 1].Position.X, mLevels[x + 1].Position.Y, mLevels[x + 1].Position.Z);
                mLinkLineProxies[x].OriginalEffectSize = 800f;
                mLinkLineProxies[x].UseCustomColour = true;
                mLinkLineProxies[x].ReleaseColour = mLevels[x + 1].Locked ? new Vector3(1f, 0.1f, 0.1f) : new Vector3(0f, 1f, 0.6f);
            }

            mSBBackGround = SunBurnManager.Instance.SBSpriteManager.CreateSpriteContainer();
            mSBBackGround.Begin();
            // The background is sized to the screen resolution, measured at Z -5.
            mSBBackGround.Add(mBgMaterial, 
                new Vector2(ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(-5f), ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(-5f)),
                Vector2.Zero, MathHelper.Pi, 0f);
            mSBBackGround.End();
            // Translating to Z 5 and then rotating half a turn about Y moves the container to Z
            // -5, the depth used for its size above.
            mSBBackGround.World = Matrix.CreateTranslation(0f, 0f, 5f) * Matrix.CreateRotationY(MathHelper.Pi);

            SunBurnManager.Instance.SceneInterface.LightManager.Submit(mLightRig);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mSBBackGround);
            SunBurnManager.Instance.Environment = mEnvironment;
            // Turned back off in Destroy.
            SunBurnManager.Instance.FrbOverride = true;

            SoundManager.Instance.StartMusic("darkness");
        }

        public override void Activity(bool firstTimeCalled)
        {
            // The loading state is read once under Base.Screen's lock. The rest of the frame uses
            // this copy, so every branch sees the same value.
            lock (Base.Screen.mLocker)
            {
                mLoadState = this.AsyncLoadingState;
            }

            // Input and animation run only before a load has started. While the load is in
            // progress, only base.Activity runs.
            if (mLoadState == Base.AsyncLoadingState.NotStarted)
            {
                if (mScreenState == ScreenState.Running)
                {
                    // animate background
                    AnimateBackground();
                    // Awards queued for display are drawn on the last layer, which is topmost.
                    AwardmentManager.Instance.HandleAwardQueue(true, Layers[Layers.Count - 1]);

                    Xbox360GamePad lPad = PlayerManager.Instance.Players[0].Controller;

                    // next level
                    if ((lPad.ButtonPushed(Xbox360GamePad.Button.DPadRight) || 
                        lPad.ButtonPushed(Xbox360GamePad.Button.DPadUp) || 
                        lPad.ButtonPushed(Xbox360GamePad.Button.RightTrigger) ||
                        lPad.ButtonPushed(Xbox360GamePad.Button.RightShoulder) ||
                        lPad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Right) ||
                        lPad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Up)) &&
                        mSelectedLevel < 9)
                    {
                        mSelectedLevel++;
                        SoundManager.Instance.PlaySoundFx("step1", true);
                        if (mSelectionBox != null)
                        {
                            mSelectionBox.Update(mLevels[mSelectedLevel]);
                        }
                    }
                    // previous level
                    else if (lPad.ButtonPushed(Xbox360GamePad.Button.DPadLeft) || 
                            lPad.ButtonPushed(Xbox360GamePad.Button.DPadDown) || 
                            lPad.ButtonPushed(Xbox360GamePad.Button.LeftTrigger) ||
                            lPad.ButtonPushed(Xbox360GamePad.Button.LeftShoulder) ||
                            lPad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Left) ||
                            lPad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Down))
                    {
                        // The bound is checked inside the branch, so at level 0 a backward push
                        // plays no step sound.
                        if (mSelectedLevel > 0)
                        {
                            mSelectedLevel--;
                            SoundManager.Instance.PlaySoundFx("step1", true);
                            if (mSelectionBox != null)
                            {
                                mSelectionBox.Update(mLevels[mSelectedLevel]);
                            }
                        }
                    }
                    // start game, level
                    if (lPad.ButtonPushed(Xbox360GamePad.Button.A) || lPad.ButtonPushed(Xbox360GamePad.Button.Start))
                    {
                        // there's levels to play
                        if (mLevels[mSelectedLevel] != null && !mLevels[mSelectedLevel].Locked)
                        {
                            // A trial-locked level in trial mode opens the purchase flow instead
                            // of loading.
                            if (Guide.IsTrialMode && mLevels[mSelectedLevel].TrialLock)
                            {
                                BuyGame();
                            }
                            else
                            {
                                ShowLoadingAnimation();
                                // The load does not start here. Activity starts it on a later
                                // frame, once the loading box has reached Z 0.
                                mNextScreen = mLevels[mSelectedLevel].ScreenName;
                            }
                        }
                        else
                        {
                            // Pressed on a locked level.
                            SoundManager.Instance.PlaySoundFx("Smp012", true);
                        }
                    }
                    else if (lPad.ButtonPushed(Xbox360GamePad.Button.B) || lPad.ButtonPushed(Xbox360GamePad.Button.Back))
                    {
                        ShowLoadingAnimation();
                        // Going back to the main menu uses the same animation and delayed load as
                        // starting a level.
                        mNextScreen = typeof(MainMenuScreen).FullName;
                    }

                    for (int x = 0; x < 9; x++)
                    {
                        // Each link line emits particles for the time elapsed in the last frame.
                        mLinkLineProxies[x].Trigger(TimeManager.LastSecondDifference);
                    }

                    foreach(Level kLevel in mLevels)
                    {
                        kLevel.Rotate();
                    }

                    // star blink effect
                    ParticleManager.Instance.TriggerEffect("blinkyStars", new Vector3(0f, 0f, 0f));

                    // Runs on the first frame after trial mode ends, then clears mWasTrial so it
                    // does not repeat. It refreshes the box so it no longer shows the trial lock.
                    if (!Guide.IsTrialMode && mWasTrial)
                    {
                        if (mSelectionBox != null)
                        {
                            mSelectionBox.Update(mLevels[mSelectedLevel]);
                        }
                        mWasTrial = false;
                    }
                }
                else if (mScreenState == ScreenState.LoadingAnimation && mLoadingBoxSprite.Z == 0f)
                {
                    StartAsyncLoad(mNextScreen);
                }
            }
            else if (mLoadState == Base.AsyncLoadingState.Done)
            {
                // Runs once the async load is Done.
                MoveToScreen(string.Empty);
            }

            // Runs on every frame, whatever the loading or screen state.
            base.Activity(firstTimeCalled);
        }

        public void BuyGame()
        {
            // Player 1's index picks which profile's purchase or sign-in to show.
            PlayerIndex trialIndex = (PlayerIndex)PlayerManager.Instance.Players[0].Index;

            if (PlayerIndexExtensions.CanBuyGame(trialIndex) && Guide.IsTrialMode)
            {
                // The marketplace opens only when the Guide is not already showing. Any exception
                // is swallowed, so the screen keeps running.
                try { if (!Guide.IsVisible) { Guide.ShowMarketplace(trialIndex); } }
                catch { }
            }
            else if (Guide.IsTrialMode)
            {
                SignedInGamer lGamer = Gamer.SignedInGamers[trialIndex];
                // When buying is not possible and player 1 is not signed in to Live, a one-pane,
                // online-only sign-in is offered. A signed-in player who still cannot buy gets no
                // response.
                if (lGamer == null || !lGamer.IsSignedInToLive)
                {
                    try { if (!Guide.IsVisible) { Guide.ShowSignIn(1, true); } }
                    catch { }
                }
            }
        }

		void AnimateBackground()
		{
			// Only material effects have an emissive colour, so other material types leave the
			// background unchanged.
			if ( mBgMaterial is BaseMaterialEffect )
			{
				// The step is applied per frame, not per second. Starting at 0.4 with +0.005, the
				// colour climbs for about 60 frames until it passes 0.7. It then falls by 0.005
				// for about 120 frames to below 0.1, then rises by 0.01 until it passes 0.7 again.
				if ( mEmissiveColor.X > 0.7f )
				{
					mEmissiveChange = -0.005f;
				}
				else if ( mEmissiveColor.X < 0.1f )
				{
					mEmissiveChange = 0.01f;
				}
				mEmissiveColor.X += mEmissiveChange;
				mEmissiveColor.Y += mEmissiveChange;
				mEmissiveColor.Z += mEmissiveChange;

				( mBgMaterial as BaseMaterialEffect ).EmissiveColor = mEmissiveColor;
			}
		}

        void ShowLoadingAnimation()
        {
            // Leaving Running stops input handling. Activity then only waits for the box to reach
            // Z 0.
            mScreenState = ScreenState.LoadingAnimation;
            mBlackBgOverlay.Visible = true;
            // The overlay starts transparent and fades in at 3 alpha per second, reaching full
            // opacity in about a third of a second.
            mBlackBgOverlay.Alpha = 0f;
            mBlackBgOverlay.AlphaRate = 3f;
            mLoadingBoxSprite.Visible = true;
            // Clearing any pending instructions keeps an earlier move from competing with the move
            // to Z 0.
            mLoadingBoxSprite.Instructions.Clear();
            // Moves the box to Z 0 in 0.4 s and keeps X and Y. Reaching Z 0 is what lets Activity
            // start the load.
            InstructionManager.MoveToAccurate(mLoadingBoxSprite, mLoadingBoxSprite.X, mLoadingBoxSprite.Y, 0f, 0.4f);
            SoundManager.Instance.PlaySoundFx("wsh5", false);
        }

        public override void Destroy()
        {
            // Undoes the SunBurn override and the scene submissions made in AddToManagers.
            SunBurnManager.Instance.FrbOverride = false;
            ParticleManager.Instance.Reset();
            SunBurnManager.Instance.SceneInterface.Clear();
            SpriteManager.RemoveSprite(mLoadingBoxSprite);
            SpriteManager.RemoveSprite(mBlackBgOverlay);

            if (mSelectionBox != null) { mSelectionBox.Destroy(); }

            SoundManager.Instance.StopMusic();

            // Levels are destroyed last, just before the base class. Null slots are skipped.
            foreach (Objects.Map.Level kLevel in mLevels.Where(l => (l != null)))
            {
                kLevel.Destroy();
            }
            base.Destroy();
        }
	}
}
