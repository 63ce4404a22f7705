/*
 * Builds one row of an awardment list: a picture, a title and a description, all parented to this
 * object so that moving the entry moves all three. The constructor prepares the parts and colors
 * the text from the state flag. AddToManagers puts everything on one layer and attaches it, and
 * Destroy removes the same parts from the managers. AddToManagers must run before the entry is
 * drawn or moved as a group.
 */
using System.Collections.Generic;
using ZenriTec.Objects.Font;
using FlatRedBall;
using FlatRedBall.Graphics;
using ZenriTec.Awardments;

namespace ZenriTec.Awardments
{
    public class AwardmentListEntry : PositionedObject
    {
        /// <summary>
        /// The caller supplies this sprite, and the entry takes it over; Destroy removes it from
        /// SpriteManager.
        /// </summary>
        private Sprite mPicture;
        private Text mTitle;
        private Text mDescription;

        /// <summary>
        /// Whether the awardment is achieved; it picks the text color once, in the constructor.
        /// </summary>
        private bool mState;


        public AwardmentListEntry(string title, string description, Sprite picture, bool state)
        {
            mState = state;
            mPicture = picture;
            mPicture.Visible = true;
            // A zero AlphaRate stops any fade the passed-in sprite still carries, so it stays at
            // the full alpha set next.
            mPicture.AlphaRate = 0;
            mPicture.Alpha = 1;
            mTitle = new Text
                         {
                             DisplayText = title,
                             Font = FontManager.Instance.getFont(FontType.Republika),
                             AdjustPositionForPixelPerfectDrawing = true
                         };

            mTitle.SetPixelPerfectScale(SpriteManager.Camera);

            mDescription = new Text
                               {
                                   DisplayText = description,
                                   Font = FontManager.Instance.getFont(FontType.RepublikaSmall),
                                   AdjustPositionForPixelPerfectDrawing = true
                               };

            mDescription.SetPixelPerfectScale(SpriteManager.Camera);

            // Achieved entries get white text; all others are dimmed to grey at 0.3 per channel.
            if (mState == true)
            {
                mTitle.SetColor(1, 1, 1);
                mDescription.SetColor(1, 1, 1);
            }
            else
            {
                mTitle.SetColor(0.3f, 0.3f, 0.3f);
                mDescription.SetColor(0.3f, 0.3f, 0.3f);
            }

        }
        // ---------------------------------------------------------------------
        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddSprite(mPicture);
            // Every part goes on layers[5], so the list passed in needs at least six layers.
            SpriteManager.AddToLayer(mPicture, layers[5]);
            // Offsets are relative to the entry: the picture sits at (-2, 0.75), the title 1.5 up,
            // and the description at the origin.
            mPicture.AttachTo(this, false);
            mPicture.RelativeX = -2;
            mPicture.RelativeY = 0.75f;

            TextManager.AddText(mTitle, layers[5]);
            mTitle.AttachTo(this, false);
            mTitle.RelativeY = 1.5f;

            TextManager.AddText(mDescription, layers[5]);
            mDescription.AttachTo(this, false);

            // Registering the entry itself with SpriteManager lets its attached parts follow its
            // position.
            SpriteManager.AddPositionedObject(this);
        }
        // ---------------------------------------------------------------------
        public void Destroy()
        {
            TextManager.RemoveText(mTitle);
            TextManager.RemoveText(mDescription);

            SpriteManager.RemoveSprite(mPicture);

            SpriteManager.RemovePositionedObject(this);
        }
        // ---------------------------------------------------------------------
        public Text Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }
        // ---------------------------------------------------------------------
        public Text Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        // ---------------------------------------------------------------------
        public bool State
        {
            get { return mState; }
            set { mState = value; }
        }
    }
    // -------------------------------------------------------------------------
}
