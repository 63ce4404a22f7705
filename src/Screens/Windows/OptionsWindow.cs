/*
 * Draws an options panel: a frame sprite, four text rows for music volume, sound effects volume,
 * vibration and hints, and a select box that moves between the rows. The rows read and write
 * ConfigManager settings. AddToManagers must run before HandleInput or Destroy, because it creates
 * the texts, attaches everything to the window and parks it at HiddenPos. HandleInput runs once
 * per frame with a gamepad. Up and down move the selection with wrap-around, and left and right
 * adjust or toggle the selected setting and refresh its text. Back or B slides the window back to
 * HiddenPos and returns the MainMenuScreen to its main input state.
 */
using System.Collections.Generic;
using ZenriTec.Config;
using ZenriTec.Objects.Font;
using ZenriTec.Screens.Base;
using ZenriTec.Sounds;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Input;

namespace ZenriTec.Screens.Windows
{
    public class OptionsWindow : PositionedObject, IWindow
    {
        #region Fields

        /// <summary>
        /// This is the last row index (0 to 3), not the number of rows; navigation wraps at this
        /// value, and mSelectItemOffset needs mLastItemIndex + 1 entries.
        /// </summary>
        const int mLastItemIndex = 3;

        /// <summary>
        /// These rows are null until AddToManagers creates them.
        /// </summary>
        Text mMusicMenuItem;
        Text mFxMenuItem;
        Text mVibrationMenuItem;
        Text mHintMenuItem;

        readonly Sprite mFrameSprite;
        readonly Sprite mSelectBox;

        /// <summary>
        /// The index follows row order: 0 music, 1 sound effects, 2 vibration, 3 hints. Value
        /// changes in HandleInput rely on this order.
        /// </summary>
        int mSelection;

        /// <summary>
        /// Each offset equals the RelativeY of the matching text row, so the select box lines up
        /// with it. Moving a row means changing its entry here too.
        /// </summary>
        readonly float[] mSelectItemOffset = { 5.0f, 2.0f, -1.0f, -4.0f };

        readonly Vector3 mShownPos = new Vector3(0, 0, 0);
        /// <summary>
        /// The hide move in HandleInput slides the window to this point, 200 units up and 200 back
        /// from the origin.
        /// </summary>
        readonly Vector3 mHiddenPos = new Vector3(0, 200, -200);

        #endregion

        #region Ctor

        public OptionsWindow(string cmName)
        {
            this.mFrameSprite = new Sprite
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\optionsMenu", cmName)
            };
            // Half the texture size divided by pixels per unit draws the frame at its native pixel
            // size.
            this.mFrameSprite.ScaleX = 0.5f * this.mFrameSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);
            this.mFrameSprite.ScaleY = 0.5f * this.mFrameSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);

            this.mSelectBox = new Sprite
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\menuSelectBox", cmName)
            };
            // The select box is 0.5 units narrower than the frame on each side, while its height
            // follows its own texture.
            this.mSelectBox.ScaleX = mFrameSprite.ScaleX - 0.5f;
            this.mSelectBox.ScaleY = 0.5f * this.mSelectBox.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSelectBox.Z);
        }

        #endregion

        #region Methods

        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mFrameSprite);
            // The layers list is indexed by DefaultLayers, so it must contain both the UI and
            // UITop entries.
            SpriteManager.AddToLayer(mFrameSprite, layers[(int)DefaultLayers.UI]);
            mFrameSprite.AttachTo(this, false);

            SpriteManager.AddSprite(mSelectBox);
            SpriteManager.AddToLayer(mSelectBox, layers[(int)DefaultLayers.UI]);
            mSelectBox.AttachTo(this, false);

            // The window starts at the hidden position. Its attached sprites and texts follow it
            // because they are attached to it.
            Position = mHiddenPos;

            // Volumes are held on a 0 to 10 scale and shown times ten as a whole percent. Example:
            // a stored 7 displays as "Music Volume  70 %".
            mMusicMenuItem = TextManager.AddText("Music Volume  " + string.Format("{0:0}", ConfigManager.Instance.MusicVolume * 10) + " %", layers[(int)DefaultLayers.UITop]);
            mMusicMenuItem.AttachTo(this, false);
            mMusicMenuItem.RelativeY = 5.0f;
            mMusicMenuItem.HorizontalAlignment = HorizontalAlignment.Center;
            mMusicMenuItem.Font = FontManager.Instance.getFont(FontType.Republika);
            mMusicMenuItem.AdjustPositionForPixelPerfectDrawing = true;
            mMusicMenuItem.SetPixelPerfectScale(SpriteManager.Camera);

            mFxMenuItem = TextManager.AddText("Sound FX Volume  " + string.Format("{0:0}", ConfigManager.Instance.SoundFxVolume * 10) + " %", layers[(int)DefaultLayers.UITop]);
            mFxMenuItem.AttachTo(this, false);
            mFxMenuItem.RelativeY = 2.0f;
            mFxMenuItem.HorizontalAlignment = HorizontalAlignment.Center;
            mFxMenuItem.Font = FontManager.Instance.getFont(FontType.Republika);
            mFxMenuItem.AdjustPositionForPixelPerfectDrawing = true;
            mFxMenuItem.SetPixelPerfectScale(SpriteManager.Camera);

            mVibrationMenuItem = TextManager.AddText("Vibration  " + (ConfigManager.Instance.Vibration ? "On" : "Off"), layers[(int)DefaultLayers.UITop]);
            mVibrationMenuItem.AttachTo(this, false);
            mVibrationMenuItem.RelativeY = -1.0f;
            mVibrationMenuItem.HorizontalAlignment = HorizontalAlignment.Center;
            mVibrationMenuItem.Font = FontManager.Instance.getFont(FontType.Republika);
            mVibrationMenuItem.AdjustPositionForPixelPerfectDrawing = true;
            mVibrationMenuItem.SetPixelPerfectScale(SpriteManager.Camera);

            mHintMenuItem = TextManager.AddText("Hints  " + (ConfigManager.Instance.Hints ? "Enabled" : "disabled"), layers[(int)DefaultLayers.UITop]);
            mHintMenuItem.AttachTo(this, false);
            mHintMenuItem.RelativeY = -4.0f;
            mHintMenuItem.HorizontalAlignment = HorizontalAlignment.Center;
            mHintMenuItem.Font = FontManager.Instance.getFont(FontType.Republika);
            mHintMenuItem.AdjustPositionForPixelPerfectDrawing = true;
            mHintMenuItem.SetPixelPerfectScale(SpriteManager.Camera);

            // Places the box on the row that mSelection points to, which is row 0 for a new
            // window.
            mSelectBox.RelativeY = mSelectItemOffset[mSelection];

        }

        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            // The cast requires the screen to be a MainMenuScreen; any other screen throws
            // InvalidCastException.
            MainMenuScreen tempScreen = (MainMenuScreen)screen;

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.Back) || gamePad.ButtonPushed(Xbox360GamePad.Button.B))
            {
                // Pending instructions are cleared so an earlier move cannot run alongside the
                // half-second slide to HiddenPos.
                Instructions.Clear();
                InstructionManager.MoveToAccurate(this, HiddenPos.X, HiddenPos.Y, HiddenPos.Z, .5);
                SoundManager.Instance.PlaySoundFx("SFX029", false);
                tempScreen.MainInputState = MainMenuScreen.InputState.Main;
                // When MenuState is false, the power button is toggled as well.
                if (!tempScreen.MenuState)
                {
                    tempScreen.PowerButton.Toggle();
                }
            }

            // Back is checked in its own if, so in one frame the window can start hiding and still
            // handle a direction. Down and up exclude each other.
            if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadDown) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Down))
            {
                // Moving down wraps around. Example: from row 3, mSelection returns to 0 and the
                // box moves to offset 5.0.
                if (mSelection < (mLastItemIndex))
                {
                    mSelection++;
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
                // Moving up wraps the same way. From row 0 the selection goes to mLastItemIndex,
                // and the box moves to offset -4.0.
                if (mSelection > 0)
                {
                    mSelection--;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
                else if (mSelection == 0)
                {
                    mSelection = mLastItemIndex;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
            }

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadRight) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Right))
            {
                // The volume is kept within 0 to 10. The prefix increment raises the stored value
                // before the text is built, so 9 becomes 10 and the row shows "100 %". At 10,
                // pressing right does nothing.
                if (mSelection == 0 && ConfigManager.Instance.MusicVolume < 10)
                {
                    mMusicMenuItem.DisplayText = (" Music Volume  " + string.Format("{0:0}", (++ConfigManager.Instance.MusicVolume * 10)) + " %");
                    SoundManager.Instance.PlaySoundFx("wsh6", true);
                    // The sound manager is told after ConfigManager changes, so the new level is
                    // in place when it reapplies the volume.
                    SoundManager.Instance.UpdateMusicVolume();
                }
                else if (mSelection == 1 && ConfigManager.Instance.SoundFxVolume < 10)
                {
                    mFxMenuItem.DisplayText = ("Sound FX Volume  " + string.Format("{0:0}", (++ConfigManager.Instance.SoundFxVolume * 10)) + " %");
                    SoundManager.Instance.PlaySoundFx("wsh6", true);
                    SoundManager.Instance.UpdateSoundFxVolume();
                }
                else if (mSelection == 2)
                {
                    // On the vibration and hints rows, right and left both flip the setting.
                    ConfigManager.Instance.Vibration = !ConfigManager.Instance.Vibration;
                    mVibrationMenuItem.DisplayText = "Vibration  " + (ConfigManager.Instance.Vibration ? "On" : "Off");
                    SoundManager.Instance.PlaySoundFx("wsh6", true);
                }
                else if (mSelection == 3)
                {
                    ConfigManager.Instance.Hints = !ConfigManager.Instance.Hints;
                    mHintMenuItem.DisplayText = "Hints  " + (ConfigManager.Instance.Hints ? "Enabled" : "Disabled");
                    SoundManager.Instance.PlaySoundFx("wsh6", true);
                }
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadLeft) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Left))
            {
                if (mSelection == 0 && ConfigManager.Instance.MusicVolume > 0)
                {
                    // The prefix decrement lowers the stored value first, so 1 becomes 0 and shows
                    // "0 %". At 0, pressing left does nothing.
                    mMusicMenuItem.DisplayText = (" Music Volume  " + string.Format("{0:0}", (--ConfigManager.Instance.MusicVolume * 10)) + " %");
                    SoundManager.Instance.PlaySoundFx("wsh6", true);
                    SoundManager.Instance.UpdateMusicVolume();
                }
                else if (mSelection == 1 && ConfigManager.Instance.SoundFxVolume > 0)
                {
                    mFxMenuItem.DisplayText = ("Sound FX Volume  " + string.Format("{0:0}", (--ConfigManager.Instance.SoundFxVolume * 10)) + " %");
                    SoundManager.Instance.PlaySoundFx("wsh6", true);
                    SoundManager.Instance.UpdateSoundFxVolume();
                }
                else if (mSelection == 2)
                {
                    ConfigManager.Instance.Vibration = !ConfigManager.Instance.Vibration;
                    mVibrationMenuItem.DisplayText = "Vibration  " + (ConfigManager.Instance.Vibration ? "On" : "Off");
                    SoundManager.Instance.PlaySoundFx("wsh6", true);
                }
                else if (mSelection == 3)
                {
                    ConfigManager.Instance.Hints = !ConfigManager.Instance.Hints;
                    mHintMenuItem.DisplayText = "Hints  " + (ConfigManager.Instance.Hints ? "Enabled" : "Disabled");
                    SoundManager.Instance.PlaySoundFx("wsh6", true);
                }
            }

            // Only the two volume rows have their pixel-perfect scale reapplied on each call.
            mMusicMenuItem.SetPixelPerfectScale(SpriteManager.Camera);
            mFxMenuItem.SetPixelPerfectScale(SpriteManager.Camera);
        }

        /// <summary>
        /// Removes the four texts, the window and both sprites from their managers. A later
        /// AddToManagers creates new texts.
        /// </summary>
        public void Destroy()
        {
            TextManager.RemoveText(mMusicMenuItem);
            TextManager.RemoveText(mFxMenuItem);
            TextManager.RemoveText(mVibrationMenuItem);
            TextManager.RemoveText(mHintMenuItem);

            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(this.mFrameSprite);
            SpriteManager.RemoveSprite(this.mSelectBox);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The origin. Nothing in this class moves the window here; only the hide move uses
        /// HiddenPos.
        /// </summary>
        public Vector3 ShownPos
        {
            get { return mShownPos; }
        }

        public Vector3 HiddenPos
        {
            get { return mHiddenPos; }
        }

        #endregion
    }
}
