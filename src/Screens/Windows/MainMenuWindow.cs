/*
 * Draws the main menu panel with an animated highlight box and turns gamepad input into calls on
 * MainMenuScreen. The highlight moves over six items, whose vertical offsets relative to the panel
 * are held in mSelectItemOffset, and it wraps from the last item to the first and back.
 * AddToManagers puts the window at its hidden position on layer 1; callers move it using ShownPos
 * and HiddenPos. HandleInput expects the screen it is given to be a MainMenuScreen.
 */
using System.Collections.Generic;

using ZenriTec.Config;
using ZenriTec.Screens.Base;
using ZenriTec.Sounds;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace ZenriTec.Screens.Windows
{
    public class MainMenuWindow : PositionedObject, IWindow
    {
        readonly Sprite mFrameSprite;

        readonly Sprite mSelectBox;
        /// <summary>
        /// Index into mSelectItemOffset, kept between 0 and 5. The six offsets line up with the six
        /// cases in HandleInput.
        /// </summary>
        int mSelection;
        readonly float[] mSelectItemOffset = { 9.2f, 6.5f, 1.6f, -1.2f, -3.95f, -9.3f };

        readonly Vector3 mShownPos = new Vector3(18.5f, 1, 0);
        /// <summary>
        /// Far to the right and pushed back in Z; AddToManagers starts the window here.
        /// </summary>
        readonly Vector3 mHiddenPos = new Vector3(200, 1, -200);

        public MainMenuWindow(string cmName)
        {
            mFrameSprite = new Sprite
                               {
                                   Texture = FlatRedBallServices.Load<Texture2D>(ContentPaths.Content_sprite_mainMenu, cmName),
                               };

            // Scales are half-extents, so half the texture size in world units makes one texel
            // match one pixel at the sprite's depth.
            mFrameSprite.ScaleX = 0.5f * mFrameSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);
            mFrameSprite.ScaleY = 0.5f * mFrameSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);

            mSelectBox = new Sprite();
            AnimationChain spriteAnim = new AnimationChain();
            float topCoord = 0;
            // Builds 16 frames from one texture, each showing a horizontal strip one sixteenth
            // (0.0625) of its height; frame 3, for example, spans 0.1875 to 0.25. At 0.075 s per
            // frame, one cycle lasts 1.2 s.
            for (int i = 0; i < 16; i++)
            {
                spriteAnim.Add(new AnimationFrame(ContentPaths.Content_sprite_menuSelectBoxAni, 0.075f, cmName));
                spriteAnim[i].TopCoordinate = topCoord;
                spriteAnim[i].BottomCoordinate = topCoord + 0.0625f;
                spriteAnim[i].LeftCoordinate = 0;
                spriteAnim[i].RightCoordinate = 1;
                topCoord += 0.0625f;
            }
            // Sized from a single strip of the texture rather than the whole image, then shrunk by
            // 0.2 units on each half-extent.
            mSelectBox.ScaleX = 0.5f * spriteAnim[0].Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSelectBox.Z) - 0.2f;
            mSelectBox.ScaleY = 0.5f * (spriteAnim[0].Texture.Height * 0.0625f) / SpriteManager.Camera.PixelsPerUnitAt(mSelectBox.Z) - 0.2f;
            mSelectBox.SetAnimationChain(spriteAnim);
            mSelectBox.Animate = true;
        }

        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);
            
            SpriteManager.AddSprite(mFrameSprite);
            // Both sprites go on layers[1], so the list passed in needs at least two layers.
            SpriteManager.AddToLayer(mFrameSprite, layers[1]);
            mFrameSprite.AttachTo(this, false);

            SpriteManager.AddSprite(mSelectBox);
            SpriteManager.AddToLayer(mSelectBox, layers[1]);
            mSelectBox.AttachTo(this, true);

            // Position is set after attaching, so both sprites follow the window. The box then
            // starts at the current selection's offset.
            Position = mHiddenPos;
            mSelectBox.RelativeY = mSelectItemOffset[mSelection];
        }

        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            // The cast throws if the window is driven from any other screen type.
            MainMenuScreen castScreen = (MainMenuScreen)screen;
            // The checks form one else-if chain, so a single call handles only the first match, in
            // the order down, up, confirm, buy.
            if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadDown) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Down))
            {
                if (mSelection < 5)
                {
                    mSelection++;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
                else if (mSelection == 5)
                {
                    // Down on the last item wraps to the first.
                    mSelection = 0;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadUp) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Up))
            {
                if (mSelection > 0)
                {
                    mSelection--;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
                else if (mSelection == 0)
                {
                    // Up on the first item wraps to the last.
                    mSelection = 5;
                    mSelectBox.RelativeY = mSelectItemOffset[mSelection];
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.A) || gamePad.ButtonPushed(Xbox360GamePad.Button.Start))
            {
                switch (mSelection)
                {
                    case 0: //Start single player game
                        castScreen.StartSpGame();
                        break;
                    case 1: //Start multiplayer game
                        // In trial mode, multiplayer shows a locked message instead of starting.
                        if (Guide.IsTrialMode) castScreen.LockedMsg();
                        else castScreen.StartMpGame();
                        break;
                    case 2: //Options
                        castScreen.ShowOptionsWindow();
                        break;
                    case 3: //Help
                        castScreen.ShowHelpWindow();
                        break;
                    case 4: //Extras
                        castScreen.ShowExtrasWindow();
                        break;
                    case 5: //Exit game
                        castScreen.ShowExitConfirmBox();
                        break;
                }
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.Y) && Guide.IsTrialMode)
            {
                // Additional triggers
                castScreen.BuyGame();
            }
        }

        public void Destroy()
        {
            // Removes the window and both sprites that AddToManagers added.
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mFrameSprite);
            SpriteManager.RemoveSprite(mSelectBox);
        }


        public Vector3 ShownPos
        {
            get { return mShownPos; }
        }

        public Vector3 HiddenPos
        {
            get { return mHiddenPos; }
        }
    }
}
