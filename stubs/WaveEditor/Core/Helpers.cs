// Stand-in for the editor's file helpers (WaveEditor.Core.Helpers).
using System.IO;

namespace WaveEditor.Core.Helpers
{
    public static class FileUtils
    {
        /// <summary>
        /// Resources of the dark theme, relative to the program's folder: "Icons/play.png" gives
        /// "Resources/DarkTheme/Icons/play.png".
        /// </summary>
        public static string GetResourcePath(string resource)
        {
            return Path.Combine("Resources", "DarkTheme", resource);
        }

        public static string PathCombine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }
    }
}
