// Stand-in for Unity's font and text layout types (not Unity's code): Font, TextGenerator,
// TextGenerationSettings and UICharInfo. There are no glyphs: TextGenerator measures with a plain
// metric (a wide East Asian character is fontSize wide, any other half of that).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Font : Object
    {
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public Vector2 generationExtents;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public sealed class TextGenerator
    {
        private readonly List<UICharInfo> _characters = new List<UICharInfo>();
        private int _lineCount;

        public UICharInfo[] GetCharactersArray()
        {
            return _characters.ToArray();
        }

        private static float CharWidth(char c, int fontSize)
        {
            bool wide = (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFF00 && c <= 0xFF60);
            return wide ? fontSize : fontSize * 0.5f;
        }

        private static int Size(TextGenerationSettings settings)
        {
            return settings.fontSize > 0 ? settings.fontSize : 14;
        }

        // Lays the text out on one line per '\n' (rich text tags are not removed) and keeps each
        // character's position and width.
        public bool Populate(string str, TextGenerationSettings settings)
        {
            _characters.Clear();
            _lineCount = 1;
            int size = Size(settings);
            float x = 0f;
            float y = 0f;
            foreach (char c in str ?? "")
            {
                UICharInfo info = new UICharInfo();
                info.cursorPos = new Vector2(x, y);
                if (c == '\n')
                {
                    info.charWidth = 0f;
                    x = 0f;
                    y -= size;
                    _lineCount++;
                }
                else
                {
                    info.charWidth = CharWidth(c, size);
                    x += info.charWidth;
                }
                _characters.Add(info);
            }
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            float widest = 0f;
            foreach (UICharInfo info in _characters)
            {
                widest = Mathf.Max(widest, info.cursorPos.x + info.charWidth);
            }
            return widest;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            return _lineCount * Size(settings);
        }
    }
}
