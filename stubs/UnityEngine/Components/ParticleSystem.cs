// Stand-in for Unity's UnityEngine.ParticleSystem (not Unity's code): no particles, only the playing
// state (Play, Stop, isPlaying against Time.time) and the main module's values.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool _playing;
        private float _startTime;
        private float _duration = 5f;
        private bool _loop = true;

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }

            public bool loop
            {
                get { return _system._loop; }
                set { _system._loop = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return _playing && (_loop || Time.time - _startTime < _duration); }
        }

        public void Play()
        {
            if (!isPlaying)
            {
                _startTime = Time.time;
            }
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
