/*
 * Holds one participant in a match: a home planet, plus input and feedback objects that a human
 * player uses. The constructor only sets the type and gamepad and, for humans, creates the rumble
 * controller. The combo bar, power button, selector, home planet and AI behaviour are attached
 * afterwards through properties, and AddToManagers skips any that are still null, so it must run
 * after they are set. Activity is called each frame. For a human, it sends gamepad input either to
 * the combo bar or to the target selector, depending on the power button's state. For an AI
 * player, it runs the AI behaviour. In both cases the home planet is updated. Destroy tears down
 * whatever was attached.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Audio;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Graphics.PostProcessing;
using FlatRedBall.Utilities;
using FlatRedBall.F2DAndCollision;

using ZenriTec.Objects.ComboSystem;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.AI;
using ZenriTec.Rumble;
using ZenriTec.Sounds;

namespace ZenriTec.Objects.Game
{
	public class Player
	{
        private Homeworld		mHomePlanet;
        private PlayerType		mType;
        private ComboBar		mCB;
        private Xbox360GamePad	mController;
        private PowerButton     mComboControl;
        private RumbleController mRumbleController;
        private IAIBehaviour	mAIBehaviour;
        private int				mIndex;
        private Selector		mTargetPicker;

        /// <summary>
        /// Paired by index, ten slots each by default. The properties return and replace these
        /// arrays directly, so callers can change entries or swap in arrays of another length.
        /// </summary>
        private double[]			mLevelTopTime   = new double[10];
        private String[]			mLevelTopPlayer = new String[10];

        private int mSpProgress;

        /// <summary>
        /// Starts at 1.0f and is only stored and exposed here.
        /// </summary>
        private float mFleetBaseSpeed = 1.0f;

		/// <summary>
		/// Only a Human type gets a rumble controller. If Type is later changed to Human through
		/// the setter, mRumbleController stays null, and every rumble call below is skipped by its
		/// null check.
		/// </summary>
		public Player(PlayerType pType, Xbox360GamePad controller) 
		{
            mType = pType;
            mController = controller;

            if (mType == PlayerType.Human)
            {
                mRumbleController = new RumbleController(mController);
            }
		}

        /// <summary>
        /// The combo bar, power button and selector are registered only for humans, and only the
        /// power button receives the layers. The home planet is registered for every type.
        /// </summary>
        public void AddToManagers(List<Layer> layers)
        {
            if (mType == PlayerType.Human)
            {
                if (mCB != null)
                {
                    mCB.AddToManagers();
                }

                if (mComboControl != null)
                {
                    mComboControl.AddToManagers(layers);
                }

                if (mTargetPicker != null)
                {
                    mTargetPicker.AddToManagers();
                }
            }

            if (mHomePlanet != null)
            {
                mHomePlanet.AddToManagers();
            }
        }

        public void Activity()
        {
            // A human player with no power button attached skips this whole branch, including the
            // rumble update at its end, and is not treated as AI either.
            if (mType == PlayerType.Human && mComboControl != null)
            {
                // ButtonPushed is edge-triggered, so holding the shoulder button toggles once per
                // press rather than every frame.
                if (mController.ButtonPushed(Xbox360GamePad.Button.LeftShoulder))
                {
                    SoundManager.Instance.PlaySoundFx("Smp028", true);
                    mComboControl.Toggle();

                    // Reads the second entry of the player list, so at least two players must
                    // exist. The argument is true exactly when this toggle has just turned the
                    // power button off.
                    if (PlayerManager.Instance.Players[1].Type != PlayerType.Human)
                    {
                        SchmokManager.Instance.DimActiveSchmoks(!mComboControl.Enabled);
                    }

                    // Leaving combo input clears the partly entered combo and puts the selector
                    // back to picking a source. Entering combo input resets the selector instead.
                    if (mComboControl.Enabled == false)
                    {
                        if (mCB != null)
                        {
                            mCB.ResetInputBar();
                        }

                        if (mTargetPicker != null)
                        {
                            mTargetPicker.EnableSourceSelect();
                        }
                    }
                    else
                    {
                        if (mTargetPicker != null)
                        {
                            mTargetPicker.Reset();
                        }
                    }
                }

                // Enabled is read after any toggle above, so the frame of the press already routes
                // input to the new mode.
                if (mComboControl.Enabled)
                {
                    if (mCB != null)
                    {
                        mCB.Activity(mController);
                    }
                }
                else
                {
                    if (mTargetPicker != null)
                    {
                        // update the cursor
                        if (mController.ButtonDown(FlatRedBall.Input.Xbox360GamePad.Button.LeftTrigger))
                        {
                            // While the left trigger is held, the selector uses a free-moving
                            // cursor. Releasing the trigger falls through to the step-by-step
                            // controls below.
                            mTargetPicker.ToggleCursorMode(true);

                            // The position is clamped to x in [-21, 21] and y in [-12, 12] before
                            // the new velocity is set. Any overshoot from the previous frame's
                            // movement is therefore pulled back on the next frame while the
                            // trigger stays held.
                            if (mTargetPicker.SelectorCursor.X < -21.0f)
                            {
                                mTargetPicker.SelectorCursor.X = -21.0f;
                            }
                            else if (mTargetPicker.SelectorCursor.X > 21.0f)
                            {
                                mTargetPicker.SelectorCursor.X = 21.0f;
                            }

                            // Speed scales with stick tilt. For example, a stick X of 0.5 gives an
                            // XVelocity of 8.0f, and full tilt gives 16.0f.
                            mTargetPicker.SelectorCursor.XVelocity = mController.LeftStick.Position.X * 16.0f;

                            if (mTargetPicker.SelectorCursor.Y < -12.0f)
                            {
                                mTargetPicker.SelectorCursor.Y = -12.0f;
                            }
                            else if (mTargetPicker.SelectorCursor.Y > 12.0f)
                            {
                                mTargetPicker.SelectorCursor.Y = 12.0f;
                            }

                            mTargetPicker.SelectorCursor.YVelocity = mController.LeftStick.Position.Y * 16.0f;

                            // cursor button pushed - let the picker know
                            if (mController.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.LeftStick) ||
                                mController.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.A))
                            {
                                // Clicking the stick or pressing A confirms at the cursor. These
                                // are checked before B, so B is ignored on a frame where A is also
                                // pushed.
                                mTargetPicker.CursorPushed();
                            }
                            else if (mController.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.B))
                            {
                                // cancel the current order (if any)
                                mTargetPicker.CancelOrder();
                            }
                        }
                        else
                        {
                            mTargetPicker.ToggleCursorMode(false);

                            // Zeroing both velocities stops the cursor from drifting with whatever
                            // stick velocity it had when the trigger was released.
                            mTargetPicker.SelectorCursor.XVelocity = 0.0f;
                            mTargetPicker.SelectorCursor.YVelocity = 0.0f;

                            // An else-if chain, so at most one action happens per frame. Priority
                            // runs right, left, A, B, up, down. The stick's AsDPadPushed gives
                            // each direction the same effect as the matching pad button.
                            if (mController.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.DPadRight) ||
                                mController.LeftStick.AsDPadPushed(FlatRedBall.Input.Xbox360GamePad.DPadDirection.Right))
                            {
                                mTargetPicker.MoveNext();
                            }
                            else if (mController.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.DPadLeft) ||
                                mController.LeftStick.AsDPadPushed(FlatRedBall.Input.Xbox360GamePad.DPadDirection.Left))
                            {
                                mTargetPicker.MovePrevious();
                            }
                            else if (mController.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.A))
                            {
                                mTargetPicker.SwitchMode();
                            }
                            else if (mController.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.B))
                            {
                                // cancel the current order (if any)
                                mTargetPicker.CancelOrder();
                            }
                            else if (mController.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.DPadUp) ||
                                mController.LeftStick.AsDPadPushed(FlatRedBall.Input.Xbox360GamePad.DPadDirection.Up))
                            {
                                // Up and down adjust the ship count for the order being built,
                                // through the selector's own increase and decrease methods.
                                mTargetPicker.IncreaseShips();
                            }
                            else if (mController.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.DPadDown) ||
                                mController.LeftStick.AsDPadPushed(FlatRedBall.Input.Xbox360GamePad.DPadDirection.Down))
                            {
                                mTargetPicker.DecreaseShips();
                            }
                        }
                    }
                }

                if (mRumbleController != null)
                {
                    // The rumble controller is advanced once per frame so that queued effects from
                    // AddRumbleFx play out over time.
                    mRumbleController.Activity();
                }
            }
            else if (mType == PlayerType.AI)
            {
                if (mAIBehaviour != null)
                {
                    mAIBehaviour.Activity();
                }
            }            

            // Runs for every player type, after the type-specific input or AI handling.
            if (mHomePlanet != null)
            {
                mHomePlanet.Activity();
            }
        }

        /// <summary>
        /// Requests from non-human players are dropped silently, since they have no rumble
        /// controller.
        /// </summary>
        public void AddRumbleFx(RumbleFxType rumbleType)
        {
            if (mType == PlayerType.Human && mRumbleController != null)
            {
                mRumbleController.AddFx(rumbleType);
            }
        }

        /// <summary>
        /// Passes a satellite whose owner changed on to the selector, so it can update its choices.
        /// Only human players have a selector to update.
        /// </summary>
        public void UpdateSelector(Satellite sat)
        {
            if (mType == PlayerType.Human && mTargetPicker != null)
            {
                mTargetPicker.SatOwnerChange(sat);
            }
        }

        public void ResetRumbleController()
        {
            if (mType == PlayerType.Human && mRumbleController != null)
            {
                mRumbleController.Reset();
            }
        }

        /// <summary>
        /// Each attached component is destroyed and then set to null, so calling Destroy again
        /// skips it. The rumble controller is only reset and kept, because the constructor is the
        /// only place that creates it.
        /// </summary>
        public void Destroy()
        {
            if (mType == PlayerType.Human)
            {
                if (mCB != null)
                {
                    mCB.Destroy();
                    mCB = null;
                }
                if (mComboControl != null)
                {
                    mComboControl.Destroy();
                    mComboControl = null;
                }
                if (mRumbleController != null)
                {
                    mRumbleController.Reset();
                }
                if (mTargetPicker != null)
                {
                    mTargetPicker.Destroy();
                    mTargetPicker = null;
                }
            }

            if (mHomePlanet != null)
            {
                mHomePlanet.Destroy();
                mHomePlanet = null;
            }
        }

        public Homeworld HomePlanet
		{
			get
			{
                return mHomePlanet;
			}
			set
			{
                mHomePlanet = value;
			}
		}

        /// <summary>
        /// Changing the type does not create or remove the rumble controller. Human-only behaviour
        /// still depends on which parts were attached.
        /// </summary>
        public PlayerType Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        public ComboBar CB
		{
			get
			{
                return mCB;
			}
			set
			{
                mCB = value;
			}
		}

		/// <summary>
		/// The rumble controller keeps the gamepad it was given at construction. Replacing the
		/// controller here does not redirect rumble to the new pad.
		/// </summary>
		public Xbox360GamePad Controller
		{
			get
			{
				return mController;
			}
			set
			{
				mController = value;
			}
		}

        /// <summary>
        /// Only used when Type is AI, and only while non-null.
        /// </summary>
        public IAIBehaviour AIBehaviour
        {
            get
            {
                return mAIBehaviour;
            }
            set
            {
                mAIBehaviour = value;
            }
        }

        /// <summary>
        /// Only stored and exposed here; Activity reads player positions from PlayerManager rather
        /// than from this value.
        /// </summary>
        public int Index
        {
            get 
            {
                return mIndex;
            }
            set 
            {
                mIndex = value;
            }
        }

        public int SpProgress
        {
            get { return mSpProgress; }
            set { mSpProgress = value; }
        }

        public double[] LevelTopTime
        {
            get { return mLevelTopTime; }
            set { mLevelTopTime = value; }
        }

        public String[] LevelTopPlayer
        {
            get { return mLevelTopPlayer; }
            set { mLevelTopPlayer = value; }
        }

        /// <summary>
        /// While this power button is null, a human player gets no input handling or rumble updates
        /// in Activity.
        /// </summary>
        public PowerButton ComboControl
        {
            get
            {
                return mComboControl;
            }
            set
            {
                mComboControl = value;
            }
        }

        /// <summary>
        /// Set this before AddToManagers, or the selector is never registered with the managers.
        /// </summary>
        public Selector TargetPicker
        {
            get
            {
                return mTargetPicker;
            }
            set
            {
                mTargetPicker = value;
            }
        }

        public float FleetBaseSpeed
        {
            get
            {
                return mFleetBaseSpeed;
            }
            set
            {
                mFleetBaseSpeed = value;
            }
        }
    }
}
