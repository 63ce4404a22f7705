/*
 * Singleton that pre-builds pools of Schmoks, each with a random sequence of the letters A, B, X
 * and Y and one button sprite attached per letter. Init builds one pool per length from MinLength
 * to MaxLength and fills each with SchmokPoolSize entries, so those properties must be set before
 * Init runs. A request hands out an unused Schmok of the asked length, a recycle returns it to the
 * pool matching its sequence length, and cleanUp gives every button back to ButtonFactory and
 * drops the pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenriTec.Objects.Base;
using FlatRedBall;
using ZenriTec.Objects.ComboSystem;

namespace ZenriTec.Objects.Game.Schmoks
{
    public sealed class SchmokFactory
    {
        private static readonly SchmokFactory mInstance = new SchmokFactory();
        const string mButtonChars = "ABXY";

        private readonly Dictionary<int, PoolList<Schmok>> mSchmokPool = new Dictionary<int, PoolList<Schmok>>();
        
        private string mCmName;

        private int mSchmokPoolSize = 100;
        private int mMinLength = 2, mMaxLength = 5;

        #region Properties
        public int SchmokPoolSize
        {
            get { return mSchmokPoolSize; }
            set { mSchmokPoolSize = value; }
        }
        public int MinLength
        {
            get { return mMinLength; }
            set { mMinLength = value; }
        }
        public int MaxLength
        {
            get { return mMaxLength; }
            set { mMaxLength = value; }
        }
        #endregion

        private SchmokFactory()
        {
        }

        public void Init(string cmName)
        {
            mCmName = cmName; 
            
            // With the defaults 2 and 5 this makes four pools, keyed 2 to 5, each with 100
            // Schmoks, 400 in all. Calling Init again before cleanUp throws, because
            // Dictionary.Add rejects an existing key.
            for (var i = mMinLength; i <= mMaxLength; ++i)
            {
                mSchmokPool.Add(i, new PoolList<Schmok>());
            }
            for (var i = 0; i < mSchmokPoolSize; ++i)
            {
                for (var j = mMinLength; j <= mMaxLength; ++j)
                {
                    var sb = new StringBuilder(j);
                    for (var k = 0; k < j; ++k)
                    {
                        sb.Append(mButtonChars[FlatRedBallServices.Random.Next(0, mButtonChars.Length)]);
                    }
                    var schmok = new Schmok(mCmName){Sequence = sb.ToString()};

                    foreach (var c in schmok.Sequence) 
                    {
                        var btn = ButtonFactory.Instance.requestButton(c);
                        btn.Visible = true;
                        btn.AttachTo(schmok, false);
                        schmok.BtnSprites.Add(btn);
                    }
                    
                    mSchmokPool[j].AddToPool(schmok);
                }
            }
        }

        public static SchmokFactory Instance
        {
            get { return mInstance; }
        }

        #region Public Methods
        public Schmok requestSchmok(int length)
        {
            if (length >= mMinLength && length <= mMaxLength)
            {
                return mSchmokPool[length].GetNextAvailable();
            }
            // A length outside the range falls back to a random valid length; Next excludes its
            // upper bound, hence the +1.
            return mSchmokPool[FlatRedBallServices.Random.Next(mMinLength, mMaxLength + 1)].GetNextAvailable();
        }

        public void recycleSchmok(Schmok s)
        {
            // The pool is found by sequence length, so a Schmok's Sequence must keep its length
            // while the Schmok is in use.
            mSchmokPool[s.Sequence.Length].MakeUnused(s);
            s.RemoveFromManagers();
        }

        public void cleanUp()
        {
            foreach (var btn in mSchmokPool.SelectMany(kvp => kvp.Value.Poolables).SelectMany(s => s.BtnSprites))
            {
                ButtonFactory.Instance.recycleButton(btn);
            }
            mSchmokPool.Clear();
        }
        #endregion
    }
}
