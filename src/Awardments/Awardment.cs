/*
 * Holds one award's identity, texts and unlocked flag, and at construction loads a locked and an
 * unlocked picture from the global content manager. Both pictures are sized to a 75 by 75
 * screen-pixel square whatever their texture size, and they start hidden. Every other value can be
 * changed later through its property, while the two sprite references are fixed.
 */
using FlatRedBall;
using FlatRedBall.Graphics;

namespace ZenriTec.Awardments {
    public class Awardment {
        private AwardmentId mAwardmentId;
        private string mTitle;
        private string mDescription;
        private string mRewardDescription;
        private bool mUnlocked;

        /// <summary>
        /// The reference is readonly, but the Sprite itself can still be changed through
        /// LockedPicture.
        /// </summary>
        private readonly Sprite mLockedPicture;
        private readonly Sprite mUnlockedPicture;

        public Awardment(AwardmentId id, string title, string description, string rewardDescription, string lockedPic, string unlockedPic, bool unlocked) {
            mAwardmentId = id;
            mTitle = title;
            mDescription = description;
            mRewardDescription = rewardDescription;
            mUnlocked = unlocked;

            mLockedPicture = new Sprite() {
                                              Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(lockedPic, FlatRedBallServices.GlobalContentManager)
                                          };
            // Scale is a half-extent, so 37.5 pixels per half gives a 75-pixel square; e.g. at 10
            // pixels per unit the scale is 3.75 units. The Z read here is the new sprite's
            // default, so a later Z change alters its on-screen size.
            LockedPicture.ScaleX = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(LockedPicture.Z);
            LockedPicture.ScaleY = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(LockedPicture.Z);
            // Created hidden; this constructor does not add either sprite to a manager.
            LockedPicture.Visible = false;
            mUnlockedPicture = new Sprite() {
                                                Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(unlockedPic, FlatRedBallServices.GlobalContentManager)
                                            };
            UnlockedPicture.ScaleX = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(UnlockedPicture.Z);
            UnlockedPicture.ScaleY = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(UnlockedPicture.Z);
            UnlockedPicture.Visible = false;
        }

        public string Description { get { return mDescription; } set { mDescription = value; } }

        public AwardmentId AwardmentId { get { return mAwardmentId; } set { mAwardmentId = value; } }

        public bool Unlocked { get { return mUnlocked; } set { mUnlocked = value; } }

        public string Title { get { return mTitle; } set { mTitle = value; } }

        public string RewardDescription { get { return mRewardDescription; } set { mRewardDescription = value; } }

        public Sprite LockedPicture { get { return mLockedPicture; } }

        public Sprite UnlockedPicture { get { return mUnlockedPicture; } }
    }
}
