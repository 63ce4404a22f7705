using System.Collections.Generic;

using ZenriTec.Objects.Multiplayer;

namespace ZenriTec.Screens.Multiplayer {
    /// <summary>
    /// Singleton class to store option data and setting information for multiplayer matches.
    /// </summary>
    public sealed class MpOptionManager {
        #region Fields

        // Static
        private static readonly MpOptionManager mInstance = new MpOptionManager();

        // Match specific
        private int mPlayer1Streak;
        private int mPlayer2Streak;
        private int mCurrentLevelIndex;
        private readonly List<MpLevelDescription> mDescriptions = new List<MpLevelDescription>();

        #endregion

        #region Constructor

        /// <summary>
        /// Private so Instance is the only copy; streaks and the level index live across screens.
        /// </summary>
        private MpOptionManager() {
        }

        #endregion

        #region Properties

        ///<summary>
        /// Static singleton property.
        /// </summary>
        public static MpOptionManager Instance { get { return mInstance; } }

        /// <summary>
        /// Number of straight wins player 1 has.
        /// </summary>
        public int Player1Streak { get { return mPlayer1Streak; } set { mPlayer1Streak = value; } }

        /// <summary>
        /// Number of straight wins player 2 has.
        /// </summary>
        public int Player2Streak { get { return mPlayer2Streak; } set { mPlayer2Streak = value; } }

        #endregion

        #region Methods

        /// <summary>
        /// Intializes the level descriptions.
        /// </summary>
        public void Init() {
            // List order is the order getNextLevel and getPreviousLevel step through; index 0 is
            // the default level.
            mDescriptions.Add(new Standoff());
            mDescriptions.Add(new Sandcastles());
            mDescriptions.Add(new Reloaded());
            mDescriptions.Add(new StepItUp());
        }

        /// <summary>
        /// Gets the current level description.
        /// </summary>
        /// <returns>The current level description.</returns>
        public MpLevelDescription getCurrentLevel() {
            // An index at or past the end yields null instead of throwing, so this is safe before
            // Init and after Reset.
            return mDescriptions.Count <= mCurrentLevelIndex ? null : mDescriptions[mCurrentLevelIndex];
        }

        /// <summary>
        /// Gets the next level description in the list, wrapping to the beginning of the list if necessary.
        /// </summary>
        /// <returns>The next level description in the list.</returns>
        public MpLevelDescription getNextLevel() {
            // With an empty list this wraps to 0 and the indexer throws; Init must have run first.
            mCurrentLevelIndex++;
            if ( mCurrentLevelIndex > mDescriptions.Count - 1 )
                mCurrentLevelIndex = 0;

            return mDescriptions[mCurrentLevelIndex];
        }

        /// <summary>
        /// Gets the previous level description in the list, wrapping to the end of the
        /// list if necessary.
        /// </summary>
        /// <returns>The previous level description in the list.</returns>
        public MpLevelDescription getPreviousLevel() {
            // With an empty list this wraps to -1 and the indexer throws; Init must have run
            // first.
            mCurrentLevelIndex--;
            if ( mCurrentLevelIndex < 0 )
                mCurrentLevelIndex = mDescriptions.Count - 1;

            return mDescriptions[mCurrentLevelIndex];
        }

        /// <summary>
        /// Resets streaks and clears the level description list.
        /// </summary>
        public void Reset() {
            // The current level index is kept, so after Reset and Init the same position is
            // selected again.
            mPlayer1Streak = mPlayer2Streak = 0;
            // Init only appends, so Reset must run before calling Init again or every level
            // appears twice.
            mDescriptions.Clear();
        }
        #endregion
    }
}
