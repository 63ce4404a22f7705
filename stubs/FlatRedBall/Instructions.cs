// Stand-in for FlatRedBall.Instructions: timed instructions kept in each object's Instructions
// list and run by FlatRedBallServices.Update for managed objects; engine pause and resume.
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;

namespace FlatRedBall.Instructions
{
    public abstract class Instruction
    {
        internal double mTime;
        internal bool mFrozen;
        internal abstract void Execute();
    }

    public class InstructionList : List<Instruction> { }

    // Calls the named method (private too) on the target once TimeManager.CurrentTime reaches the time.
    public class MethodInstruction<T> : Instruction
    {
        readonly T mTarget;
        readonly string mMethod;
        readonly object[] mArguments;

        public MethodInstruction(T target, string methodName, object[] arguments, double timeToExecute)
        {
            mTarget = target;
            mMethod = methodName;
            mArguments = arguments;
            mTime = timeToExecute;
        }

        internal override void Execute() =>
            typeof(T).GetMethod(mMethod, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(mTarget, mArguments);
    }

    sealed class MoveInstruction : Instruction
    {
        readonly PositionedObject mObject;
        readonly Vector3 mTarget;

        internal MoveInstruction(PositionedObject po, Vector3 target, double time)
        {
            mObject = po;
            mTarget = target;
            mTime = time;
        }

        internal override void Execute()
        {
            mObject.Velocity = Vector3.Zero;
            mObject.Position = mTarget;
        }
    }

    public static class InstructionManager
    {
        static readonly List<Action<double>> sThaw = new List<Action<double>>();
        static bool sPaused;
        static double sPauseStart;

        // Moves at constant velocity and lands exactly on the target after the given seconds.
        public static void MoveToAccurate(PositionedObject po, float x, float y, float z, double secondsToTake)
        {
            var target = new Vector3(x, y, z);
            po.Velocity = (target - po.Position) / (float)secondsToTake;
            po.Instructions.Add(new MoveInstruction(po, target, TimeManager.CurrentTime + secondsToTake));
        }

        // Freezes what managed objects are doing now; anything started afterwards still runs.
        public static void PauseEngine()
        {
            if (sPaused) return;
            sPaused = true;
            sPauseStart = TimeManager.CurrentTime;
            foreach (var o in SpriteManager.Managed) sThaw.Add(o.Freeze());
        }

        public static void UnpauseEngine()
        {
            if (!sPaused) return;
            sPaused = false;
            foreach (var t in sThaw) t(TimeManager.CurrentTime - sPauseStart);
            sThaw.Clear();
        }
    }
}
