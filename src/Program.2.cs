namespace ZenriTec
{
    #region Using Statements
    #endregion

    /// <summary>
    /// The main class.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Disposing the game on exit releases the graphics device and the components it
            // created.
            using (var game = new ZenriTec())
            {
                game.Run();
            }
        }
    }
}
