// Stand-in for UnityEngine.Application (Unity engine).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string persistentDataFolder =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");

        public static bool isEditor => false;

        public static bool isPlaying => true;

        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        // Host only: the setter lets the start and the tests choose the folder.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistentDataFolder);
                return persistentDataFolder;
            }
            set => persistentDataFolder = value;
        }

        /// <summary>
        /// Only logs the URL; Unity's OpenURL hands it to the system to open, for example in a
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }
}
