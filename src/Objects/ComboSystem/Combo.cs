/*
 * Holds the data for one input combo: a display name, a button sequence, energy costs for success
 * and for failure, a combo type, a time limit and the BaseAction to run. Sequence and MaxTime are
 * set only by the constructor. Name, action and both costs can be changed later through their
 * setters.
 */
using ZenriTec.Objects.Base;

namespace ZenriTec.Objects.ComboSystem
    {
        public class Combo
        {
            private readonly double mMaxTime;
            private readonly string mSequence;

            private BaseAction mAction;
            private string mName;
            private ComboType mType;
            private int mEnergyCost;
            private int mFailEnergyCost;

            public string Name
            {
                get { return mName; }
                set { mName = value; }
            }

            public double MaxTime
            {
                get { return mMaxTime; }
            }

            public string Sequence
            {
                get { return mSequence; }
            }

            public BaseAction ActionFunc
            {
                get { return mAction; }
                set { mAction = value; }
            }

            public int EnergyCost
            {
                get { return mEnergyCost; }
                set { mEnergyCost = value; }
            }

            public int FailEnergyCost
            {
                get { return mFailEnergyCost; }
                set { mFailEnergyCost = value; }
            }

            /// <summary>
            /// Stores every argument as given, with no checks. In the level files, sequence is a
            /// string of button letters such as "AAX", maxTime is 5, and func is a ReflectionAction
            /// bound to a screen method.
            /// </summary>
            public Combo(string name, string sequence, int energyCost, int failEnergyCost, ComboType type, double maxTime, BaseAction func)
            {
                mName = name;
                mSequence = sequence;
                mType = type;
                mMaxTime = maxTime;
                mEnergyCost = energyCost;
                mFailEnergyCost = failEnergyCost;
                mAction = func;
            }
        }
    }
