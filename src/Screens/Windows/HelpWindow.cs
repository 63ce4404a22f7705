/*
 * A help window that shows four page images one at a time inside a frame, with an arrow sprite on
 * each side. The constructor loads and sizes every sprite. AddToManagers must then be called to
 * register them, attach them to the window and park it at its hidden position, and Destroy removes
 * the same set. HandleInput, driven by the main menu screen's gamepad, flips pages with
 * wrap-around, or slides the window back to HiddenPos and returns the menu to its main input
 * state.
 */
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using ZenriTec.Screens.Base;
using ZenriTec.Sounds;


namespace ZenriTec.Screens.Windows {
    public class HelpWindow : PositionedObject, IWindow {
        private const int mPageCount = 4;
        private readonly Sprite mFrameSprite;
        private readonly Sprite mLeftArrow;
        private readonly Sprite mRightArrow;
        /// <summary>
        /// Kept in the range 0 to mPageCount - 1; HandleInput wraps it at both ends.
        /// </summary>
        private int mCurrentPageIndex;
        private readonly Sprite[] mPages = new Sprite[mPageCount];
        private readonly Vector3 mShownPos = new Vector3(0.0f, 0.0f, 0.0f);
        /// <summary>
        /// The window moves between these two positions, and the frame and arrows are attached to
        /// it, so they move with it.
        /// </summary>
        private readonly Vector3 mHiddenPos = new Vector3(-200.0f, 0.0f, -200.0f);

        public HelpWindow(string cmName) {
            mFrameSprite = new Sprite();
            mFrameSprite.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\helpMenu", cmName);
            // FlatRedBall scale is half the drawn size, so half the texture size divided by pixels
            // per unit draws the sprite at its native pixel size at its depth.
            mFrameSprite.ScaleX = (0.5f * mFrameSprite.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);
            mFrameSprite.ScaleY = (0.5f * mFrameSprite.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);

            mLeftArrow = new Sprite();
            // The left arrow reuses the right-arrow texture and is turned about half a turn in
            // AddToManagers.
            mLeftArrow.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\arrowRight", cmName);
            // Both arrows are drawn at 0.4 of their native size.
            mLeftArrow.ScaleX = 0.5f * mLeftArrow.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mLeftArrow.Z) * 0.4f;
            mLeftArrow.ScaleY = 0.5f * mLeftArrow.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mLeftArrow.Z) * 0.4f;
            mLeftArrow.Visible = true;

            mRightArrow = new Sprite();
            mRightArrow.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\arrowRight", cmName);
            mRightArrow.ScaleX = (0.5f * (mRightArrow.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mRightArrow.Z)) * 0.4f);
            mRightArrow.ScaleY = (0.5f * (mRightArrow.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mRightArrow.Z)) * 0.4f);
            mRightArrow.Visible = true;

            for (int i = 0; i < mPageCount; i++) {
                mPages[i] = new Sprite();
                mPages[i].Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\help" + (i + 1), cmName);
                if (i == 2) {
                    // The third page gets a fixed 600 by 400 pixel size instead of its texture
                    // size.
                    mPages[i].ScaleX = 300 / SpriteManager.Camera.PixelsPerUnitAt(mPages[i].Z);
                    mPages[i].ScaleY = 200 / SpriteManager.Camera.PixelsPerUnitAt(mPages[i].Z);
                }
                else {
                    mPages[i].ScaleX = (0.5f * mPages[i].Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mPages[i].Z);
                    mPages[i].ScaleY = (0.5f * mPages[i].Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mPages[i].Z);
                }
            }
        }

        /// <summary>
        /// The layers list must have an entry at the DefaultLayers.UI index. Call this once after
        /// construction and before HandleInput, since it also picks the first visible page.
        /// </summary>
        public void AddToManagers(List<Layer> layers) {
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mFrameSprite);
            SpriteManager.AddToLayer(mFrameSprite, layers[(int)DefaultLayers.UI]);
            mFrameSprite.AttachTo(this, false);

            SpriteManager.AddSprite(mLeftArrow);
            SpriteManager.AddToLayer(mLeftArrow, layers[(int)DefaultLayers.UI]);
            mLeftArrow.AttachTo(this, false);
            mLeftArrow.RelativeX = -3.0f;
            mLeftArrow.RelativeY = -11.0f;
            mLeftArrow.RelativeRotationZ = 3.14f;

            SpriteManager.AddSprite(mRightArrow);
            SpriteManager.AddToLayer(mRightArrow, layers[(int)DefaultLayers.UI]);
            mRightArrow.AttachTo(this, false);
            mRightArrow.RelativeX = 3.0f;
            mRightArrow.RelativeY = -11.0f;

            foreach (Sprite page in mPages) {
                SpriteManager.AddSprite(page);
                SpriteManager.AddToLayer(page, layers[(int)DefaultLayers.UI]);
                // Pages attach to the frame rather than the window, so their offsets are relative
                // to the frame.
                page.AttachTo(mFrameSprite, false);
                page.RelativeY = -1.8f;
                page.Visible = false;
            }
            mCurrentPageIndex = 0;
            mPages[mCurrentPageIndex].Visible = true;
            // Overrides the -1.8 offset set in the loop, so the third page sits at the frame's own
            // height.
            mPages[2].RelativeY = 0.0f;

            //Set initial visibility hidden
            Position = mHiddenPos;
        }

        public void HandleInput(Xbox360GamePad gamePad, Screen screen) {
            // Throws InvalidCastException unless the screen is a MainMenuScreen.
            MainMenuScreen mScreen = (MainMenuScreen) screen;

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.Back) || gamePad.ButtonPushed(Xbox360GamePad.Button.B))
            {
                // Drops any queued instructions before the slide to HiddenPos is scheduled with a
                // time of 0.5.
                Instructions.Clear();
                InstructionManager.MoveToAccurate(this, HiddenPos.X, HiddenPos.Y, HiddenPos.Z, 0.5);
                SoundManager.Instance.PlaySoundFx("SFX029", false);
                mScreen.MainInputState = MainMenuScreen.InputState.Main;
                if (!mScreen.MenuState) {
                    mScreen.PowerButton.Toggle();
                }
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadLeft) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Left))
            {
                mPages[mCurrentPageIndex].Visible = false;
                // Wraps backwards: from page 0 the index goes to 3.
                if (--mCurrentPageIndex < 0) mCurrentPageIndex = mPageCount - 1;
                mPages[mCurrentPageIndex].Visible = true;

                SoundManager.Instance.PlaySoundFx("step1", true);
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadRight) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Right))
            {
                mPages[mCurrentPageIndex].Visible = false;
                // Wraps forwards: from page 3 the index returns to 0.
                if (++mCurrentPageIndex > mPageCount - 1) mCurrentPageIndex = 0;
                mPages[mCurrentPageIndex].Visible = true;

                SoundManager.Instance.PlaySoundFx("step1", true);
            }
        }

        public void Destroy() {
            // Undoes AddToManagers by removing the window and its seven sprites: the frame, two
            // arrows and four pages.
            SpriteManager.RemovePositionedObject(this);

            SpriteManager.RemoveSprite(mFrameSprite);
            SpriteManager.RemoveSprite(mLeftArrow);
            SpriteManager.RemoveSprite(mRightArrow);

            foreach (Sprite page in mPages) {
                SpriteManager.RemoveSprite(page);
            }
        }

        public Vector3 ShownPos {
            get { return mShownPos; }
        }

        public Vector3 HiddenPos {
            get { return mHiddenPos; }
        }
    }
}
