/*
 * Runs the two-player level picker that comes before a multiplayer match. Initialize only loads
 * content. AddToManagers places the sprites on four layers, builds the player thumbnails and
 * headings from the gamers signed in on each pad, and submits the lighting, background and two
 * moons to the SunBurn scene. Activity runs every frame: in the Running state it handles level
 * browsing, readiness, backing out and a second player joining through the shared PlayerManager
 * slots 0 and 1 and the MpOptionManager current level. Once both players are ready, or player 1
 * backs out, ShowLoadingAnimation switches state, the loading box slides in, an async load of
 * mNextScreen starts, and MoveToScreen follows when loading is Done.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using ZenriTec.Screens.Base;
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using ZenriTec.SunBurn;
using ZenriTec.Sounds;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Rendering;
using ZenriTec.Objects.Game;
using ZenriTec.Objects.Font;
using ZenriTec.Config;
using ZenriTec.Objects.Multiplayer;
using ZenriTec.Screens.Multiplayer;
namespace ZenriTec.Screens
{
    public class MpLevelSelectScreen : Screen
    {
        /// <summary>
        /// Running reads pad input each frame; LoadingAnimation waits for the loading box to reach
        /// Z 0 before the async load starts.
        /// </summary>
        public enum ScreenState { Running, LoadingAnimation };
        /// <summary>
        /// Degrees added to each moon's Y angle per elapsed millisecond, e.g. a 16 ms frame adds 16
        /// * 0.005 = 0.08 degrees, so a full second turns a moon 5 degrees.
        /// </summary>
        private const float mYRotationVelocity = 0.005f;

        /// <summary>
        /// Only ShowLoadingAnimation changes this, and nothing in this class sets it back to
        /// Running.
        /// </summary>
        private ScreenState mScreenState = ScreenState.Running;

        private SpriteContainer mSBBackGround;
        private BaseRenderableEffect mBgMaterial;
        private SceneObject mRedMoon;
        private SceneObject mBlueMoon;
        private Model mRedMoonModelMsh;
        private Model mBlueMoonModelMsh;
        /// <summary>
        /// Kept in degrees and converted to radians in RotateMoons; it only grows while the screen
        /// runs.
        /// </summary>
        private float mRedMoonYAngle = 0;
        private float mBlueMoonYAngle = 0;

        private Text mLevelName, mLevelDescription;
        private Text mPlayer1Streak, mPlayer2Streak;
        private Sprite mLevelThumb;
        private Sprite mLeftArrow, mRightArrow;
        private Sprite mPlayer1Thumb, mPlayer2Thumb;
        private Sprite mLoadingBoxSprite, mBlackBgOverlay;

        /// <summary>
        /// Set by Start presses in Activity; when both are true in the same frame, the game screen
        /// is chosen as the next screen.
        /// </summary>
        private bool mPlayer1Ready, mPlayer2Ready;
        private Text mPlayer1Head, mPlayer2Head, mPlayer1StatusText, mPlayer2StatusText;


        /// <summary>
        /// Full type name of the screen that StartAsyncLoad should load; set together with
        /// ShowLoadingAnimation.
        /// </summary>
        private string mNextScreen;
        /// <summary>
        /// Per-frame copy of the base AsyncLoadingState, read under mLocker so the whole of
        /// Activity branches on one consistent value.
        /// </summary>
        private AsyncLoadingState mLoadState;
        
        public MpLevelSelectScreen()
            : base("MpLevelSelectScreen")
        {        
        }

        public override void Initialize(bool addToManagers)
        {

            // These assets are only stored here; AddToManagers submits the light rig and
            // environment to the scene.
            mLightRig = SunBurnManager.Instance.CM.Load<Scene>(@"sunburn\light\mpselectscreen_lr");
            mEnvironment = SunBurnManager.Instance.CM.Load<SynapseGaming.LightingSystem.Core.SceneEnvironment>(@"sunburn\environment\mpselectscreen");
            mBgMaterial = SunBurnManager.Instance.CM.Load<BaseRenderableEffect>(@"sunburn\material\mpSelectBg");
            mBlackBgOverlay = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\bgOverlayTransBlack", ContentManagerName) };
            // Scale is half the on-screen size, so half the resolution divided by pixels per unit
            // fills the whole screen, e.g. ResX 1280 at 32 pixels per unit gives ScaleX 20, a
            // width of 40 units.
            mBlackBgOverlay.ScaleX = 0.5f * ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.ScaleY = 0.5f * ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.Visible = false;
            // It starts at Z -200, away from its final depth; ShowLoadingAnimation moves it to Z
            // 0, and Activity waits for exactly 0 before loading.
            mLoadingBoxSprite = new Sprite() { Visible = false, Z = -200 };
            AnimationChain anchain = new AnimationChain();
            float indexY = 0;
            // Builds four frames from one texture, each a horizontal quarter strip shown for 0.25
            // s: frame i spans V 0.25*i to 0.25*(i+1), e.g. frame 2 spans 0.5 to 0.75.
            for (int i = 0; i < 4; i++)
            {
                anchain.Add(new AnimationFrame(@"Content\sprite\loadingBoxAni", 0.25f, ContentManagerName));
                anchain[i].TopCoordinate = indexY;
                anchain[i].BottomCoordinate = indexY + 0.25f;
                anchain[i].LeftCoordinate = 0;
                anchain[i].RightCoordinate = 1;
                indexY += 0.25f;
            }
            // Width uses the full texture, but height uses a quarter of it because each frame
            // shows one strip; pixels per unit are taken at Z 0, the depth the box ends at, not
            // its starting Z.
            mLoadingBoxSprite.ScaleX = 0.5f * anchain[0].Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(0);
            mLoadingBoxSprite.ScaleY = 0.5f * (anchain[0].Texture.Height * 0.25f) / SpriteManager.Camera.PixelsPerUnitAt(0);
            mLoadingBoxSprite.SetAnimationChain(anchain);
            mLoadingBoxSprite.Animate = true;

            // The thumbnail sprite belongs to the level description; browsing swaps which level's
            // sprite is on screen rather than changing its texture.
            mLevelThumb = MpOptionManager.Instance.getCurrentLevel().Thumb;        
            mLevelThumb.Visible = true;
        

            // Both arrows use the right-arrow texture; the left one is turned by 3.14 radians
            // (about half a turn) to point the other way.
            mLeftArrow = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\arrowRight", ContentManagerName) };
            mLeftArrow.ScaleX = 0.5f * mLeftArrow.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mLeftArrow.Z);
            mLeftArrow.ScaleY = 0.5f * mLeftArrow.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mLeftArrow.Z);            
            mLeftArrow.X = -12;
            mLeftArrow.Y = 5;
            mLeftArrow.RotationZ = 3.14f;
            mLeftArrow.Visible = true;

            mRightArrow = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\arrowRight", ContentManagerName) };
            mRightArrow.ScaleX = 0.5f * mRightArrow.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mRightArrow.Z);
            mRightArrow.ScaleY = 0.5f * mRightArrow.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mRightArrow.Z);
            mRightArrow.X = 12;
            mRightArrow.Y = 5;
            mRightArrow.Visible = true;

            mRedMoonModelMsh = SunBurnManager.Instance.CM.Load<Model>(@"model\redMoon");
            mBlueMoonModelMsh = SunBurnManager.Instance.CM.Load<Model>(@"model\blueMoon");

            base.Initialize(false);
        }

        public override void AddToManagers()
        {
            // Four layers are added; layer 1 holds the menu sprites, layer 2 the black overlay and
            // layer 3 the loading box, so each later layer draws over the earlier ones.
            Layers.Add(SpriteManager.AddLayer());
            Layers.Add(SpriteManager.AddLayer());
            Layers.Add(SpriteManager.AddLayer());
            Layers.Add(SpriteManager.AddLayer());

            //Multiplayer setup
            SignedInGamer tempGamer = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];

            if (tempGamer != null && tempGamer.IsSignedInToLive)
            {
                // Fetching the profile or decoding the picture stream can throw; any exception
                // falls back to the unknown texture, as for a gamer not signed in to Live.
                try
                {
                    mPlayer1Thumb = new Sprite() { Texture = Texture2D.FromStream(FlatRedBallServices.GraphicsDevice, tempGamer.GetProfile().GetGamerPicture()) };
                }
                catch
                {
                    mPlayer1Thumb = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\unknown", ContentManagerName) };
                }
            }
            else
            {
                mPlayer1Thumb = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\unknown", ContentManagerName) };
            }
            
            // Half the texture size over pixels per unit at the sprite's depth shows the picture
            // at its native pixel size.
            mPlayer1Thumb.ScaleX = 0.5f * mPlayer1Thumb.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mPlayer1Thumb.Z);
            mPlayer1Thumb.ScaleY = 0.5f * mPlayer1Thumb.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mPlayer1Thumb.Z);
            mPlayer1Thumb.X = -16;
            mPlayer1Thumb.Y = -6;

            // A human in slot 1 whose pad is disconnected is dropped here, so mPlayer2Thumb stays
            // null until someone joins through CreatePlayer2.
            if (PlayerManager.Instance.Players[1] != null && PlayerManager.Instance.Players[1].Type == PlayerType.Human)
            {
                if (!PlayerManager.Instance.Players[1].Controller.IsConnected)
                {
                    PlayerManager.Instance.Players[1] = null;
                }
                else
                {
                    tempGamer = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[1].Index];
                    if (tempGamer != null && tempGamer.IsSignedInToLive)
                    {
                        try
                        {
                            mPlayer2Thumb = new Sprite() { Texture = Texture2D.FromStream(FlatRedBallServices.GraphicsDevice, tempGamer.GetProfile().GetGamerPicture()) };
                        }
                        catch
                        {
                            mPlayer2Thumb = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\unknown", ContentManagerName) };
                        }
                    }
                    else
                    {
                        mPlayer2Thumb = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\unknown", ContentManagerName) };
                    }
                    mPlayer2Thumb.ScaleX = 0.5f * mPlayer2Thumb.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mPlayer2Thumb.Z);
                    mPlayer2Thumb.ScaleY = 0.5f * mPlayer2Thumb.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mPlayer2Thumb.Z);
                    mPlayer2Thumb.X = 16;
                    mPlayer2Thumb.Y = -6;
                }
            }
                

            

            
            SpriteManager.AddSprite(mBlackBgOverlay);
            SpriteManager.AddToLayer(mBlackBgOverlay, Layers[2]);
            SpriteManager.AddSprite(mLoadingBoxSprite);
            SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[3]);
            SpriteManager.AddSprite(mLevelThumb);
            SpriteManager.AddToLayer(mLevelThumb, Layers[1]);
            SpriteManager.AddSprite(mLeftArrow);
            SpriteManager.AddToLayer(mLeftArrow, Layers[1]);
            SpriteManager.AddSprite(mRightArrow);
            SpriteManager.AddToLayer(mRightArrow, Layers[1]);

            SpriteManager.AddSprite(mPlayer1Thumb);
            SpriteManager.AddToLayer(mPlayer1Thumb, Layers[1]);
            // mPlayer2Thumb is set only for a connected human in slot 1, so an unset thumbnail is
            // never added.
            if (mPlayer2Thumb != null)
            {
                SpriteManager.AddSprite(mPlayer2Thumb);
                SpriteManager.AddToLayer(mPlayer2Thumb, Layers[1]);
            }

            //Text setup
            mLevelName = TextManager.AddText(MpOptionManager.Instance.getCurrentLevel().Name, FontManager.Instance.getFont(FontType.Republika));

            mLevelName.Y = 12;
            mLevelName.HorizontalAlignment = HorizontalAlignment.Center;
            mLevelName.AdjustPositionForPixelPerfectDrawing = true;

            mLevelDescription = TextManager.AddText(MpOptionManager.Instance.getCurrentLevel().Description, FontManager.Instance.getFont(FontType.RepublikaSmall));

            mLevelDescription.X = -7;
            mLevelDescription.Y = -2;
            mLevelDescription.HorizontalAlignment = HorizontalAlignment.Left;
            mLevelDescription.VerticalAlignment = VerticalAlignment.Top;
            mLevelDescription.AdjustPositionForPixelPerfectDrawing = true;



            String p1 = "Player 1";
            String p2 = "Player 2";
            String nextMessage = "Press Start to select controller";


            // Headings default to "Player 1" and "Player 2" and are replaced by the gamertag
            // signed in on that player's pad, if there is one.
            SignedInGamer check = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];
            if (check != null && !String.IsNullOrEmpty(check.Gamertag))
            {
                p1 = check.Gamertag;
            }

            if (PlayerManager.Instance.Players[1] != null && PlayerManager.Instance.Players[1].Type == PlayerType.Human)
            {
                check = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[1].Index];
                if (check != null && !String.IsNullOrEmpty(check.Gamertag))
                {
                    p2 = check.Gamertag;
                }

                // A disconnected second human is removed from slot 1 and the heading reset, so no
                // stale gamertag shows; otherwise the status prompt asks for readiness instead of
                // a controller.
                if (!PlayerManager.Instance.Players[1].Controller.IsConnected)
                {
                    PlayerManager.Instance.Players[1] = null;
                    p2 = "Player 2";
                }
                else 
                {
                    nextMessage = "Press Start when ready";
                }
                
            }
            mPlayer1Head = TextManager.AddText(p1, FontManager.Instance.getFont(FontType.RepublikaSmall));
            mPlayer1Head.X = -16;
            mPlayer1Head.Y = -10;
            mPlayer1Head.HorizontalAlignment = HorizontalAlignment.Center;
            mPlayer1Head.AdjustPositionForPixelPerfectDrawing = true;

            mPlayer2Head = TextManager.AddText(p2, FontManager.Instance.getFont(FontType.RepublikaSmall));
            mPlayer2Head.X = 16;
            mPlayer2Head.Y = -10;
            mPlayer2Head.HorizontalAlignment = HorizontalAlignment.Center;
            mPlayer2Head.AdjustPositionForPixelPerfectDrawing = true;

            mPlayer1StatusText = TextManager.AddText("Press Start when ready", FontManager.Instance.getFont(FontType.RepublikaSmall));
            mPlayer1StatusText.X = -16;
            mPlayer1StatusText.Y = -11;
            mPlayer1StatusText.HorizontalAlignment = HorizontalAlignment.Center;
            mPlayer1StatusText.AdjustPositionForPixelPerfectDrawing = true;

            mPlayer2StatusText = TextManager.AddText(nextMessage, FontManager.Instance.getFont(FontType.RepublikaSmall));
            mPlayer2StatusText.X = 16;
            mPlayer2StatusText.Y = -11;
            mPlayer2StatusText.HorizontalAlignment = HorizontalAlignment.Center;


            mPlayer1Streak = TextManager.AddText("Wins : " + MpOptionManager.Instance.Player1Streak, FontManager.Instance.getFont(FontType.Republika));
            mPlayer1Streak.X = -20;
            mPlayer1Streak.Y = 10;
            mPlayer1Streak.HorizontalAlignment = HorizontalAlignment.Center;
            mPlayer1Streak.AdjustPositionForPixelPerfectDrawing = true;
            // The streak label exists but stays hidden while the count is zero.
            mPlayer1Streak.Visible = MpOptionManager.Instance.Player1Streak > 0;

            mPlayer2Streak = TextManager.AddText("Wins : " + MpOptionManager.Instance.Player2Streak, FontManager.Instance.getFont(FontType.Republika));
            mPlayer2Streak.X = 20;
            mPlayer2Streak.Y = 10;
            mPlayer2Streak.HorizontalAlignment = HorizontalAlignment.Center;
            mPlayer2Streak.AdjustPositionForPixelPerfectDrawing = true;
            mPlayer2Streak.Visible = MpOptionManager.Instance.Player2Streak > 0;



            // A single full-screen background sprite, sized for depth -5; the world matrix
            // translates it to Z 5 and then turns it half a turn about Y, which puts its centre at
            // (0, 0, -5), the depth used for sizing.
            mSBBackGround = SunBurnManager.Instance.SBSpriteManager.CreateSpriteContainer();
            mSBBackGround.Begin();
            mSBBackGround.Add(this.mBgMaterial, new Vector2(ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(-5), ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(-5)), Vector2.Zero, MathHelper.Pi, 0);
            mSBBackGround.End();
            mSBBackGround.World = Matrix.CreateTranslation(0, 0, 5) * Matrix.CreateRotationY(MathHelper.Pi);

            SunBurnManager.Instance.SceneInterface.LightManager.Submit(mLightRig);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mSBBackGround);
            SunBurnManager.Instance.Environment = this.mEnvironment;
            // The starting X of ±20 holds only until the first Running frame, when RotateMoons
            // replaces each World matrix.
            this.mRedMoon = new SceneObject(mRedMoonModelMsh);
            // Automatic update lets the scene pick up the World matrix that RotateMoons changes
            // every frame.
            mRedMoon.UpdateType = SynapseGaming.LightingSystem.Core.UpdateType.Automatic;
            mRedMoon.World = Matrix.CreateTranslation(-20, 0, 0);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mRedMoon);
            this.mBlueMoon = new SceneObject(mBlueMoonModelMsh);
            mBlueMoon.UpdateType = SynapseGaming.LightingSystem.Core.UpdateType.Automatic;
            mBlueMoon.World = Matrix.CreateTranslation(20, 0, 0);
            SunBurnManager.Instance.SceneInterface.ObjectManager.Submit(mBlueMoon);


            // Music runs until Destroy stops it.
            SoundManager.Instance.StartMusic("darkness");

        }

        public override void Activity(bool firstTimeCalled)
        {
            // The lock guards AsyncLoadingState, which the async load can change while this method
            // runs.
            lock (mLocker)
            {
                this.mLoadState = AsyncLoadingState;
            }

            // Input and animation happen only before loading starts; during loading, only
            // base.Activity runs until the state reaches Done.
            if (mLoadState == AsyncLoadingState.NotStarted)
            {
                if (mScreenState == ScreenState.Running)
                {
                    RotateMoons();
                    Xbox360GamePad temp = PlayerManager.Instance.Players[0].Controller;
                    
                    // The disconnect check comes first, so a pad lost this frame clears player 1's
                    // readiness even if other input was seen.
                    if (temp.WasDisconnectedThisFrame)
                    {
                        mPlayer1StatusText.DisplayText = "Press Start When ready";
                        mPlayer1Ready = false;
                    }
                    else if (temp.IsConnected && temp.ButtonPushed(Xbox360GamePad.Button.Start)) 
                    {
                        // Start while already ready does nothing, so readiness cannot be turned
                        // off with Start.
                        if (!mPlayer1Ready)
                        {
                            SoundManager.Instance.PlaySoundFx("beep1", true);
                            mPlayer1Ready = true;
                            mPlayer1StatusText.DisplayText = "Ready";
                        }
                    }
                    else
                    {
                        // Back and B are read only when Start was not pushed this frame; slot 1 is
                        // emptied and the main menu becomes the next screen.
                        if (temp.IsConnected && (temp.ButtonPushed(Xbox360GamePad.Button.B) || temp.ButtonPushed(Xbox360GamePad.Button.Back)))
                        {
                            
                            PlayerManager.Instance.Players[1] = null;
                            ShowLoadingAnimation();
                            mNextScreen = typeof(MainMenuScreen).FullName;
                            // Returning skips the rest of the frame, including the both-ready
                            // check and base.Activity, so backing out wins even if both players
                            // are ready.
                            return;
                        }

                        //inputs
                        if (temp.IsConnected && (temp.ButtonPushed(Xbox360GamePad.Button.DPadLeft) || temp.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Left)))
                        {
                            MpLevelDescription nextLevel = MpOptionManager.Instance.getPreviousLevel();
                            if (nextLevel != null)
                            {
                                // The old thumbnail is hidden and removed before the new one is
                                // added to layer 1; otherwise both would stay drawn.
                                mLevelThumb.Visible = false;
                                SpriteManager.RemoveSprite(mLevelThumb);
                                mLevelThumb = nextLevel.Thumb;
                                mLevelThumb.Visible = true;
                                SpriteManager.AddSprite(mLevelThumb);
                                SpriteManager.AddToLayer(mLevelThumb, Layers[1]);
                                mLevelName.DisplayText = nextLevel.Name;
                                mLevelDescription.DisplayText = nextLevel.Description;
                                SoundManager.Instance.PlaySoundFx("step1", true);
                            }
                        }
                        else if (temp.IsConnected && (temp.ButtonPushed(Xbox360GamePad.Button.DPadRight) || temp.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Right)))
                        {
                            MpLevelDescription nextLevel = MpOptionManager.Instance.getNextLevel();
                            if (nextLevel != null)
                            {
                                mLevelThumb.Visible = false;
                                SpriteManager.RemoveSprite(mLevelThumb);
                                mLevelThumb = nextLevel.Thumb;
                                mLevelThumb.Visible = true;
                                SpriteManager.AddSprite(mLevelThumb);
                                SpriteManager.AddToLayer(mLevelThumb, Layers[1]);
                                mLevelName.DisplayText = nextLevel.Name;
                                mLevelDescription.DisplayText = nextLevel.Description;
                                SoundManager.Instance.PlaySoundFx("step1", true);
                            }
                        }
                    }
                    


                    //check for players addition
                    if(PlayerManager.Instance.Players[1] == null)
                    {
                        // The Start press that joins does not also mark player 2 ready, because
                        // the ready check is in the else branch; a second press is needed.
                        for (int index = 0; index < 4; index++)
                        {
                            if (InputManager.Xbox360GamePads[index] != PlayerManager.Instance.Players[0].Controller && InputManager.Xbox360GamePads[index].ButtonPushed(Xbox360GamePad.Button.Start))
                            {
                                CreatePlayer2(InputManager.Xbox360GamePads[index], index);
                                mPlayer2StatusText.DisplayText = "Press Start when ready";
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A disconnect removes the thumbnail, frees the slot and resets readiness,
                        // status and heading, so another pad can join the next frame.
                        temp = PlayerManager.Instance.Players[1].Controller;
                        if (temp.WasDisconnectedThisFrame)
                        {
                            SpriteManager.RemoveSprite(mPlayer2Thumb);
                            PlayerManager.Instance.Players[1] = null;
                            mPlayer2Ready = false;
                            mPlayer2StatusText.DisplayText = "Press Start to select controller";
                            mPlayer2Head.DisplayText = "Player 2";
                        }
                        else if (temp.IsConnected && temp.ButtonPushed(Xbox360GamePad.Button.Start) && !mPlayer2Ready)
                        {
                            SoundManager.Instance.PlaySoundFx("beep1", true);
                            mPlayer2Ready = true;
                            mPlayer2StatusText.DisplayText = "Ready";
                        }
                        
                    }

                    // Text scales are recomputed every frame to keep pixel-perfect size; the
                    // streak labels are not included.
                    mLevelDescription.SetPixelPerfectScale(SpriteManager.Camera);
                    mLevelName.SetPixelPerfectScale(SpriteManager.Camera);
                    mPlayer1Head.SetPixelPerfectScale(SpriteManager.Camera);
                    mPlayer2Head.SetPixelPerfectScale(SpriteManager.Camera);
                    mPlayer1StatusText.SetPixelPerfectScale(SpriteManager.Camera);
                    mPlayer2StatusText.SetPixelPerfectScale(SpriteManager.Camera);
                    // Once both are ready, the state becomes LoadingAnimation, so the following
                    // frames take the loading branch instead of reading input.
                    if (mPlayer1Ready && mPlayer2Ready)
                    {
                        ShowLoadingAnimation();
                        mNextScreen = typeof(MpGameScreen).FullName;
                    }
                    // The star effect is triggered at the origin on every Running frame.
                    ParticleEngine.ParticleManager.Instance.TriggerEffect("blinkyStars", new Vector3(0, 0, 0));
                }
                else if(mScreenState == ScreenState.LoadingAnimation && mLoadingBoxSprite.Z == 0)
                {
                    // StartAsyncLoad is called every frame while waiting; it stops once
                    // AsyncLoadingState leaves NotStarted on the next frame and the outer branch is no
                    // longer taken.
                    this.StartAsyncLoad(mNextScreen);
                }
            }
            else if(mLoadState == AsyncLoadingState.Done)
            {
                // The target screen was already given to StartAsyncLoad, so an empty name is
                // passed here.
                this.MoveToScreen(String.Empty);
            }

            // This runs on every frame except one that returned early after a back press.
            base.Activity(firstTimeCalled);
        }

        /// <summary>
        /// Puts a human player with the given pad and pad index into slot 1, then builds that
        /// player's thumbnail and heading from the gamer signed in on that pad, using the unknown
        /// texture when none is signed in or the picture fails to load. The heading keeps its
        /// current text when there is no gamer or the gamertag is empty. It needs mPlayer2Head and
        /// Layers from AddToManagers, and Activity calls it only while slot 1 is empty.
        /// </summary>
        public void CreatePlayer2(Xbox360GamePad pad, int playerIndex)
        {
            PlayerManager.Instance.addPlayer(new Player(PlayerType.Human, pad) { Index = playerIndex }, 1);

            SignedInGamer temp = Gamer.SignedInGamers[(PlayerIndex)playerIndex];
            if (temp != null)
            {
                if (temp.IsSignedInToLive)
                {
                    try
                    {
                        mPlayer2Thumb = new Sprite() { Texture = Texture2D.FromStream(FlatRedBallServices.GraphicsDevice, temp.GetProfile().GetGamerPicture()) };
                    }
                    catch
                    {
                        mPlayer2Thumb = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\unknown", ContentManagerName) };
                    }
                }
                else
                {
                    mPlayer2Thumb = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\unknown", ContentManagerName) };
                }
                if (!String.IsNullOrEmpty(temp.Gamertag))
                {
                    mPlayer2Head.DisplayText = temp.Gamertag;
                }
            }
            else
            {
                mPlayer2Thumb = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\unknown", ContentManagerName) };
            }
            // Same native-pixel sizing and position as the thumbnail built in AddToManagers, so a
            // joined player appears where one loaded at start would.
            mPlayer2Thumb.ScaleX = 0.5f * mPlayer2Thumb.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mPlayer2Thumb.Z);
            mPlayer2Thumb.ScaleY = 0.5f * mPlayer2Thumb.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mPlayer2Thumb.Z);
            mPlayer2Thumb.X = 16;
            mPlayer2Thumb.Y = -6;

            SpriteManager.AddSprite(mPlayer2Thumb);
            SpriteManager.AddToLayer(mPlayer2Thumb, Layers[1]);
            
        }

        /// <summary>
        /// Removes every sprite and text this screen created, resets particles, clears the SunBurn
        /// scene of the lights, background and moons, and stops the music before the base teardown.
        /// </summary>
        public override void Destroy()
        {
            SpriteManager.RemoveSprite(mPlayer1Thumb);
            SpriteManager.RemoveSprite(mPlayer2Thumb);
            SpriteManager.RemoveSprite(mBlackBgOverlay);
            SpriteManager.RemoveSprite(mLoadingBoxSprite);
            SpriteManager.RemoveSprite(mLeftArrow);
            SpriteManager.RemoveSprite(mRightArrow);
            SpriteManager.RemoveSprite(mLevelThumb);
            
            TextManager.RemoveText(mLevelName);
            TextManager.RemoveText(mLevelDescription);
            TextManager.RemoveText(mPlayer1Head);
            TextManager.RemoveText(mPlayer2Head);
            TextManager.RemoveText(mPlayer1StatusText);
            TextManager.RemoveText(mPlayer2StatusText);
            TextManager.RemoveText(mPlayer1Streak);
            TextManager.RemoveText(mPlayer2Streak);

            ParticleEngine.ParticleManager.Instance.Reset();
            
            SunBurnManager.Instance.SceneInterface.Clear();
            SoundManager.Instance.StopMusic();
            base.Destroy();
        }

        /// <summary>
        /// Used for both exits, to the game and to the main menu, so the caller sets mNextScreen
        /// right after. The overlay fades in from fully transparent at an alpha rate of 3. Clearing
        /// the box's instructions leaves only the new move, which brings it from Z -200 to Z 0 over
        /// 0.4 seconds; Activity starts the async load once Z reads 0.
        /// </summary>
        private void ShowLoadingAnimation()
        {
            mScreenState = ScreenState.LoadingAnimation;
            mBlackBgOverlay.Visible = true;
            mBlackBgOverlay.Alpha = 0;
            mBlackBgOverlay.AlphaRate = 3;
            mLoadingBoxSprite.Visible = true;
            mLoadingBoxSprite.Instructions.Clear();
            InstructionManager.MoveToAccurate(mLoadingBoxSprite, mLoadingBoxSprite.X, mLoadingBoxSprite.Y, 0, 0.4f); //move to exact position
            SoundManager.Instance.PlaySoundFx("wsh5", false);        
        }

        /// <summary>
        /// Frame-rate independent spin: each frame adds elapsed milliseconds times
        /// mYRotationVelocity, e.g. 16 ms adds 0.08 degrees. Rotation is applied before
        /// translation, so each moon turns about its own Y axis in place at X -4.5 or 4.5 and Z 35;
        /// both angles always change by the same amount. Milliseconds is only the milliseconds part
        /// of the elapsed time, so this holds for frames shorter than one second.
        /// </summary>
        private void RotateMoons()
        {
            mRedMoonYAngle += TimeManager.LastUpdateGameTime.ElapsedGameTime.Milliseconds * mYRotationVelocity;
            mBlueMoonYAngle += TimeManager.LastUpdateGameTime.ElapsedGameTime.Milliseconds * mYRotationVelocity;
            this.mRedMoon.World = Matrix.CreateRotationY(MathHelper.ToRadians(this.mRedMoonYAngle)) * Matrix.CreateTranslation(-4.5f, 0, 35);
            this.mBlueMoon.World = Matrix.CreateRotationY(MathHelper.ToRadians(this.mBlueMoonYAngle)) * Matrix.CreateTranslation(4.5f, 0, 35);

        }
    }
}
