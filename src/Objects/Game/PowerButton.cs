/*
 * Draws a two-state power button as a pair of sprites, one for on and one for off, attached to
 * this positioned object so they move with it. The Visible setter and Toggle decide which sprite
 * shows: when visible, the one matching the enabled state shows, and when hidden, neither does.
 * Toggle does nothing while the button is hidden. AddToManagers must be called before the sprites
 * are drawn, and Destroy removes them again.
 */
using FlatRedBall;
using FlatRedBall.Graphics;

namespace ZenriTec.Objects.Game
{
    public class PowerButton : PositionedObject
    {
        bool mEnabled = false;
        bool mVisible = false;

        private Sprite mOnSprite = null;
        private Sprite mOffSprite = null;

        public PowerButton(string cmName, bool enabled, bool visible)
        {
            mOnSprite = new Sprite() { Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(
                "Content\\sprite\\powerBtnOn", cmName) };
            // A sprite's scale is half its drawn extent, so half the texture size over pixels per
            // unit draws the texture at its pixel size. For example, a 64-pixel-wide texture at 1
            // pixel per unit gives ScaleX 32.
            mOnSprite.ScaleX = 0.5f * mOnSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mOnSprite.Z);
            mOnSprite.ScaleY = 0.5f * mOnSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mOnSprite.Z);
            mOnSprite.Visible = false;

            mOffSprite = new Sprite() { Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(
                "Content\\sprite\\powerBtnOff", cmName) };
            mOffSprite.ScaleX = 0.5f * mOffSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mOffSprite.Z);
            mOffSprite.ScaleY = 0.5f * mOffSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mOffSprite.Z);
            mOffSprite.Visible = false;

            mEnabled = enabled;
            // Set through the property after mEnabled so that the sprite matching the enabled
            // state is shown, or neither if hidden.
            Visible = visible;
        }

        public void Toggle()
        {
            if (mVisible)
            {
                if (mEnabled)
                {
                    mOnSprite.Visible = false;
                    mOffSprite.Visible = true;
                }
                else
                {
                    mOnSprite.Visible = true;
                    mOffSprite.Visible = false;
                }
                mEnabled = !mEnabled;
            }
        }

        public void AddToManagers(System.Collections.Generic.List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mOnSprite);
            mOnSprite.AttachTo(this, false);
            // Both sprites go on layers[1], so the list must hold at least two layers.
            SpriteManager.AddToLayer(mOnSprite, layers[1]);
            SpriteManager.AddSprite(mOffSprite);
            mOffSprite.AttachTo(this, false);
            SpriteManager.AddToLayer(mOffSprite, layers[1]);
        }

        public void SetScale(float scale)
        {
            // Uses the same sizing as the constructor, multiplied by scale: 0.4 draws the button
            // at 40 percent of its pixel size.
            mOnSprite.ScaleX = 0.5f * mOnSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mOnSprite.Z) * scale;
            mOnSprite.ScaleY = 0.5f * mOnSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mOnSprite.Z) * scale;
            mOffSprite.ScaleX = 0.5f * mOffSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mOffSprite.Z) * scale;
            mOffSprite.ScaleY = 0.5f * mOffSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mOffSprite.Z) * scale;
        }

        public void Destroy()
        {
            SpriteManager.RemoveSprite(mOnSprite);
            SpriteManager.RemoveSprite(mOffSprite);
            SpriteManager.RemovePositionedObject(this);
        }

        public bool Visible
        {
            get { return this.mVisible; }
            set
            {
                this.mVisible = value;
                if (mVisible && mEnabled)
                {
                    mOnSprite.Visible = true;
                    mOffSprite.Visible = false;
                }
                else if (mVisible && !mEnabled)
                {
                    mOnSprite.Visible = false;
                    mOffSprite.Visible = true;
                }
                else
                {
                    mOnSprite.Visible = mOffSprite.Visible = false;
                }
            }
        }

        public bool Enabled
        {
            get { return this.mEnabled; }
            // Only the flag changes here; which sprite shows is updated by the next Visible set or
            // Toggle.
            set { this.mEnabled = value; }
        }
    }
}
