/*
 * Builds an information panel for a level: a selection-box sprite plus four left-aligned texts for
 * the level name, locked state, record time and record holder, all attached to one positioned
 * object. The constructor lays these out with default texts. AddToManagers registers the sprite
 * and puts the texts on the first layer passed in. Update slides the panel beside a level and
 * refills the texts, and Destroy removes everything again.
 */
using System;
using System.Collections.Generic;


using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using ZenriTec.Objects.Map;

namespace ZenriTec.Screens.Levels {
    /// <summary>
    /// Object used to display information about a specific level.
    /// </summary>
    public class SpPlanetSelectBox : PositionedObject {
        #region Fields

        private readonly Sprite mSelectionBox;
        private readonly Text mLevelName;
        private readonly Text mLevelState;
        private readonly Text mTopTime;
        private readonly Text mTopPlayer;
        /// <summary>
        /// Stored by reference; AddToManagers reads element 0, so the list needs at least one layer
        /// by that point.
        /// </summary>
        private readonly List<Layer> mLayers;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SpPlanetSelectBox"/> class.
        /// </summary>
        /// <param name="cmName">The content manager used to load textures.</param>
        /// <param name="layers">List of layers to draw this to.</param>
        public SpPlanetSelectBox( string cmName, List<Layer> layers ) {
            mLayers = layers;

            mSelectionBox = new Sprite {
                                           Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\selectBox", cmName)
                                       };

            // Placed just off the texts' Z. Scaling from the texture's width and height keeps the
            // box at its native pixel size.
            mSelectionBox.Z = -0.0001f;
            mSelectionBox.ScaleX = 0.5f * mSelectionBox.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSelectionBox.Z);
            mSelectionBox.ScaleY = 0.5f * mSelectionBox.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSelectionBox.Z);
            // Attaching with true turns the sprite's current absolute position into its offset
            // from the panel.
            mSelectionBox.AttachTo(this, true);

            mLevelName = new Text();
            mLevelName.AttachTo(this, true);
            mLevelName.AdjustPositionForPixelPerfectDrawing = true;
            mLevelName.SetPixelPerfectScale(SpriteManager.Camera);
            // The four texts share X -0.5 and stand one unit apart from Y 1.8 down to -1.2, giving
            // name, state, time and player from top to bottom.
            mLevelName.RelativeX = -0.5f;
            mLevelName.RelativeY = 1.8f;
            mLevelName.HorizontalAlignment = HorizontalAlignment.Left;
            // Black until Update sets it to white or red.
            mLevelName.SetColor(0, 0, 0.0f);
            mLevelName.Font = Objects.Font.FontManager.Instance.getFont(Objects.Font.FontType.RepublikaSmall);

            mLevelState = new Text();
            mLevelState.AttachTo(this, true);
            mLevelState.AdjustPositionForPixelPerfectDrawing = true;
            mLevelState.SetPixelPerfectScale(SpriteManager.Camera);
            // This text never changes; Update only shows or hides it.
            mLevelState.DisplayText = "locked";
            mLevelState.RelativeX = -0.5f;
            mLevelState.RelativeY = 0.8f;
            mLevelState.HorizontalAlignment = HorizontalAlignment.Left;
            mLevelState.SetColor(1.0f, 0, 0);
            mLevelState.Font = Objects.Font.FontManager.Instance.getFont(Objects.Font.FontType.RepublikaSmall);

            mTopTime = new Text();
            mTopTime.AttachTo(this, true);
            mTopTime.AdjustPositionForPixelPerfectDrawing = true;
            mTopTime.SetPixelPerfectScale(SpriteManager.Camera);
            mTopTime.DisplayText = "Best time: none";
            mTopTime.RelativeX = -0.5f;
            mTopTime.RelativeY = -0.2f;
            mTopTime.HorizontalAlignment = HorizontalAlignment.Left;
            mTopTime.SetColor(0.6f, 0.6f, 0.6f);
            mTopTime.Font = Objects.Font.FontManager.Instance.getFont(Objects.Font.FontType.RepublikaSmall);

            mTopPlayer = new Text();
            mTopPlayer.AttachTo(this, true);
            mTopPlayer.AdjustPositionForPixelPerfectDrawing = true;
            mTopPlayer.SetPixelPerfectScale(SpriteManager.Camera);
            mTopPlayer.DisplayText = "by nobody";
            mTopPlayer.RelativeX = -0.5f;
            mTopPlayer.RelativeY = -1.2f;
            mTopPlayer.HorizontalAlignment = HorizontalAlignment.Left;
            mTopPlayer.SetColor(0.6f, 0.6f, 0.6f);
            mTopPlayer.Font = Objects.Font.FontManager.Instance.getFont(Objects.Font.FontType.RepublikaSmall);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the object to the SpriteManager and TextManager.
        /// </summary>
        public void AddToManagers() {
            SpriteManager.AddPositionedObject(this);
            // Only the texts go onto mLayers[0]; the sprite is added without a layer.
            SpriteManager.AddSprite(mSelectionBox);
            TextManager.AddText(mLevelName, mLayers[0]);
            TextManager.AddText(mLevelState, mLayers[0]);
            TextManager.AddText(mTopTime, mLayers[0]);
            TextManager.AddText(mTopPlayer, mLayers[0]);
        }

        /// <summary>
        /// Updates the display based on the passed level.
        /// </summary>
        /// <param name="level">The level whose information is displayed.</param>
        public void Update(Level level) {
            // Pending instructions are cleared first, so a new selection replaces the slide toward
            // the previous level instead of adding to it.
            Instructions.Clear();

            // Moves the panel over 0.3 seconds to 3.2 units right of the level at the same height,
            // keeping its own Z.
            InstructionManager.MoveToAccurate(this, level.X + 3.2f, level.Y, Z, 0.3f);
            
            // Guide.IsTrialMode comes from XNA Gamer Services; a trial-locked level shows only a
            // red notice and hides the other three texts.
            if (Guide.IsTrialMode && level.TrialLock) {
                mLevelName.DisplayText = "locked in trial mode";
                mLevelName.SetColor(1, 0, 0);
                mTopTime.Visible = mTopPlayer.Visible = mLevelState.Visible = false;
            }
            else {
                mLevelName.DisplayText = level.LevelName;
                mLevelName.SetColor(1, 1, 1);
                mTopTime.Visible = !level.Locked;
                // Only the Minutes and Seconds parts are shown; e.g. a TopTime of 125 gives
                // "Record: 02:05".
                TimeSpan ts = TimeSpan.FromSeconds(level.TopTime);
                mTopTime.DisplayText = string.Format("Record: {0:00}:{1:00}", ts.Minutes, ts.Seconds);
                mTopPlayer.Visible = !level.Locked;
                // A null or empty TopPlayer shows "by nobody".
                mTopPlayer.DisplayText = "by " + ( string.IsNullOrEmpty(level.TopPlayer) ? "nobody" : level.TopPlayer );
                // Locked levels show the locked notice in place of the time and player.
                mLevelState.Visible = level.Locked;
            }

            // Pixel-perfect scale is applied again to every text after its content changes, sizing
            // each one against the current camera.
            mLevelName.SetPixelPerfectScale(SpriteManager.Camera);
            mTopTime.SetPixelPerfectScale(SpriteManager.Camera);
            mTopPlayer.SetPixelPerfectScale(SpriteManager.Camera);
            mLevelState.SetPixelPerfectScale(SpriteManager.Camera);
        }

        /// <summary>
        /// Removes object from Sprite and Text managers.
        /// </summary>
        public void Destroy() {
            // Removes the texts before the object and the sprite; all five items added in
            // AddToManagers are removed.
            TextManager.RemoveText(mLevelName);
            TextManager.RemoveText(mLevelState);
            TextManager.RemoveText(mTopTime);
            TextManager.RemoveText(mTopPlayer);
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mSelectionBox);
        }

        #endregion
    }
}
