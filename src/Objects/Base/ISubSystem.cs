namespace ZenriTec.Objects.Base
{
    /// <summary>
    /// Interface which should be used for managers.
    /// </summary>
    public interface ISubSystem
    {
        /// <summary>
        /// Initialize this subsystem and all its objects.
        /// </summary>
        /// <param name="cmName">content manager name</param>
        void Init(string cmName);

        /// <summary>
        /// Frame updating.
        /// </summary>
        void Update();

        /// <summary>
        /// Clean up the subsystem and clean all RAM.
        /// </summary>
        void cleanUp();
    }
}
