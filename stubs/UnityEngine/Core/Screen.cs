// Stand-in for Unity's UnityEngine.Screen (not Unity's code): a 1280x720 window that SetResolution
// resizes.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        public static float dpi
        {
            get { return 96f; }
        }

        public static bool fullScreen { get; set; }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }
    }
}
