/*
 * Keeps one shared set of prebuilt button sprites, with one pool for each face button A, B, X and
 * Y, so callers take sprites and hand them back instead of creating them. Init must run once
 * before requestButton or recycleButton, because until then the dictionary has no keys; a second
 * Init would fail on the duplicate keys. requestButton maps either letter case to its pool.
 * recycleButton returns a sprite to the pool named by its Type and removes it from the managers.
 */
using System.Collections.Generic;
using ZenriTec.Objects.Base;

namespace ZenriTec.Objects.ComboSystem
{
    public sealed class ButtonFactory
    {
        private const int mBtnPoolSize = 1000;

        private static readonly ButtonFactory mInstance = new ButtonFactory();
        private readonly Dictionary<char, PoolList<BtnSprite>> mBtnPool;

        private ButtonFactory()
        {
            mBtnPool = new Dictionary<char, PoolList<BtnSprite>>();
        }

        public void Init()
        {
            mBtnPool.Add('A', new PoolList<BtnSprite>());
            mBtnPool.Add('B', new PoolList<BtnSprite>());
            mBtnPool.Add('X', new PoolList<BtnSprite>());
            mBtnPool.Add('Y', new PoolList<BtnSprite>());
            

            // Fills each of the four pools with 1000 sprites up front, 4000 in all.
            for (int i = 0; i < mBtnPoolSize; i++)
            {
                mBtnPool['A'].AddToPool(new BtnSprite('A', "Content\\sprite\\btnA"));
                mBtnPool['B'].AddToPool(new BtnSprite('B', "Content\\sprite\\btnB"));
                mBtnPool['X'].AddToPool(new BtnSprite('X', "Content\\sprite\\btnX"));
                mBtnPool['Y'].AddToPool(new BtnSprite('Y', "Content\\sprite\\btnY"));
            }
        }

        public static ButtonFactory Instance
        {
            get { return mInstance; }
        }

        public BtnSprite requestButton(char button)
        {
            BtnSprite retVal = null;

            switch (button)
            {
                case 'A':
                case 'a':
                    retVal = mBtnPool['A'].GetNextAvailable();
                    break;
                case 'B':
                case 'b':
                    retVal = mBtnPool['B'].GetNextAvailable();
                    break;
                case 'X':
                case 'x':
                    retVal = mBtnPool['X'].GetNextAvailable();
                    break;
                case 'Y':
                case 'y':
                    retVal = mBtnPool['Y'].GetNextAvailable();
                    break;
            }

            // Any character other than a, b, x or y, in either case, leaves retVal null.
            return retVal;
        }

        public void recycleButton(BtnSprite btnSprite)
        {
            // Type must be one of the uppercase keys 'A', 'B', 'X' or 'Y'; any other value makes
            // the dictionary indexer throw.
            mBtnPool[btnSprite.Type].MakeUnused(btnSprite);
            btnSprite.RemoveFromManagers();
        }
    }
}
