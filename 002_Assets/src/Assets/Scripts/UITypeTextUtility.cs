/*
 * Each TypeText call gets a new ID and records the ID and the full text for its label. The
 * coroutine checks that record after every wait. It stops when the label is gone, when
 * SkipTypeText removed the record, or when a newer call replaced the ID. A finished run removes
 * its own record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 라벨에 글자를 한 자씩 찍어 보여준다 (타자 효과). NGUI 기호 [..] 는 한 번에 찍는다.
// SkipTypeText 는 남은 글자를 한 번에 보여준다. 같은 라벨에 다시 찍으면 앞의 것은 멈춘다.
public static class UITypeTextUtility
{
    private const float CHAR_DELAY = 0.05f;

    private static int _lastId;
    private static Dictionary<UILabel, KeyValuePair<int, string>> _typing = new Dictionary<UILabel, KeyValuePair<int, string>>();

    public static void TypeText(UILabel label, string text)
    {
        // The counter is shared by all labels, so every call gets a unique ID.
        int id = ++_lastId;
        _typing[label] = new KeyValuePair<int, string>(id, text);
        label.text = string.Empty;
        Utility.StartCoroutine(Type(label, text, id));
    }

    public static void SkipTypeText(UILabel label)
    {
        KeyValuePair<int, string> typing;
        if (!_typing.TryGetValue(label, out typing))
            return;
        _typing.Remove(label);
        label.text = typing.Value;
    }

    private static IEnumerator Type(UILabel label, string text, int id)
    {
        int length = 0;
        while (length < text.Length)
        {
            if (text[length] == '[')
            {
                int end = text.IndexOf(']', length);
                // A tag like "[ff0000]" appears in one step. A '[' with no closing ']' counts as a
                // single character.
                length = end < 0 ? length + 1 : end + 1;
            }
            else
            {
                length++;
            }

            // The wait comes before the check, so each visible step appears 0.05 seconds after the
            // previous one.
            yield return new WaitForSeconds(CHAR_DELAY);

            KeyValuePair<int, string> typing;
            if (label == null || !_typing.TryGetValue(label, out typing) || typing.Key != id)
                yield break;
            label.text = text.Substring(0, length);
        }
        // Reached only when the whole text was typed by this same run.
        _typing.Remove(label);
    }
}
