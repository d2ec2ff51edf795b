// Stands in for NGUI's NGUIText (NGUI by Tasharen Entertainment): not NGUI's code.
// Text helpers: the alignment enum and the removal of NGUI's [...] markup symbols.
using System.Text;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }

    private static readonly string[] Tags =
    {
        "[-]", "[b]", "[/b]", "[i]", "[/i]", "[u]", "[/u]", "[s]", "[/s]",
        "[c]", "[/c]", "[sub]", "[/sub]", "[sup]", "[/sup]", "[/url]",
    };

    // The length of the markup symbol at text[index], or 0 if there is none.
    public static int ParseSymbol(string text, int index)
    {
        // Unlike NGUI, whose ParseSymbol takes the index by ref, moves it past the symbol and
        // returns a bool, this stub returns the symbol's length and leaves the index to the
        // caller.
        if (text[index] != '[')
        {
            return 0;
        }
        foreach (string tag in Tags)
        {
            if (string.CompareOrdinal(text, index, tag, 0, tag.Length) == 0)
            {
                return tag.Length;
            }
        }
        if (string.CompareOrdinal(text, index, "[url=", 0, 5) == 0)
        {
            int end = text.IndexOf(']', index);
            return end > 0 ? end - index + 1 : 0;
        }
        if (IsHex(text, index + 1, 6) && index + 7 < text.Length && text[index + 7] == ']')
        {
            return 8;
        }
        if (IsHex(text, index + 1, 8) && index + 9 < text.Length && text[index + 9] == ']')
        {
            return 10;
        }
        return 0;
    }

    private static bool IsHex(string text, int start, int count)
    {
        if (start + count > text.Length)
        {
            return false;
        }
        for (int i = start; i < start + count; i++)
        {
            if (!System.Uri.IsHexDigit(text[i]))
            {
                return false;
            }
        }
        return true;
    }

    public static string StripSymbols(string text)
    {
        if (text == null)
        {
            return null;
        }
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            int skip = ParseSymbol(text, i);
            if (skip > 0)
            {
                i += skip;
            }
            else
            {
                sb.Append(text[i]);
                i++;
            }
        }
        return sb.ToString();
    }
}
