using System;
using System.IO;
using System.Windows.Forms;

namespace SplitBlaster
{
    /// <summary>
    /// The program's start, its folder and its main window.
    /// </summary>
    static class Win
    {
        public static string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        public static VideoCreator.VideoCreator wn;

        /// <summary>
        /// Writes a log or helper file; a failed write is ignored.
        /// </summary>
        public static void WriteAllText(string path, string text)
        {
            try
            {
                File.WriteAllText(path, text);
            }
            catch (Exception) { }
        }

        [STAThread]
        static void Main()
        {
            wn = new VideoCreator.VideoCreator();
            Application.Run(wn);
        }
    }
}
