using System;

namespace ZenriTec
{
    static class Program
    {
        /// <summary>
        /// XNA games need a single-threaded apartment on Windows.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // using makes sure graphics resources are released when Run returns.
            using (ZenriTec game = new ZenriTec())
            {
                game.Run();
            }
        }
    }
}
