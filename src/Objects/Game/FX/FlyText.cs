/*
 * Pairs a poolable positioned object with a child Text in the small Republika font, so moving the
 * object moves the text. AddToManagers and RemoveFromManagers switch the text on and off for each
 * reuse, and isDead reports the text finished once its alpha reaches zero.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.Math;

using Microsoft.Xna.Framework;

using ZenriTec.Objects.Base;


namespace ZenriTec.Objects.Game.FX {
    public class FlyText : PositionedObject, IPoolable {
        public readonly Text mText;

        #region Constructor

        public FlyText(string cmName) {

            // Right-aligned, so the object's position marks where the text ends.
            mText = new Text() {
                                   AdjustPositionForPixelPerfectDrawing = true,
                                   Visible = false,
                                   HorizontalAlignment = HorizontalAlignment.Right,
                               };

            mText.AttachTo(this, true);
            mText.SetPixelPerfectScale(SpriteManager.Camera);
            mText.Font = Objects.Font.FontManager.Instance.getFont(Objects.Font.FontType.RepublikaSmall);
        }

        #endregion

        #region IFly Interface Members

        public void AddToManagers() {
            SpriteManager.AddPositionedObject(this);
            TextManager.AddText(mText);
            // Re-attached with false so the text keeps its existing relative offset instead of
            // deriving one from its current absolute position.
            mText.AttachTo(this, false);
            
            mText.Visible = true;
            mText.SetPixelPerfectScale(SpriteManager.Camera);
        }

        public void RemoveFromManagers() {
            mText.Visible = false;
            // Cleared so a reused instance never shows its previous string.
            mText.DisplayText = string.Empty;
            SpriteManager.RemovePositionedObject(this);
            TextManager.RemoveText(mText);
        }

        public bool isDead() {
            // Zero or negative alpha counts as finished.
            return mText.Alpha <= 0;
        }

        #endregion

        #region IPoolable Members

        public int Index { get; set; }
        public bool Used { get; set; }

        #endregion
    }
}
