/*
 * Draws a horizontal gauge from two sprites and two text labels attached to this object: an
 * empty-bar sprite sized to the full width and a tinted full-bar sprite whose width and texture
 * crop follow current divided by max. The constructor sizes every part from the pixel width and
 * height through the camera's pixels-per-unit. AddToManagers registers this object, the sprites
 * and the labels and writes the first label text. Update changes the value, redraws the fill and
 * labels and returns the clamped value, and Destroy removes every part from its manager.
 */
namespace ZenriTec.Objects.Game {
    using global::ZenriTec.Objects.Base;
    using global::ZenriTec.Objects.Font;
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using Microsoft.Xna.Framework;
    using System.Linq;
    using System.Text;

    public class EnergyBar : PositionedObject {
        /// <summary>
        /// Tinted fill sprite; its left edge stays on the empty bar's left edge while its width
        /// follows the current value.
        /// </summary>
        private readonly Sprite mFullBar;
        private readonly Sprite mEmptyBar;
        private bool mVisible;
        private readonly int mWidth;
        private readonly int mHeight;
        private int mMax;
        private int mCurrent;
        /// <summary>
        /// Half the bar width in world units, used as the empty bar's ScaleX; Update subtracts it
        /// to pin the fill's left edge.
        /// </summary>
        private readonly float mFullScale;
        private bool mShowCurrentPoints;
        private readonly Text mCurrentPoints;
        /// <summary>
        /// Capacity and maximum capacity are both 16, so the points text must fit in 16 characters
        /// or StringBuilder throws; the same builder is cleared and reused on each refresh.
        /// </summary>
        private readonly StringBuilder mCurrentPointBuilder = new StringBuilder(16, 16);
        private bool mShowPercentage;
        private readonly Text mPercentage;
        /// <summary>
        /// Capped at 8 characters; a percentage from 0 to 100 plus " %" needs at most 5.
        /// </summary>
        private readonly StringBuilder mCurrentPercentageBuilder = new StringBuilder(8, 8);
        public EnergyBar(string barEmpty, string barFull, int width, int height, int maxValue, int currentValue, Vector3 color, bool visible, bool showPoints, bool showPercentage, string cm) {
            mWidth = width;
            mHeight = height;
            mMax = maxValue;
            mCurrent = currentValue;
            mVisible = visible;
            mShowCurrentPoints = showPoints;
            mShowPercentage = showPercentage;

            mFullBar = new Sprite {
                Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(barFull, cm),
                Visible = visible
            };
            mFullBar.AttachTo(this, true);
            
            // ScaleX is a half-width, so the fill's pixel width is current times width/max.
            // Example: width 200, max 100, current 50 and 1 pixel per unit give ScaleX 50. Max
            // must be nonzero, because this line and the texture coordinate both divide by it.
            mFullBar.ScaleX = 0.5f * (mCurrent * ((float)mWidth / mMax)) / SpriteManager.Camera.PixelsPerUnitAt(mFullBar.Z);
            mFullBar.ScaleY = 0.5f * mHeight / SpriteManager.Camera.PixelsPerUnitAt(mFullBar.Z);
            // Shifts the fill so its left edge lands on the bar's left edge: with the numbers
            // above, RelativeX = 50 - 100 = -50, so the fill spans -100 to 0.
            mFullBar.RelativeX = mFullBar.ScaleX - 0.5f * mWidth / SpriteManager.Camera.PixelsPerUnitAt(mFullBar.Z);
            mFullBar.LeftTextureCoordinate = 0;
            // Crops the texture to the same fraction, 0.5 in the example, so the fill is cut off
            // rather than squeezed.
            mFullBar.RightTextureCoordinate = (float)mCurrent / (float)mMax;
            mFullBar.Red = color.X;
            mFullBar.Green = color.Y;
            mFullBar.Blue = color.Z;
            mFullBar.ColorOperation = FlatRedBall.Graphics.ColorOperation.Modulate4X;

            mEmptyBar = new Sprite {
                Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(barEmpty, cm),
                Visible = visible
            };
            mEmptyBar.AttachTo(this, true);
            mFullScale = 0.5f * mWidth / SpriteManager.Camera.PixelsPerUnitAt(mEmptyBar.Z);
            mEmptyBar.ScaleX = mFullScale;
            mEmptyBar.ScaleY = 0.5f * mHeight / SpriteManager.Camera.PixelsPerUnitAt(mEmptyBar.Z);

            mCurrentPoints = new Text();
            mCurrentPoints.AttachTo(this, true);
            mCurrentPoints.AdjustPositionForPixelPerfectDrawing = true;
            mCurrentPoints.SetPixelPerfectScale(SpriteManager.Camera);
            // Each label shows only when the whole bar is visible and its own flag is set.
            mCurrentPoints.Visible = visible && showPoints;
            mCurrentPoints.HorizontalAlignment = HorizontalAlignment.Center;
            mCurrentPoints.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);

            mPercentage = new Text();
            mPercentage.AttachTo(this, true);
            mPercentage.AdjustPositionForPixelPerfectDrawing = true;
            mPercentage.SetPixelPerfectScale(SpriteManager.Camera);
            // Places the percentage label right of the bar, half the bar width plus 0.5 units from
            // its centre.
            mPercentage.RelativeX += mFullScale + 0.5f;
            mPercentage.Visible = visible && showPercentage;
            mPercentage.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
        }

        /// <summary>
        /// Registers this object first and then each part, and writes the starting points and
        /// percentage text, for example 50/100 and 50 %, because the constructor leaves both labels
        /// empty.
        /// </summary>
        public void AddToManagers() {
            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mFullBar);
            mFullBar.AttachTo(this, true);
            SpriteManager.AddSprite(mEmptyBar);
            mEmptyBar.AttachTo(this, true);
            
            mCurrentPointBuilder.Length = 0;
            mCurrentPointBuilder.Concat(mCurrent);
            mCurrentPointBuilder.Append("/");
            mCurrentPointBuilder.Concat(mMax);
            mCurrentPoints.DisplayText = mCurrentPointBuilder.ToString();

            mCurrentPercentageBuilder.Length = 0;
            // The int cast truncates: current 2 of max 3 gives 66.66, shown as 66 %.
            mCurrentPercentageBuilder.Concat((int)((float)mCurrent / (float)mMax * 100f));
            mCurrentPercentageBuilder.Append(" %");
            mPercentage.DisplayText = mCurrentPercentageBuilder.ToString();

            TextManager.AddText(mCurrentPoints);
            mCurrentPoints.AttachTo(this, true);
            TextManager.AddText(mPercentage);
            mPercentage.AttachTo(this, true);
            mPercentage.RelativeX += mFullScale + 0.5f;
        }

        /// <summary>
        /// Adds delta, clamps the value to 0..max, then redraws the fill and both labels and
        /// returns the clamped value for callers to compare with Max. Example: current 90, max 100
        /// and delta 25 give 100.
        /// </summary>
        public int Update(int delta) {
            mCurrent += delta;
            mCurrent = MathHelper.Clamp(mCurrent, 0, mMax);
            mFullBar.ScaleX = 0.5f * (mCurrent * ((float)mWidth / mMax)) / SpriteManager.Camera.PixelsPerUnitAt(mFullBar.Z);
            // Uses the stored half-width for the same left-edge offset as the constructor.
            mFullBar.RelativeX = mFullBar.ScaleX - mFullScale;
            mFullBar.LeftTextureCoordinate = 0;
            mFullBar.RightTextureCoordinate = (float)mCurrent / (float)mMax;

            mCurrentPointBuilder.Length = 0;
            mCurrentPointBuilder.Concat(mCurrent);
            mCurrentPointBuilder.Append("/");
            mCurrentPointBuilder.Concat(mMax);
            mCurrentPoints.DisplayText = mCurrentPointBuilder.ToString();

            mCurrentPercentageBuilder.Length = 0;
            mCurrentPercentageBuilder.Concat((int)((float)mCurrent / (float)mMax * 100f));
            mCurrentPercentageBuilder.Append(" %");
            mPercentage.DisplayText = mCurrentPercentageBuilder.ToString();

            // Reapplies pixel-perfect scale to both labels after their text changes.
            mCurrentPoints.SetPixelPerfectScale(SpriteManager.Camera);
            mPercentage.SetPixelPerfectScale(SpriteManager.Camera);

            return mCurrent;
        }

        public void Destroy() {
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mEmptyBar);
            SpriteManager.RemoveSprite(mFullBar);
            TextManager.RemoveText(mCurrentPoints);
            TextManager.RemoveText(mPercentage);
        }

        #region getter setter
        /// <summary>
        /// Stores the value only; the fill and labels reflect it after the next Update or
        /// AddToManagers.
        /// </summary>
        public int Max {
            get {
                return mMax;
            }
            set {
                mMax = value;
            }
        }
        /// <summary>
        /// Stores the value without clamping or redrawing; it shows after the next Update or
        /// AddToManagers.
        /// </summary>
        public int Current {
            get {
                return mCurrent;
            }
            set {
                mCurrent = value;
            }
        }
        public bool Visible {
            get {
                return mVisible;
            }
            set {
                // Assigns the same value to both sprites, both labels and the stored flag in one
                // chain.
                mCurrentPoints.Visible = mPercentage.Visible = mEmptyBar.Visible = mFullBar.Visible = mVisible = value;
            }
        }

        public bool ShowCurrentPoints {
            get {
                return mShowCurrentPoints;
            }
            set {
                mShowCurrentPoints = value;
                // Changes only this label's visibility, not the rest of the bar.
                mCurrentPoints.Visible = value;
            }
        }

        public bool ShowPercentage {
            get {
                return mShowPercentage;
            }
            set {
                mShowPercentage = value;
                mPercentage.Visible = value;
            }
        }
        #endregion
    }
}
