/*
 * Shows a three-entry extras menu (awards, reset sp progress, credits) as a frame sprite, a
 * selection box and three texts, all attached to one PositionedObject so they move together. The
 * constructor loads only the two sprites. AddToManagers must run before HandleInput or Destroy,
 * since it creates the texts and parks the window at mHiddenPos. HandleInput moves the selection
 * with wrap-around and slides the window back to HiddenPos on Back or B. On A it hands control to
 * the MainMenuScreen by setting its input state and opening the matching window.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZenriTec.Objects.Font;
using ZenriTec.Screens.Base;
using ZenriTec.Sounds;

namespace ZenriTec.Screens.Windows
{
    public class ExtrasWindow : PositionedObject, IWindow
    {
        /// <summary>
        /// Index of the last menu entry, not the number of entries: the three items are indexed 0
        /// to 2, and mSelectItemOffset must hold mLastItemIndex + 1 values.
        /// </summary>
        const int mLastItemIndex = 2;
        Text mAwardMenuItem;
        Text mResetSpMenuItem;
        Text mCreditsMenuItem;
        readonly Sprite mFrameSprite;
        readonly Sprite mSelectBox;
        int mSelection = 0;
        /// <summary>
        /// Each entry's selection-box Y offset equals the RelativeY given to the awards, reset and
        /// credits texts in AddToManagers, so moving a text means changing its value here too.
        /// </summary>
        readonly float[] mSelectItemOffset = { 5, 2, -1 };
        readonly Vector3 mShownPos = new Vector3(0, 0, 0);
        /// <summary>
        /// The window starts at this position (X = -200, Z = -200), and Back or B sends it back
        /// here.
        /// </summary>
        readonly Vector3 mHiddenPos = new Vector3(-200, 0, -200);
                    
        public ExtrasWindow(string cmName) 
        {
            mFrameSprite = new Sprite();
            mFrameSprite.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\extrasMenu", cmName);
            // Half the texture size in world units at this Z, so the frame draws at its native
            // pixel size.
            mFrameSprite.ScaleX = 0.5f * mFrameSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);
            mFrameSprite.ScaleY = 0.5f * mFrameSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);

            mSelectBox = new Sprite();
            mSelectBox.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\menuSelectBox", cmName);
            // The box is 0.5 narrower than the frame on each side (1 unit overall), while its
            // height stays pixel-perfect for its own texture.
            mSelectBox.ScaleX = mFrameSprite.ScaleX - 0.5f;
            mSelectBox.ScaleY = 0.5f * mSelectBox.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSelectBox.Z);
        }

        public void AddToManagers(System.Collections.Generic.List<Layer> layers) {
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mFrameSprite);
            SpriteManager.AddToLayer(mFrameSprite, layers[(int)DefaultLayers.UI]);
            // Attached children follow this object, so moving the window carries the frame, box
            // and texts; false leaves each child's relative offset as set.
            mFrameSprite.AttachTo(this, false);

            SpriteManager.AddSprite(mSelectBox);
            SpriteManager.AddToLayer(mSelectBox, layers[(int)DefaultLayers.UI]);
            mSelectBox.AttachTo(this, false);

            Position = mHiddenPos;
            mAwardMenuItem = TextManager.AddText("awards", layers[(int)DefaultLayers.UITop]);
            mAwardMenuItem.AttachTo(this,false);
            mAwardMenuItem.RelativeY = 5;
            mAwardMenuItem.HorizontalAlignment = HorizontalAlignment.Center;
            mAwardMenuItem.Font = Objects.Font.FontManager.Instance.getFont(FontType.Republika);
            mAwardMenuItem.AdjustPositionForPixelPerfectDrawing = true;
            mAwardMenuItem.SetPixelPerfectScale(SpriteManager.Camera);
            
            mResetSpMenuItem = TextManager.AddText("reset sp progress", layers[(int)DefaultLayers.UITop]);
            mResetSpMenuItem.AttachTo(this,false);
            mResetSpMenuItem.RelativeY = 2;
            mResetSpMenuItem.HorizontalAlignment = HorizontalAlignment.Center;
            mResetSpMenuItem.Font = Objects.Font.FontManager.Instance.getFont(FontType.Republika);
            mResetSpMenuItem.AdjustPositionForPixelPerfectDrawing = true;
            mResetSpMenuItem.SetPixelPerfectScale(SpriteManager.Camera);
            
            mCreditsMenuItem = TextManager.AddText("credits", layers[(int)DefaultLayers.UITop]);
            mCreditsMenuItem.AttachTo(this,false);
            mCreditsMenuItem.RelativeY = -1;
            mCreditsMenuItem.HorizontalAlignment = HorizontalAlignment.Center;
            mCreditsMenuItem.Font = Objects.Font.FontManager.Instance.getFont(FontType.Republika);
            mCreditsMenuItem.AdjustPositionForPixelPerfectDrawing = true;
            mCreditsMenuItem.SetPixelPerfectScale(SpriteManager.Camera);
            
            // A new window has mSelection 0, so the box starts on awards at Y offset 5.
            mSelectBox.RelativeY = mSelectItemOffset[mSelection];
        }

        public void HandleInput(Xbox360GamePad gamePad, Screen screen) 
        {
            // The cast throws if the screen passed in is not a MainMenuScreen.
            MainMenuScreen mainMenu = (MainMenuScreen)screen;

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.Back) || gamePad.ButtonPushed(Xbox360GamePad.Button.B))
            {
                // Clearing pending instructions first stops an earlier move from running against
                // the 0.5 move to HiddenPos.
                this.Instructions.Clear();
                InstructionManager.MoveToAccurate(this, HiddenPos.X, HiddenPos.Y, HiddenPos.Z, 0.5);
                SoundManager.Instance.PlaySoundFx("SFX029", false);
                mainMenu.MainInputState = MainMenuScreen.InputState.Main;

                // The main menu's power button is toggled only when MenuState is false.
                if (!mainMenu.MenuState)
                    mainMenu.PowerButton.Toggle();
            }
            // Selection wraps in both directions: down from 2 returns to 0, and up from 0 jumps to
            // 2. Every change moves the box to that entry's offset and plays step1.
            if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadDown) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Down))
            {
                if (mSelection < mLastItemIndex)
                {
                    ++mSelection;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
                else if (mSelection == mLastItemIndex)
                {
                    mSelection = 0;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadUp) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Up))
            {
                if (mSelection > 0)
                {
                    --mSelection;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
                else if(mSelection == 0)
                {
                    mSelection = mLastItemIndex;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
            }
            // A is checked independently of the navigation branches and does not hide this window.
            // It sets MainInputState and opens the window for the entry, with cases 0 to 2 in
            // mSelectItemOffset order.
            if (gamePad.ButtonPushed(Xbox360GamePad.Button.A))
            {
                switch (mSelection)
                {
                    case 0:
                        mainMenu.MainInputState = MainMenuScreen.InputState.Awards;
                        mainMenu.ShowAwardsWindow();
                        break;
                    case 1:
                        mainMenu.MainInputState = MainMenuScreen.InputState.ConfirmSpReset;
                        mainMenu.ShowResetSpConfirmBox();
                        break;
                    case 2:
                        mainMenu.MainInputState = MainMenuScreen.InputState.Credits;
                        mainMenu.ShowCreditsWindow();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Removes all three texts, this object and both sprites; the texts only exist once
        /// AddToManagers has run.
        /// </summary>
        public void Destroy() {
            TextManager.RemoveText(mAwardMenuItem);
            TextManager.RemoveText(mResetSpMenuItem);
            TextManager.RemoveText(mCreditsMenuItem);
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mFrameSprite);
            SpriteManager.RemoveSprite(mSelectBox);
        }

        /// <summary>
        /// Read by callers to bring the window on screen; this class itself only moves the window
        /// to HiddenPos.
        /// </summary>
        public Vector3 ShownPos{
            get{return mShownPos;}
        }
        
        public Vector3 HiddenPos{
            get{ return mHiddenPos;}
        }
    }
}
