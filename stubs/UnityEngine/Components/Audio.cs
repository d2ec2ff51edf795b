// Stand-in for Unity's UnityEngine.AudioClip (not Unity's code): a named asset with no sound; the
// stand-in's Resources makes blank ones, which last no time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length
        {
            get { return 0f; }
        }
    }
}
