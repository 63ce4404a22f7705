/*
 * An AI behaviour that ignores every message and does nothing each frame. It registers itself with
 * the pause manager on construction and only tracks its paused flag.
 */
using ZenriTec.Objects.Base;

namespace ZenriTec.Objects.Game.AI {
    public class NoAI : IAIBehaviour, IPausable {
        public NoAI() {
            PauseManager.Instance.AddPausable(this);
        }

        public void Notify(AIMessage msg) {
            
        }

        public void Activity() {
            
        }

        #region Implementation of IPausable

        public void Pause() {
            isPaused = true;
        }

        public void UnPause(double diff) {
            isPaused = false;
        }

        public bool isPaused { get; set; }

        #endregion
    }
}
