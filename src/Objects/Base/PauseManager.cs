/*
 * Singleton that pauses and resumes every object registered with it. HandlePause records the
 * current game time, pauses each registered object, calls PlayerManager's ResetRumbleControllers
 * and pauses the instruction engine. HandleUnPause gives each object the time elapsed since then,
 * clears the stamp and resumes the engine, so the two calls are meant to alternate.
 */
using System.Collections.Generic;

using FlatRedBall;
using FlatRedBall.Instructions;
using ZenriTec.Objects.Game;

namespace ZenriTec.Objects.Base
{
    public sealed class PauseManager
    {
        private static readonly PauseManager mInstance = new PauseManager();
        private readonly List<IPausable> mPausables = new List<IPausable>(128);

        private double mPauseTime;

        public static PauseManager Instance
        {
            get
            {
                return mInstance;
            }
        }

        private PauseManager()
        {
        }

        public void AddPausable(IPausable p)
        {
            mPausables.Add(p);
        }

        public void RemovePausable(IPausable p)
        {
            mPausables.Remove(p);
        }

        public void ClearAll()
        {
            mPausables.Clear();
        }

        public void HandlePause()
        {
            mPauseTime = TimeManager.CurrentTime;
            foreach (var p in mPausables)
                p.Pause();
            PlayerManager.Instance.ResetRumbleControllers();

            InstructionManager.PauseEngine();
        }

        public void HandleUnPause()
        {
            // The elapsed time is measured against the stamp from HandlePause; paused at 12.0 and
            // resumed at 15.5, each object receives 3.5 to shift its own timers by.
            var timeDiff = TimeManager.CurrentTime - mPauseTime;
            foreach (var p in mPausables)
                p.UnPause(timeDiff);
            mPauseTime = 0;

            InstructionManager.UnpauseEngine();
        }

        public double PauseTime
        {
            get { return mPauseTime; }
            set { mPauseTime = value; }
        }
    }
}
