// Stand-in for Unity's UnityEngine.Screen (not Unity's code): a 1280x720 window that SetResolution
// resizes.
namespace UnityEngine
{
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        public static bool fullScreen { get; set; }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// Resizes at once, where Unity applies the new resolution when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
