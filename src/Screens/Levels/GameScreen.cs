/*
 * Runs one single-player level as a screen. The constructor picks the starting LevelState.
 * Initialize loads the per-level SunBurn assets and builds hidden overlay sprites. AddToManagers
 * places those sprites on layers, registers the game subsystems with PauseManager and submits the
 * background. Each frame, Activity copies the async loading state under mLocker and then drives a
 * state machine: PreHint, Intro countdown, Running, Outro and Exit, or LoadingAnimation followed
 * by an async load of mNextScreen. Pausing is a single toggle, mPaused, flipped only by PauseGame,
 * which CheckPause and the state machine call. Destroy removes everything and leaves the shared
 * managers unpaused and cleared.
 */
#region Using Statements

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using ZenriTec.Awardments;
using ZenriTec.Config;
using ZenriTec.Objects;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Font;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.Fleets;
using ZenriTec.Objects.Game.FX;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.ParticleEngine;
using ZenriTec.Screens;
using ZenriTec.Screens.Base;
using ZenriTec.Sounds;
using ZenriTec.SunBurn;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Instructions;
using FlatRedBall.Math;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Culling;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Rendering;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Matrix = Microsoft.Xna.Framework.Matrix;
using MathHelper = Microsoft.Xna.Framework.MathHelper;
using PlayerIndex = Microsoft.Xna.Framework.PlayerIndex;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
using Barrier = ZenriTec.Objects.Game.Barrier;
using ZenriTec.Storage;
using Microsoft.Xna.Framework.GamerServices;

#endregion

namespace ZenriTec.Screens.Levels
{
    public class GameScreen : Screen
    {
        #region Member variables

        /// <summary>
        /// Layer count for this screen; it is not read anywhere in this class.
        /// </summary>
        protected const int mLayerCount = 5;

        /// <summary>
        /// Background quad built in AddToManagers from mBgMaterial and submitted to the SunBurn
        /// object manager.
        /// </summary>
        private SpriteContainer mSBBackGround;
        private BaseRenderableEffect mBgMaterial;

        protected Sprite mLoadingBoxSprite;
        protected Sprite mBlackBgOverlay;
        protected Sprite mWinBoxSprite;
        protected Sprite mFailBoxSprite;
        protected Sprite mPauseBoxSprite;
        protected Sprite mPreHintSprite;
        protected Sprite mMovesWindow;
        /// <summary>
        /// Filled by derived level screens before AddToManagers, which stacks them inside
        /// mMovesWindow 3 units apart; they are shown only when the game is paused with
        /// PauseType.MovesWindow.
        /// </summary>
        protected List<Sprite> mAvailableMoveDescriptions = new List<Sprite>(8); //max 8 moveDescr, displayed in moveWindow

        private readonly string mBgMusicName;

        private Player mLoser; //need a field to check wincondition-status in outro (otherwise the check is done twice in a row, and the second check is always false)

        private Text mTimerText;
        private Text mMainNoticeText;
        /// <summary>
        /// Single pause toggle; only PauseGame flips it, so every pause and unpause must go through
        /// that method to keep the overlays and PauseManager in step.
        /// </summary>
        protected bool mPaused;
        /// <summary>
        /// True only while a pause made by the guide is active, so that closing the guide does not
        /// resume a pause the player made.
        /// </summary>
        private bool mGuidePause; //pause for xbox guide button

        /// <summary>
        /// Copy of the base AsyncLoadingState, taken under mLocker at the start of each Activity so
        /// the whole frame works from one value.
        /// </summary>
        protected AsyncLoadingState mLoadState;
        /// <summary>
        /// Current phase of the level state machine in Activity; when hints are off the constructor
        /// starts it at Intro.
        /// </summary>
        protected LevelState mLevelState;
        /// <summary>
        /// Must hold the level number before Initialize runs, because it builds the light rig,
        /// environment, material and hint texture paths; ShowWinBox also uses it to index
        /// LevelTopTime and to pick awards.
        /// </summary>
        protected int mLevelNr;

        //play time
        protected double mPlayTime;
        /// <summary>
        /// Play time at the last timer text refresh, so the text is rebuilt at most about once per
        /// second instead of every frame.
        /// </summary>
        protected double mLastTimerUpdate;
        protected double mStartTime;
        protected TimeSpan mTimerTimeSpan;
        protected StringBuilder mTimerBuilder;

        //avoid that camera animation is called twice
        private bool mCamMoveComplete;

        //countdown values
        private double mCountDownFinished;
        /// <summary>
        /// Time of the next countdown message; each message sets it 2 seconds ahead, so a 6 second
        /// countdown shows 3, 2 and 1.
        /// </summary>
        private double mNextCountDownUpdate;
        /// <summary>
        /// Selects the spoken number for the next countdown message and counts down from 3 to 1.
        /// </summary>
        private int mCountDownStep = 3;

        //barrier
        protected Barrier mBarrier;

        //pulsarWave
        protected PulsarWave mPulsarWave;

        /// <summary>
        /// Satellites of the level; Activity counts their ships toward the RearAdmiral award and
        /// ticks each one while Running.
        /// </summary>
        protected List<Satellite> mSatellites = new List<Satellite>();
        /// <summary>
        /// Full type name of the screen to load; set by ExitToMenu or ExitToMap and passed to
        /// StartAsyncLoad once the loading box reaches Z 0.
        /// </summary>
        private string mNextScreen; //name of the next screen to load
        private bool mHitByPulsarWave=false; //awardment that checks if the tutorial is completed with no loss to the pulsarwave
        #endregion

        #region Properties

        public List<Satellite> Satellites
        {
            get { return mSatellites; }
            set { mSatellites = value; }
        }

        public Barrier Barrier
        {
            get { return mBarrier; }
            set { mBarrier = value; }
        }

        public PulsarWave PulsarWave
        {
            get { return mPulsarWave; }
            set { mPulsarWave = value; }
        }

        /// <summary>
        /// ShowWinBox reads this on level 6 and queues the Orly award only while it is still false.
        /// </summary>
        public bool HitByPulsarWave
        {
            get { return mHitByPulsarWave; }
            set { mHitByPulsarWave = value;  }
        }

        public Text MainNoticeText
        {
            get { return mMainNoticeText; }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Clears PauseManager first, so pausables left from an earlier screen are not paused or
        /// unpaused together with this one.
        /// </summary>
        public GameScreen(string bgMusic, string cmName) : base(cmName)
        {
            PauseManager.Instance.ClearAll();
            mBgMusicName = bgMusic;

            // With hints off the level skips the hint box and the camera wait and goes straight to
            // the countdown, which AddToManagers then starts.
            if (!ConfigManager.Instance.Hints)
            {
                //skip pre-intro and intro
                mLevelState = LevelState.Intro;
            }
        }

        /// <summary>
        /// Builds every sprite hidden. AddToManagers later adds them to layers, and state changes
        /// make them visible.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            // Asset names append mLevelNr, so level 3 loads "sunburn\\light\\level3_lr" and
            // "sunburn\\environment\\level3".
            mLightRig = SunBurnManager.Instance.CM.Load<Scene>("sunburn\\light\\level" + mLevelNr + "_lr");
            mEnvironment = SunBurnManager.Instance.CM.Load<SceneEnvironment>("sunburn\\environment\\level" + mLevelNr);
            mBgMaterial = SunBurnManager.Instance.CM.Load<BaseRenderableEffect>("sunburn\\material\\level" + mLevelNr + "Bg");

            #region this run in the background

            // Starts at Z -200; ShowLoadingAnimation moves it to Z 0, and Activity starts the
            // async load when it gets there.
            mLoadingBoxSprite = new Sprite {Visible = false, Z = -200.0f};
            AnimationChain loadingAnimation = new AnimationChain
                                              {
                                                  new AnimationFrame("Content\\sprite\\loadingBoxAni", 1.0f/4.0f, ContentManagerName)
                                              };
            // The frame uses only the bottom quarter of the texture (V from 0.75 to 1.0), which is
            // why the height scale below takes 0.25 of the texture height.
            loadingAnimation[0].TopCoordinate = 0.75f;
            loadingAnimation[0].BottomCoordinate = 1.0f;
            loadingAnimation[0].LeftCoordinate = 0.0f;
            loadingAnimation[0].RightCoordinate = 1.0f;
            // A FlatRedBall scale is half the size in world units, so 0.5 times the pixel size
            // divided by pixels per unit shows the image at its pixel size; a 256 pixel wide
            // texture ends up 256 pixels wide on screen.
            mLoadingBoxSprite.ScaleX = 0.5f * loadingAnimation[0].Texture.Width/SpriteManager.Camera.PixelsPerUnitAt(0.0f);
            mLoadingBoxSprite.ScaleY = 0.5f*
                                       (loadingAnimation[0].Texture.Height*0.25f)/
                                       SpriteManager.Camera.PixelsPerUnitAt(0.0f);
            mLoadingBoxSprite.SetAnimationChain(loadingAnimation);
            mLoadingBoxSprite.Animate = false;

            mBlackBgOverlay = new Sprite {Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\bgOverlayTransBlack", ContentManagerName)};
            // Sized from the screen resolution instead of a texture size, so the overlay covers
            // the whole view.
            mBlackBgOverlay.ScaleX = 0.5f*ConfigManager.Instance.ResX/
                                     SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.ScaleY = 0.5f*ConfigManager.Instance.ResY/
                                     SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.Visible = false;

            mPauseBoxSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\pauseBox", ContentManagerName) };
            mPauseBoxSprite.ScaleX = 0.5f * mPauseBoxSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mPauseBoxSprite.Z);
            mPauseBoxSprite.ScaleY = 0.5f * mPauseBoxSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mPauseBoxSprite.Z);
            mPauseBoxSprite.Visible = false;

            // The hint image is chosen per level, so mLevelNr 4 loads
            // "Content\\sprite\\level4hint".
            mPreHintSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\level" + mLevelNr + "hint", ContentManagerName) };
            mPreHintSprite.ScaleX = 0.5f * mPreHintSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mPauseBoxSprite.Z);
            mPreHintSprite.ScaleY = 0.5f * mPreHintSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mPauseBoxSprite.Z);
            mPreHintSprite.Visible = false;

            mWinBoxSprite = new Sprite {Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\winBox", ContentManagerName)};
            mWinBoxSprite.ScaleX = 0.5f*mWinBoxSprite.Texture.Width/SpriteManager.Camera.PixelsPerUnitAt(mWinBoxSprite.Z);
            mWinBoxSprite.ScaleY = 0.5f*mWinBoxSprite.Texture.Height/SpriteManager.Camera.PixelsPerUnitAt(mWinBoxSprite.Z);
            mWinBoxSprite.Visible = false;

            mFailBoxSprite = new Sprite {Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\failBox", ContentManagerName)};
            mFailBoxSprite.ScaleX = 0.5f*mFailBoxSprite.Texture.Width/
                                    SpriteManager.Camera.PixelsPerUnitAt(mFailBoxSprite.Z);
            mFailBoxSprite.ScaleY = 0.5f*mFailBoxSprite.Texture.Height/
                                    SpriteManager.Camera.PixelsPerUnitAt(mFailBoxSprite.Z);
            mFailBoxSprite.Visible = false;

            mMovesWindow = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\movesWindow", ContentManagerName) };
            mMovesWindow.ScaleX = 0.5f * mMovesWindow.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mMovesWindow.Z);
            mMovesWindow.ScaleY = 0.5f * mMovesWindow.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mMovesWindow.Z);
            mMovesWindow.Visible = false;
            #endregion

            #region this run in the foreground
            // Play time display; it starts as "00:00" in AddToManagers and is refreshed while the
            // level is Running.
            mTimerText = new Text
                     {
                         X = -2.0f,
                         Y = 13.0f,
                         Font =
                             FontManager.Instance.getFont(
                                 FontType.Republika)
                     };
            mTimerText.SetColor(0.9f, 0.9f, 0.9f);
            mTimerText.SetPixelPerfectScale(SpriteManager.Camera);

            // Starts invisible. Its AlphaRate of -0.5 fades each message from full alpha to zero
            // in 2 seconds after ShowMainNotice or the countdown sets Alpha to 1.
            mMainNoticeText = new Text //hor. centered
                                  {
                                      HorizontalAlignment = HorizontalAlignment.Center,
                                      Alpha = 0.0f,
                                      AlphaRate = -0.5f,
                                      Font =
                                          FontManager.Instance.getFont(
                                              FontType.Republika),
                                      AdjustPositionForPixelPerfectDrawing = true
                                  };
            MainNoticeText.SetColor(0.9f, 0.9f, 0.9f);

            // The factories get this screen's content manager before base.Initialize, which is
            // called with false; objects are added to managers later in AddToManagers.
            FleetFactory.Instance.Init(ContentManagerName);
            MissileFactory.Instance.Init(ContentManagerName);
            SchmokFactory.Instance.Init(ContentManagerName);
            FXManager.Instance.Init(ContentManagerName);

            base.Initialize(false);
            #endregion
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Must run after Initialize, because every sprite, text, material and light rig added here
        /// is created there.
        /// </summary>
        public override void AddToManagers()
        {
            #region sprites
            // The dimming overlay goes on the second-to-last layer and the dialog boxes on the
            // last, so the boxes draw above the overlay.
            SpriteManager.AddSprite(mBlackBgOverlay);
            SpriteManager.AddToLayer(mBlackBgOverlay, Layers[Layers.Count - 2]);

            SpriteManager.AddSprite(mLoadingBoxSprite);
            SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[Layers.Count-1]);

            SpriteManager.AddSprite(mPauseBoxSprite);
            SpriteManager.AddToLayer(mPauseBoxSprite, Layers[Layers.Count-1]);

            SpriteManager.AddSprite(mPreHintSprite);
            SpriteManager.AddToLayer(mPreHintSprite, Layers[Layers.Count - 1]);

            SpriteManager.AddSprite(mWinBoxSprite);
            SpriteManager.AddToLayer(mWinBoxSprite, Layers[Layers.Count-1]);

            SpriteManager.AddSprite(mFailBoxSprite);
            SpriteManager.AddToLayer(mFailBoxSprite, Layers[Layers.Count-1]);

            SpriteManager.AddSprite(mMovesWindow);
            SpriteManager.AddToLayer(mMovesWindow, Layers[Layers.Count - 1]);
            // Each move description is attached to the moves window and offset down by 3 units:
            // the first at RelativeY 7, then 4, 1, -2 and so on; eight entries reach -14.
            float offset = 7.0f;
            foreach (Sprite sprite in mAvailableMoveDescriptions)
            {
                SpriteManager.AddSprite(sprite);
                SpriteManager.AddToLayer(sprite, Layers[Layers.Count - 1]);
                sprite.Visible = false;
                sprite.AttachTo(mMovesWindow, false);
                sprite.RelativeY = offset;
                offset -= 3.0f;
            }
            #endregion

            // Each of these four managers is both updated in the Running loop over mSubSystems and
            // paused with the screen.
            mSubSystems.Add("SchmokManager", SchmokManager.Instance);
            PauseManager.Instance.AddPausable(SchmokManager.Instance);
            mSubSystems.Add("MissileManager", MissileManager.Instance);
            PauseManager.Instance.AddPausable(MissileManager.Instance);
            mSubSystems.Add("FXManager", FXManager.Instance);
            PauseManager.Instance.AddPausable(FXManager.Instance);
            mSubSystems.Add("FleetManager", FleetManager.Instance);
            PauseManager.Instance.AddPausable(FleetManager.Instance);
            // ParticleManager is only paused with the screen; it is not in mSubSystems, so the
            // Running loop does not update it.
            PauseManager.Instance.AddPausable(ParticleManager.Instance);

            #region standard SB stuff

            // The background quad is sized to the full resolution at a depth of -5, and then
            // placed by the World matrix below.
            mSBBackGround = SunBurnManager.Instance.SBSpriteManager.CreateSpriteContainer();

            mSBBackGround.Begin();
            mSBBackGround.Add(mBgMaterial,
                              new Vector2(
                                  ConfigManager.Instance.ResX/SpriteManager.Camera.PixelsPerUnitAt(-5.0f),
                                  ConfigManager.Instance.ResY/SpriteManager.Camera.PixelsPerUnitAt(-5.0f)),
                              Vector2.Zero,
                              MathHelper.Pi,
                              0.0f);
            mSBBackGround.End();
            // Moves the quad 5 units along Z and turns it half a turn around Y.
            mSBBackGround.World = Matrix.CreateTranslation(0, 0, 5)*Matrix.CreateRotationY(MathHelper.Pi);

            //Submit to renderer
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mSBBackGround);
            // The light rig loaded for this level is submitted together with the background, so
            // the level is lit by its own rig.
            SunBurnManager.Instance.SceneInterface.LightManager.Submit(mLightRig);

            //additional stuff
            SunBurnManager.Instance.Environment = mEnvironment;

            //add to pause manager
            PauseManager.Instance.AddPausable(SunBurnManager.Instance);

            #endregion

            #region Text

            // Capacity and maximum capacity are both 16; "mm:ss" needs only 5 characters.
            mTimerBuilder = new StringBuilder(16, 16);
            // Placeholder text until the first refresh, which happens after more than one second
            // of Running.
            mTimerBuilder.Append("00:00");
            mTimerText.DisplayText = mTimerBuilder.ToString();
            // Both texts share layer 2 and are removed again in Destroy.
            TextManager.AddText(mTimerText, Layers[2]);
            TextManager.AddText(MainNoticeText, Layers[2]);

            #endregion

            foreach (Satellite satellite in mSatellites)
            {
                satellite.AddToManagers();
            }

            // Hints off means the constructor already set Intro, so the 6 second countdown starts
            // now; with hints on it starts when the player dismisses the hint in PauseGame.
            if (!ConfigManager.Instance.Hints)
            {
                mCountDownFinished = FlatRedBall.TimeManager.CurrentTime + 6; //display countdown for a total of 6 seconds
                mNextCountDownUpdate = FlatRedBall.TimeManager.CurrentTime;
            }
        }

        /// <summary>
        /// Plays a sound and passes the count to the homeworld; the count is not checked here.
        /// </summary>
        public void BuildShips(Homeworld hw, int count) //handle input from player
        {
            SoundManager.Instance.PlaySoundFx("wsh6", true);
            hw.UpdateShipCount(count);
        }

        /// <summary>
        /// Does nothing if the homeworld already has a shield up, so an active shield is never
        /// replaced or given new energy.
        /// </summary>
        public void ShieldsUp(Homeworld hw, ShieldType type, int energy)
        {
            if (!hw.ShieldActive)
            {
                hw.enableShield(type, energy);
            }
        }

        /// <summary>
        /// Enables the shield on every active fleet whose owner matches the homeworld's owner.
        /// </summary>
        public void FleetShieldsUp(Homeworld hw)
        {
            foreach (Fleet fleet in FleetManager.Instance.ActiveFleets)
            {
                if (fleet.Owner == hw.Owner)
                {
                    fleet.enableShield();
                }
            }
        }
        
        /// <summary>
        /// Asks the factory for a missile of the given type from src to dest and hands it to
        /// MissileManager, which updates it as a subsystem.
        /// </summary>
        public void ShootMissile(Homeworld src, Homeworld dest, MissileType type)
        {
            MissileManager.Instance.addMissile(MissileFactory.Instance.requestMissile(type, src, dest));
        }

        /// <summary>
        /// Shows the text at full alpha; the AlphaRate set in Initialize then fades it out over 2
        /// seconds.
        /// </summary>
        public void ShowMainNotice(string text)
        {
            MainNoticeText.DisplayText = text;
            MainNoticeText.Alpha = 1.0f;
        }

        /// <summary>
        /// Runs every frame. Loading state comes first, and the level state machine runs only while
        /// no async load has been started.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            // The loading state can be changed from outside this frame's flow, so it is read under
            // the lock and only the copy is used below.
            lock (mLocker)
            {
                mLoadState = AsyncLoadingState;
            }

            // Once loading has finished, MoveToScreen is called; a paused instruction engine is
            // unpaused first so it is not left paused.
            if (mLoadState == AsyncLoadingState.Done) //"exit" to main menu
            {
                if (mPaused)
                {
                    InstructionManager.UnpauseEngine();
                }
                MoveToScreen(string.Empty);
            }
            else if (mLoadState == AsyncLoadingState.NotStarted)
            {
                switch (mLevelState)
                {
                    // Waits for the camera to reach exactly Z 40, then shows the hint and pauses.
                    // mCamMoveComplete keeps this from happening twice, and the unpause in
                    // PauseGame moves on to Intro.
                    case LevelState.PreHint:
                        if (!mCamMoveComplete)
                        {
                            if (SpriteManager.Camera.Z == 40.0f) //wenn fertig ist gehe in den nächsten modus
                            {
                                mCamMoveComplete = true;
                                mPreHintSprite.Visible = true;
                                PauseGame(PauseType.Neutral);
                            }
                        }
                        // True means hint mode: Back does not exit to the menu and RightShoulder
                        // does not open the moves window, so A or Start only dismiss the hint.
                        CheckPause(true);

                        break;
                    case LevelState.Intro:
                        if (!mPaused)
                        {
                            if (SpriteManager.Camera.Z == 40.0f) //wenn fertig ist gehe in den nächsten modus
                            {
                                // The countdown uses FlatRedBall time. With mCountDownFinished set
                                // to now + 6, messages come at about +0, +2 and +4, and at +6 the
                                // level switches to Running, shows "Fight!" and starts the music.
                                if (FlatRedBall.TimeManager.CurrentTime >= mCountDownFinished) //this here needs flatredball timing
                                {
                                    MainNoticeText.DisplayText = "Fight!";
                                    MainNoticeText.Alpha = 1.0f;

                                    mLevelState = LevelState.Running;
                                    mStartTime = FlatRedBall.TimeManager.CurrentTime;
                                    SoundManager.Instance.StartMusic(mBgMusicName);
                                }
                                else if (FlatRedBall.TimeManager.CurrentTime >= mNextCountDownUpdate)
                                {
                                    // The remaining time is halved and rounded: 6 s left shows
                                    // "Starting in 3", 4 s shows 2 and 2 s shows 1; a frame a
                                    // little late, such as 3.98 s left, still rounds to 2.
                                    mNextCountDownUpdate = FlatRedBall.TimeManager.CurrentTime + 2.0f;
                                    MainNoticeText.Alpha = 1.0f;
                                    MainNoticeText.DisplayText = string.Format("Starting in {0:0}",
                                                                               (mCountDownFinished - FlatRedBall.TimeManager.CurrentTime)/2.0f);
                                    MainNoticeText.SetPixelPerfectScale(SpriteManager.Camera);
                                    // mCountDownStep follows the same three messages, so each
                                    // spoken number matches the text; after three messages it
                                    // reaches 0 and no more sounds play.
                                    if (mCountDownStep == 3)
                                    {
                                        SoundManager.Instance.PlaySoundFx("three", true);
                                    }
                                    else if (mCountDownStep == 2)
                                    {
                                        SoundManager.Instance.PlaySoundFx("two", true);
                                    }
                                    else if (mCountDownStep == 1)
                                    {
                                        SoundManager.Instance.PlaySoundFx("one", true);
                                    }
                                    mCountDownStep--;
                                }
                            }
                        }

                        // Pause input is still handled during the countdown, and a pause stops the
                        // countdown checks above while it lasts.
                        CheckPause(false);
                        break;
                    case LevelState.Running:
                        if (!mPaused)
                        {
                            #region update objects

                            PlayerManager.Instance.Activity();

                            #region achievement for ships of planet and satellites
                            // Adds player 0's planet ships to the ships on satellites player 0
                            // owns; the same loop ticks every satellite whatever its owner.
                            int planetShips = PlayerManager.Instance.Players[0].HomePlanet.CurrentShips;
                            foreach (Satellite sat in mSatellites)
                            {
                                if (sat.Owner == PlayerManager.Instance.Players[0])
                                {
                                    planetShips += sat.CurrentShipCount;
                                }
                                sat.Activity();
                            }
                            // checkAward is checked first so the award is unlocked only once, the
                            // first time the total reaches 1000.
                            if (planetShips >= 1000 && AwardmentManager.Instance.checkAward(AwardmentId.RearAdmiral) == false)
                            {
                                AwardmentManager.Instance.Unlock(AwardmentId.RearAdmiral, true, Layers[4]);
                            }
                            #endregion

                            //victory conditions
                            #region WinCondition
                            mLoser = PlayerManager.Instance.checkWinConditions();
                            // A non-null loser ends the level: player 0 wins if someone else lost.
                            // In that frame the subsystems are not updated.
                            if (mLoser != null)
                            {
                                //display result
                                if (mLoser != PlayerManager.Instance.Players[0])
                                    ShowWinBox();
                                else
                                    ShowFailBox();
                            }
                            else
                            {
                                #region SubSystems
                                // Updates each registered manager once per frame, and only while
                                // nobody has lost.
                                foreach (KeyValuePair<string, ISubSystem> entry in mSubSystems)
                                {
                                    entry.Value.Update();
                                }
                                #endregion
                            }
                            #endregion

                            #endregion

                            // Play time grows only while Running and not paused, so pauses and the
                            // countdown are not counted in the top times saved by ShowWinBox.
                            mPlayTime += FlatRedBall.TimeManager.SecondDifference;

                            // Refreshes only when more than one second has passed since the last
                            // refresh, so the StringBuilder is not rebuilt every frame.
                            if (mPlayTime > mLastTimerUpdate + 1)
                            {
                                mLastTimerUpdate = mPlayTime;
                                mTimerTimeSpan = TimeSpan.FromSeconds(mPlayTime);
                                mTimerBuilder.Length = 0;
                                // Minutes wrap at 60 because TimeSpan.Minutes excludes hours, so
                                // 3725 seconds shows as "02:05".
                                mTimerBuilder.ConcatFormat("{0:00}:{1:00}", mTimerTimeSpan.Minutes, mTimerTimeSpan.Seconds);
                                mTimerText.DisplayText = mTimerBuilder.ToString();
                                mTimerText.SetPixelPerfectScale(SpriteManager.Camera);
                            }
                        }

                        CheckPause(false);

                        break;
                    // Waits for ShowLoadingAnimation's move to bring the loading box to Z 0 before
                    // starting to load the next screen.
                    case LevelState.LoadingAnimation:
                        if (mLoadingBoxSprite.Z == 0.0f)
                        {
                            StartAsyncLoad(mNextScreen);
                        }
                        break;
                    case LevelState.Outro:
                        // The box fades in at AlphaRate 0.7, so it passes 0.99 about 1.41 seconds
                        // after ShowWinBox or ShowFailBox; then the level pauses and waits in
                        // Exit.
                        if ((mWinBoxSprite.Visible && mWinBoxSprite.Alpha > 0.99f) ||
                            (mFailBoxSprite.Visible && mFailBoxSprite.Alpha > 0.99f))
                        {
                            mLevelState = LevelState.Exit;
                            PauseGame(PauseType.Neutral);
                        }

                        break;
                    // Exit is reached paused from Outro; HandleExit waits for A to go back to the
                    // level map.
                    case LevelState.Exit:
                        HandleExit();
                        break;
                }
            }

            base.Activity(firstTimeCalled);
        }

        /// <summary>
        /// Switches to LoadingAnimation. Activity then waits for the box to reach Z 0 and loads
        /// mNextScreen, so callers must set mNextScreen before that frame.
        /// </summary>
        private void ShowLoadingAnimation()
        {
            mLevelState = LevelState.LoadingAnimation;
            // If the overlay is already showing, for example at full alpha from the pause box, it
            // is not reset to transparent; otherwise it fades in from 0.
            if (!mBlackBgOverlay.Visible)
            {
                mBlackBgOverlay.Visible = true;
                mBlackBgOverlay.Alpha = 0;
                mBlackBgOverlay.AlphaRate = 2.0f;
            }
            mLoadingBoxSprite.Visible = true;
            // Old instructions are cleared so that only the new move to Z 0 drives the box,
            // keeping its X and Y.
            mLoadingBoxSprite.Instructions.Clear();
            InstructionManager.MoveToAccurate(mLoadingBoxSprite, mLoadingBoxSprite.X, mLoadingBoxSprite.Y, 0, 0.4f);

            SoundManager.Instance.PlaySoundFx("wsh5", false);
        }

        /// <summary>
        /// Stops the music, plays the loss sounds and fades in the fail box over the dimming
        /// overlay. Outro in Activity waits for this fade.
        /// </summary>
        public void ShowFailBox()
        {
            SoundManager.Instance.StopMusic();
            SoundManager.Instance.PlaySoundFx("looser", true);
            SoundManager.Instance.PlaySoundFx("youloose", true);

            mLevelState = LevelState.Outro;
            mFailBoxSprite.Visible = true;
            mFailBoxSprite.Alpha = 0.0f;
            mFailBoxSprite.AlphaRate = 0.7f;
            mBlackBgOverlay.Visible = true;
            mBlackBgOverlay.Alpha = 0.0f;
            mBlackBgOverlay.AlphaRate = 2.0f;
        }

        /// <summary>
        /// Called each frame in Exit. The rumble is reset, and only A on player 0's connected
        /// controller leaves to the level map.
        /// </summary>
        public void HandleExit()
        {
            PlayerManager.Instance.Players[0].ResetRumbleController();
            if (PlayerManager.Instance.Players[0] != null &&
                PlayerManager.Instance.Players[0].Controller.IsConnected &&
                PlayerManager.Instance.Players[0].Controller.ButtonPushed(Xbox360GamePad.Button.A))
            {
                ExitToMap();
            }
        }

        /// <summary>
        /// Queues level awards: Domination on level 9, Orly on level 6 if the pulsar wave never
        /// hit, and Oversupply on level 5. It then fades in the win box and saves progress and top
        /// times.
        /// </summary>
        public void ShowWinBox()
        {
            if(mLevelNr == 9)
            {
                AwardmentManager.Instance.QueueAward(AwardmentId.Domination);
            }

            if(mLevelNr == 6 && mHitByPulsarWave == false)
            {
                AwardmentManager.Instance.QueueAward(AwardmentId.Orly);
            }

            if (mLevelNr == 5)
            {
                // Stays true unless a satellite is owned by someone other than player 0, so a
                // level with no satellites also counts.
                bool oversupply= true;
                foreach (Satellite satellite in mSatellites)
                {
                    if (satellite.Owner != PlayerManager.Instance.Players[0])
                    {
                        oversupply = false;
                        break;
                    }
                }
                if (oversupply)
                {
                    AwardmentManager.Instance.QueueAward(AwardmentId.Oversupply);
                }
            }

            SoundManager.Instance.StopMusic();
            SoundManager.Instance.PlaySoundFx("winner", true);

            mWinBoxSprite.Visible = true;
            mWinBoxSprite.Alpha = 0.0f;
            mWinBoxSprite.AlphaRate = 0.7f;
            mBlackBgOverlay.Visible = true;
            mBlackBgOverlay.Alpha = 0.0f;
            mBlackBgOverlay.AlphaRate = 2.0f;

            mLevelState = LevelState.Outro;

            bool changed = false;
            // Progress only grows. Winning level 3 with progress 2 sets it to 4, while replaying
            // level 1 later leaves 4 unchanged.
            if (PlayerManager.Instance.Players[0].SpProgress < mLevelNr + 1)
            {
                PlayerManager.Instance.Players[0].SpProgress = mLevelNr + 1;
                //The player with index 0, in case a new player gets added!!!!!!!!!
                changed = true;
            }

            // The top time is recorded only when a gamer is signed in on player 0's controller
            // index, since the gamertag is stored with it.
            SignedInGamer gamer = SignedInGamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];
            if (gamer != null)
            {
                // A stored time of 0 means no time yet. Otherwise only a faster run replaces it,
                // along with the gamertag.
                if (PlayerManager.Instance.Players[0].LevelTopTime[mLevelNr] == 0 || mPlayTime < PlayerManager.Instance.Players[0].LevelTopTime[mLevelNr])
                {
                    PlayerManager.Instance.Players[0].LevelTopTime[mLevelNr] = mPlayTime;
                    PlayerManager.Instance.Players[0].LevelTopPlayer[mLevelNr] = gamer.Gamertag;
                    changed = true;
                }
            }

            // At progress 10 all stored top times are summed, and levels without a time add 0.
            if (PlayerManager.Instance.Players[0].SpProgress == 10)
            {
                double totalPlayTime = 0.0d;
                foreach (double levelScore in PlayerManager.Instance.Players[0].LevelTopTime)
                {
                    totalPlayTime += levelScore;
                }

                TimeSpan totalTimeSpan = TimeSpan.FromSeconds(totalPlayTime);
                // Qualifies when the total is under one hour with at most 50 whole minutes: 3000 s
                // (50:00) and 3059 s (50:59) qualify, 3060 s (51:00) does not.
                if (totalTimeSpan.Hours == 0 && totalTimeSpan.Minutes <= 50)
                {
                    AwardmentManager.Instance.QueueAward(AwardmentId.TotalDomination);
                }
            }

            // Saves only when progress or a top time changed, so a replay with no new record does
            // not write to storage.
            if (changed)
                StorageManager.Instance.SaveSpData();
        }
        /// <summary>
        /// Handles all pause input for one frame, and at most one pause toggle happens per call
        /// because each toggle returns. msgPause is true only on the hint screen.
        /// </summary>
        public void CheckPause(bool msgPause)
        {
            //handle pause
            if (mPaused == true)
            {
                // Back exits to the menu only from the pause box, not from the hint screen and not
                // while the moves window is open.
                if (msgPause != true && mMovesWindow.Visible == false)
                {
                    //when not checking pause from m preHint screen, allow returning to mainMenu from movesWindow/pauseCreen
                    foreach (Player player in PlayerManager.Instance.Players)
                    {
                        if (player.Type == PlayerType.Human &&
                            player.Controller.IsConnected &&
                            player.Controller.ButtonPushed(Xbox360GamePad.Button.Back))
                        {
                            ExitToMenu();
                            return;
                        }
                    }

                }

                // While paused, A from any connected human player closes the pause box: PauseGame
                // with mPaused set unpauses whatever type is passed.
                foreach (Player player in PlayerManager.Instance.Players)
                {
                    if (player.Type == PlayerType.Human &&
                        player.Controller.IsConnected &&
                        player.Controller.ButtonPushed(Xbox360GamePad.Button.A))
                    {
                        SoundManager.Instance.PlaySoundFx("beep3", true);
                        PauseGame(PauseType.PauseBox);
                        return;

                    }
                }
            }
            // Start toggles the pause. RightShoulder opens the moves window only when the pause
            // box is hidden and this is not the hint screen. Any human controller connecting or
            // disconnecting pauses a running game.
            foreach (Player player in PlayerManager.Instance.Players)
            {
                if (player.Type == PlayerType.Human &&
                    player.Controller.IsConnected &&
                    (player.Controller.ButtonPushed(Xbox360GamePad.Button.Start) ||
                    (player.Controller.ButtonPushed(Xbox360GamePad.Button.RightShoulder) && !mPauseBoxSprite.Visible && !msgPause)) ||
                    (player.Type == PlayerType.Human && !mPaused && (player.Controller.WasDisconnectedThisFrame || player.Controller.WasConnectedThisFrame)))
                {
                    SoundManager.Instance.PlaySoundFx("beep3", true);
                    // The type matters only when pausing: RightShoulder gives the moves window and
                    // anything else gives the pause box.
                    PauseGame(player.Controller.ButtonPushed(Xbox360GamePad.Button.RightShoulder)?PauseType.MovesWindow:PauseType.PauseBox);

                    return;
                }
            }

            // The guide pauses the game only if it was not already paused; closing the guide then
            // resumes only a pause that the guide made.
            if (Guide.IsVisible && !mGuidePause)
            {
                // Records whether this is the guide's own pause; if the player had already paused,
                // closing the guide leaves that pause in place.
                mGuidePause = !mPaused;
                if (!mPaused)
                {
                    PauseGame(PauseType.Neutral);
                }
            }
            else if (!Guide.IsVisible && mGuidePause)
            {
                mGuidePause = false;
                PauseGame(PauseType.Neutral);
            }
        }

        /// <summary>
        /// Toggles mPaused. When pausing, PauseBox and MovesWindow show their overlay and Neutral
        /// shows nothing. When unpausing, all pause overlays are hidden whatever type is passed.
        /// </summary>
        public void PauseGame(PauseType ptype)
        {
            // Rumble is reset before pausing so a controller does not keep vibrating while paused.
            if (!mPaused)
            {
                PlayerManager.Instance.Players[0].ResetRumbleController();
                if (ptype == PauseType.PauseBox)
                {
                    mBlackBgOverlay.Visible = true;
                    mBlackBgOverlay.Alpha = 1.0f;
                    mPauseBoxSprite.Visible = true;
                }
                else if (ptype == PauseType.MovesWindow)
                {
                    mBlackBgOverlay.Visible = true;
                    mBlackBgOverlay.Alpha = 1.0f;
                    mMovesWindow.Visible = true;
                    foreach (Sprite sprite in mAvailableMoveDescriptions)
                    {
                        sprite.Visible = true;
                    }
                }

                // Pauses every registered pausable: the subsystems, ParticleManager and
                // SunBurnManager from AddToManagers.
                PauseManager.Instance.HandlePause();
            }
            else
            {
                // The win, fail and hint boxes are not hidden here; only the pause overlays are.
                mMovesWindow.Visible = false;
                mPauseBoxSprite.Visible = false;
                mBlackBgOverlay.Visible = false;
                foreach (Sprite sprite in mAvailableMoveDescriptions)
                {
                    sprite.Visible = false;
                }

                // Dismissing the hint after the camera move starts the Intro countdown with the
                // same 6 second timing used in AddToManagers.
                if (mLevelState == LevelState.PreHint && mCamMoveComplete)
                {
                    mPreHintSprite.Visible = false;
                    mLevelState = LevelState.Intro;
                    mCountDownFinished = FlatRedBall.TimeManager.CurrentTime + 6;
                    mNextCountDownUpdate = FlatRedBall.TimeManager.CurrentTime;
                }

                PauseManager.Instance.HandleUnPause();
            }

            // The flip comes after both branches, which read mPaused as it was before the call.
            mPaused = !mPaused;
        }

        /// <summary>
        /// Hides the pause box and starts the loading animation toward the main menu; mNextScreen
        /// is set after that call but before Activity starts the load.
        /// </summary>
        public void ExitToMenu()
        {
            mPauseBoxSprite.Visible = false;
            mLoadingBoxSprite.Visible = true;
            ShowLoadingAnimation();
            mNextScreen = typeof (MainMenuScreen).FullName;
        }

        /// <summary>
        /// Hides the pause, win and fail boxes and starts loading the level select screen.
        /// </summary>
        public void ExitToMap()
        {
            mPauseBoxSprite.Visible = mWinBoxSprite.Visible = mFailBoxSprite.Visible = false;
            ShowLoadingAnimation();
            mNextScreen = typeof(SpLevelSelectScreen).FullName;
        }

        /// <summary>
        /// Resets and unpauses the shared singletons so the next screen does not find them paused,
        /// then removes this screen's sprites, texts, layers and satellites.
        /// </summary>
        public override void Destroy()
        {
            // The particle engine and SunBurn are cleared and unpaused directly, so they are not
            // left paused even when the screen is left while paused.
            ParticleManager.Instance.Reset();
            ParticleManager.Instance.UnPause(0.0d);
            SunBurnManager.Instance.SceneInterface.Clear();
            SunBurnManager.Instance.UnPause(0.0d);

            // Removes every sprite added in AddToManagers, including the move descriptions.
            SpriteManager.RemoveSprite(mLoadingBoxSprite);
            SpriteManager.RemoveSprite(mBlackBgOverlay);
            SpriteManager.RemoveSprite(mPauseBoxSprite);
            SpriteManager.RemoveSprite(mWinBoxSprite);
            SpriteManager.RemoveSprite(mFailBoxSprite);
            SpriteManager.RemoveSprite(mPreHintSprite);
            SpriteManager.RemoveSprite(mMovesWindow);
            foreach (Sprite sprite in mAvailableMoveDescriptions)
            {
                SpriteManager.RemoveSprite(sprite);
            }
            TextManager.RemoveText(mTimerText);
            TextManager.RemoveText(MainNoticeText);

            SoundManager.Instance.StopMusic();

            // Removes every layer of the screen after its sprites have been taken off.
            foreach (Layer layer in Layers)
            {
                SpriteManager.RemoveLayer(layer);
            }

            foreach(Satellite sat in mSatellites)
            {
                sat.Destroy();
            }
            mSatellites.Clear();

            // The factories, players and pause registrations are cleaned only after base.Destroy
            // has run.
            base.Destroy();

            FleetFactory.Instance.cleanUp();
            MissileFactory.Instance.cleanUp();
            SchmokFactory.Instance.cleanUp();

            PlayerManager.Instance.cleanUp();

            // Clears the pausables registered in AddToManagers, as the constructor also does, so
            // none carry over to the next screen.
            PauseManager.Instance.ClearAll();
        }

        #endregion
    }
}
