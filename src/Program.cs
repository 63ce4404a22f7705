using System;

namespace ZenriTec
{
    /// <summary>
    /// The main class.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// XNA games need a single-threaded apartment on Windows.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // using makes sure graphics resources are released when Run returns.
            // Disposing the game on exit releases the graphics device and the components it
            // created.
            using (ZenriTec game = new ZenriTec())
            {
                game.Run();
            }
        }
    }
}
