/*
 * Shows the credits image as a window that rests at a hidden position and slides itself back there
 * when closed. HandleInput closes it on Start or B and hands the main menu back to its Extras
 * state. ShownPos and HiddenPos expose the two resting spots to callers. Destroy takes the object
 * and its sprite out of the managers.
 */
using System.Collections.Generic;
using ZenriTec.Screens.Base;
using ZenriTec.Sounds;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework.Graphics;

namespace ZenriTec.Screens.Windows
{
    public class CreditsWindow : PositionedObject, IWindow
    {
        private readonly Sprite mFrameSprite;

        private readonly Vector3 mShownPos = new Vector3(0, 0, 0);
        /// <summary>
        /// The off-screen resting spot, 200 units down and 200 back; AddToManagers starts the
        /// window here.
        /// </summary>
        private readonly Vector3 mHiddenPos = new Vector3(0, -200, -200);

        public CreditsWindow(string cmName)
        {
            mFrameSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\creditsMenu", cmName) };
            // Half the texture's pixel size in world units, so the frame draws at its native pixel
            // size.
            mFrameSprite.ScaleX = 0.5f * (mFrameSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z));
            mFrameSprite.ScaleY = 0.5f * (mFrameSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z));
        }

        #region IWindow Members

        // ---------------------------------------------------------------------
        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mFrameSprite);
            // This needs at least five layers in the list.
            SpriteManager.AddToLayer(mFrameSprite, layers[4]);
            mFrameSprite.AttachTo(this, false);
            Position = mHiddenPos;
        }
        // ---------------------------------------------------------------------
        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            // The screen passed in must be a MainMenuScreen, or the cast throws.
            var mScreen = (MainMenuScreen)screen;

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.Start) || gamePad.ButtonPushed(Xbox360GamePad.Button.B))
            {
                // Clearing pending instructions keeps any move still queued on this object from
                // fighting the slide back, which uses 0.5 as its move time.
                Instructions.Clear();
                InstructionManager.MoveToAccurate(this, HiddenPos.X, HiddenPos.Y, HiddenPos.Z, 0.5f);
                SoundManager.Instance.PlaySoundFx("SFX029", false);
                mScreen.MainInputState = MainMenuScreen.InputState.Extras;

                // When MenuState is false, the power button is toggled as the window closes.
                if (mScreen.MenuState == false)
                    mScreen.PowerButton.Toggle();
            }
        }
        // ---------------------------------------------------------------------
        public void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mFrameSprite);
        }
        #endregion

        public Vector3 ShownPos => mShownPos;

        public Vector3 HiddenPos => mHiddenPos;
    }
}
