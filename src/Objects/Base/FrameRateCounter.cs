/*
 * Counts frames drawn and shows the count from the last completed one-second window as text at
 * (32, 32) on screen. Update adds up game time; once more than a second has gathered, it publishes
 * the frame counter as the rate and resets the counter. Draw bumps the counter on each call and
 * renders the current rate with its own sprite batch and font.
 */
using System;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenriTec.Objects.Base
{
    public class FrameRateCounter : DrawableGameComponent
    {
        readonly ContentManager mCm;
        SpriteBatch mSpriteBatch;
        SpriteFont mSpriteFont;

        /// <summary>
        /// Reused for the label on every Draw: setting Length to 0 empties it and ConcatFormat
        /// writes the number back in. Its capacity and maximum capacity are both eight characters.
        /// </summary>
        readonly StringBuilder mFpsBuilder;

        TimeSpan mElapsedTime = TimeSpan.Zero;
        int mFrameRate = 0;
        int mFrameCounter = 0;
        
        public FrameRateCounter(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            mCm = new ContentManager(game.Services);
            mFpsBuilder = new StringBuilder(8,8);
        }

        protected override void LoadContent()
        {
            mSpriteBatch = new SpriteBatch(GraphicsDevice);
            mSpriteFont = mCm.Load<SpriteFont>(ContentPaths.Content_font_repSF);
        }

        protected override void UnloadContent()
        {
            mCm.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            mElapsedTime += gameTime.ElapsedGameTime;

            // Subtracting one second instead of zeroing keeps the overshoot, so after 1.02 s the
            // next window starts at 0.02 s. The test is strict, so exactly one second waits for
            // the next update.
            if (mElapsedTime > TimeSpan.FromSeconds(1))
            {
                mElapsedTime -= TimeSpan.FromSeconds(1);
                mFrameRate = mFrameCounter;
                mFrameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            mFrameCounter++;
            mFpsBuilder.Length = 0;
            mFpsBuilder.ConcatFormat<int>("fps: {0}", mFrameRate);

            mSpriteBatch.Begin();

            mSpriteBatch.DrawString(mSpriteFont, mFpsBuilder, new Vector2(32, 32), Color.White);

            mSpriteBatch.End();
        }
    }
}
