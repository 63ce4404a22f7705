/*
 * Plays a video file and draws its current frame through FlatRedBall's drawable-batch hook. The
 * constructor loads the video and creates a player and a SpriteBatch. Start, Pause, Resume and
 * Stop each check the player's state before acting. Draw paints the frame into the Size rectangle
 * with the Color tint, and only while playing. Destroy stops playback and disposes the player and
 * the batch, after which the object must not be drawn or started.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using MediaState = Microsoft.Xna.Framework.Media.MediaState;

namespace ZenriTec.Objects.Base
{
    public class VideoBatch : PositionedObject, IDrawableBatch
    {
        private readonly Video mVideoFile;
        private readonly VideoPlayer mVideoPlayer;
        private readonly SpriteBatch mSpriteBatch;
        /// <summary>
        /// Target rectangle on screen, read at every Draw, so changing Size moves or stretches the
        /// video on the next frame.
        /// </summary>
        private Rectangle mSize;
        private Color mColor;
        private bool mLooped;
        private bool mMuted;


        public VideoBatch(string name, Rectangle size, Color color, bool looped, bool muted)
        {
            mSize = size;
            mColor = color;
            mLooped = looped;
            mMuted = muted;
            mSpriteBatch = new SpriteBatch(FlatRedBallServices.GraphicsDevice);
            mVideoFile = FlatRedBallServices.Load<Video>(name);
            mVideoPlayer = new VideoPlayer();
        }

        public void Draw(Camera camera)
        {
            // Only a playing video is drawn; while it is paused or stopped nothing appears.
            if (mVideoPlayer.State == MediaState.Playing)
            {
                mSpriteBatch.Begin();
                mSpriteBatch.Draw(mVideoPlayer.GetTexture(), mSize, mColor);
                mSpriteBatch.End();
            }
        }

        public void Update()
        {
        }

        public void Stop()
        {
            if (mVideoPlayer.State != MediaState.Stopped)
            {
                mVideoPlayer.Stop();
            }
        }

        public void Start()
        {
            // Playback starts only from Stopped, so a paused video is not restarted here; Resume
            // handles that case. The stored mute and loop flags are applied just before playing.
            if (mVideoPlayer.State == MediaState.Stopped)
            {
                mVideoPlayer.IsMuted = mMuted;
                mVideoPlayer.IsLooped = mLooped;
                mVideoPlayer.Play(mVideoFile);
            }
        }

        public void Pause()
        {
            if (mVideoPlayer.State == MediaState.Playing)
            {
                mVideoPlayer.Pause();
            }
        }

        public void Resume()
        {
            if (mVideoPlayer.State == MediaState.Paused)
            {
                mVideoPlayer.Resume();
            }
        }

        public void Destroy()
        {
            Stop();
            mVideoPlayer.Dispose();
            mSpriteBatch.Dispose();
        }

        /// <summary>
        /// False, so the engine has no need to call the empty Update every frame.
        /// </summary>
        public bool UpdateEveryFrame => false;

        public Rectangle Size
        {
            get { return mSize; }
            set { mSize = value; }
        }

        public Color Color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        public bool Looped
        {
            get { return mLooped; }
            // The setter writes through to the player at once, so it also affects a video that is
            // already playing.
            set
            {
                mLooped = value;
                mVideoPlayer.IsLooped = value;
            }
        }

        public bool Muted
        {
            get { return mMuted; }
            set
            {
                mMuted = value;
                mVideoPlayer.IsMuted = value;
            }
        }
    }
}
