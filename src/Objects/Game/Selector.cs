/*
 * Drives one player's two-step send-ships order: first pick a source (the player's homeworld or an
 * owned satellite), then a destination (any homeworld or satellite), then dispatch a fleet.
 * Selection works either by stepping through candidates with MoveNext/MovePrevious or by pointing
 * a cursor and calling CursorPushed. SwitchMode is the hinge between the two phases: leaving
 * destination mode turns the chosen percentage of the source's ships into a fleet, and entering
 * destination mode is refused while the source has no ships. The candidate list is rebuilt from
 * the current game screen on every call, and the state fields must be kept consistent across
 * calls.
 */
#region Using Statements

using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Entities;
using FlatRedBall.GlueEditorCommunication;

using ZenriTec.Screens.Base;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Screens.Multiplayer;
using ZenriTec.Screens.Levels;
using FlatRedBall.Graphics;
using ZenriTec.Objects.Game.Fleets;
using ZenriTec.Objects.Font;
using ZenriTec.Sounds;

#endregion

namespace ZenriTec.Objects.Game
{
    /// <summary>
    /// Holds the selection state machine and the sprites, text and line that show it. The boolean
    /// mode field decides whether input acts on the source or on the destination.
    /// </summary>
    public class Selector
    {
        #region Fields

        /// <summary>
        /// Player whose homeworld and satellites are the legal sources; set through Owner, which
        /// also tints the cursor.
        /// </summary>
        private Player mOwner;
        /// <summary>
        /// Free-moving cursor sprite; the collision circle rides on it and is what CursorPushed
        /// tests against planets.
        /// </summary>
        private Sprite mSelectorCursor;
        /// <summary>
        /// Hit area for cursor picking, radius 2, attached to the cursor sprite so it follows it
        /// without separate updates.
        /// </summary>
        private readonly Circle mCursorCollisionShape;
        private readonly Sprite mSourceSelector;
        private readonly Sprite mDestinationSelector;
        private readonly Text mActionPrompt;
        /// <summary>
        /// Shows the ship send percentage while a destination is being picked.
        /// </summary>
        private readonly Text mShipSendPercentage;
        /// <summary>
        /// Line drawn from the source position to the destination position in destination mode.
        /// </summary>
        private readonly Line mPathLine;

        /// <summary>
        /// True while the player is choosing a source, false while choosing a destination. Most
        /// input methods branch on it.
        /// </summary>
        private bool mSourceSelect;
        /// <summary>
        /// Position in the current candidate list; -1 stands for a homeworld (own in source mode,
        /// opponent's in destination mode), 0 and up index mSatellites.
        /// </summary>
        private int mCurrentSatelliteIndex;
        private Homeworld mCurrentHwSource;
        private Homeworld mCurrentHwDest;
        private Satellite mCurrentSatSource;
        private Satellite mCurrentSatDest;
        private Satellite mLastSatSource;
        /// <summary>
        /// Share of the source's ships sent when an order completes, kept between 10 and 100 by
        /// IncreaseShips/DecreaseShips.
        /// </summary>
        private int mCurrentShipSendPercentage = 100;
        /// <summary>
        /// Set when the satellite chosen as source changes hands; makes SwitchMode drop the order
        /// and go back to source selection.
        /// </summary>
        private bool mSourceLost;

        /// <summary>
        /// Scratch list of candidates, cleared and refilled from the current screen at the start of
        /// each selection step, so indexes into it are only meaningful until the next rebuild.
        /// </summary>
        private readonly List<Satellite> mSatellites = new List<Satellite>(16);

        /// <summary>
        /// Picks which screen type the current screen is cast to when reading satellites; a
        /// mismatch throws InvalidCastException.
        /// </summary>
        private readonly bool mMpMode;
        private readonly List<Layer> mLayers = new List<Layer>();
        
        #endregion

        #region Methods

        /// <summary>
        /// Builds the three animated selector sprites, the pick circle, the path line and the two
        /// text labels, all hidden. Nothing is added to the managers here; AddToManagers does that.
        /// </summary>
        public Selector(string cmName, List<Layer> layers, Vector3 sourceColor, bool mpMode)
        {
            mMpMode = mpMode;
            mLayers = layers;


            #region sourceSelector creation

            mSourceSelector = new Sprite();
            var chain = new AnimationChain();
            float coordRow = 0;
            int coordCol = 0;
            // Cuts 97 frames out of a 10-by-10 sprite sheet, each cell 0.1 of the texture wide and
            // high, playing 0.05 s per frame. The row advances every tenth frame: frame 9 is row 0
            // column 9, frame 10 is row 0.1 column 0, frame 96 is row 0.9 column 6.
            for (var i = 0; i < 97; i++)
            {
                chain.Add(new AnimationFrame("Content\\sprite\\redSelector", 0.05f, cmName));
                
                if (i > 0 && i % 10 == 0)
                {
                    coordRow += 0.1f;
                    coordCol = 0;
                }

                chain[i].TopCoordinate = coordRow;
                chain[i].BottomCoordinate = coordRow + 0.1f;
                chain[i].LeftCoordinate = coordCol * 0.1f;
                chain[i].RightCoordinate = chain[i].LeftCoordinate + 0.1f;

                coordCol++;
            }

            mSourceSelector.SetAnimationChain(chain);
            mSourceSelector.Animate = true;
            mSourceSelector.ScaleX = 8.0f;
            mSourceSelector.ScaleY = 8.0f;
            mSourceSelector.Visible = false;

            // A zero color vector leaves the source sprite with its texture colors; any other
            // value tints it through Modulate.
            if (sourceColor != Vector3.Zero)
            {
                mSourceSelector.Red = sourceColor.X;
                mSourceSelector.Green = sourceColor.Y;
                mSourceSelector.Blue = sourceColor.Z;
                mSourceSelector.ColorOperation = ColorOperation.Modulate;
            }

            #endregion

            #region destinationSelector creation

            mDestinationSelector = new Sprite();
            chain = new AnimationChain();
            coordRow = 0;
            coordCol = 0;
            for (var i = 0; i < 97; i++)
            {
                chain.Add(new AnimationFrame("Content\\sprite\\redSelector", 0.05f, cmName));

                if (i > 0 && i % 10 == 0)
                {
                    coordRow += 0.1f;
                    coordCol = 0;
                }

                chain[i].TopCoordinate = coordRow;
                chain[i].BottomCoordinate = coordRow + 0.1f;
                chain[i].LeftCoordinate = coordCol * 0.1f;
                chain[i].RightCoordinate = chain[i].LeftCoordinate + 0.1f;

                coordCol++;
            }

            mDestinationSelector.SetAnimationChain(chain);
            mDestinationSelector.Animate = true;
            mDestinationSelector.ScaleX = 7.0f;
            mDestinationSelector.ScaleY = 7.0f;
            mDestinationSelector.Red = 0.0f;
            mDestinationSelector.Green = 0.8f;
            mDestinationSelector.Blue = 0.0f;
            mDestinationSelector.ColorOperation = ColorOperation.Modulate;
            mDestinationSelector.Visible = false;

            #endregion

            #region selectorCursor creation

            mSelectorCursor = new Sprite();
            chain = new AnimationChain();
            coordRow = 0;
            coordCol = 0;
            for (var i = 0; i < 97; i++)
            {
                chain.Add(new AnimationFrame("Content\\sprite\\redSelector", 0.05f, cmName));

                if (i > 0 && i % 10 == 0)
                {
                    coordRow += 0.1f;
                    coordCol = 0;
                }

                chain[i].TopCoordinate = coordRow;
                chain[i].BottomCoordinate = coordRow + 0.1f;
                chain[i].LeftCoordinate = coordCol * 0.1f;
                chain[i].RightCoordinate = chain[i].LeftCoordinate + 0.1f;

                coordCol++;
            }

            mSelectorCursor.SetAnimationChain(chain);
            mSelectorCursor.Animate = true;
            mSelectorCursor.ScaleX = 5.0f;
            mSelectorCursor.ScaleY = 5.0f;
            
            // Tints the cursor red for the first player and blue otherwise; the Owner setter
            // applies the same rule whenever the owner is assigned.
            if (mOwner == PlayerManager.Instance.Players[0])
            {
                mSelectorCursor.Red = 0.8f;
                mSelectorCursor.Green = 0.0f;
                mSelectorCursor.Blue = 0.0f;
            }
            else
            {
                mSelectorCursor.Red = 0.0f;
                mSelectorCursor.Green = 0.0f;
                mSelectorCursor.Blue = 0.8f;
            }

            mSelectorCursor.ColorOperation = ColorOperation.Modulate;
            mSelectorCursor.Visible = false;

            #endregion

            #region cursorCollisionShape

            mCursorCollisionShape = new Circle();
            mCursorCollisionShape.Radius = 2.0f;
            // Attached with relative placement off, so the circle sits on the cursor's position.
            mCursorCollisionShape.AttachTo(mSelectorCursor, false);
            mCursorCollisionShape.Visible = false;

            #endregion

            #region pathLine

            mPathLine = new Line();
            mPathLine.Color = new Color(0.0f, 1.0f, 0.6f);
            mPathLine.Visible = false;

            #endregion

            #region actionPrompt

            mActionPrompt = new Text();
            mActionPrompt.SetColor(0.9f, 0.9f, 0.9f);
            mActionPrompt.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
            mActionPrompt.Visible = false;
            mActionPrompt.AdjustPositionForPixelPerfectDrawing = true;
            // Pixel-perfect scale is taken from the camera at construction time.
            mActionPrompt.SetPixelPerfectScale(SpriteManager.Camera);

            #endregion

            #region shipSendPercentageText

            mShipSendPercentage = new Text();
            mShipSendPercentage.SetColor(0.9f, 0.9f, 0.9f);
            mShipSendPercentage.Font = FontManager.Instance.getFont(FontType.RepublikaSmall);
            mShipSendPercentage.DisplayText = mCurrentShipSendPercentage.ToString();
            mShipSendPercentage.Visible = false;
            mShipSendPercentage.AdjustPositionForPixelPerfectDrawing = true;
            mShipSendPercentage.SetPixelPerfectScale(SpriteManager.Camera);

            #endregion
        }
        
        /// <summary>
        /// Turns the selector cursor on and off.
        /// </summary>
        /// <param name="cursorShown">Selector cursor is to be turned on or off.</param>
        public void ToggleCursorMode(bool cursorShown)
        {
            // In destination mode the destination marker and path line are shown only while the
            // cursor is hidden, so the cursor and the stepped destination marker are never shown
            // together.
            mSelectorCursor.Visible = cursorShown;
            if (!mSourceSelect)
            {
                mDestinationSelector.Visible = mPathLine.Visible = !cursorShown;
            }
        }

        /// <summary>
        /// Checks for collision of the selector cursor and an object to see if that is a desireable 
        /// source or destination, sets up the selector accordingly and switches modes.  
        /// </summary>
        public void CursorPushed()
        {
            // In source mode the homeworld is tested first; only when it is not hit (or has no
            // ships) are the owned satellites tried.
            if (mSourceSelect)
            {
                #region Source selection

                // The homeworld qualifies only with at least one ship, matching the check in
                // SwitchMode that would otherwise refuse to enter destination mode.
                if (mOwner.HomePlanet.CurrentShips > 0 && mCursorCollisionShape.CollideAgainst(mOwner.HomePlanet.CollisionShape))
                {
                    mCurrentHwSource = mOwner.HomePlanet;
                    mCurrentSatSource = null;
                    mSourceSelector.X = mOwner.HomePlanet.X;
                    mSourceSelector.Y = mOwner.HomePlanet.Y;
                    // Moves straight on to destination mode; SwitchMode sees source mode here, so
                    // no fleet is sent yet.
                    SwitchMode();
                }
                else
                {
                    mSatellites.Clear();
                    if (mMpMode)
                    {
                        // Only satellites owned by this player are source candidates.
                        foreach (var sat in ((MpGameScreen) ScreenManager.CurrentScreen).Satellites)
                        {
                            if (sat.Owner == mOwner)
                                mSatellites.Add(sat);
                        }
                    }
                    else
                    {
                        foreach (var sat in ((GameScreen) ScreenManager.CurrentScreen).Satellites)
                        {
                            if (sat.Owner == mOwner)
                                mSatellites.Add(sat);
                        }

                    }
                    
                    // No owned satellites means nothing else can be picked, so the click is
                    // ignored and the mode stays unchanged.
                    if (mSatellites.Count == 0)
                        return;

                    foreach (var sat in mSatellites)
                    {
                        // The first owned satellite under the cursor that still has ships wins; if
                        // none matches, the click does nothing.
                        if (!mCursorCollisionShape.CollideAgainst(sat.CollisionShape)) continue;
                        if (sat.CurrentShipCount <= 0)continue;
                        mCurrentHwSource = null;
                        mCurrentSatSource = sat;
                        mSourceSelector.X = sat.X;
                        mSourceSelector.Y = sat.Y;
                        SwitchMode();
                        return;
                    }
                }

                #endregion
            }
            else
            {
                #region Dest Selection

                // Assumes exactly two players: the opponent is player 1 when the owner is player
                // 0, otherwise player 0.
                var opponentHomePlanet = (mOwner == PlayerManager.Instance.Players[0]) ? PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet;

                // Homeworld targets are tested before satellites and only when the source is not
                // the owner's own homeworld.
                if (mCurrentHwSource != mOwner.HomePlanet && mCursorCollisionShape.CollideAgainst(opponentHomePlanet.CollisionShape))
                {
                    mCurrentHwDest = opponentHomePlanet;
                    mCurrentSatDest = null;
                    mDestinationSelector.X = opponentHomePlanet.X;
                    mDestinationSelector.Y = opponentHomePlanet.Y;
                    // In destination mode this SwitchMode call sends the fleet and returns to
                    // source selection.
                    SwitchMode();
                }
                else if (mCurrentHwSource != mOwner.HomePlanet && mCursorCollisionShape.CollideAgainst(mOwner.HomePlanet.CollisionShape))
                {
                    mCurrentHwDest = mOwner.HomePlanet;
                    mCurrentSatDest = null;
                    mDestinationSelector.X = mOwner.HomePlanet.X;
                    mDestinationSelector.Y = mOwner.HomePlanet.Y;
                    SwitchMode();
                }
                else
                {
                    mSatellites.Clear();
                    if (mMpMode)
                    {
                        foreach (var sat in ((MpGameScreen)ScreenManager.CurrentScreen).Satellites)
                        {
                            // With a homeworld source every satellite is a candidate; with a
                            // satellite source that satellite is left out so a fleet cannot target
                            // its own origin.
                            if (mCurrentHwSource != null)
                                mSatellites.Add(sat);
                            else if (sat != mCurrentSatSource)
                                mSatellites.Add(sat);
                        }
                    }
                    else
                    {
                        foreach (var sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites)
                        {
                            if (mCurrentHwSource != null)
                                mSatellites.Add(sat);
                            else if (sat != mCurrentSatSource)
                                mSatellites.Add(sat);
                        }
                    }


                    if (mSatellites.Count == 0)
                        return;

                    foreach (var sat in mSatellites)
                    {
                        // The first satellite under the cursor becomes the destination regardless
                        // of who owns it.
                        if (!mCursorCollisionShape.CollideAgainst(sat.CollisionShape)) continue;
                        mCurrentHwDest = null;
                        mCurrentSatDest = sat;
                        mDestinationSelector.X = sat.X;
                        mDestinationSelector.Y = sat.Y;
                        SwitchMode();
                        return;
                    }

                }

                #endregion
            }
        }

        /// <summary>
        /// Sets the scale of the source selector.
        /// </summary>
        /// <param name="r">Scale of the source selector.</param>
        public void SetSourceScale(float r)
        {
            // Sets both axes to r. EnableSourceSelect and EnableDestinationSelect overwrite the
            // source scale with 8 and 6.
            mSourceSelector.ScaleX = mSourceSelector.ScaleY = r;
        }

        /// <summary>
        /// Sets the scale of the destination selector.
        /// </summary>
        /// <param name="r">Scale of the destination selector.</param>
        public void SetDestinationScale(float r)
        {
            mDestinationSelector.ScaleX = mDestinationSelector.ScaleY = r;
        }

        /// <summary>
        /// Adds the selector and its cursor to the managers.
        /// </summary>
        public void AddToManagers()
        {
            // All three sprites and both texts go onto the third layer, so the layer list passed
            // to the constructor needs at least three entries.
            SpriteManager.AddSprite(mSourceSelector);
            SpriteManager.AddToLayer(mSourceSelector, mLayers[2]);
            SpriteManager.AddSprite(mDestinationSelector);
            SpriteManager.AddToLayer(mDestinationSelector, mLayers[2]);
            SpriteManager.AddSprite(mSelectorCursor);
            SpriteManager.AddToLayer(mSelectorCursor, mLayers[2]);
            TextManager.AddText(mActionPrompt, mLayers[2]);
            TextManager.AddText(mShipSendPercentage, mLayers[2]);
        }

        /// <summary>
        /// Destroys the selector and the cursor.
        /// </summary>
        public void Destroy()
        {
            // Takes the sprites, path line and texts out of their managers.
            SpriteManager.RemoveSprite(mSourceSelector);
            SpriteManager.RemoveSprite(mDestinationSelector);
            SpriteManager.RemoveSprite(mSelectorCursor);
            ShapeManager.Remove(mPathLine);
            TextManager.RemoveText(mActionPrompt);
            TextManager.RemoveText(mShipSendPercentage);
        }

        /// <summary>
        /// Advances the selectors to the next possible position.
        /// </summary>
        public void MoveNext()
        {
            // Source mode cycles through the homeworld (index -1) and each owned satellite in list
            // order, wrapping back to the homeworld.
            if (mSourceSelect)
            {
                #region Source Select

                mSatellites.Clear();
                if (mMpMode)
                {
                    foreach (var sat in ((MpGameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat.Owner == mOwner)
                            mSatellites.Add(sat);
                    }
                }
                else
                {
                    foreach (var sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat.Owner == mOwner)
                            mSatellites.Add(sat);
                    }

                }
                    
                // With no owned satellites the selection cannot move, so no sound plays and the
                // state is unchanged.
                if (mSatellites.Count == 0)
                    return;

                mCurrentSatelliteIndex++;

                // Past the last satellite wraps to the homeworld: with two owned satellites, index
                // 1 becomes 2, which is above 1, so it is reset to -1.
                if (mCurrentSatelliteIndex > (mSatellites.Count - 1))
                {
                    mCurrentSatelliteIndex = -1;
                    mSourceSelector.X = mOwner.HomePlanet.X;
                    mSourceSelector.Y = mOwner.HomePlanet.Y;
                    mCurrentHwSource = mOwner.HomePlanet;
                    mCurrentSatSource = null;
                }
                else
                {
                    mSourceSelector.X = mSatellites[mCurrentSatelliteIndex].X;
                    mSourceSelector.Y = mSatellites[mCurrentSatelliteIndex].Y;
                    mCurrentHwSource = null;
                    mCurrentSatSource = mSatellites[mCurrentSatelliteIndex];
                }

                SoundManager.Instance.PlaySoundFx("step1", true);
                #endregion
            }
            else
            {
                #region Dest Select

                // Destination candidates are every satellite except the current source satellite;
                // the opponent's homeworld fills the -1 slot, and the owner's own homeworld is not
                // reachable by stepping.
                mSatellites.Clear();
                if (mMpMode)
                {
                    foreach (var sat in ((MpGameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat != mCurrentSatSource)
                            mSatellites.Add(sat);
                    }
                }
                else
                {
                    foreach (var sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat != mCurrentSatSource)
                            mSatellites.Add(sat);
                    }
                }

                // With no other satellites the opponent's homeworld is the only target, so it is
                // selected and no step sound plays.
                if (mSatellites.Count == 0)
                {
                    mCurrentSatelliteIndex = -1;
                    var opponentHomePlanet = (mOwner == PlayerManager.Instance.Players[0]) ? PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet;
                    mDestinationSelector.X = opponentHomePlanet.X;
                    mDestinationSelector.Y = opponentHomePlanet.Y;
                    mCurrentHwDest = opponentHomePlanet;
                    mCurrentSatDest = null;
                }
                else
                {
                    mCurrentSatelliteIndex++;
                    if (mCurrentSatelliteIndex > (mSatellites.Count - 1))
                    {
                        mCurrentSatelliteIndex = -1;
                        var opponentHomePlanet = (mOwner == PlayerManager.Instance.Players[0]) ? PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet;
                        mDestinationSelector.X = opponentHomePlanet.X;
                        mDestinationSelector.Y = opponentHomePlanet.Y;
                        mCurrentHwDest = opponentHomePlanet;
                        mCurrentSatDest = null;
                    }
                    else
                    {
                        mDestinationSelector.X = mSatellites[mCurrentSatelliteIndex].X;
                        mDestinationSelector.Y = mSatellites[mCurrentSatelliteIndex].Y;
                        mCurrentHwDest = null;
                        mCurrentSatDest = mSatellites[mCurrentSatelliteIndex];
                    }
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }

                // Moves the end of the path line to the new target; exactly one of the two
                // destination fields is set at this point.
                mPathLine.RelativePoint2 = mCurrentHwDest != null ? new Point3D(mCurrentHwDest.Position) : new Point3D(mCurrentSatDest.Position);

                #endregion
            }
        }

        /// <summary>
        /// Shifts the selector to the previous possible position.
        /// </summary>
        public void MovePrevious()
        {
            // Mirror of MoveNext: steps backward through homeworld (-1) and owned satellites,
            // wrapping from the homeworld to the last satellite.
            if (mSourceSelect)
            {
                #region Source Select
                mSatellites.Clear();
                if (mMpMode)
                {
                    foreach (var sat in ((MpGameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat.Owner == mOwner)
                            mSatellites.Add(sat);
                    }
                }
                else
                {
                    foreach (var sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat.Owner == mOwner)
                            mSatellites.Add(sat);
                    }

                }

                if (mSatellites.Count == 0)
                    return;

                mCurrentSatelliteIndex--;

                // Below -1 wraps to the last satellite: with three owned satellites, index -1
                // becomes -2 and is reset to 2.
                if (mCurrentSatelliteIndex < -1)
                {
                    mCurrentSatelliteIndex = mSatellites.Count - 1;
                    mSourceSelector.X = mSatellites[mCurrentSatelliteIndex].X;
                    mSourceSelector.Y = mSatellites[mCurrentSatelliteIndex].Y;
                    mCurrentHwSource = null;
                    mCurrentSatSource = mSatellites[mCurrentSatelliteIndex];
                }
                else if (mCurrentSatelliteIndex == -1)
                {
                    mSourceSelector.X = mOwner.HomePlanet.X;
                    mSourceSelector.Y = mOwner.HomePlanet.Y;
                    mCurrentHwSource = mOwner.HomePlanet;
                    mCurrentSatSource = null;
                }
                else if (mCurrentSatelliteIndex >= 0 && mCurrentSatelliteIndex <= (mSatellites.Count - 1))
                {
                    mSourceSelector.X = mSatellites[mCurrentSatelliteIndex].X;
                    mSourceSelector.Y = mSatellites[mCurrentSatelliteIndex].Y;
                    mCurrentHwSource = null;
                    mCurrentSatSource = mSatellites[mCurrentSatelliteIndex];
                }
                else
                {
                    mCurrentSatelliteIndex = -1;
                    mSourceSelector.X = mOwner.HomePlanet.X;
                    mSourceSelector.Y = mOwner.HomePlanet.Y;
                    mCurrentHwSource = mOwner.HomePlanet;
                    mCurrentSatSource = null;
                }

                SoundManager.Instance.PlaySoundFx("step1", true);
                #endregion
            }
            else
            {
                #region Dest Select

                mSatellites.Clear();
                if (mMpMode)
                {
                    foreach (var sat in ((MpGameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat != mCurrentSatSource)
                            mSatellites.Add(sat);
                    }
                }
                else
                {
                    foreach (var sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat != mCurrentSatSource)
                            mSatellites.Add(sat);
                    }
                }

                // Same as MoveNext: only the opponent homeworld is left when no other satellite
                // exists.
                if (mSatellites.Count == 0)
                {
                    mCurrentSatelliteIndex = -1;
                    var opponentHomePlanet = (mOwner == PlayerManager.Instance.Players[0]) ? PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet;
                    mDestinationSelector.X = opponentHomePlanet.X;
                    mDestinationSelector.Y = opponentHomePlanet.Y;
                    mCurrentHwDest = opponentHomePlanet;
                    mCurrentSatDest = null;
                }
                else
                {
                    mCurrentSatelliteIndex--;

                    // Wraps from the opponent homeworld slot to the last candidate satellite, as
                    // in source mode.
                    if (mCurrentSatelliteIndex < -1)
                    {
                        mCurrentSatelliteIndex = mSatellites.Count - 1;
                        mDestinationSelector.X = mSatellites[mCurrentSatelliteIndex].X;
                        mDestinationSelector.Y = mSatellites[mCurrentSatelliteIndex].Y;
                        mCurrentHwDest = null;
                        mCurrentSatDest = mSatellites[mCurrentSatelliteIndex];
                    }
                    else if (mCurrentSatelliteIndex == -1)
                    {
                        var opponentHomePlanet = (mOwner == PlayerManager.Instance.Players[0]) ? PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet;
                        mDestinationSelector.X = opponentHomePlanet.X;
                        mDestinationSelector.Y = opponentHomePlanet.Y;
                        mCurrentHwDest = opponentHomePlanet;
                        mCurrentSatDest = null;
                    }
                    else if (mCurrentSatelliteIndex >= 0 && mCurrentSatelliteIndex <= (mSatellites.Count - 1))
                    {
                        mDestinationSelector.X = mSatellites[mCurrentSatelliteIndex].X;
                        mDestinationSelector.Y = mSatellites[mCurrentSatelliteIndex].Y;
                        mCurrentHwDest = null;
                        mCurrentSatDest = mSatellites[mCurrentSatelliteIndex];
                    }
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
                // Refreshes the path line end even when the destination did not change.
                mPathLine.RelativePoint2 = mCurrentHwDest != null ? new Point3D(mCurrentHwDest.Position) : new Point3D(mCurrentSatDest.Position);
                #endregion
            }
        }

        /// <summary>
        /// Switches the selector from source to destination and vice versa.  
        /// </summary>
        public void SwitchMode()
        {
            // Leaving destination mode with a still-owned source completes the order by sending a
            // fleet.
            if (!mSourceSelect && !mSourceLost)
            {
                var fleetSize = 0;
                if (mCurrentHwSource != null)
                {
                    // The fleet is the chosen percentage of the source's ships, truncated: 57
                    // ships at 70% gives (57/100)*70 = 39.9, sent as 39. At least one ship is
                    // needed before the order produces a fleet; 1 ship at 50% gives 0.
                    fleetSize = (int)((mCurrentHwSource.CurrentShips / 100.0f) * mCurrentShipSendPercentage);
                    mCurrentHwSource.UpdateShipCount(-fleetSize);
                }
                else if (mCurrentSatSource != null)
                {
                    fleetSize = (int)((mCurrentSatSource.CurrentShipCount / 100.0f) * mCurrentShipSendPercentage);
                    // Satellites report ships through CurrentShipCount, homeworlds through
                    // CurrentShips; both sources are reduced by the fleet before it is created.
                    mCurrentSatSource.UpdateShipCount(-fleetSize);
                }

                if (fleetSize > 0)
                {
                    // Both source fields and both destination fields are passed; in each pair
                    // exactly one is set. The owner's base speed is handed to the new fleet.
                    FleetManager.Instance.AddFleet(FleetFactory.Instance.RequestFleet(mCurrentHwSource, mCurrentSatSource, mCurrentHwDest, mCurrentSatDest, fleetSize, mOwner.FleetBaseSpeed));
                    
                    // Remembers a satellite source so the next source selection starts on it again
                    // instead of on the homeworld.
                    if (mCurrentSatSource != null)
                        mLastSatSource = mCurrentSatSource;
                }
            }

            // A lost source forces source mode and forgets the remembered satellite, so
            // EnableSourceSelect falls back to the homeworld.
            if (mSourceLost)
            {
                mSourceSelect = true;
                mLastSatSource = null;
            }
            else
                mSourceSelect = !mSourceSelect;

            if (mSourceSelect)
                EnableSourceSelect();
            else
            {
                // Entering destination mode is refused if the chosen source has no ships or the
                // screen has no satellites at all; the mode flag is flipped back and the source
                // display is left as it was.
                var revertToSource = false;
                if (mCurrentHwSource != null)
                {
                    if (mCurrentHwSource.CurrentShips <= 0)
                        revertToSource = true;
                }
                else if (mCurrentSatSource != null)
                {
                    if (mCurrentSatSource.CurrentShipCount <= 0)
                        revertToSource = true;
                }

                if (revertToSource || (mMpMode ? ((MpGameScreen) ScreenManager.CurrentScreen).Satellites.Count == 0 : ((GameScreen) ScreenManager.CurrentScreen).Satellites.Count == 0))
                {
                    // Restores source mode without calling EnableSourceSelect, so the current
                    // source stays selected.
                    mSourceSelect = !mSourceSelect;
                    return;
                }

                SoundManager.Instance.PlaySoundFx("beep1", true);
                EnableDestinationSelect();
            }
        }

        /// <summary>
        /// Called when a satellite changes owner; only a change to the current source satellite
        /// matters, and it cancels the pending order.
        /// </summary>
        public void SatOwnerChange(Satellite sat)
        {
            if (mCurrentSatSource != sat) return;
            mSourceLost = true;
            SwitchMode();
        }
        
        /// <summary>
        /// Enters source mode, placing the source marker on the remembered satellite if there is
        /// one and on the homeworld otherwise, and shows the "Select Source" prompt.
        /// </summary>
        public void EnableSourceSelect()
        {
            mSourceLost = false;
            mSourceSelect = true;

            // The owned list is rebuilt so the index can be set to the current source's position,
            // letting MoveNext/MovePrevious continue from there; if it is not found the index
            // keeps its old value.
            if (mLastSatSource != null)
            {
                mSatellites.Clear();
                if (mMpMode)
                {
                    foreach (var sat in ((MpGameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat.Owner == mOwner)
                            mSatellites.Add(sat);
                    }
                }
                else
                {
                    foreach (var sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites)
                    {
                        if (sat.Owner == mOwner)
                            mSatellites.Add(sat);
                    }

                }

                for (var i = 0; i < mSatellites.Count; i++)
                {
                    if (mSatellites[i] == mCurrentSatSource)
                    {
                        mCurrentSatelliteIndex = i;
                        break;
                    }
                }
                mSourceSelector.X = mLastSatSource.X;
                mSourceSelector.Y = mLastSatSource.Y;
                mCurrentHwSource = null;
                mCurrentSatSource = mLastSatSource;

            }
            else
            {
                mCurrentSatelliteIndex = -1;
                mSourceSelector.X = mOwner.HomePlanet.X;
                mSourceSelector.Y = mOwner.HomePlanet.Y;
                mCurrentHwSource = mOwner.HomePlanet;
                mCurrentSatSource = null;
            }
            
            mSourceSelector.Visible = true;
            mDestinationSelector.Visible = false;

            // Clearing the destination fields means a later SwitchMode cannot reuse an old target.
            mCurrentHwDest = null;
            mCurrentSatDest = null;

            mSourceSelector.Animate = true;
            mSourceSelector.ScaleX = 8.0f;
            mSourceSelector.ScaleY = 8.0f;

            // The prompt is positioned relative to the owner's ComboControl, 3 units left and 2.5
            // units down.
            mActionPrompt.X = mOwner.ComboControl.X - 3;
            mActionPrompt.Y = mOwner.ComboControl.Y - 2.5f;
            mActionPrompt.Visible = true;
            mActionPrompt.DisplayText = "Select Source";

            mShipSendPercentage.Visible = false;
            mPathLine.Visible = false;

            // The remembered satellite is used only once; the next source selection starts from
            // the homeworld unless SwitchMode or CancelOrder stores one again.
            mLastSatSource = null;
        }

        /// <summary>
        /// Enters destination mode, preselecting the first candidate satellite or the opponent
        /// homeworld, freezing and shrinking the source marker, and showing the send percentage and
        /// path line.
        /// </summary>
        public void EnableDestinationSelect()
        {
            mSourceSelect = false;

            mSatellites.Clear();
            if (mMpMode)
            {
                foreach (var sat in ((MpGameScreen)ScreenManager.CurrentScreen).Satellites)
                {
                    if (sat != mCurrentSatSource)
                        mSatellites.Add(sat);
                }
            }
            else
            {
                foreach (var sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites)
                {
                    if (sat != mCurrentSatSource)
                        mSatellites.Add(sat);
                }
            }

            // With no other satellite the opponent homeworld is the default target and the index
            // is -1; otherwise the first candidate is chosen with index 0.
            if (mSatellites.Count == 0)
            {
                mCurrentSatelliteIndex = -1;
                var opponentHomePlanet = (mOwner == PlayerManager.Instance.Players[0]) ? PlayerManager.Instance.Players[1].HomePlanet : PlayerManager.Instance.Players[0].HomePlanet;
                mDestinationSelector.X = opponentHomePlanet.X;
                mDestinationSelector.Y = opponentHomePlanet.Y;
                mCurrentHwDest = opponentHomePlanet;
                mCurrentSatDest = null;
            }
            else
            {
                mCurrentSatelliteIndex = 0;
                mDestinationSelector.X = mSatellites[0].X;
                mDestinationSelector.Y = mSatellites[0].Y;
                mCurrentHwDest = null;
                mCurrentSatDest = mSatellites[0];
            }


            mSourceSelector.Animate = false;
            mSourceSelector.ScaleX = 6.0f;
            mSourceSelector.ScaleY = 6.0f;

            mActionPrompt.Visible = true;
            mActionPrompt.DisplayText = "Select Destination";

            mShipSendPercentage.X = mOwner.ComboControl.X - 3;
            mShipSendPercentage.Y = mOwner.ComboControl.Y - 4;
            mShipSendPercentage.Visible = true;
            mShipSendPercentage.DisplayText = "Ships to send (%): " + mCurrentShipSendPercentage;

            // The destination marker and path line appear only when the cursor is hidden;
            // ToggleCursorMode switches them later.
            if (!mSelectorCursor.Visible)
            {
                mDestinationSelector.Visible = true;
                mPathLine.Visible = true;
            }
            // Either a homeworld or a satellite source must be set before this runs, and the same
            // holds for the destination on the next line.
            mPathLine.RelativePoint1 = mCurrentHwSource != null ? new Point3D(mCurrentHwSource.Position) : new Point3D(mCurrentSatSource.Position);
            mPathLine.RelativePoint2 = mCurrentHwDest != null ? new Point3D(mCurrentHwDest.Position) : new Point3D(mCurrentSatDest.Position);
        }

        /// <summary>
        /// Abandons the destination step without sending ships; ignored in source mode.
        /// </summary>
        public void CancelOrder()
        {
            if (mSourceSelect) return;

            // Keeps a satellite source so source selection returns to it after cancelling.
            if (mCurrentSatSource != null)
                mLastSatSource = mCurrentSatSource;

            SoundManager.Instance.PlaySoundFx("err5", true);
            EnableSourceSelect();
        }

        /// <summary>
        /// Adds 10 points per call up to 100; ignored outside destination mode. From 95 (set
        /// through the property) it becomes 105 and is clamped to 100.
        /// </summary>
        public void IncreaseShips()
        {
            if (mSourceSelect) return;

            mCurrentShipSendPercentage += 10;
            if (mCurrentShipSendPercentage >= 100)
                mCurrentShipSendPercentage = 100;

            mShipSendPercentage.DisplayText = "Ships to send (%): " + mCurrentShipSendPercentage;
        }

        /// <summary>
        /// Removes 10 points per call, never going below 10, so an order always sends some share of
        /// the ships.
        /// </summary>
        public void DecreaseShips()
        {
            if (mSourceSelect) return;

            mCurrentShipSendPercentage -= 10;
            if (mCurrentShipSendPercentage <= 10)
                mCurrentShipSendPercentage = 10;

            mShipSendPercentage.DisplayText = "Ships to send (%): " + mCurrentShipSendPercentage;
        }

        /// <summary>
        /// Hides the markers, texts and line and clears all selection targets. The mode flag, the
        /// send percentage and the cursor visibility are left as they are.
        /// </summary>
        public void Reset()
        {
            mCurrentSatelliteIndex = -1;
            mSourceSelector.Visible = false;
            mDestinationSelector.Visible = false;
            mPathLine.Visible = false;
            mActionPrompt.Visible = false;
            mShipSendPercentage.Visible = false;

            mCurrentHwSource = null;
            mCurrentHwDest = null;
            mCurrentSatSource = null;
            mCurrentSatDest = null;
            mSourceLost = false;
            mLastSatSource = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assigning the owner recolors the cursor: red for the first player, blue for any other.
        /// </summary>
        public Player Owner
        {
            get { return mOwner; }
            set
            {
                mOwner = value;

                if (mOwner == PlayerManager.Instance.Players[0])
                {
                    mSelectorCursor.Red = 0.8f;
                    mSelectorCursor.Green = 0.0f;
                    mSelectorCursor.Blue = 0.0f;
                }
                else
                {
                    mSelectorCursor.Red = 0.0f;
                    mSelectorCursor.Green = 0.0f;
                    mSelectorCursor.Blue = 0.8f;
                }
                mSelectorCursor.ColorOperation = ColorOperation.Modulate;
            }
        }

        public Homeworld CurrentHwDest
        {
            get { return mCurrentHwDest; }
            set { mCurrentHwDest = value; }
        }

        public Homeworld CurrentHwSource
        {
            get { return mCurrentHwSource; }
            set { mCurrentHwSource = value; }
        }

        public Satellite CurrentSatDest
        {
            get { return mCurrentSatDest; }
            set { mCurrentSatDest = value; }
        }

        public Satellite CurrentSatSource
        {
            get { return mCurrentSatSource; }
            set { mCurrentSatSource = value; }
        }

        /// <summary>
        /// Sets the send percentage directly, without the 10 to 100 clamp applied by
        /// IncreaseShips/DecreaseShips; the text label updates only on the next change or mode
        /// switch.
        /// </summary>
        public int CurrentShipSendPercentage
        {
            get { return mCurrentShipSendPercentage; }
            set { mCurrentShipSendPercentage = value; }
        }

        /// <summary>
        /// Setting this to true makes the next SwitchMode skip the fleet and return to source
        /// selection.
        /// </summary>
        public bool SourceLost
        {
            get { return mSourceLost; }
            set { mSourceLost = value; }
        }

        /// <summary>
        /// Replacing the cursor sprite does not move the collision circle, which stays attached to
        /// the sprite created in the constructor.
        /// </summary>
        public Sprite SelectorCursor
        {
            get { return mSelectorCursor; }
            set { mSelectorCursor = value; }
        }

        #endregion
    }
}
