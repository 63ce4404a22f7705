namespace ZenriTec.Objects.Game.AI
{
    /// <summary>
    /// AIMessages for internal state sharing.
    /// </summary>
    public enum AIMessage
    {
        MissileShieldDisabled
    }

    /// <summary>
    /// Something which is an AI behaviour should use this interface
    /// </summary>
    public interface IAIBehaviour
    {
        /// <summary>
        /// Notify this behaviour with a message (internal message bus).
        /// </summary>
        /// <param name="msg">Message</param>
        void Notify(AIMessage msg);

        /// <summary>
        /// General activity method.
        /// </summary>
        void Activity();
    }
}
