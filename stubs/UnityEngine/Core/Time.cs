// Stand-in for Unity's UnityEngine.Time (not Unity's code): the stand-in's Engine advances it by a
// fixed step each frame, so all times are simulated seconds since the start (or the last Reset).
namespace UnityEngine
{
    public sealed class Time
    {
        private static float _time;

        public static float time
        {
            get { return _time; }
        }

        public static float deltaTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            _time += deltaTime;
        }

        internal static void AdvanceFixed()
        {
            fixedTime += fixedDeltaTime;
        }

        internal static void ResetTime()
        {
            _time = 0f;
            deltaTime = 0f;
            frameCount = 0;
            fixedTime = 0f;
            timeScale = 1f;
        }
    }
}
