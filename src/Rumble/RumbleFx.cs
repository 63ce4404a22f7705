/*
 * Holds one rumble effect: its type, the left and right motor strengths passed to SetVibration,
 * and its duration in seconds, which RumbleController counts down with
 * TimeManager.LastSecondDifference.
 */
using FlatRedBall.Input;
using FlatRedBall.Utilities;

using Microsoft.Xna.Framework.Input;
using ZenriTec.Config;

namespace ZenriTec.Rumble
{
    public class RumbleFx
    {
        private RumbleFxType mType;
        private float mLeftStrength;
        private float mRightStrength;
        private double mDuration;

        /// <summary>
        /// A zero duration still vibrates from one Activity call to the next, since the effect
        /// stops only once its time falls below zero.
        /// </summary>
        public RumbleFx(RumbleFxType type, float leftStr, float rightStr, double duration)
        {
            mType = type;
            mLeftStrength = leftStr;
            mRightStrength = rightStr;
            mDuration = duration;
        }

        public RumbleFxType Type
        {
            get { return this.mType; }
            set { this.mType = value; }
        }
        public float LeftStrength
        {
            get { return this.mLeftStrength; }
            set { this.mLeftStrength = value; }
        }
        public float RightStrength
        {
            get { return this.mRightStrength; }
            set { this.mRightStrength = value; }
        }
        public double Duration
        {
            get { return this.mDuration; }
            set { this.mDuration = value; }
        }
    }
}
