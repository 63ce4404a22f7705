/*
 * Collects face-button presses from a gamepad into a short, timed input sequence and shows each
 * press as a button sprite. The sequence is resolved when the gap between presses runs out, the
 * total time runs out, the length limit is reached or Start is pushed. Resolution first tries the
 * ComboManager's direct combos, which also use the D-pad direction held at the first press. If
 * none matches, it asks SchmokManager; if that also fails, it counts a failure. Each result moves
 * the energy bar, the streak multiplier and the on-screen messages. Call AddToManagers before
 * Activity, because the string builders are created there; UnPause folds paused time into the
 * combo clocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Graphics.Animation;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Font;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.FX;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Sounds;
using ZenriTec.Awardments;
using ZenriTec.Screens.Base;
using ZenriTec.Screens.Levels;

namespace ZenriTec.Objects.ComboSystem
{
	public class ComboBar : PositionedObject, IPausable
	{
		/// <summary>
		/// Indexed by mComboSoundToPlay in CheckAndResetInputSequence: 0 is played for a failed
		/// sequence and 1 after SchmokManager accepts one.
		/// </summary>
		private static readonly string[] mSounds = new string[]{ "combofail1", "swish2" };

		private int mStreakCount = 0;
		private int mStreakMultiplier = 1;
		private int mSequenceCount = 0;
		/// <summary>
		/// Seconds allowed between two presses before Activity resolves the sequence.
		/// </summary>
		private double mComboInterval = 0.5;
		/// <summary>
		/// Together with mLastInputTime this stays 0 while no sequence is in progress; Activity
		/// only applies its timeout checks when both are nonzero.
		/// </summary>
		private double mComboStartTime = 0;
		/// <summary>
		/// Seconds from the first press after which the sequence is resolved regardless of further
		/// input.
		/// </summary>
		private double mComboMaxTime = 5;
		/// <summary>
		/// Compared with &gt;= at the start of Activity, so a sequence reaching this many buttons
		/// is resolved on the following call.
		/// </summary>
		private int mComboMaxLength = 5;
		private int mMinComboLength = 1;
		private double mLastInputTime = 0;
		private readonly Sprite mLastComboBox;
		private readonly Text mLastComboName;
		private readonly Text mCurrentTechLevelTxt;
		private readonly Text mMultiplierTxt;
		/// <summary>
		/// Set only on the first press of a sequence and passed to ComboManager on resolution; it
		/// is not cleared between sequences, only overwritten by the next first press.
		/// </summary>
		private DPadDirection mDPadDirection;
		/// <summary>
		/// Button sprites in press order; a sprite's index fixes its horizontal offset.
		/// </summary>
		private readonly List<BtnSprite> mInputComboSpriteSequence = new List<BtnSprite>(8);
		private System.Text.StringBuilder mSequenceBuilder;
		private System.Text.StringBuilder mMultiplierBuilder;
		private string mInputComboSequence;
		private readonly string mCmName;
		private readonly ComboManager mComboManager = new ComboManager();
		private bool mVisible = true;
		private bool mEnergyBarVisible = false;
		private bool mTechBarVisible = false;
		private bool mTechLevelVisible = false;
		private bool mShowMessages = true;
		private bool mButtonSounds = false;
		private bool mComboSounds = false;
		private bool mFailPenalty = true;
		private readonly EnergyBar mEnergyBar;
		private readonly EnergyBar mTechBar;
		private int mEnergyReloadRate = 0;
		private System.Text.StringBuilder mTechLevelBuilder;
		/// <summary>
		/// Energy removed per button when a sequence fails both checks, e.g. 3 buttons × 10 = 30.
		/// </summary>
		private int mFailPenaltyFactor = 10;
		private int mCurrentTechLevel = 0;
		private int mMaxTechLevel = 5;
		private BaseAction mLevelUpFunc;
		private BaseAction mLevelDownFunc;
		private Combo mComboToEvaluate;
		/// <summary>
		/// -1 suppresses the result sound; 0 and 1 index mSounds.
		/// </summary>
		private int mComboSoundToPlay = 0;
		private readonly List<Layer> mLayers;

		public ComboBar(string contentManagerName, bool visible, bool buttonSounds, bool comboSounds, 
			bool energyBarVisible, bool techBarVisible, bool techLevelVisible, List<Layer> layers)
		{
			// Registers first so the pause manager can call Pause and UnPause on this bar; Destroy
			// removes the registration.
			PauseManager.Instance.AddPausable(this);

			mLayers = layers;
			
			mCmName = contentManagerName;
			mShowMessages = mVisible = visible;
			mEnergyBarVisible = energyBarVisible;
			mTechBarVisible = techBarVisible;
			mTechLevelVisible = techLevelVisible;
			mButtonSounds = buttonSounds;
			mComboSounds = comboSounds;

			// Shown only when the bar is visible overall and its own flag is set; it is positioned
			// relative to this object through the attachment.
			mEnergyBar = new EnergyBar("Content\\sprite\\barEmpty", "Content\\sprite\\barFull",
				200, 30, 1000, 0, new Vector3(0.2f, 0.4f, 1), mVisible && mEnergyBarVisible, true, true, mCmName);
			mEnergyBar.AttachTo(this, true);
			mEnergyBar.RelativeX = 3.0f;
			mEnergyBar.RelativeY = 2.0f;

			mTechBar = new EnergyBar("Content\\sprite\\barEmpty", "Content\\sprite\\barFull",
				200, 20, 10, 0, new Vector3(0.3f, 1, 0.3f), mVisible && mTechBarVisible, true, true, mCmName);
			mTechBar.AttachTo(this, true);
			mTechBar.RelativeX = 3.0f;
			mTechBar.RelativeY = 3.5f;

			mCurrentTechLevelTxt = new Text() { Visible = mVisible && mTechLevelVisible };
			mCurrentTechLevelTxt.AttachTo(this, false);
			mCurrentTechLevelTxt.AdjustPositionForPixelPerfectDrawing = true;
			mCurrentTechLevelTxt.SetPixelPerfectScale(SpriteManager.Camera);
			// Runs after SetPixelPerfectScale, so ScaleX already holds the pixel-perfect width
			// that the text is shifted left by.
			mCurrentTechLevelTxt.RelativeX -= mCurrentTechLevelTxt.ScaleX;
			mCurrentTechLevelTxt.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
			mCurrentTechLevelTxt.RelativeY = 4.5f;

			mLastComboBox = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\selectBox", contentManagerName) };
			mLastComboBox.RelativeX = 3f;
			mLastComboBox.RelativeY = 6.5f;
			// Half the texture size in pixels, converted to world units at the sprite's depth,
			// gives a pixel-sized sprite; the height is then halved again.
			mLastComboBox.ScaleX = 0.5f * mLastComboBox.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mLastComboBox.Z);
			mLastComboBox.ScaleY = (0.5f * mLastComboBox.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mLastComboBox.Z)) *0.5f;
			mLastComboBox.AttachTo(this, false);
			// Starts invisible; when a result sets Alpha to 1, the rate of -0.25 per second fades
			// it out over four seconds.
			mLastComboBox.Alpha = 0;
			mLastComboBox.AlphaRate = -0.25f;

			mLastComboName = new Text() { DisplayText = "", Visible = mVisible };
			mLastComboName.AttachTo(mLastComboBox, true);
			mLastComboName.AdjustPositionForPixelPerfectDrawing = true;
			mLastComboName.SetPixelPerfectScale(SpriteManager.Camera);
			mLastComboName.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
			mLastComboName.HorizontalAlignment = FlatRedBall.Graphics.HorizontalAlignment.Center;
			mLastComboName.Alpha = 0;
			mLastComboName.AlphaRate = -0.25f;

			mMultiplierTxt = new Text() { Visible = mVisible };
			mMultiplierTxt.AttachTo(this, false);
			mMultiplierTxt.AdjustPositionForPixelPerfectDrawing = true;
			mMultiplierTxt.SetPixelPerfectScale(SpriteManager.Camera);
			mMultiplierTxt.RelativeX = -1.5f;
			mMultiplierTxt.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
			mMultiplierTxt.RelativeY = 1f;
		}


		public void AddToManagers()
		{
			// A maximum capacity of 8 caps the sequence text at eight characters, so
			// ComboMaxLength has to stay at or below 8 or Append throws.
			mSequenceBuilder = new System.Text.StringBuilder(8, 8);
			mTechLevelBuilder = new System.Text.StringBuilder(32, 32);
			// Holds texts such as "4x" within its four-character limit.
			mMultiplierBuilder = new System.Text.StringBuilder(4, 4);

			mInputComboSequence = mSequenceBuilder.ToString();

			mMultiplierTxt.DisplayText = mMultiplierBuilder.ToString();

			mTechLevelBuilder.Append("Tech Level: ");
			Base.StringBuilderExtensions.Concat(mTechLevelBuilder, mCurrentTechLevel);
			mCurrentTechLevelTxt.DisplayText = mTechLevelBuilder.ToString();

			SpriteManager.AddPositionedObject(this);
			SpriteManager.AddSprite(mLastComboBox);
			mEnergyBar.AddToManagers();
			mTechBar.AddToManagers();
			TextManager.AddText(mCurrentTechLevelTxt);
			TextManager.AddText(mLastComboName);
			TextManager.AddText(mMultiplierTxt);
		}

		/// <summary>
		/// Only affects sprites currently in the sequence; buttons added later get setScale(1) in
		/// Activity.
		/// </summary>
		public void setScale(float x, float y)
		{
			foreach (BtnSprite b in mInputComboSpriteSequence)
			{
				b.Sprite.ScaleX = x;
				b.Sprite.ScaleY = y;
			}
		}
		public void setTint(float r, float g, float b)
		{
			foreach (BtnSprite bs in mInputComboSpriteSequence)
			{
				bs.Sprite.Red = r;
				bs.Sprite.Green = g;
				bs.Sprite.Blue = b;
				bs.Sprite.ColorOperation = ColorOperation.Modulate;
			}
		}

		public void Activity(Xbox360GamePad gamePad)
		{
			// Resolves the pending sequence once one is in progress and any end condition holds;
			// the early return means a press in this same call is not recorded.
			if (mLastInputTime != 0 &&
				mComboStartTime != 0 &&
				((TimeManager.CurrentTime - mLastInputTime > mComboInterval) ||
				(TimeManager.CurrentTime - mComboStartTime > mComboMaxTime) ||
				mInputComboSpriteSequence.Count() >= mComboMaxLength ||
				gamePad.ButtonPushed(Xbox360GamePad.Button.Start)))
			{
				CheckAndResetInputSequence();
				return;
			}

			if (gamePad.ButtonPushed(Xbox360GamePad.Button.A) ||
				gamePad.ButtonPushed(Xbox360GamePad.Button.B) ||
				gamePad.ButtonPushed(Xbox360GamePad.Button.X) ||
				gamePad.ButtonPushed(Xbox360GamePad.Button.Y))
			{
				if (mButtonSounds)
				{
					SoundManager.Instance.PlaySoundFx("click6", true);
				}
				// The first press of a sequence starts both clocks and records the held D-pad
				// direction.
				if (mInputComboSpriteSequence.Count() < 1)
				{
					mComboStartTime = mLastInputTime = TimeManager.CurrentTime;
					// Branches test Down, then Left, Right and Up, so a diagonal is found by
					// whichever arm comes first, e.g. Down with Left gives DownLeft in the first
					// arm.
					if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadDown))
					{
						if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadLeft))
						{
							mDPadDirection = DPadDirection.DownLeft;
						}
						else if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadRight))
						{
							mDPadDirection = DPadDirection.DownRight;
						}
						else
						{
							mDPadDirection = DPadDirection.Down;
						}
					}
					else if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadLeft))
					{
						if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadUp))
						{
							mDPadDirection = DPadDirection.UpLeft;
						}
						else if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadDown))
						{
							mDPadDirection = DPadDirection.DownLeft;
						}
						else
						{
							mDPadDirection = DPadDirection.Left;
						}
					}
					else if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadRight))
					{
						if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadUp))
						{
							mDPadDirection = DPadDirection.UpRight;
						}
						else if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadDown))
						{
							mDPadDirection = DPadDirection.DownRight;
						}
						else
						{
							mDPadDirection = DPadDirection.Right;
						}
					}
					else if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadUp))
					{
						if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadLeft))
						{
							mDPadDirection = DPadDirection.UpLeft;
						}
						else if (gamePad.ButtonDown(Xbox360GamePad.Button.DPadRight))
						{
							mDPadDirection = DPadDirection.UpRight;
						}
						else
						{
							mDPadDirection = DPadDirection.Up;
						}
					}
					else
					{
						mDPadDirection = DPadDirection.None;
					}
				}
				else
				{
					// Later presses only refresh the gap clock; the start time stays fixed for the
					// max-time check.
					mLastInputTime = TimeManager.CurrentTime;
				}
				
				// When several face buttons are pushed in the same frame, only the first in A, B,
				// X, Y order is added.
				var c = ' ';
				if (gamePad.ButtonPushed(Xbox360GamePad.Button.A))
				{
					c = 'A';
				}
				else if (gamePad.ButtonPushed(Xbox360GamePad.Button.B))
				{
					c = 'B';
				}
				else if (gamePad.ButtonPushed(Xbox360GamePad.Button.X))
				{
					c = 'X';
				}
				else if (gamePad.ButtonPushed(Xbox360GamePad.Button.Y))
				{
					c = 'Y';
				}

				if (!char.IsWhiteSpace(c))
				{
					var button = ButtonFactory.Instance.requestButton(c);
					button.Visible = mVisible;
					button.AttachTo(this, false);
					// Buttons sit 2 units apart, so the third press gets RelativeX 4.
					button.RelativeX = mInputComboSpriteSequence.Count() * 2;
					button.setScale(1);
					button.AddToManagers();
					mInputComboSpriteSequence.Add(button);
					mSequenceBuilder.Append(c);
					mInputComboSequence = mSequenceBuilder.ToString();
				}
			}
		}

		/// <summary>
		/// Releases texts, bars, combos and sprites; buttons still in the sequence are returned to
		/// ButtonFactory for reuse.
		/// </summary>
		public void Destroy()
		{
			TextManager.RemoveText(mCurrentTechLevelTxt);
			TextManager.RemoveText(mLastComboName);
			TextManager.RemoveText(mMultiplierTxt);
			mEnergyBar.Destroy();
			mTechBar.Destroy();

			mComboManager.clearAll();
			SpriteManager.RemoveSprite(mLastComboBox);
			SpriteManager.RemovePositionedObject(this);

			foreach (BtnSprite button in mInputComboSpriteSequence)
			{
				button.Detach();
				ButtonFactory.Instance.recycleButton(button);
			}
			PauseManager.Instance.RemovePausable(this);
		}
		public void ResetInputBar()
		{
			// Zeroing both clocks marks that no sequence is in progress, which switches off
			// Activity's timeout check until the next first press.
			mLastInputTime = mComboStartTime = 0;
			foreach (BtnSprite button in mInputComboSpriteSequence)
			{
				button.Detach();
				ButtonFactory.Instance.recycleButton(button);
			}
			mInputComboSpriteSequence.Clear();
			mSequenceBuilder.Length = 0;
			mInputComboSequence = mSequenceBuilder.ToString();

		}



		/// <summary>
		/// Resolves the collected sequence and always ends with ResetInputBar. Direct combos win:
		/// they fail as too slow against their own MaxTime or for lack of energy, and never change
		/// the streak. SchmokManager is consulted only when no combo matched and no D-pad direction
		/// was held; success there raises both counters. Any other outcome clears the streak and
		/// may charge the per-button penalty.
		/// </summary>
		public void CheckAndResetInputSequence()
		{
			mComboSoundToPlay = 0;
			// check for direct combos
			mComboToEvaluate = mComboManager.evaluateSequence(mDPadDirection, mInputComboSequence);
			if (mComboToEvaluate != null)
			{
				// Uses the combo's own MaxTime, which can be tighter than the bar-wide
				// mComboMaxTime.
				if ((TimeManager.CurrentTime - mComboStartTime) > mComboToEvaluate.MaxTime)
				{
					if (mVisible)
					{
						mLastComboName.DisplayText = "Too Slow Fail!!";
						mLastComboName.SetPixelPerfectScale(SpriteManager.Camera);
						mLastComboName.Alpha =
							mLastComboBox.Alpha = 1;
					}
					if (mComboToEvaluate.FailEnergyCost > 0)
					{
						mEnergyBar.Update(-mComboToEvaluate.FailEnergyCost);
					}
				}
				else if (mComboToEvaluate.ActionFunc != null)
				{
					// The energy gate applies only when the combo has both a cost and a fail cost;
					// with FailEnergyCost 0 the action runs even if the bar holds less than
					// EnergyCost.
					if (mComboToEvaluate.EnergyCost > 0 &&
						mComboToEvaluate.FailEnergyCost > 0 &&
						mEnergyBar.Current < mComboToEvaluate.EnergyCost)
					{
						mEnergyBar.Update(-mComboToEvaluate.FailEnergyCost);
					}
					else
					{
						// An executed combo plays no result sound; the too-slow and
						// not-enough-energy paths keep 0 and play the failure sound.
						mComboSoundToPlay = -1;
						mComboToEvaluate.ActionFunc.execute();
						if (mVisible && mShowMessages)
						{
							mLastComboName.DisplayText = mComboToEvaluate.Name;
							mLastComboName.SetPixelPerfectScale(SpriteManager.Camera);
							mLastComboName.Alpha =
								mLastComboBox.Alpha = 1;
						}
						if (mComboToEvaluate.EnergyCost > 0)
						{
							mEnergyBar.Update(-mComboToEvaluate.EnergyCost);
						}
					}
				}
			}
			else if(mDPadDirection == DPadDirection.None && 
					SchmokManager.Instance.evaluateSequence(mInputComboSequence, this))
			{

				// StreakCount counts consecutive accepted sequences; SequenceCount is a running
				// total, reset only through its setter.
				++mStreakCount;
				++mSequenceCount;

				// Unlock notices go on the last layer in mLayers, so the list must not be empty
				// when these counts are reached.
				if (mSequenceCount == 50) AwardmentManager.Instance.Unlock(AwardmentId.ApprenticeCollector, true, mLayers[mLayers.Count-1]);
				if (mSequenceCount == 100) AwardmentManager.Instance.Unlock(AwardmentId.AdvancedCollector, true, mLayers[mLayers.Count-1]);
				if (mSequenceCount == 250) AwardmentManager.Instance.Unlock(AwardmentId.MasterCollector, true, mLayers[mLayers.Count-1]);


				// Thresholds are exact matches, so the multiplier steps to 2 at 15, 3 at 30 and 4
				// at 50, then holds until a failure resets it.
				if (mStreakCount == 15)
				{
					mStreakMultiplier = 2;
					SoundManager.Instance.PlaySoundFx("swish3", true);
					FXManager.Instance.AddExplosion(ExplosionType.Stars, mMultiplierTxt.Position);
					if (ScreenManager.CurrentScreen is GameScreen)
					{
						var screen = ScreenManager.CurrentScreen as GameScreen;
						screen.MainNoticeText.DisplayText = "15 sequences streak ( x2 )";
						screen.MainNoticeText.Alpha = 1;
						screen.MainNoticeText.AlphaRate = -0.4f;
						screen.MainNoticeText.SetPixelPerfectScale(SpriteManager.Camera);
					}

				}
				else if (mStreakCount == 30)
				{
					mStreakMultiplier = 3;
					SoundManager.Instance.PlaySoundFx("swish3", true);
					FXManager.Instance.AddExplosion(ExplosionType.Stars, mMultiplierTxt.Position);
					if (ScreenManager.CurrentScreen is GameScreen)
					{
						var screen = ScreenManager.CurrentScreen as GameScreen;
						screen.MainNoticeText.DisplayText = "30 sequences streak ( x3 )";
						screen.MainNoticeText.Alpha = 1;
						screen.MainNoticeText.SetPixelPerfectScale(SpriteManager.Camera);
					}
				}
				else if (mStreakCount == 50)
				{
					mStreakMultiplier = 4;
					SoundManager.Instance.PlaySoundFx("swish3", true);
					FXManager.Instance.AddExplosion(ExplosionType.Stars, mMultiplierTxt.Position);
					if (ScreenManager.CurrentScreen is GameScreen)
					{
						var screen = ScreenManager.CurrentScreen as GameScreen;
						screen.MainNoticeText.DisplayText = "50 sequences streak ( x4 )";
						screen.MainNoticeText.Alpha = 1;
						screen.MainNoticeText.SetPixelPerfectScale(SpriteManager.Camera);
					}
				}

				mComboSoundToPlay = 1;

			}
			else
			{
				// A failed 4-button sequence with the default factor removes 40 energy and drops
				// the multiplier back to 1.
				mStreakCount = 0;
				mStreakMultiplier = 1;
				if (mFailPenalty)
				{
					mEnergyBar.Update(-(mInputComboSpriteSequence.Count() * mFailPenaltyFactor));
				}
			}
			// Multiplier 3 produces "3x"; at 1 the text is left empty.
			mMultiplierBuilder.Length = 0;
			if (mStreakMultiplier > 1)
			{
				Base.StringBuilderExtensions.Concat(mMultiplierBuilder, mStreakMultiplier);
				mMultiplierBuilder.Append("x");
			}
			mMultiplierTxt.DisplayText = mMultiplierBuilder.ToString();
			
			// A value of -1 skips the sound; otherwise 0 plays the failure sound and 1 the success
			// sound.
			if (mComboSounds && mComboSoundToPlay > -1)
			{
				SoundManager.Instance.PlaySoundFx(mSounds[mComboSoundToPlay], true);
			}
			ResetInputBar();
		}

		/// <summary>
		/// Stops at mMaxTechLevel, adding " (max)" on reaching it; the callback runs only when the
		/// level actually changed.
		/// </summary>
		public void LevelUp()
		{
			if (mCurrentTechLevel < mMaxTechLevel)
			{
				++mCurrentTechLevel;
				mTechLevelBuilder.Length = 0;
				mTechLevelBuilder.Append("Tech Level: ");
				Base.StringBuilderExtensions.Concat(mTechLevelBuilder, mCurrentTechLevel);
				if (mCurrentTechLevel == mMaxTechLevel)
					mTechLevelBuilder.Append(" (max)");
				mCurrentTechLevelTxt.DisplayText = mTechLevelBuilder.ToString();
				if (mLevelUpFunc != null)
					mLevelUpFunc.execute();
			}
		}
		public void LevelDown()
		{
			// Level 0 is the floor; at 0 neither the text nor the callback is touched.
			if (mCurrentTechLevel > 0)
			{
				--mCurrentTechLevel;
				mTechLevelBuilder.Length = 0;
				mTechLevelBuilder.Append("Tech Level: ");
				Base.StringBuilderExtensions.Concat(mTechLevelBuilder, mCurrentTechLevel);
				mCurrentTechLevelTxt.DisplayText = mTechLevelBuilder.ToString();
				if (mLevelDownFunc != null)
					mLevelDownFunc.execute();
			}
		}
		public void Pause()
		{
			isPaused = true;
		}
		/// <summary>
		/// Shifting both clocks by the paused duration keeps paused time from counting toward the
		/// interval or max time; this applies only while a sequence holds characters.
		/// </summary>
		public void UnPause(double diff)
		{
			isPaused = false;
			if (mSequenceBuilder.Length > 0)
			{
				mComboStartTime += diff;
				mLastInputTime += diff;
			}
		}

		public bool isPaused { get; set; }

		public double ComboInterval
		{
			get
			{
				return mComboInterval;
			}
			set
			{
				mComboInterval = value;
			}
		}
		public double ComboMaxTime
		{
			get
			{
				return mComboMaxTime;
			}
			set
			{
				mComboMaxTime = value;
			}
		}
		public int ComboMaxLength
		{
			get
			{
				return mComboMaxLength;
			}
			set
			{
				mComboMaxLength = value;
			}
		}
		public int MinComboLength
		{
			get
			{
				return mMinComboLength;
			}
			set
			{
				mMinComboLength = value;
			}
		}

		public bool Visible
		{
			get
			{
				return mVisible;
			}
			set
			{
				// The tech-level text and both bars also need their own flags; ShowMessages
				// follows this value, and the multiplier text is not changed here.
				mVisible = value;
				mCurrentTechLevelTxt.Visible = mVisible && mTechLevelVisible;
				mLastComboName.Visible = mVisible;
				mEnergyBar.Visible = mVisible && mEnergyBarVisible;
				mTechBar.Visible = mVisible && mTechBarVisible;
				mShowMessages = mVisible;
				foreach (BtnSprite button in mInputComboSpriteSequence)
				{
					button.Sprite.Visible = value;
					SpriteManager.ManualUpdate(button.Sprite);
				}
			}
		}

		public ComboManager Manager
		{
			get
			{
				return mComboManager;
			}
		}


		public bool ButtonSounds
		{
			get { return mButtonSounds; }
			set { mButtonSounds = value; }
		}

		public bool ComboSounds
		{
			get { return mComboSounds; }
			set { mComboSounds = value; }
		}
		public EnergyBar EnergyBar
		{
			get { return mEnergyBar; }
		}
		public EnergyBar TechBar
		{
			get { return mTechBar; }
		}

		public int EnergyReloadRate
		{
			get
			{
				return mEnergyReloadRate;
			}
			set
			{
				mEnergyReloadRate = value;
			}
		}

		public int FailPenaltyFactor
		{
			get
			{
				return mFailPenaltyFactor;
			}
			set
			{
				mFailPenaltyFactor = value;
			}
		}
		
		/// <summary>
		/// Sets the level directly, without refreshing the tech-level text or running either
		/// callback.
		/// </summary>
		public int CurrentTechLevel
		{
			get 
			{
				return mCurrentTechLevel;
			}
			set
			{
				mCurrentTechLevel = value;
			}
		}

		public int MaxTechLevel
		{
			get 
			{
				return mMaxTechLevel;
			}
			set
			{
				mMaxTechLevel = value;
			}
		}

		public BaseAction LevelUpFunc
		{
			get
			{
				return mLevelUpFunc;
			}
			set
			{
				mLevelUpFunc = value;
			}
		}

		public BaseAction LevelDownFunc
		{
			get
			{
				return mLevelDownFunc;
			}
			set
			{
				mLevelDownFunc = value;
			}
		}

		/// <summary>
		/// With multiply set, the amount is scaled by the streak: 10 at a multiplier of 3 adds 30.
		/// </summary>
		public void UpdateEnergyBar(int amount, bool multiply)
		{
			mEnergyBar.Update(multiply ? (amount * mStreakMultiplier) : amount);
		}

		public void UpdateTechBar(int amount, bool multiply)
		{
			mTechBar.Update(multiply ? (amount * mStreakMultiplier) : amount);
		}

		/// <summary>
		/// Only stores the flag; it reaches the text on the next Visible assignment.
		/// </summary>
		public bool TechLevelVisible
		{
			get { return mTechLevelVisible; }
			set { mTechLevelVisible = value; }
		}

		/// <summary>
		/// Only stores the flag; the bar picks it up on the next Visible assignment.
		/// </summary>
		public bool TechBarVisible
		{
			get { return mTechBarVisible; }
			set { mTechBarVisible = value; }
		}
		/// <summary>
		/// Only stores the flag; the bar picks it up on the next Visible assignment.
		/// </summary>
		public bool EnergyBarVisible
		{
			get { return mEnergyBarVisible; }
			set { mEnergyBarVisible = value; }
		}

		public int StreakCount
		{
			get { return mStreakCount; }
			set { mStreakCount = value; }
		}

		public int StreakMultiplier
		{
			get { return mStreakMultiplier; }
			set { mStreakMultiplier = value; }
		}

		public int SequenceCount
		{
			get { return mSequenceCount; }
			set { mSequenceCount = value; }
		}

		public bool ShowMessages
		{
			get { return mShowMessages; }
			set { mShowMessages = value; }
		}

		public bool FailPenalty
		{
			get { return mFailPenalty; }
			set { mFailPenalty = value; }
		}
	}
}
