/*
 * Plays a one-shot explosion animation cut from a single texture split into a 5 by 5 grid, and
 * carries the Index and Used fields of IPoolable for pooling. AddToManagers shows it, CheckCycle
 * tells the owner when the animation has wrapped, and RemoveFromManagers takes it off screen.
 */
namespace ZenriTec.Objects.Game.FX {
    using global::ZenriTec.Objects.Base;
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using FlatRedBall.Graphics.Animation;
    public class Explosion : PositionedObject, IPoolable {
        private readonly Sprite mSprite;
        public Explosion(string cmName) {
            mSprite = new Sprite();
            var chain = new AnimationChain();
            float top = 0f;
            int count = 0;
            // Builds 25 frames of 0.05 s each, 1.25 s per cycle. At i=5 the row moves down to top
            // 0.2 and the column resets, so frame 7 covers left 0.4 to 0.6 and top 0.2 to 0.4.
            for(int i = 0; i < 25; i++) {
                chain.Add(new AnimationFrame("Content\\sprite\\explosion0", 0.05f, cmName));
                if(i > 0 && i % 5 == 0) {
                    top += 0.2f;
                    count = 0;
                }
                chain[i].TopCoordinate = top;
                chain[i].BottomCoordinate = top + 0.2f;
                chain[i].LeftCoordinate = count * 0.2f;
                chain[i].RightCoordinate = chain[i].LeftCoordinate + 0.2f;
                count++;
            }
            mSprite.SetAnimationChain(chain);
            mSprite.Animate = true;
        }

        public void AddToManagers() {
            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mSprite);
            mSprite.AttachTo(this, false);
        }

        public void RemoveFromManagers() {
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mSprite);
        }

        /// <summary>
        /// True on the frame the animation chain restarts, meaning one full explosion has played.
        /// </summary>
        public bool CheckCycle() {
            return mSprite.JustCycled;
        }

        #region IPoolable
        public int Index {
            get;
            set;
        }

        public bool Used {
            get;
            set;
        }
        #endregion
    }
}
