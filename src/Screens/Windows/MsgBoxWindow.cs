/*
 * Builds a modal message box from an optional dimming overlay, a frame, wrapped message text and
 * one or two gamepad button hints, all children of this object. The constructor creates every part
 * hidden and lays out the buttons for the style. AddToManagers places the parts on the two top
 * layers. The Visible setter shows or hides them together and can start a fade-in. HandleInput
 * passes the gamepad to a callback supplied by the caller, so the owner decides what each button
 * does, and Destroy removes every part from the managers.
 */
using System.Collections.Generic;
using ZenriTec.Config;
using ZenriTec.Objects.Font;
using ZenriTec.Sounds;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using ZenriTec.Screens.Base;
using Microsoft.Xna.Framework.Graphics;

namespace ZenriTec.Screens.Windows
{
    public class MsgBoxWindow : PositionedObject, IWindow
    {
        readonly Sprite mBgSprite;
        readonly Sprite mFrameSprite;
        Text mMsgText;
        /// <summary>
        /// When false, the overlay is never added to the managers and never shown.
        /// </summary>
        readonly bool mBgOverlay;
        MsgBoxStyle mStyle;
        /// <summary>
        /// The caller's input handler; it may be null, in which case input is ignored.
        /// </summary>
        MsgBoxInputCallback mInputCallback;
        bool mVisible;

        readonly Sprite mButton1Sprite;
        readonly Sprite mButton2Sprite;
        readonly Text mButton1Text;
        readonly Text mButton2Text;
        bool mFadeIn;
        bool mFadeOut;
        /// <summary>
        /// Alpha change per second for the fade-in; at 0.4, an invisible part reaches full alpha in
        /// about 2.5 seconds.
        /// </summary>
        float mFadeInRate;
        float mFadeOutRate;

        // -------------------------------------------------------------------------
        public MsgBoxWindow(string text, int sizeX, int sizeY, bool bgOverlay, MsgBoxStyle style,
            MsgBoxInputCallback cb, string cmName)
        {
            mBgOverlay = bgOverlay;
            mStyle = style;
            mInputCallback = cb;
            mFadeIn = mFadeOut = false;
            mFadeInRate = 0.4f;
            mFadeOutRate = -0.4f;

            mBgSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\bgOverlayTransBlack", cmName) };
            // The overlay is sized from the configured screen resolution, so at that resolution it
            // covers the whole view.
            mBgSprite.ScaleX = 0.5f * ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(mBgSprite.Z);
            mBgSprite.ScaleY = 0.5f * ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mBgSprite.Z);
            mBgSprite.AttachTo(this, true);
            mBgSprite.Visible = false;

            mFrameSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\msgBoxFrame", cmName) };
            // sizeX and sizeY give the frame's size in pixels; for example, 400 wide at 10 pixels
            // per unit gives a half-width ScaleX of 20.
            mFrameSprite.ScaleX = 0.5f * sizeX / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);
            mFrameSprite.ScaleY = 0.5f * sizeY / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);
            mFrameSprite.AttachTo(this, true);
            mFrameSprite.Visible = false;

            mButton1Sprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\btnA", cmName) };
            // Button icons draw at half their texture's pixel size.
            mButton1Sprite.ScaleX = 0.5f * (mButton1Sprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mButton1Sprite.Z) * 0.5f);
            mButton1Sprite.ScaleY = 0.5f * (mButton1Sprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mButton1Sprite.Z) * 0.5f);
            mButton1Sprite.AttachTo(this, true);
            mButton1Sprite.Visible = false;

            mButton1Text = new Text();
            // Each label is attached to its button icon, so placing the icon also places the
            // label.
            mButton1Text.AttachTo(mButton1Sprite, true);
            mButton1Text.AdjustPositionForPixelPerfectDrawing = true;
            mButton1Text.HorizontalAlignment = HorizontalAlignment.Center;
            mButton1Text.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
            mButton1Text.SetColor(1, 1, 1);
            mButton1Text.Visible = false;

            mButton2Sprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\btnB", cmName) };
            mButton2Sprite.ScaleX = 0.5f * (mButton2Sprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mButton2Sprite.Z) * 0.5f);
            mButton2Sprite.ScaleY = 0.5f * (mButton2Sprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mButton2Sprite.Z) * 0.5f);
            mButton2Sprite.AttachTo(this, true);
            mButton2Sprite.Visible = false;

            mButton2Text = new Text();
            mButton2Text.AttachTo(mButton2Sprite, true);
            mButton2Text.AdjustPositionForPixelPerfectDrawing = true;
            mButton2Text.HorizontalAlignment = HorizontalAlignment.Center;
            mButton2Text.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
            mButton2Text.SetColor(1, 1, 1);
            mButton2Text.Visible = false;

            mMsgText = new Text();
            mMsgText.AttachTo(this, true);
            // With a frame ScaleY of 10, the message starts 8 units up, 2 below the frame's top
            // edge.
            mMsgText.RelativeY += mFrameSprite.ScaleY - 2;
            mMsgText.AdjustPositionForPixelPerfectDrawing = true;
            // The text wraps within the frame width minus one unit: 20 * 2 - 1 = 39 units for the
            // 400-pixel example.
            mMsgText.MaxWidth = (mFrameSprite.ScaleX * 2) - 1;
            mMsgText.MaxWidthBehavior = MaxWidthBehavior.Wrap;
            mMsgText.DisplayText = text;
            mMsgText.HorizontalAlignment = HorizontalAlignment.Center;
            mMsgText.Font = FontManager.Instance.getFont(FontType.Republika);
            mMsgText.SetColor(1, 1, 1);
            mMsgText.SetPixelPerfectScale(SpriteManager.Camera);
            mMsgText.Visible = false;

            // The layout is fixed here from the style given to the constructor; a later change to
            // Style only changes which buttons Visible shows.
            switch (mStyle)
            {
                case MsgBoxStyle.Ok:
                    // With ScaleX 20 and ScaleY 10, the Ok button sits at (16.5, -8.25) near the
                    // bottom-right corner, with its label to the right of the icon.
                    mButton1Sprite.RelativeX += mFrameSprite.ScaleX - 3.5f;
                    mButton1Sprite.RelativeY -= mFrameSprite.ScaleY - 1.75f;
                    mButton1Text.DisplayText = "Ok";
                    mButton1Text.RelativeX += (mButton1Sprite.ScaleX) + 0.75f;
                    mButton1Text.SetPixelPerfectScale(SpriteManager.Camera);

                    break; // ----------------------------------

                case MsgBoxStyle.YesNo:
                    // For the same frame, Yes goes to the lower left at (-17.5, -8) and No to the
                    // lower right at (16, -8).
                    mButton1Sprite.RelativeX -= mFrameSprite.ScaleX - 2.5f;
                    mButton1Sprite.RelativeY -= mFrameSprite.ScaleY - 2;
                    mButton1Text.DisplayText = "Yes";
                    mButton1Text.RelativeX += (mButton1Sprite.ScaleX) + 1.0f;
                    mButton1Text.SetPixelPerfectScale(SpriteManager.Camera);

                    mButton2Sprite.RelativeX += mFrameSprite.ScaleX - 4;
                    mButton2Sprite.RelativeY -= mFrameSprite.ScaleY - 2;
                    mButton2Text.DisplayText = "No";
                    mButton2Text.RelativeX = mButton2Sprite.ScaleX + 1;
                    mButton2Text.SetPixelPerfectScale(SpriteManager.Camera);

                    break; // ----------------------------------

                // Any other style gets no buttons placed and no labels.
                default:
                    break;
            }
        }

        #region IWindow Members
        // ---------------------------------------------------------------------
        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);

            if (mBgOverlay)
            {
                SpriteManager.AddSprite(mBgSprite);
                // The overlay and frame go on the second-to-last layer and the text and buttons on
                // the last, so the labels draw above the frame; the list needs at least two
                // layers.
                SpriteManager.AddToLayer(mBgSprite, layers[layers.Count - 2]);
            }

            SpriteManager.AddSprite(mFrameSprite);
            SpriteManager.AddToLayer(mFrameSprite, layers[layers.Count - 2]);

            TextManager.AddText(mMsgText, layers[layers.Count - 1]);

            // Both buttons are registered whatever the style; only visibility decides whether the
            // second one shows.
            SpriteManager.AddSprite(mButton1Sprite);
            SpriteManager.AddToLayer(mButton1Sprite, layers[layers.Count - 1]);
            TextManager.AddText(mButton1Text, layers[layers.Count - 1]);

            SpriteManager.AddSprite(mButton2Sprite);
            SpriteManager.AddToLayer(mButton2Sprite, layers[layers.Count - 1]);
            TextManager.AddText(mButton2Text, layers[layers.Count - 1]);
        }
        // ---------------------------------------------------------------------
        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            // A null callback leaves input ignored, and the screen argument is not used.
            if (mInputCallback != null)
                mInputCallback(gamePad);
        }
        // ---------------------------------------------------------------------
        public void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);

            SpriteManager.RemoveSprite(mFrameSprite);
            SpriteManager.RemoveSprite(mBgSprite);

            SpriteManager.RemoveSprite(mButton1Sprite);
            SpriteManager.RemoveSprite(mButton2Sprite);

            TextManager.RemoveText(mMsgText);
            TextManager.RemoveText(mButton1Text);
            TextManager.RemoveText(mButton2Text);
        }
        // ---------------------------------------------------------------------
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;

                // The overlay shows only when the box is visible and was built with an overlay.
                mBgSprite.Visible = mVisible && mBgOverlay;
                mFrameSprite.Visible = mVisible;

                mMsgText.Visible = mVisible;

                // Each time the box is made visible with FadeIn set, every shown part restarts
                // from alpha 0 and the engine raises it at mFadeInRate.
                if (mVisible && mFadeIn)
                {
                    if (mBgSprite.Visible)
                    {
                        mBgSprite.Alpha = 0;
                        mBgSprite.AlphaRate = mFadeInRate;
                    }
                    if (mFrameSprite.Visible)
                    {
                        mFrameSprite.Alpha = 0;
                        mFrameSprite.AlphaRate = mFadeInRate;
                    }

                    if (mMsgText.Visible)
                    {
                        mMsgText.Alpha = 0;
                        mMsgText.AlphaRate = mFadeInRate;
                    }
                }

                switch (mStyle)
                {
                    case MsgBoxStyle.Ok:
                        mButton1Sprite.Visible = mVisible;
                        mButton1Text.Visible = mVisible;
                        if (mVisible && mFadeIn)
                        {
                            mButton1Sprite.Alpha = 0;
                            mButton1Sprite.AlphaRate = mFadeInRate;
                            mButton1Text.Alpha = 0;
                            mButton1Text.AlphaRate = mFadeInRate;
                        }

                        // An Ok box forces the second button to stay hidden even while the box is
                        // visible.
                        mButton2Sprite.Visible = false;
                        mButton2Text.Visible = false;

                        break;
                    case MsgBoxStyle.YesNo:
                        mButton1Sprite.Visible = mVisible;
                        mButton1Text.Visible = mVisible;
                        mButton2Sprite.Visible = mVisible;
                        mButton2Text.Visible = mVisible;
                        if (mVisible && mFadeIn)
                        {
                            mButton1Sprite.Alpha = 0;
                            mButton1Sprite.AlphaRate = mFadeInRate;
                            mButton1Text.Alpha = 0;
                            mButton1Text.AlphaRate = mFadeInRate;
                            mButton2Sprite.Alpha = 0;
                            mButton2Sprite.AlphaRate = mFadeInRate;
                            mButton2Text.Alpha = 0;
                            mButton2Text.AlphaRate = mFadeInRate;
                        }

                        break;
                    // For other styles, the buttons keep whatever visibility they already had.
                    default:
                        break;
                }
            }
        }
        #endregion
        // ---------------------------------------------------------------------
        public Text Message
        {
            get { return mMsgText; }
            set { mMsgText = value; }
        }
        // ---------------------------------------------------------------------
        public MsgBoxInputCallback InputCallback
        {
            get { return mInputCallback; }
            set { mInputCallback = value; }
        }
        // ---------------------------------------------------------------------
        public MsgBoxStyle Style
        {
            get { return mStyle; }
            set { mStyle = value; }
        }
        // ---------------------------------------------------------------------
        public bool FadeIn
        {
            // FadeIn must be set before Visible is set to true, or the fade does not happen.
            get { return mFadeIn; }
            set { mFadeIn = value; }
        }
        // ---------------------------------------------------------------------
        public bool FadeOut
        {
            get { return mFadeOut; }
            set { mFadeOut = value; }
        }
        // ---------------------------------------------------------------------
        public float FadeOutRate
        {
            get { return mFadeOutRate; }
            set { mFadeOutRate = value; }
        }
        // ---------------------------------------------------------------------
        public float FadeInRate
        {
            get { return mFadeInRate; }
            set { mFadeInRate = value; }
        }
    }
}
