/*
 * Shows a logo splash: after a short delay the logo fades in, holds fully opaque, then fades out,
 * and any gamepad button skips ahead. Every path ends in ShowLoadingAnimation, which fades in a
 * black overlay and moves the loading box to Z 0. Once the box arrives, the screen finishes and
 * hands over to the screen named by the static NextScreen, which must be set beforehand. Activity
 * starts the state machine, and FadingActivity steps through it.
 */
using System.Linq;
using ZenriTec.Config;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using ZenriTec.Screens.Base;
using Microsoft.Xna.Framework.Graphics;

namespace ZenriTec.Screens
{
	internal class FrbSplashScreen : Screen
	{
		private const double mTimeToShowOpaque = 2;
		private SplashScreenState mState;

		private Sprite mSpriteToFade;
		private Sprite mBlackBgOverlay;
		private Sprite mLoadingBoxSprite;

		double mTimeOpaqueShowingStarted = -1;

		private double mFadeInDelay;
		private bool mFadeInDelayComplete;

		public static string NextScreen;

		public FrbSplashScreen()
			: base("FrbSplashScreen")
		{
		}

		public override void Initialize()
		{
			// The last two of these layers hold the overlay and the loading box, so both draw over
			// the logo on layer 0.
			for (int i = 0; i < 4; i++)//<=editor declared layers
				Layers.Add(SpriteManager.AddLayer());

			#region Splash Logo Sprite

			mSpriteToFade = new Sprite();
			mSpriteToFade.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\frblogo512", ContentManagerName);
			mSpriteToFade.ScaleX = 0.5f * mSpriteToFade.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSpriteToFade.Z);
			mSpriteToFade.ScaleY = 0.5f * mSpriteToFade.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSpriteToFade.Z);

			mSpriteToFade.Alpha = 0;
			mSpriteToFade.Visible = false;
			SpriteManager.AddSprite(mSpriteToFade);

			SpriteManager.AddToLayer(mSpriteToFade, Layers[0]);

			#endregion

			#region Background sprite

			mBlackBgOverlay = new Sprite();
			mBlackBgOverlay.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\bgOverlayTransBlack", ContentManagerName);
			// Sized from the configured resolution rather than from a texture, so that it spans
			// the screen.
			mBlackBgOverlay.ScaleX = 0.5f * ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
			mBlackBgOverlay.ScaleY = 0.5f * ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
			mBlackBgOverlay.Visible = false;
			#endregion

			#region Loading sprite

			mLoadingBoxSprite = new Sprite();
            // The frame shows only the bottom quarter of the sheet (top 0.75 to bottom 1), so
            // ScaleY uses a quarter of the texture height.
            mLoadingBoxSprite.SetAnimationChain(new AnimationChain() { 
                new AnimationFrame("Content\\sprite\\loadingBoxAni", 0.25f, ContentManagerName)
                { TopCoordinate = 0.75f, BottomCoordinate = 1f, LeftCoordinate = 0f, RightCoordinate = 1f } });
			mLoadingBoxSprite.ScaleX = 0.5f * mLoadingBoxSprite.CurrentChain[0].Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(0);
			mLoadingBoxSprite.ScaleY = 0.5f * (mLoadingBoxSprite.CurrentChain[0].Texture.Height * 0.25f) / SpriteManager.Camera.PixelsPerUnitAt(0);//this is for a sprite sheet
			mLoadingBoxSprite.Visible = false;
			// The box starts at Z -200 and is later moved to 0; reaching 0 is what ends the
			// screen.
			mLoadingBoxSprite.Z = -200;
			mLoadingBoxSprite.Animate = false;

			#endregion

			SpriteManager.AddSprite(mBlackBgOverlay);
			SpriteManager.AddToLayer(mBlackBgOverlay, Layers[Layers.Count - 2]);
			SpriteManager.AddSprite(mLoadingBoxSprite);
			SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[Layers.Count - 1]);

			base.Initialize();
		}

		public override void Activity(bool firstTimeCalled)
		{
			base.Activity(firstTimeCalled);

			if (firstTimeCalled)
			{
				// The first call only sets things up: the logo appears 1.5 seconds from now.
				mFadeInDelay = TimeManager.CurrentTime + 1.5;
				mState = SplashScreenState.FadingIn;
				return;
			}

			FadingActivity();

		}

		private void FadingActivity()
		{
			switch (mState)
			{
				case SplashScreenState.FadingIn:
					{
						if (!mFadeInDelayComplete && TimeManager.CurrentTime >= mFadeInDelay)
						{
							mFadeInDelayComplete = true;

							mSpriteToFade.Visible = true;
							// At 0.4 per second, alpha goes from 0 to 0.99 in about 2.5 seconds.
							mSpriteToFade.AlphaRate = 0.4f;
						}
						// Input is checked only while the logo is not yet opaque, including during
						// the initial delay, and a press skips straight to loading.
						if (mSpriteToFade.Alpha > 0.99f)
						{
							mSpriteToFade.Alpha = 1;
							mSpriteToFade.AlphaRate = 0f;
							mTimeOpaqueShowingStarted = TimeManager.CurrentTime;
							mState = SplashScreenState.ShowingOpaque;
						}
						else if (AnyInputPushed())
						{
							ShowLoadingAnimation();
						}
					}
					break;
				case SplashScreenState.ShowingOpaque:
					{
						if (TimeManager.SecondsSince(mTimeOpaqueShowingStarted) > mTimeToShowOpaque)
						{
							// After 2 seconds at full opacity, alpha drops at 0.5 per second and
							// takes about 2 seconds to reach 0.
							mSpriteToFade.AlphaRate = -0.5f;
							mState = SplashScreenState.FadingOut;
						}
						else if (AnyInputPushed())
						{
							ShowLoadingAnimation();
						}
					}
					break;
				case SplashScreenState.FadingOut:
					{
						if (mSpriteToFade.Alpha <= 0 || AnyInputPushed())
						{
							ShowLoadingAnimation();
						}
					}
					break;
				case SplashScreenState.LoadingAnimation:
					{
						// Exact equality depends on the move landing on 0. NextScreen here is the
						// static field, copied into the base.
						if (mLoadingBoxSprite.Z == 0)
						{
							IsActivityFinished = true;
							base.NextScreen = NextScreen;
						}
						break;
					}
			}
		}

		public override void Destroy()
		{
			SpriteManager.RemoveSprite(mLoadingBoxSprite);
			SpriteManager.RemoveSprite(mBlackBgOverlay);
			SpriteManager.RemoveSprite(mSpriteToFade);

			foreach (var layer in Layers)
			{
				SpriteManager.RemoveLayer(layer);
			}

			base.Destroy();
		}

		private static bool AnyInputPushed()
		{
			return InputManager.Xbox360GamePads.Any(gamePad => gamePad.AnyButtonPushed());
		}

		private void ShowLoadingAnimation()
		{
			mState = SplashScreenState.LoadingAnimation;
			mSpriteToFade.Visible = false;
			mBlackBgOverlay.Visible = true;
			mBlackBgOverlay.Alpha = 0f;
			// The overlay fades in over about half a second, while the loading box takes 0.4
			// seconds to reach Z 0.
			mBlackBgOverlay.AlphaRate = 2f;

			mLoadingBoxSprite.Visible = true;
			// Pending instructions are cleared so that only this move acts on the box.
			mLoadingBoxSprite.Instructions.Clear();
			InstructionManager.MoveToAccurate(mLoadingBoxSprite, mLoadingBoxSprite.X, mLoadingBoxSprite.Y, 0f, 0.40f);
		}

		private enum SplashScreenState : int
		{
			None, FadingIn, ShowingOpaque, FadingOut, LoadingAnimation
		}
	}
}
