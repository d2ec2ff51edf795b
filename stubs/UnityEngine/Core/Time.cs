// Stand-in for Unity's UnityEngine.Time (not Unity's code): the stand-in's Engine advances it by a
// fixed step each frame, so all times are simulated seconds since the start (or the last Reset).
namespace UnityEngine
{
    public sealed class Time
    {
        private static float _time;
        private static float _unscaledTime;
        private static float _levelLoadTime;

        public static float time
        {
            get { return _time; }
        }

        public static float deltaTime { get; private set; }

        public static float unscaledTime
        {
            get { return _unscaledTime; }
        }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return _unscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return _time - _levelLoadTime; }
        }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            _unscaledTime += step;
            deltaTime = step * timeScale;
            _time += deltaTime;
        }

        internal static void AdvanceFixed()
        {
            fixedTime += fixedDeltaTime;
        }

        internal static void LevelLoaded()
        {
            _levelLoadTime = _time;
        }

        internal static void ResetTime()
        {
            _time = 0f;
            _unscaledTime = 0f;
            _levelLoadTime = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            fixedTime = 0f;
            timeScale = 1f;
        }
    }
}
