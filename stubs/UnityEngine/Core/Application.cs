// Stand-in for Unity's Application: player flags and data paths (settable by the host), Quit ends the loop.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Data");
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        public static string streamingAssetsPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Data", "StreamingAssets");
        public static string temporaryCachePath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Temp");
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;

        public static void Quit()
        {
            PlayerLoop.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity's OpenURL hands it to the operating system to open.
            Debug.Log("OpenURL: " + url);
        }
    }
}
