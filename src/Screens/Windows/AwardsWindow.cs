/*
 * Shows a panel that lists every awardment with its title, description and picture, and slides the
 * panel away when the player backs out. The constructor builds one entry per awardment.
 * AddToManagers registers the frame and the entries, lays the entries out in two columns attached
 * to this object, and parks the window at its hidden position. UpdateAwards rebuilds the entries
 * from the current unlock state, HandleInput hides the window and returns the main menu to Extras,
 * and Destroy removes everything.
 */
using System.Collections.Generic;
using ZenriTec.Awardments;
using ZenriTec.Screens.Base;
using ZenriTec.Sounds;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Texture2D=Microsoft.Xna.Framework.Graphics.Texture2D;

namespace ZenriTec.Screens.Windows
{
    public class AwardsWindow : PositionedObject , IWindow
    {
        private readonly Sprite mFrameSprite;

        private readonly Vector3 mShownPos = new Vector3(0, 0, 0);
        /// <summary>
        /// The window starts at this off-screen position and returns to it; ShownPos is the origin.
        /// </summary>
        private readonly Vector3 mHiddenPos = new Vector3(0, -200, -200);

        /// <summary>
        /// UpdateAwards destroys and recreates these entries, so any outside reference to an old
        /// entry then points at a destroyed one.
        /// </summary>
        private readonly List<AwardmentListEntry> mEntries = new List<AwardmentListEntry>(16);


        public AwardsWindow(string cmName)
        {
            mFrameSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\awardsMenu", cmName) };
            mFrameSprite.ScaleX = 0.5f * mFrameSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);
            mFrameSprite.ScaleY = 0.5f * mFrameSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);

            foreach (var kvp in AwardmentManager.Instance.Awardments)
            {
                // The picture is chosen once, from the unlock state at this moment; UpdateAwards
                // rebuilds the entries to show later changes.
                mEntries.Add(new AwardmentListEntry(kvp.Value.Title,
                                                    kvp.Value.Description,
                                                    kvp.Value.Unlocked ? kvp.Value.UnlockedPicture : kvp.Value.LockedPicture,
                                                    kvp.Value.Unlocked)
                                                   );
            }
        }

        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mFrameSprite);
            // The layer list needs at least five elements, because the frame goes on index 4.
            SpriteManager.AddToLayer(mFrameSprite, layers[4]);
            // With changeRelative false, the frame keeps its zero relative offset and sits exactly
            // on this object.
            mFrameSprite.AttachTo(this,false);

            float xx = -14;
            float yy = 6f;
            int nr = 1;
            foreach (AwardmentListEntry entry in mEntries)
            {
                // Entries 1 to 5 go at X -14 with Y 6, 2.7, -0.6, -3.9 and -7.2; when nr reaches
                // 6, X switches to 4 and Y restarts at 6.
                if (nr % 6 == 0)
                {
                    xx = 4;
                    yy = 6f;
                }

                entry.AddToManagers(layers);
                entry.AttachTo(this,false);
                entry.RelativeX = xx;
                entry.RelativeY = yy;
                yy -= 3.3f;
                nr++;
            }


            // The position is set last, so the window and everything attached to it start hidden
            // at (0, -200, -200).
            Position = mHiddenPos;
        }

        public void UpdateAwards(List<Layer> layers)
        {
            foreach (AwardmentListEntry entry in mEntries)
            {
                entry.Destroy();
            }
            mEntries.Clear();


            foreach (KeyValuePair<AwardmentId, Awardment> kvp in AwardmentManager.Instance.Awardments)
            {
                mEntries.Add(new AwardmentListEntry(kvp.Value.Title,
                                                    kvp.Value.Description,
                                                    kvp.Value.Unlocked ? kvp.Value.UnlockedPicture : kvp.Value.LockedPicture,
                                                    kvp.Value.Unlocked)
                                                   );
            }

            {
                // This uses the same two-column layout as AddToManagers; the frame is not touched
                // here and stays registered from the earlier call.
                float xx = -14;
                float yy = 6f;
                int nr = 1;

                foreach (AwardmentListEntry entry in mEntries)
                {
                    if (nr % 6 == 0)
                    {
                        xx = 4;
                        yy = 6f;
                    }

                    entry.AddToManagers(layers);
                    entry.AttachTo(this, false);
                    entry.RelativeX = xx;
                    entry.RelativeY = yy;
                    yy -= 3.3f;
                    nr++;
                }
            }
        }

        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            // The cast throws InvalidCastException unless the owning screen is a MainMenuScreen.
            MainMenuScreen ownerScreen = (MainMenuScreen)screen;

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.Back) || gamePad.ButtonPushed(Xbox360GamePad.Button.B))
            {
                // Clearing the pending instructions first keeps an earlier show or hide move from
                // running against the new one.
                Instructions.Clear();
                // The window slides to the hidden position over 0.5 seconds instead of jumping
                // there.
                InstructionManager.MoveToAccurate(this, HiddenPos.X, HiddenPos.Y, HiddenPos.Z, 0.5);
                SoundManager.Instance.PlaySoundFx("SFX029", false);
                ownerScreen.MainInputState = MainMenuScreen.InputState.Extras;

                if (!ownerScreen.MenuState)
                    ownerScreen.PowerButton.Toggle();
            }
        }

        public void Destroy()
        {
            foreach (AwardmentListEntry entry in mEntries)
            {
                entry.Destroy();
            }
            mEntries.Clear();

            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mFrameSprite);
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
