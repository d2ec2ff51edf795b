// Stand-in for Unity's UnityEngine.TextAsset (not Unity's code): the bytes of a file, as text (UTF-8).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] _bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text
        {
            get
            {
                int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
