/*
 * Plays queued rumble effects on one gamepad, one at a time, while vibration is on in the config.
 * Activity must run each frame to count effects down and start the next one.
 */
using FlatRedBall.Input;
using FlatRedBall.Utilities;

using Microsoft.Xna.Framework.Input;
using ZenriTec.Config;
using System.Collections.Generic;

namespace ZenriTec.Rumble
{

	public class RumbleController
	{
		private readonly Xbox360GamePad mController;
		private bool mActive;
		private double mFxTimeLeft;
		private readonly Queue<RumbleFx> mFxQueue = new Queue<RumbleFx>();

		public RumbleController(Xbox360GamePad pad)
		{
			this.mController = pad;
		}

		public void Activity()
		{
			if (!ConfigManager.Instance.Vibration)
				return;

			if (mActive)
			{
				// Once the time runs out the motors stop, and the next queued effect starts on the
				// following call.
				mFxTimeLeft -= FlatRedBall.TimeManager.LastSecondDifference;
				if (mFxTimeLeft < 0)
				{
					mActive = false;
					mFxTimeLeft = 0;
					mController.SetVibration(0, 0);
				}
			}
			else
			{
				if (mFxQueue.Count > 0)
				{
					RumbleFx fx = mFxQueue.Dequeue();
					mFxTimeLeft = fx.Duration;
					mActive = true;
					mController.SetVibration(fx.LeftStrength, fx.RightStrength);
				}
			}
		}

		public void AddFx(RumbleFxType type)
		{
			if (!ConfigManager.Instance.Vibration)
				return;
			mFxQueue.Enqueue(RumbleFxLib.Instance.GetFX(type));
		}

		/// <summary>
		/// Stops the motors and drops every pending effect.
		/// </summary>
		public void Reset()
		{
			mController.SetVibration(0, 0);
			mFxQueue.Clear();
			mFxTimeLeft = 0;
			mActive = false;
		} 
	}
}
