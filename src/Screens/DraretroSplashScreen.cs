/*
 * Shows a logo splash that waits 1.5 seconds, fades in, holds at full opacity for two seconds,
 * then fades out before ending the screen. It hands control to the screen named in the static
 * NextScreen field. A button press on any Xbox 360 gamepad ends the splash early. The first
 * Activity call only starts the timer; later calls run FadingActivity. Fading comes from the
 * sprite's AlphaRate, and this code only watches the resulting Alpha.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.AI.Pathfinding;
using ZenriTec.Screens.Base;
using System.Diagnostics;

namespace ZenriTec.Screens
{
	internal class DraretroSplashScreen : Screen
	{
		private enum SplashScreenState
		{
			None,
			FadingIn,
			ShowingOpaque,
			FadingOut
		}

		const double mTimeToShowOpaque = 2.0;
		SplashScreenState mState;

		Sprite mSpriteToFade;
		private double mTimeOpaqueShowingStarted = -1;

		double mFadeInDelay;
		bool mFadeInDelayComplete;

		/// <summary>
		/// This is static, so it must be set before the splash ends. Every exit path copies it into
		/// the base class's NextScreen.
		/// </summary>
		public static string NextScreen;

		public DraretroSplashScreen()
			: base("DraretroSplashScreen")
		{
		}

		public override void Initialize()
		{
			mSpriteToFade = new Sprite
			{
				Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\draretro_logo", ContentManagerName)
			};
			// Half the texture's pixel size divided by pixels per unit gives the scale at which
			// the logo draws at its native pixel size.
			mSpriteToFade.ScaleX = 0.5f * mSpriteToFade.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSpriteToFade.Z);
			mSpriteToFade.ScaleY = 0.5f * mSpriteToFade.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSpriteToFade.Z);
			mSpriteToFade.Alpha = 0;
			mSpriteToFade.Visible = false;

			SpriteManager.AddSprite(mSpriteToFade);

			SpriteManager.Camera.BackgroundColor = new Microsoft.Xna.Framework.Color(123, 146, 155);
			base.Initialize();
		}

		public override void Activity(bool firstTimeCalled)
		{
			base.Activity(firstTimeCalled);
			if (firstTimeCalled)
			{
				// This is an absolute time. FadingActivity compares CurrentTime against it to end
				// the 1.5-second delay.
				mFadeInDelay = TimeManager.CurrentTime + 1.5;
				mState = SplashScreenState.FadingIn;
			}
			else
			{
				FadingActivity();
			}
		}

		private void FadingActivity()
		{
			switch (mState)
			{
				case SplashScreenState.FadingIn:

					if (!mFadeInDelayComplete && TimeManager.CurrentTime >= mFadeInDelay)
					{
						mFadeInDelayComplete = true;
						mSpriteToFade.Visible = true;
						// At 0.4 per second, alpha climbs from 0 past 0.99 in about 2.5 seconds.
						mSpriteToFade.AlphaRate = 0.4f;
					}

					// Alpha is tested against 0.99 and then clamped to 1, so the hold starts
					// without waiting on an exact value.
					if (mSpriteToFade.Alpha > .99f)
					{
						mSpriteToFade.Alpha = 1.0f;
						mSpriteToFade.AlphaRate = 0.0f;
						mTimeOpaqueShowingStarted = TimeManager.CurrentTime;
						mState = SplashScreenState.ShowingOpaque;
					}
					else if (AnyInputPushed())
					{
						IsActivityFinished = true;
						base.NextScreen = NextScreen;
					}

					break;

				case SplashScreenState.ShowingOpaque:

					if (TimeManager.SecondsSince(mTimeOpaqueShowingStarted) > mTimeToShowOpaque)
					{
						// At -0.5 per second, a full-alpha logo reaches 0 in about 2 seconds.
						mSpriteToFade.AlphaRate = -0.5f;
						mState = SplashScreenState.FadingOut;
					}
					else if (AnyInputPushed())
					{
						IsActivityFinished = true;
						base.NextScreen = NextScreen;
					}

					break;

				case SplashScreenState.FadingOut:

					// While fading out, either reaching zero alpha or any button press ends the
					// screen.
					if (mSpriteToFade.Alpha <= 0 || AnyInputPushed())
					{

						IsActivityFinished = true;
						base.NextScreen = NextScreen;
					}
					break;
			}
		}

		public override void Destroy()
		{
			SpriteManager.RemoveSprite(mSpriteToFade);
			base.Destroy();
		}

		static bool AnyInputPushed()
		{
			return InputManager.Xbox360GamePads.Any(gamePad => gamePad.AnyButtonPushed());
		}
	}
}
