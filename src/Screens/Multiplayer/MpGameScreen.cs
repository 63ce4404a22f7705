/*
 * Runs one two-player match screen from the countdown to the win message and the handoff to the
 * level select screen. Initialize loads the current level's lighting, environment and background
 * material and builds the overlay, pause, loading and text objects. AddToManagers then puts them
 * in five sprite layers, registers the game managers as per-frame subsystems and as pausables, and
 * starts the countdown clock. Activity drives a LevelState machine (Intro, Running, Outro, Win,
 * LoadingAnimation) and pauses all gameplay once an asynchronous load of the next screen begins.
 * Destroy takes everything down again and clears the shared PauseManager.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenriTec.Config;
using ZenriTec.Objects;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Font;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Game.Fleets;
using ZenriTec.Objects.Game.FX;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Objects.Game.Schmoks;
using ZenriTec.Objects.Game.Shields;
using ZenriTec.ParticleEngine;
using ZenriTec.Screens.Base;
using ZenriTec.Screens.Windows;
using ZenriTec.Sounds;
using ZenriTec.SunBurn;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Rendering;

#endregion

namespace ZenriTec.Screens.Multiplayer 
{
    /// <summary>
    /// Screen for one two-player match; Initialize must run before AddToManagers, because
    /// AddToManagers uses the objects Initialize creates.
    /// </summary>
    public class MpGameScreen : Screen 
    {
        #region Fields

        /// <summary>
        /// Phases of the match that Activity switches on. ShowWinNotification moves Running to
        /// Outro, Activity moves Outro to Win, and ExitToMenu moves to LoadingAnimation from any
        /// phase.
        /// </summary>
        public enum LevelState
        {
            Intro,
            Running,
            LoadingAnimation,
            Outro,
            Win,
        }

        #region Layer consts

        /// <summary>
        /// Number of sprite layers AddToManagers creates. Index 2 holds the texts, 3 the dark
        /// overlay and pause box, and 4, the last one added, the loading box.
        /// </summary>
        private const int mLayerCount = 5;

        #endregion

        /// <summary>
        /// SunBurn sprite container that draws the level background material behind the game scene.
        /// </summary>
        private SpriteContainer mSBBackGround;
        /// <summary>
        /// Background material loaded in Initialize by the level's material name and drawn by
        /// mSBBackGround.
        /// </summary>
        private BaseRenderableEffect mBgMaterial;

        // sprites
        protected FlatRedBall.Sprite mBlackBgOverlay;
        /// <summary>
        /// Loading box starts hidden at Z -200; ShowLoadingAnimation moves it to Z 0, and Activity
        /// starts the next screen's load only when Z is exactly 0.
        /// </summary>
        protected FlatRedBall.Sprite mLoadingBoxSprite;
        /// <summary>
        /// Pause box shown over the dark overlay only when PauseGame pauses with showBox set.
        /// </summary>
        protected FlatRedBall.Sprite mPauseBoxSprite;


        /// <summary>
        /// Match clock shown as mm:ss near the top of the screen while the match is Running.
        /// </summary>
        private Text mTimerText;
        /// <summary>
        /// Satellites updated each Running frame; only those in the list when AddToManagers runs
        /// are added to the managers.
        /// </summary>
        private readonly List<Satellite> mSatellites = new List<Satellite>();
        /// <summary>
        /// Shared notice text for the countdown and "Fight!". Its alpha rate of -0.5 fades it from
        /// 1 to 0 in two seconds, the same as the countdown step.
        /// </summary>
        private Text mMainNoticeText;
        /// <summary>
        /// Message box that fades in with the winner's name; its message alpha decides when Outro
        /// becomes Win.
        /// </summary>
        private MsgBoxWindow mWinBox;

        // pausing
        private bool mPaused;
        /// <summary>
        /// True only while a pause made by the guide opening is in effect.
        /// </summary>
        private bool mGuidePause;
        /// <summary>
        /// Copy of AsyncLoadingState taken under mLocker at the start of each Activity frame.
        /// </summary>
        private AsyncLoadingState mLoadState;
        private LevelState mLevelState;
        /// <summary>
        /// Player reported by checkWinConditions; null while nobody has lost.
        /// </summary>
        private Player mLoser;

        /// <summary>
        /// Seconds of Running, unpaused play, summed from frame differences; pauses do not count.
        /// </summary>
        protected double mPlayTime;
        /// <summary>
        /// Value of mPlayTime when the clock text was last rewritten, so the text changes about
        /// once a second.
        /// </summary>
        protected double mLastTimerUpdate;
        protected TimeSpan mTimerTimeSpan;
        protected double mStartTime;

        /// <summary>
        /// Reused buffer for the clock text, created with capacity and maximum capacity both 8.
        /// </summary>
        protected StringBuilder mTimerBuilder;
        /// <summary>
        /// Which countdown voice plays next: 3, 2, then 1, one step down per countdown update.
        /// </summary>
        private int mCountDownStep = 3;
        /// <summary>
        /// Time the countdown ends, set in AddToManagers to six seconds after that call.
        /// </summary>
        private double mCountDownFinished;
        /// <summary>
        /// Time of the next countdown update; starts at the AddToManagers time so the first update
        /// happens at once.
        /// </summary>
        private double mNextCountDownUpdate;

        /// <summary>
        /// Set once both players reach their top tech level, so the tech percentage is zeroed only
        /// once.
        /// </summary>
        private bool mMaxTechReached;

        protected Barrier mBarrier;
        protected PulsarWave mPulsarWave;
        /// <summary>
        /// Full type name of the screen to load after the loading animation, set by ExitToMenu.
        /// </summary>
        private string mNextScreen;

        #endregion

        #region Properties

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

        public List<Satellite> Satellites
        {
            get { return mSatellites; }
        }

        #endregion

        /// <summary>
        /// Clears pausables left in the shared PauseManager so this screen registers its own from
        /// empty.
        /// </summary>
        public MpGameScreen() : base("MpGameScreen")
        {
            PauseManager.Instance.ClearAll();
        }

        #region Public Methods

        /// <summary>
        /// Level-specific content is loaded by the names the current level gives. base.Initialize
        /// gets false, so AddToManagers must still be called on its own.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            mLightRig =
                SunBurnManager.Instance.CM.Load<Scene>(
                    MpOptionManager.Instance.getCurrentLevel().LightRigName);
            mEnvironment =
                SunBurnManager.Instance.CM.Load<SceneEnvironment>(
                    MpOptionManager.Instance.getCurrentLevel().
                        EnvironmentName);

            mBgMaterial =
                SunBurnManager.Instance.CM.Load<BaseRenderableEffect>(
                    MpOptionManager.Instance.getCurrentLevel().BackGroundMaterialName);

            // Z -200 puts the box far from the camera to start; ShowLoadingAnimation moves it in
            // to 0.
            mLoadingBoxSprite = new FlatRedBall.Sprite() { Visible = false, Z = -200.0f };

            // Single frame that shows one part of the loading texture and does not animate.
            var animationChain = new AnimationChain()
                {
                    new AnimationFrame(@"Content\sprite\loadingBoxAni",
                                       .25f,
                                       ContentManagerName)
                };
            // The frame covers only the bottom quarter of the texture, from 0.75 to 1.0 of its
            // height.
            animationChain[0].TopCoordinate = .75f;
            animationChain[0].BottomCoordinate = 1.0f;
            animationChain[0].LeftCoordinate = 0f;
            animationChain[0].RightCoordinate = 1.0f;


            // FlatRedBall scale is half the size in world units, so half the pixel size over
            // pixels per unit draws the texture pixel for pixel. For a 256 by 512 texture, the
            // frame is 256 by 128 pixels, which is why the height below is taken times 0.25.
            mLoadingBoxSprite.ScaleX = .5f*animationChain[0].Texture.Width/
                                       SpriteManager.Camera.PixelsPerUnitAt(0f);
            mLoadingBoxSprite.ScaleY = .5f*
                                       (animationChain[0].Texture.Height*
                                        .25f)/SpriteManager.Camera.PixelsPerUnitAt(0f);
            mLoadingBoxSprite.SetAnimationChain(animationChain);
            mLoadingBoxSprite.Animate = false;

            mBlackBgOverlay = new FlatRedBall.Sprite()
                {
                    Texture =
                        FlatRedBallServices.Load<Texture2D>(
                            @"Content\sprite\bgOverlayTransBlack",
                            ContentManagerName)
                };
            // Sized from the screen resolution so the semi-transparent black overlay covers the
            // whole view at its own Z.
            mBlackBgOverlay.ScaleX = .5f*ConfigManager.Instance.ResX/
                                     SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.ScaleY = .5f*ConfigManager.Instance.ResY/
                                     SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.Visible = false;

            mPauseBoxSprite = new FlatRedBall.Sprite
                {Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\pauseBox", ContentManagerName)};
            // Same half-size-over-pixels-per-unit sizing, so the pause box shows at its texture's
            // pixel size.
            mPauseBoxSprite.ScaleX = .5f * mPauseBoxSprite.Texture.Width /
                                     SpriteManager.Camera.PixelsPerUnitAt(mPauseBoxSprite.Z);
            mPauseBoxSprite.ScaleY = .5f * mPauseBoxSprite.Texture.Height /
                                     SpriteManager.Camera.PixelsPerUnitAt(mPauseBoxSprite.Z);
            mPauseBoxSprite.Visible = false;

            // A 300 by 150 OK-style box with no message yet; ShowWinNotification fills in the text
            // later.
            mWinBox = new MsgBoxWindow(
                             "",
                             300,
                             150,
                             true,
                             MsgBoxStyle.Ok, 
                             null, 
                             this.ContentManagerName)
                             { FadeIn = true, FadeInRate = 1.3f,  };

            mTimerText = new Text()
                {
                    X = -2.0f,
                    Y = 13.0f,
                    Font = FontManager.Instance.getFont(FontType.Republika)
                };
            mTimerText.SetColor(.9f, .9f, .9f);
            mTimerText.SetPixelPerfectScale(SpriteManager.Camera);

            // Starts invisible and fades by itself; each countdown step or "Fight!" sets alpha
            // back to 1.
            mMainNoticeText = new Text()
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Alpha = 0,
                    AlphaRate = -.5f,
                    Font = FontManager.Instance.getFont(FontType.Republika),
                    AdjustPositionForPixelPerfectDrawing = true
                };
            mMainNoticeText.SetColor(.9f, .9f, .9f);

            // The factories and FX manager load their content into this screen's content manager;
            // Destroy calls cleanUp on the three factories.
            FleetFactory.Instance.Init(ContentManagerName);
            MissileFactory.Instance.Init(ContentManagerName);
            SchmokFactory.Instance.Init(ContentManagerName);
            FXManager.Instance.Init(ContentManagerName);

            // The current level sets itself up against this screen, before base initialization.
            MpOptionManager.Instance.getCurrentLevel().Init(this);


            base.Initialize(false);
        }

        public override void AddToManagers()
        {
            // Creates the five layers that the fixed indices below and the text and player setup
            // depend on.
            for (var i = 0; i < mLayerCount; i++)
            {
                this.Layers.Add(SpriteManager.AddLayer());
            }

            SpriteManager.AddSprite(mBlackBgOverlay);
            SpriteManager.AddToLayer(mBlackBgOverlay, Layers[3]);

            SpriteManager.AddSprite(mLoadingBoxSprite);
            SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[4]);

            SpriteManager.AddSprite(mPauseBoxSprite);
            SpriteManager.AddToLayer(mPauseBoxSprite, Layers[3]);

            // Each manager registered as a subsystem is updated in Running frames; registering it
            // with PauseManager too lets a pause stop it.
            mSubSystems.Add("SchmokManager", SchmokManager.Instance);
            PauseManager.Instance.AddPausable(SchmokManager.Instance);

            mSubSystems.Add("MissileManager", MissileManager.Instance);
            PauseManager.Instance.AddPausable(MissileManager.Instance);

            mSubSystems.Add("FXManager", FXManager.Instance);
            PauseManager.Instance.AddPausable(FXManager.Instance);

            mSubSystems.Add("FleetManager", FleetManager.Instance);
            PauseManager.Instance.AddPausable(FleetManager.Instance);

            // Particles are only made pausable here; they are not a subsystem updated by this
            // screen.
            PauseManager.Instance.AddPausable(ParticleManager.Instance);

            this.mWinBox.AddToManagers(this.Layers);

            // hintergrund auf sunburn zeichenvläche bringen
            
            mSBBackGround = SunBurnManager.Instance.SBSpriteManager.CreateSpriteContainer();
            // Begin and End enclose the sprites added to the container.
            mSBBackGround.Begin();

            // building our scene
            mSBBackGround.Add(
                mBgMaterial,
                new Vector2(ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(-5.0f), 
                            ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(-5.0f)),
                Vector2.Zero,
                (float)Math.PI,
                0.0f);

            mSBBackGround.End();

            // postition the backgound
            mSBBackGround.World = Matrix.CreateTranslation(0f,0f,5.0f) * Matrix.CreateRotationY(MathHelper.Pi);

            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mSBBackGround);

            SunBurnManager.Instance.SceneInterface.LightManager.Submit(mLightRig);

            SunBurnManager.Instance.Environment = mEnvironment;

            PauseManager.Instance.AddPausable(SunBurnManager.Instance);

            // Timer
            mTimerBuilder = new StringBuilder(8, 8);
            mTimerText.DisplayText = mTimerBuilder.ToString();

            TextManager.AddText(mTimerText, Layers[2]);
            TextManager.AddText(mMainNoticeText , Layers[2]);

            foreach (Satellite s in mSatellites)
            {
                s.AddToManagers();
            }

            PlayerManager.Instance.AddToManagers(Layers);

            // The six-second countdown starts now, not when the camera arrives. Intro only shows
            // it once the camera is at Z 40 and the match is not paused.
            mCountDownFinished = TimeManager.CurrentTime + 6.0f;
            this.mNextCountDownUpdate = TimeManager.CurrentTime;
        }

        public override void Activity(bool firstTimeCalled)
        {
            // The load state is read under mLocker, the same lock that guards it, and used for the
            // rest of the frame.
            lock (mLocker)
            {
                mLoadState = this.AsyncLoadingState;
            }
            // Gameplay runs only while no asynchronous load is under way (NotStarted). Done only
            // occurs after StartAsyncLoad has been called for the next screen.
            if (mLoadState == AsyncLoadingState.NotStarted)
            {
                switch (mLevelState)
                {
                    case LevelState.Intro:
                        // The countdown moves on only when the camera has arrived at exactly Z 40
                        // and the match is not paused.
                        if (!mPaused && SpriteManager.Camera.Z == 40f)
                        {
                            if (TimeManager.CurrentTime >= mCountDownFinished)
                            {
                                mMainNoticeText.DisplayText = "Fight!";
                                mMainNoticeText.Alpha = 1.0f;

                                mLevelState = LevelState.Running;

                                mStartTime = TimeManager.CurrentTime;

                                SoundManager.Instance.StartMusic(
                                    MpOptionManager.Instance.getCurrentLevel().BgMusicName);
                            }
                            else
                            {
                                if (TimeManager.CurrentTime >= mNextCountDownUpdate)
                                {
                                    // One update every two seconds. With the six-second window,
                                    // the shown count is remaining time over two: 6/2 is 3, then
                                    // 4/2 is 2, then 2/2 is 1.
                                    this.mNextCountDownUpdate = TimeManager.CurrentTime + 2.0;

                                    this.mMainNoticeText.Alpha = 1.0f;
                                    this.mMainNoticeText.DisplayText =
                                        string.Format("Starting in {0:0}", (mCountDownFinished - TimeManager.CurrentTime) / 2.0);
                                    this.mMainNoticeText.SetPixelPerfectScale(SpriteManager.Camera);

                                    if (this.mCountDownStep == 3)
                                    {
                                        SoundManager.Instance.PlaySoundFx("three", true);

                                    }
                                    else if (this.mCountDownStep == 2)
                                    {
                                        SoundManager.Instance.PlaySoundFx("two", true);

                                    }
                                    else if (this.mCountDownStep == 1)
                                    {
                                        SoundManager.Instance.PlaySoundFx("one", true);
                                    }

                                    this.mCountDownStep--;
                                }
                            }
                        }

                        // Intro also watches the pause, guide and connection inputs, even before
                        // the camera has arrived.
                        this.CheckPause(false);
                        break;
                    case LevelState.Running:
                        if (!mPaused)
                        {
                            PlayerManager.Instance.Activity();

                            foreach (Satellite sat in Satellites)
                            {
                                sat.Activity();
                            }

                            // A loser this frame ends the match. On that frame the subsystems
                            // below are not updated.
                            mLoser = PlayerManager.Instance.checkWinConditions();

                            if (mLoser != null)
                            {
                                String winning = "Player 1"; 
                                SignedInGamer g;
                                // The winner's display name comes from the signed-in gamer at the
                                // winning player's Index, with "Player 1" or "Player 2" used when
                                // none is signed in there.
                                if (mLoser == PlayerManager.Instance.Players[0])
                                {
                                    g =
                                        Gamer.SignedInGamers[
                                            (PlayerIndex)
                                            PlayerManager.Instance.Players[1].
                                                Index];
                                    // The winner's streak goes up and the loser's goes back to 0:
                                    // if Player 1 loses with streaks 2 and 0, they become 0 and 1.
                                    MpOptionManager.Instance.Player2Streak += 1;
                                    MpOptionManager.Instance.Player1Streak = 0;
                                    
                                    winning = "Player 2";
                                }
                                else
                                {
                                    g =
                                        Gamer.SignedInGamers[
                                            (PlayerIndex)
                                            PlayerManager.Instance.Players[0].
                                                Index];

                                    MpOptionManager.Instance.Player1Streak += 1;
                                    MpOptionManager.Instance.Player2Streak = 0;

                                }
                                if (g != null)
                                {
                                    winning = g.Gamertag;
                                }
                                ShowWinNotification(winning);
                            }
                            else
                            {
                                foreach (var system in mSubSystems)
                                {
                                    system.Value.Update();
                                }
                            }

                            // When both players' tech is maxed, the Schmok tech percentage is set
                            // to 0 once, guarded by mMaxTechReached.
                            if (!mMaxTechReached
                                && (PlayerManager.Instance.Players[0].CB.
                                        CurrentTechLevel
                                    == PlayerManager.Instance.Players[0].CB.
                                           MaxTechLevel)
                                && (PlayerManager.Instance.Players[1].CB.
                                        CurrentTechLevel
                                    == PlayerManager.Instance.Players[1].CB.
                                           MaxTechLevel))
                            {
                                mMaxTechReached = true;
                                SchmokManager.Instance.TechPercentage = 0;
                            }
                            mPlayTime += TimeManager.SecondDifference;

                            // The text is rewritten only after more than a second of play since
                            // the last rewrite, not every frame.
                            if (mPlayTime > mLastTimerUpdate + 1)
                            {
                                mLastTimerUpdate = mPlayTime;

                                mTimerTimeSpan = TimeSpan.FromSeconds(mPlayTime);
                                mTimerBuilder.Length = 0;

                                // The text must stay within the 8-character cap, and "mm:ss"
                                // takes 5. Minutes wrap after 59, so 3725 seconds shows as
                                // "02:05".
                                mTimerBuilder.ConcatFormat("{0:00}:{1:00}",
                                                           mTimerTimeSpan.Minutes,
                                                           mTimerTimeSpan.Seconds);
                                mTimerText.DisplayText = mTimerBuilder.ToString();
                                mTimerText.SetPixelPerfectScale(
                                    SpriteManager.Camera);
                            }
                        }
                        // Pause input is checked whether or not the match is paused, so a paused
                        // match can be resumed or left.
                        this.CheckPause(false);
                        break;
                    case LevelState.LoadingAnimation:
                        // The next screen's load starts when the loading box's move ends exactly
                        // at Z 0.
                        if (mLoadingBoxSprite.Z == 0)
                        {
                            this.StartAsyncLoad(mNextScreen);
                        }
                        break;
                    case LevelState.Outro:
                        // Waits until the win box message has nearly faded in, then pauses the
                        // game without the pause box.
                        if (this.mWinBox.Message.Alpha > .99f)
                        {
                            this.mLevelState = LevelState.Win;
                            PauseGame(false);
                        }
                        break;
                    case LevelState.Win:

                        // Called each frame in Win until a player presses A to go back to the
                        // menu.
                        this.HandleWin();

                        break;
                }
            }
            else if (mLoadState == AsyncLoadingState.Done)
            {
                if (mPaused)
                {
                    InstructionManager.UnpauseEngine();
                }

                MoveToScreen(string.Empty);
            }

            base.Activity(firstTimeCalled);
        }

        public override void Destroy()
        {
            // Particles and the SunBurn manager are reset and unpaused, so a pause in effect here
            // does not carry over to the next screen.
            ParticleManager.Instance.Reset();
            ParticleManager.Instance.UnPause(0.0);

            SunBurnManager.Instance.SceneInterface.Clear();
            SunBurnManager.Instance.UnPause(0.0);

            SpriteManager.RemoveSprite(mLoadingBoxSprite);
            SpriteManager.RemoveSprite(mBlackBgOverlay);
            SpriteManager.RemoveSprite(mPauseBoxSprite);

            TextManager.RemoveText(mTimerText);
            TextManager.RemoveText(mMainNoticeText);

            this.mWinBox.Destroy();

            SoundManager.Instance.StopMusic();

            // Every layer made in AddToManagers is removed, along with the sprites and texts added
            // to it above.
            foreach (var layer in Layers)
            {
                SpriteManager.RemoveLayer(layer);
            }
            foreach (Satellite s in this.mSatellites)
            {
                s.Destroy();
            }
            mSatellites.Clear();

            base.Destroy();

            // Factory and player cleanup runs after base.Destroy. The pausable list is cleared
            // last, as in the constructor.
            FleetFactory.Instance.cleanUp();
            MissileFactory.Instance.cleanUp();
            SchmokFactory.Instance.cleanUp();
            PlayerManager.Instance.cleanUp();


            PauseManager.Instance.ClearAll();
        }

        #endregion

        #region MyRegion

        /// <summary>
        /// Fades the black overlay in at rate 2 (about half a second) and moves the loading box to
        /// Z 0 over 0.4. Activity's LoadingAnimation case then starts the load when the box
        /// arrives.
        /// </summary>
        private void ShowLoadingAnimation()
        {
            mLevelState = LevelState.LoadingAnimation;
            mBlackBgOverlay.Visible = true;
            mBlackBgOverlay.Alpha = 0;
            mBlackBgOverlay.AlphaRate = 2.0f;

            mLoadingBoxSprite.Visible = true;

            // Clears any queued instructions on the box first, so only this move runs on it.
            mLoadingBoxSprite.Instructions.Clear();

            InstructionManager.MoveToAccurate(mLoadingBoxSprite,
                                              mLoadingBoxSprite.X,
                                              mLoadingBoxSprite.Y,
                                              0f,
                                              0.4f);
            SoundManager.Instance.PlaySoundFx("wsh5",false);
        }

        /// <summary>
        /// Used from the pause menu and from the win screen. mNextScreen is set after the state
        /// change, but Activity reads it only on a later frame.
        /// </summary>
        public void ExitToMenu()
        {
            mPauseBoxSprite.Visible = false;
            mLoadingBoxSprite.Visible = true;
            ShowLoadingAnimation();
            mNextScreen = typeof(MpLevelSelectScreen).FullName;
        }
        #endregion

        /// <summary>
        /// Flips the pause state each call. Pausing stops rumble on both controllers and shows the
        /// box only if showBox is set; resuming always hides the box and overlay.
        /// </summary>
        public void PauseGame(bool showBox)
        {
            if (!mPaused)
            {
                PlayerManager.Instance.Players[0].ResetRumbleController();
                PlayerManager.Instance.Players[1].ResetRumbleController();

                // showPauseBox
                if (showBox)
                {
                    mPauseBoxSprite.Visible = true;
                    mBlackBgOverlay.Visible = true;
                    mBlackBgOverlay.Alpha = 1.0f;
                }
                // PauseManager pauses every registered pausable, including the managers registered
                // in AddToManagers.
                PauseManager.Instance.HandlePause();
                
            }
            else
            {
                mPauseBoxSprite.Visible = false;
                mBlackBgOverlay.Visible = false;
                PauseManager.Instance.HandleUnPause();
            }
            mPaused = !mPaused;
        }

        #region Hardware Events

        /// <summary>
        /// Handles pause input each Intro and Running frame. It returns after the first action it
        /// takes, so one press does one thing. msgPause true skips the Back-to-menu check.
        /// </summary>
        public void CheckPause(bool msgPause)
        {
            if (mPaused)
            {
                if (msgPause == false)
                {
                    // Now let's exit
                    foreach (Player player in PlayerManager.Instance.Players)
                    {
                        if (player.Type == PlayerType.Human)
                        {
                            if (player.Controller.IsConnected)
                            {
                                if (player.Controller.ButtonPushed(Xbox360GamePad.Button.Back))
                                {
                                    ExitToMenu();
                                    return;
                                }
                            }
                        }
                    }
                }
                // And now let's resume playing
                foreach (Player player in PlayerManager.Instance.Players)
                {
                    if (player.Type == PlayerType.Human)
                    {
                        if (player.Controller.IsConnected)
                        {
                            if (player.Controller.ButtonPushed(Xbox360GamePad.Button.A))
                            {
                                SoundManager.Instance.PlaySoundFx("beep3", true);
                                PauseGame(true);
                                return;
                            }
                        }
                    }
                }
            }
            // Now check for pausing
            foreach (Player player in PlayerManager.Instance.Players)
            {
                if (player.Type == PlayerType.Human)
                {
                    // Any controller that connects or disconnects also pauses a running match,
                    // so a dropped pad pauses it; a paused match stays paused.
                    if ((player.Controller.IsConnected &&
                        player.Controller.ButtonPushed(Xbox360GamePad.Button.Start)) ||
                        (!mPaused && (player.Controller.WasDisconnectedThisFrame ||
                        player.Controller.WasConnectedThisFrame)))
                    {
                        SoundManager.Instance.PlaySoundFx("beep3", true);
                        PauseGame(true);
                        return;
                    }
                }
            }

            // mGuidePause makes sure the guide opening and closing each act only once. It is set
            // only when the guide itself pauses the match, so closing the guide resumes only that
            // pause and not one made by hand.
            if (Guide.IsVisible && mGuidePause == false)
            {
                // mGuidePause is set only when the guide pauses a running match; if the match was
                // already paused it stays false, and the guide leaves that pause alone.
                mGuidePause = !mPaused;
                if (mPaused == false)
                {
                    PauseGame(false);
                }
            }
            else if (!Guide.IsVisible && mGuidePause == true)
            {
                mGuidePause = false;
                PauseGame(false);
            }
        }
        #endregion

        /// <summary>
        /// Enables the shield only if none is active; a call while a shield is up changes nothing,
        /// including its energy.
        /// </summary>
        public void ShieldsUp(Homeworld hw, ShieldType type, int energy)
        {
            if (!hw.ShieldActive)
            {
                hw.enableShield(type, energy);
            }
        }

        /// <summary>
        /// Turns on the shield of every active fleet owned by this homeworld's owner; none is
        /// changed if that owner has no fleets.
        /// </summary>
        public void FleetShieldsUp(Homeworld hw)
        {
            var fleets =
                FleetManager.Instance.ActiveFleets.Where(f => f.Owner == hw.Owner);

            foreach (var fleet in fleets)
            {
                fleet.enableShield();
            }
        }

        /// <summary>
        /// The factory builds a missile of the given type between the two homeworlds and the
        /// missile manager takes it over.
        /// </summary>
        public void ShootMissile(Homeworld src, Homeworld dest, MissileType type)
        {
            MissileManager.Instance.addMissile(MissileFactory.Instance.requestMissile(type, src, dest));
        }

        /// <summary>
        /// Plays the build sound, then passes the count to the homeworld's ship count update.
        /// </summary>
        public void BuildShips(Homeworld hw, int count)
        {
            SoundManager.Instance.PlaySoundFx("wsh6",true);
            hw.UpdateShipCount(count);
        }

        /// <summary>
        /// Stops the music, shows the "&lt;name&gt; wins !" box and enters Outro. Activity then
        /// waits for the box to fade in before pausing.
        /// </summary>
        public void ShowWinNotification(String winner)
        {
            SoundManager.Instance.StopMusic();
            SoundManager.Instance.PlaySoundFx("winner",true);
            SoundManager.Instance.PlaySoundFx("wsh5", true);
            mWinBox.Message.DisplayText = winner + " wins !";
            mWinBox.Visible = true;
            mLevelState = LevelState.Outro;
        }

        /// <summary>
        /// Stops rumble on both pads each frame, then sends both players back to the menu when
        /// either connected player presses A.
        /// </summary>
        public void HandleWin()
        {
            Player pb1 = PlayerManager.Instance.Players[0];
            Player pb2 = PlayerManager.Instance.Players[1];

            // Rumble stop
            pb1.ResetRumbleController();
            pb2.ResetRumbleController();

            if (((pb1 != null && pb1.Controller.IsConnected &&
                 pb1.Controller.ButtonPushed(Xbox360GamePad.Button.A)) ||
                 (pb2 != null && pb2.Controller.IsConnected &&
                 pb2.Controller.ButtonPushed(Xbox360GamePad.Button.A))))
            {
                ExitToMenu();
            }
        }
    }
}
