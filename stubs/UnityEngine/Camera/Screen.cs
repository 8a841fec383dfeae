// Stand-in for Unity's Screen, Resolution and FullScreenMode: a kept window size (default 1920x1080) and mode, no display.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private const int DefaultWidth = 1920;
        private const int DefaultHeight = 1080;
        private const int RefreshRate = 60;

        private static int screenWidth = DefaultWidth;
        private static int screenHeight = DefaultHeight;
        private static FullScreenMode mode = FullScreenMode.FullScreenWindow;

        // Subscribes to the loop's hooks when the stand-in assembly loads.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            PlayerLoop.ResetHook += Clear;
        }

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        public static bool fullScreen
        {
            get { return mode != FullScreenMode.Windowed; }
            set
            {
                if (value != fullScreen)
                {
                    mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
                }
            }
        }

        public static FullScreenMode fullScreenMode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>The current size (there is no desktop apart from the window here).</summary>
        public static Resolution currentResolution
        {
            get { return Make(screenWidth, screenHeight); }
        }

        /// <summary>The fixed list of common 16:9 sizes, smallest first.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    Make(1280, 720),
                    Make(1366, 768),
                    Make(1600, 900),
                    Make(1920, 1080),
                    Make(2560, 1440),
                    Make(3840, 2160)
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            if (width > 0 && height > 0)
            {
                // The new size takes effect at once here, whereas Unity applies a resolution
                // change only after the current frame ends.
                screenWidth = width;
                screenHeight = height;
            }
            mode = fullscreenMode;
        }

        private static Resolution Make(int w, int h)
        {
            // Every resolution reports 60 Hz here, while Unity reports the display's real refresh
            // rate.
            return new Resolution { width = w, height = h, refreshRate = RefreshRate };
        }

        private static void Clear()
        {
            screenWidth = DefaultWidth;
            screenHeight = DefaultHeight;
            mode = FullScreenMode.FullScreenWindow;
        }
    }
}
