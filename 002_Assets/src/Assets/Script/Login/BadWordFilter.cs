/*
 * Holds one static list of banned words, shared by every caller. init fills it from the nation's
 * BadWords.txt resource, one word per line. isFilterString reports whether any word appears in a
 * text, and filterString masks every occurrence with asterisks. Both methods use case-insensitive
 * ordinal substring matching. Before init runs, or if the file is missing, the list is empty and
 * nothing is matched.
 */
using System;
using System.Collections.Generic;
using System.Text;

// 금칙어: Resources 의 Global/{nation}/BadWords.txt (한 줄에 한 단어)
public static class BadWordFilter
{
    private const string BAD_WORDS_FILE = "BadWords.txt";

    private static readonly List<string> _words = new List<string>();

    public static void init()
    {
        // The list is cleared first so that calling init again does not duplicate words.
        _words.Clear();
        string text = Utility.LoadResource<string>(Global.GlobalUtility.GlobalAssetFullName(BAD_WORDS_FILE), true);
        if (text == null)
        {
            return;
        }
        // Splitting on both CR and LF leaves an empty entry between the two characters of a CRLF
        // line break, and RemoveEmptyEntries drops it.
        string[] lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; i++)
        {
            string word = lines[i].Trim();
            // Lines that contain only whitespace trim to nothing and are skipped.
            if (word.Length > 0)
            {
                _words.Add(word);
            }
        }
    }

    public static bool isFilterString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        for (int i = 0; i < _words.Count; i++)
        {
            // This is a substring test, so a banned word inside a longer word also counts.
            if (text.IndexOf(_words[i], StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    // 금칙어를 같은 길이의 '*' 로 바꾼다.
    public static string filterString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        for (int i = 0; i < _words.Count; i++)
        {
            string word = _words[i];
            int index = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
            while (index >= 0)
            {
                // The mask has the same length as the word, so later indices stay valid, and the
                // next search starts after the mask. With the word "ab", "xABab" becomes "x**ab"
                // and then "x****".
                text = text.Substring(0, index) + new string('*', word.Length) + text.Substring(index + word.Length);
                index = text.IndexOf(word, index + word.Length, StringComparison.OrdinalIgnoreCase);
            }
        }
        return text;
    }
}
