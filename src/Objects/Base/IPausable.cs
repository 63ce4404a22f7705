namespace ZenriTec.Objects.Base
{
    /// <summary>
    /// interface for all general pausable objects
    /// </summary>
    public interface IPausable
    {
        bool isPaused { get; set; }

        void Pause();

        void UnPause(double diff);
    }
}
