/*
 * Shows a pop-up announcing an awardment: a backdrop sprite, a picture sprite, and a title and
 * description text, all tied to one positioned object. The constructor loads the backdrop.
 * AddToManagers attaches all four elements, makes them transparent and starts the fade-in.
 * Activity must then be called every frame; it drives a three-stage cycle (fade in, hold, fade
 * out) and calls Destroy when done. All four elements share one alpha rate, and the backdrop's
 * alpha alone decides when each stage ends.
 */
using System;
using System.Linq;
using FlatRedBall;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using ZenriTec.Objects.Game;
using FlatRedBall.Math.Geometry;
using ZenriTec.Objects.Font;
using FlatRedBall.Input;
using ZenriTec.Screens.Levels;
using ZenriTec.Screens.Base;

namespace ZenriTec.Awardments
{
    /// <summary>
    /// Valid awardments.
    /// Notice: flag enum, so they can be combined
    /// </summary>
    [Flags]
    public enum AwardmentId : int { 
        /// <summary>
        /// Each member is its own bit, so several awardments can be stored in one int and tested
        /// with a bitwise and; for example Medic | Orly is 768.
        /// </summary>
        None = 0, ApprenticeCollector = 1, AdvancedCollector = 2, MasterCollector = 4,
        Domination = 8, TotalDomination = 16, RearAdmiral = 32, UMadBro = 64,
        Oversupply = 128, Medic = 256, Orly = 512}

    
    /// <summary>
    /// Nice pop up window which shows a new awardment you received.
    /// </summary>
	public class AwardmentPopup : PositionedObject
    {
        #region enums

        /// <summary>
        /// Activity steps through these in order: FadeIn, then Shown, then FadeOut, then back to
        /// FadeIn.
        /// </summary>
        public enum AnimationState { FadeIn, Shown, FadeOut }

        #endregion

        #region members

        private bool mVisible;
        private float mFadeInRate = 0.8f;
        private float mFadeOutRate = -0.5f;
        /// <summary>
        /// Seconds the pop-up stays fully opaque before it starts to fade out.
        /// </summary>
        private double mShownTime = 4.0d;

        private readonly Sprite mFrame;
        private Sprite mPicture;
        private Text mTitle;
        private Text mDescription;
        /// <summary>
        /// Absolute TimeManager time when the Shown stage ends, set when the fade-in finishes.
        /// </summary>
        private double mShownEndTime;

        private AnimationState mAnimationState;

        #endregion

        #region constructors

        public AwardmentPopup(string cmName)
        {
            mFrame = new Sprite();
            mFrame.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\awardBackdrop", cmName);
            // In FlatRedBall a scale is half the size in world units, so the backdrop spans 450 by
            // 100 screen pixels at its depth.
            mFrame.ScaleX = 225 / SpriteManager.Camera.PixelsPerUnitAt(mFrame.Z);
            mFrame.ScaleY = 50 / SpriteManager.Camera.PixelsPerUnitAt(mFrame.Z);
            // Stays hidden until AddToManagers sets Visible.
            mFrame.Visible = false;
        }
        #endregion

        #region methods

        /// <summary>
        /// Must run before Activity or Destroy, because it sets up the picture and both texts those
        /// methods use.
        /// </summary>
        public void AddToManagers(string title, string description, Sprite picture, Layer layer)
        {
            mAnimationState = AnimationState.FadeIn;
            //add obejct to managers and attach to this object
            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mFrame);
            SpriteManager.AddToLayer(mFrame, layer);
            // Passing false keeps the child at this object's position, so every later relative
            // offset is measured from the pop-up's centre.
            mFrame.AttachTo(this, false);

            // add Picture positioned on left side
            mPicture = picture;
            mPicture.Visible = true;
            SpriteManager.AddSprite(mPicture);
            SpriteManager.AddToLayer(mPicture, layer);
            mPicture.AttachTo(this, false);
            // Moves the picture left by the backdrop's half-width less 2.5 units, so it sits 2.5
            // units inside the left edge.
            mPicture.RelativeX -= mFrame.ScaleX - 2.5f;

            // add Title top, left aligned
            mTitle = TextManager.AddText(title, FontManager.Instance.getFont(FontType.Republika));
            TextManager.AddToLayer(mTitle, layer);
            mTitle.HorizontalAlignment = HorizontalAlignment.Left;
            mTitle.AdjustPositionForPixelPerfectDrawing = true;
            mTitle.AttachTo(mFrame, false);
            // With left alignment the text starts 5 units inside the backdrop's left edge; the
            // description uses the same offset so both line up.
            mTitle.RelativeX -= mFrame.ScaleX - 5;
            // Lifts the title one unit above the description, which stays on the centre line.
            mTitle.RelativeY = 1;

            // add Description
            mDescription = TextManager.AddText(description, FontManager.Instance.getFont(FontType.RepublikaSmall));
            TextManager.AddToLayer(mDescription, layer);
            mDescription.HorizontalAlignment = HorizontalAlignment.Left;
            mDescription.AdjustPositionForPixelPerfectDrawing = true;
            mDescription.AttachTo(mFrame, false);
            mDescription.RelativeX -= mFrame.ScaleX - 5;

            // alpha and start animations
            mFrame.Alpha = mTitle.Alpha = mDescription.Alpha = mPicture.Alpha = 0.0f;
            // All four elements start at the same alpha and rate, so they stay in step; at 0.8 per
            // second the fade-in takes about 1.25 seconds.
            mFrame.AlphaRate = mTitle.AlphaRate = mDescription.AlphaRate = mPicture.AlphaRate = mFadeInRate;

            //show
            Visible = true;
        }

        /// <summary>
        /// removes everything from managers and sets visible to 
        /// false.
        /// </summary>
        public void Destroy()
        {
            // Hides the sprites before removing them, then unregisters this object and all four
            // elements from their managers.
            Visible = false;
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mFrame);
            SpriteManager.RemoveSprite(mPicture);
            TextManager.RemoveText(Title);
            TextManager.RemoveText(Description);
        }

        public void Activity()
        {
            // Each stage only checks whether it has ended and switches the shared alpha rate; the
            // managers do the actual fading between calls.
            switch (mAnimationState)
            {
                case AnimationState.FadeIn:
                    // The backdrop's alpha stands for all four elements because they share the
                    // same start and rate.
                    if (mFrame.Alpha > 0.99f)
                    {
                        mAnimationState = AnimationState.Shown;

                        mShownEndTime = TimeManager.CurrentTime + mShownTime;
                        // A zero rate holds everything at full alpha for the hold stage.
                        mFrame.AlphaRate = mTitle.AlphaRate = mDescription.AlphaRate = mPicture.AlphaRate = 0.0f;
                    }
                    break;
                case AnimationState.Shown:
                    if (TimeManager.CurrentTime >= mShownEndTime)
                    {
                        mAnimationState = AnimationState.FadeOut;

                        // At -0.5 per second the elements fade from opaque to clear in about two
                        // seconds.
                        mFrame.AlphaRate = mTitle.AlphaRate = mDescription.AlphaRate = mPicture.AlphaRate = mFadeOutRate;
                    }
                    break;
                case AnimationState.FadeOut:
                    if (mFrame.Alpha < 0.01f)
                    {
                        // The state is reset and the rates zeroed before Destroy removes the
                        // elements from the managers.
                        mAnimationState = AnimationState.FadeIn;
                        Visible = false;
                        mFrame.AlphaRate = mTitle.AlphaRate = mDescription.AlphaRate = mPicture.AlphaRate = 0.0f;
                        Destroy();
                    }
                    break;
            }
        }
        #endregion

        #region properties

        public Text Title { get { return mTitle; } set { mTitle = value; } }
        public Text Description { get { return mDescription; } set { mDescription = value; } }

        public float FadeInRate { get { return mFadeInRate; } set { mFadeInRate = value; } }
        public float FadeOutRate { get { return mFadeOutRate; } set { mFadeOutRate = value; } }
        public double ShownTime { get { return mShownTime; } set { mShownTime = value; } }

        /// <summary>
        /// set this to true to make the awardment popup window visible
        /// </summary>
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                // Only the two sprites are toggled here; the texts change only through their
                // alpha.
                mVisible = value;
                mFrame.Visible = mVisible;
                mPicture.Visible = mVisible;
            }
        }
        #endregion
    }
}
