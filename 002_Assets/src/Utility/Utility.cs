/*
 * Static helpers shared across the client, grouped by region. Two pieces of static state back
 * them. The first is a lazily created host object that survives scene loads and runs every
 * coroutine started here, including the delayed SetActive and Do-after calls. The second is the
 * LoadResource cache, keyed by asset type and path and emptied by ClearCached. The activation
 * helpers take any UnityEngine.Object and resolve it to its GameObject, so a GameObject or any
 * Component works, and null or destroyed targets are ignored. The binary and protobuf packet
 * writers each have a matching reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using ProtoBuf;
using ProtoBuf.Meta;
using sylefen;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Utility
{
    // 아이템 기간이 이 이상이면 무제한으로 본다.
    private const int INFINITE_DAYS = 3650;
    /// <summary>
    /// Computed in long: 3650 × 86400 = 315,360,000 seconds, the threshold used by
    /// IsInfiniteInSeconds.
    /// </summary>
    private const long INFINITE_SECONDS = INFINITE_DAYS * 24L * 60L * 60L;

    // 닉네임 최대 길이 (한글 2, 영문 1 로 센다)
    private const int MAX_NICKNAME_WIDTH = 16;

    // 패치 버전 파일을 푸는 키
    private const string PATCH_KEY = "sylefen-patch-version-key";

    /// <summary>
    /// UTC kind, so subtracting it from DateTime.UtcNow gives true epoch seconds. Conversion to
    /// local time happens only in the From/To helpers.
    /// </summary>
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// This is null until Host first runs. If the host object is destroyed, Unity's null check
    /// makes Host build a new one.
    /// </summary>
    private static CoroutineHost _host;

    // LoadResource 로 읽은 것 ("형식:경로" -> 에셋). 에셋 번들을 다시 읽을 때 비운다 (ClearCached).
    private static readonly Dictionary<string, object> _resourceCache = new Dictionary<string, object>();

    #region Log

    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogException(Exception exception)
    {
        Debug.LogException(exception);
    }

    #endregion

    #region Active

    // 호출하는 쪽마다 인자 이름이 다르다 (active, state, isActive, status): 모두 같은 일을 한다.
    public static void SetActive(this Object target, bool active)
    {
        // A GameObject passes through, a Component gives its GameObject, and anything else,
        // including a destroyed object, gives null, so the call does nothing.
        GameObject go = ToGameObject(target);
        // This checks activeSelf, not activeInHierarchy, so a child under an inactive parent is
        // still set. Skipping an equal state avoids a redundant SetActive.
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// With one argument, this overload applies and activates: SetActive(x) means SetActive(x,
    /// true).
    /// </summary>
    public static void SetActive<T>(T target, bool state = true) where T : Object
    {
        SetActive((Object)target, state);
    }

    /// <summary>
    /// A null value counts as false, so SetActive(x, (bool?)null) deactivates.
    /// </summary>
    public static void SetActive(Object target, bool? isActive)
    {
        SetActive(target, isActive == true);
    }

    public static void SetActive<T>(T target, bool? status) where T : Object
    {
        SetActive((Object)target, status == true);
    }

    public static bool IsActive(Object target)
    {
        GameObject go = ToGameObject(target);
        // Reports the object's own flag only, so it can be true while a parent is inactive.
        return go != null && go.activeSelf;
    }

    public static void SetActiveNGUI(Object target, bool active)
    {
        GameObject go = ToGameObject(target);
        if (go != null)
        {
            // Goes through NGUI's SetActive instead of GameObject.SetActive, with no same-state
            // check.
            NGUITools.SetActive(go, active);
        }
    }

    public static void SetActiveAfterFrame(Object target, bool active)
    {
        // The change happens on the next frame through the host. If the target is destroyed by
        // then, ToGameObject returns null and nothing happens.
        StartCoroutine(SetActiveAfterFrameInner(target, active));
    }

    private static IEnumerator SetActiveAfterFrameInner(Object target, bool active)
    {
        yield return null;
        SetActive(target, active);
    }

    private static GameObject ToGameObject(Object target)
    {
        if (target == null)
        {
            return null;
        }
        GameObject go = target as GameObject;
        if (go != null)
        {
            return go;
        }
        Component component = target as Component;
        return component != null ? component.gameObject : null;
    }

    /// <summary>
    /// Depth-first and pre-order: the root itself is checked first, then each child subtree in
    /// order. The first exact name match wins, and inactive children are searched too.
    /// </summary>
    public static GameObject Search(Object root, string name)
    {
        GameObject go = ToGameObject(root);
        if (go == null)
        {
            return null;
        }
        Transform found = SearchInner(go.transform, name);
        return found != null ? found.gameObject : null;
    }

    /// <summary>
    /// The recursion depth equals the hierarchy depth below parent.
    /// </summary>
    private static Transform SearchInner(Transform parent, string name)
    {
        if (parent.name == name)
        {
            return parent;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform found = SearchInner(parent.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void SetFrontLayer(GameObject go)
    {
        if (go != null)
        {
            go.layer = LayerMask.NameToLayer("Front");
        }
    }

    /// <summary>
    /// Sets go and every descendant, including inactive ones.
    /// </summary>
    public static void SetFrontLayerRecursively(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        SetFrontLayer(go);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            SetFrontLayerRecursively(go.transform.GetChild(i).gameObject);
        }
    }

    #endregion

    #region Coroutine

    /// <summary>
    /// An empty MonoBehaviour that exists only to own the coroutines started by static code.
    /// </summary>
    private class CoroutineHost : MonoBehaviour
    {
    }

    private static CoroutineHost Host
    {
        get
        {
            if (_host == null)
            {
                GameObject go = new GameObject("UtilityCoroutineHost");
                // DontDestroyOnLoad keeps pending coroutines running across scene changes.
                Object.DontDestroyOnLoad(go);
                _host = go.AddComponent<CoroutineHost>();
            }
            return _host;
        }
    }

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        // A Coroutine returned here can be stopped only through StopCoroutine below, because the
        // same host owns it.
        return Host.StartCoroutine(routine);
    }

    public static void StopCoroutine(Coroutine routine)
    {
        // A null handle is ignored, so callers can pass a field that was never started.
        if (routine != null)
        {
            Host.StopCoroutine(routine);
        }
    }

    public static void DoAfterFrame(Action action)
    {
        StartCoroutine(DoAfterFrameInner(action));
    }

    private static IEnumerator DoAfterFrameInner(Action action)
    {
        yield return null;
        action();
    }

    public static void DoAfterSecond(Action action, float seconds)
    {
        StartCoroutine(DoAfterSecondInner(action, seconds));
    }

    private static IEnumerator DoAfterSecondInner(Action action, float seconds)
    {
        // WaitForSeconds counts scaled time, so the action waits while Time.timeScale is 0.
        yield return new WaitForSeconds(seconds);
        action();
    }

    #endregion

    #region XML

    public static string GetChildText(XmlNode node, string name, string defaultValue = null)
    {
        // name is an XPath expression relative to node, and only the first matching node's
        // InnerText is returned. A null node or no match gives defaultValue.
        XmlNode child = node == null ? null : node.SelectSingleNode(name);
        return child == null ? defaultValue : child.InnerText;
    }

    public static int GetChildInt(XmlNode node, string name, int defaultValue = 0)
    {
        string text = GetChildText(node, name);
        // Only a missing or empty child gives defaultValue. Non-numeric text, or text that is
        // blank after Trim, makes int.Parse throw.
        return IsNullOrEmpty(text) ? defaultValue : int.Parse(text.Trim());
    }

    public static float GetChildFloat(XmlNode node, string name, float defaultValue = 0f)
    {
        string text = GetChildText(node, name);
        // Invariant culture makes "1.5" parse the same on devices whose locale uses a decimal
        // comma.
        return IsNullOrEmpty(text) ? defaultValue : float.Parse(text.Trim(), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool GetChildBoolean(XmlNode node, string name, bool defaultValue = false)
    {
        return ParseBool(GetChildText(node, name), defaultValue);
    }

    public static string GetAttributeText(XmlNode node, string name, string defaultValue = null)
    {
        // Attributes is null for non-element nodes, and the indexer gives null for a missing name.
        // Both cases fall back to defaultValue.
        XmlAttribute attribute = (node == null || node.Attributes == null) ? null : node.Attributes[name];
        return attribute == null ? defaultValue : attribute.Value;
    }

    public static int GetAttributeInt(XmlNode node, string name, int defaultValue = 0)
    {
        string text = GetAttributeText(node, name);
        return IsNullOrEmpty(text) ? defaultValue : int.Parse(text.Trim());
    }

    public static float GetAttributeFloat(XmlNode node, string name, float defaultValue = 0f)
    {
        string text = GetAttributeText(node, name);
        return IsNullOrEmpty(text) ? defaultValue : float.Parse(text.Trim(), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool GetAttributeBool(XmlNode node, string name, bool defaultValue = false)
    {
        return ParseBool(GetAttributeText(node, name), defaultValue);
    }

    private static bool ParseBool(string text, bool defaultValue)
    {
        if (IsNullOrEmpty(text))
        {
            return defaultValue;
        }
        text = text.Trim();
        // Only "1" or "true" in any case count as true. Any other non-empty text, such as "yes" or
        // "0", gives false rather than defaultValue.
        return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
    }

    #endregion

    #region Resource

    // 받아 둔 에셋 번들에서 먼저 찾고 (path 그대로), 없으면 Resources 에서 읽는다 (확장자를 떼고).
    // LoadResource<string> 은 TextAsset 의 내용을 돌려준다. isCache 면 읽은 것을 기억해 두고 다음에 그대로 준다.
    public static T LoadResource<T>(string path, bool isCache = false)
    {
        // A string request loads a TextAsset and returns its text.
        bool isText = typeof(T) == typeof(string);
        Type assetType = isText ? typeof(TextAsset) : typeof(T);

        // The type is part of the key, so the same path loaded as different asset types is cached
        // separately, for example "TextAsset:data/items.xml".
        string cacheKey = assetType.Name + ":" + path;
        object cached;
        // The cache is read only when isCache is set. A failed load is never stored, so it is
        // retried next time.
        if (isCache && _resourceCache.TryGetValue(cacheKey, out cached) && cached != null)
        {
            return (T)cached;
        }

        Object asset = AssetBundleManager.get().GetAsset(path, assetType);
        if (asset == null)
        {
            string resourcePath = path;
            // Resources.Load wants no extension: "ui/icon.png" becomes "ui/icon". Only the last
            // extension is removed, so "a.b.c" becomes "a.b".
            string extension = Path.GetExtension(path);
            if (!IsNullOrEmpty(extension))
            {
                resourcePath = path.Substring(0, path.Length - extension.Length);
            }
            asset = Resources.Load(resourcePath, assetType);
        }

        if (asset == null)
        {
            // On failure this logs a warning and returns default(T), which is null for reference
            // types and the string case.
            LogWarning("Can't load resource: " + path);
            return default(T);
        }
        // For string requests, the cache holds the text and not the TextAsset.
        object result = isText ? (object)((TextAsset)asset).text : asset;
        if (isCache)
        {
            _resourceCache[cacheKey] = result;
        }
        return (T)result;
    }

    public static bool SaveImage(string path, byte[] bytes)
    {
        try
        {
            // Creates any missing folders on the way, then writes the bytes, replacing an existing
            // file. Any IO exception is logged and turned into false.
            string directory = Path.GetDirectoryName(path);
            if (!IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllBytes(path, bytes);
            return true;
        }
        catch (Exception e)
        {
            LogException(e);
            return false;
        }
    }

    public static void ClearCached()
    {
        _resourceCache.Clear();
    }

    public static string CurrentPlatformToString()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                return "Windows";
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXEditor:
                return "OSX";
            // Platforms not listed here, such as Linux, are reported as "Android".
            default:
                return "Android";
        }
    }

    public static bool IsNetworkReachable()
    {
        // Reflects only whether a carrier or local network route exists.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    #endregion

    #region String

    public static bool IsNullOrEmpty(this string text)
    {
        return string.IsNullOrEmpty(text);
    }

    public static string BuildString(params object[] parts)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < parts.Length; i++)
        {
            // StringBuilder.Append(object) adds nothing for a null part and uses ToString for
            // every other part.
            sb.Append(parts[i]);
        }
        return sb.ToString();
    }

    public static string EncodeBase64(string text)
    {
        // Null encodes as the empty string, which gives "".
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
    }

    public static string DecodeBase64(string text)
    {
        try
        {
            // Input that is not valid Base64 comes back unchanged. Null decodes to "".
            return Encoding.UTF8.GetString(Convert.FromBase64String(text ?? string.Empty));
        }
        catch (FormatException)
        {
            return text;
        }
    }

    // 한글(및 한자)은 2, 나머지는 1 로 세어 최대 길이를 넘는지 본다.
    public static bool IsTooLongNickname(string name)
    {
        // For example, "홍길동" has width 6. Eight 2-wide characters (16) pass and nine do not.
        return TextWidth(name) > MAX_NICKNAME_WIDTH;
    }

    // 글자 폭(한글/한자 2, 나머지 1)으로 최대 maxWidth 까지 자른다.
    public static string ZHSubstring(string text, int maxWidth)
    {
        if (text == null)
        {
            return null;
        }
        // The loop stops before the character that crosses the limit. For "ab한글" with maxWidth 4:
        // a=1, b=2, 한=4, and 글 would make 6, so the result is "ab한".
        int width = 0;
        for (int i = 0; i < text.Length; i++)
        {
            width += CharWidth(text[i]);
            if (width > maxWidth)
            {
                return text.Substring(0, i);
            }
        }
        return text;
    }

    private static int TextWidth(string text)
    {
        int width = 0;
        // Null text has width 0, so a null nickname is never too long.
        if (text != null)
        {
            for (int i = 0; i < text.Length; i++)
            {
                width += CharWidth(text[i]);
            }
        }
        return width;
    }

    private static int CharWidth(char c)
    {
        // Every character above 0x7F counts as 2, including accented Latin letters and not only
        // Hangul or Han.
        return c > 0x7F ? 2 : 1;
    }

    public static string UserLevelAndNick(TPlayerPublic player)
    {
        // For example, level 12 gives "Lv.12 " followed by the name.
        return string.Format("Lv.{0} {1}", player.level, player.name);
    }

    #endregion

    #region NGUI symbols and colours

    /// <summary>
    /// Matches 6- or 8-digit hex colours, [-], b, i, u, s, sub, sup and c with their closers,
    /// [url=…] and [/url]. An 8-digit colour still matches because the regex backtracks from the
    /// 6-digit branch when "]" does not follow.
    /// </summary>
    private static readonly Regex NGUI_SYMBOL = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|b|/b|i|/i|u|/u|s|/s|sub|/sub|sup|/sup|c|/c|url=[^\]]*|/url)\]");
    /// <summary>
    /// Group 1 holds RRGGBB and group 2 holds the optional alpha pair.
    /// </summary>
    private static readonly Regex NGUI_COLOR = new Regex(@"\[([0-9a-fA-F]{6})([0-9a-fA-F]{2})?\]");

    // NGUI 가 심볼로 읽지 않도록 '[' 뒤에 zero width space 를 끼운다.
    public static string escapeNGUISymbols(string text)
    {
        // Every '[' is altered, not only the ones that start symbols, and the escaped text no
        // longer matches the patterns above.
        return text == null ? null : text.Replace("[", "[\u200B");
    }

    public static string RemoveNGUISymbols(string text)
    {
        // Only the symbol forms listed in NGUI_SYMBOL are removed, so "[abc]" stays.
        return text == null ? null : NGUI_SYMBOL.Replace(text, string.Empty);
    }

    // NGUI 색 코드와 uGUI color 태그를 지운다.
    public static string RemoveColor(this string text)
    {
        if (text == null)
        {
            return null;
        }
        // Colour codes go first, then literal "[-]", then uGUI <color…> and </color> tags. For
        // example, "[ff0000]Hi[-] <color=#fff>x</color>" becomes "Hi x", while [b] and other
        // symbols remain.
        text = NGUI_COLOR.Replace(text, string.Empty).Replace("[-]", string.Empty);
        return Regex.Replace(text, @"</?color(=[^>]*)?>", string.Empty);
    }

    // 열린 색 코드([ff0000])만큼 [-] 를 붙여 닫는다.
    public static string CloseNGUISymbols(string text)
    {
        if (text == null)
        {
            return null;
        }
        // This counts colours and closers without looking at their order. "[ff0000]a[00ff00]b[-]"
        // gives 2 - 1 = 1, so one "[-]" is added. More closers than colours gives a negative
        // count, and nothing is added.
        int open = NGUI_COLOR.Matches(text).Count - Regex.Matches(text, @"\[-\]").Count;
        StringBuilder sb = new StringBuilder(text);
        for (int i = 0; i < open; i++)
        {
            sb.Append("[-]");
        }
        return sb.ToString();
    }

    // NGUI 색 코드를 uGUI rich text 로 바꾼다: [ff0000]abc[-] -> <color=#ff0000>abc</color>, [b] -> <b>
    public static string ToUguiFormat(this string text)
    {
        if (text == null)
        {
            return null;
        }
        StringBuilder sb = new StringBuilder();
        int open = 0;
        int i = 0;
        while (i < text.Length)
        {
            if (text[i] == '[')
            {
                // Match(text, i) can find a match further on, so a code counts only when it starts
                // exactly at i.
                Match m = NGUI_COLOR.Match(text, i);
                if (m.Success && m.Index == i)
                {
                    sb.Append("<color=#").Append(m.Groups[1].Value).Append(m.Groups[2].Value).Append('>');
                    open++;
                    i += m.Length;
                    continue;
                }
                // A stray "[-]" with no open colour is dropped rather than copied.
                if (string.CompareOrdinal(text, i, "[-]", 0, 3) == 0)
                {
                    if (open > 0)
                    {
                        sb.Append("</color>");
                        open--;
                    }
                    i += 3;
                    continue;
                }
                Match s = NGUI_SYMBOL.Match(text, i);
                if (s.Success && s.Index == i)
                {
                    // 굵게/기울임은 uGUI 태그로, 나머지 심볼은 버린다.
                    string symbol = s.Value;
                    if (symbol == "[b]" || symbol == "[/b]" || symbol == "[i]" || symbol == "[/i]")
                    {
                        // "[b]" becomes "<b>" and "[/b]" becomes "</b>" by copying the inside of
                        // the brackets. [u], [s], [c], [url=…] and the rest are removed.
                        sb.Append('<').Append(symbol, 1, symbol.Length - 2).Append('>');
                    }
                    i += s.Length;
                    continue;
                }
            }
            // Anything else, including a '[' that starts no code, is copied as it is.
            sb.Append(text[i]);
            i++;
        }
        // Colours still open at the end are closed. For example, "[ff0000]Hi[b]!" becomes
        // "<color=#ff0000>Hi<b>!</color>", and the [b] stays unclosed.
        for (; open > 0; open--)
        {
            sb.Append("</color>");
        }
        return sb.ToString();
    }

    // nameColor 는 ResourceNickColor 의 ID. 색이 여럿이면 글자마다 돌아가며 칠한다.
    public static string NickColor(this string name, int nameColor)
    {
        // When NickColors gives null (no id, an unknown id or an empty list), the name is returned
        // unchanged. With colours [ff0000, 00ff00], "abc" becomes
        // "[ff0000]a[-][00ff00]b[-][ff0000]c[-]".
        List<string> colors = NickColors(nameColor);
        if (name == null || colors == null)
        {
            return name;
        }
        if (colors.Count == 1)
        {
            return string.Format("[{0}]{1}[-]", colors[0], name);
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < name.Length; i++)
        {
            sb.Append('[').Append(colors[i % colors.Count]).Append(']').Append(name[i]).Append("[-]");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Same rules as NickColor, but the output uses uGUI &lt;color=#…&gt; tags.
    /// </summary>
    public static string NickColorUGUI(string name, int nameColor)
    {
        List<string> colors = NickColors(nameColor);
        if (name == null || colors == null)
        {
            return name;
        }
        if (colors.Count == 1)
        {
            return string.Format("<color=#{0}>{1}</color>", colors[0], name);
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < name.Length; i++)
        {
            sb.Append("<color=#").Append(colors[i % colors.Count]).Append('>').Append(name[i]).Append("</color>");
        }
        return sb.ToString();
    }

    private static List<string> NickColors(int nameColor)
    {
        ResourceNickColor resource;
        // TryGetValue runs before resource.colors is read, so an unknown id never reaches the
        // Count check.
        if (nameColor <= 0 || !ResourceManager.Get().nickColors.TryGetValue(nameColor, out resource) || resource.colors.Count == 0)
        {
            return null;
        }
        List<string> colors = new List<string>();
        for (int i = 0; i < resource.colors.Count; i++)
        {
            // Whitespace and a leading '#' are removed, because both callers add their own '#' or
            // brackets.
            colors.Add(resource.colors[i].Trim().TrimStart('#'));
        }
        return colors;
    }

    // "ff0000" 또는 "#ff0000" (뒤에 알파 두 자리가 붙을 수 있다)
    public static Color HexToColor(string hex)
    {
        if (IsNullOrEmpty(hex))
        {
            return Color.white;
        }
        hex = hex.Trim().TrimStart('#');
        // At least 6 hex digits are needed: a shorter string makes Substring throw, and non-hex
        // digits make Convert.ToByte throw. For example, "#ff8000" gives (255, 128, 0, 255) and
        // "ff000080" gives alpha 128.
        byte r = Convert.ToByte(hex.Substring(0, 2), 16);
        byte g = Convert.ToByte(hex.Substring(2, 2), 16);
        byte b = Convert.ToByte(hex.Substring(4, 2), 16);
        byte a = hex.Length >= 8 ? Convert.ToByte(hex.Substring(6, 2), 16) : (byte)255;
        return new Color32(r, g, b, a);
    }

    public static string ColorToHex(Color color)
    {
        Color32 c = color;
        // Alpha is dropped and the output is lower case: Color.red gives "ff0000".
        return string.Format("{0:x2}{1:x2}{2:x2}", c.r, c.g, c.b);
    }

    // 서버의 색 값은 0xRRGGBB
    public static Color ColorFrom(long rgb)
    {
        // Only the low 24 bits are used, and alpha is always 255. For example, 0xFF8000 gives
        // (255, 128, 0).
        return new Color32((byte)((rgb >> 16) & 0xFF), (byte)((rgb >> 8) & 0xFF), (byte)(rgb & 0xFF), 255);
    }

    // 랭킹 JSON 의 색 값 (10진수 문자열)
    public static Color ColorFrom(string rgb)
    {
        long value;
        // "16711680" is 0xFF0000, which is red. Text that does not parse gives white.
        return long.TryParse(rgb, out value) ? ColorFrom(value) : Color.white;
    }

    public static int ToColor(Color color)
    {
        Color32 c = color;
        // The inverse of ColorFrom(long) with alpha dropped: red gives 16711680.
        return (c.r << 16) | (c.g << 8) | c.b;
    }

    #endregion

    #region Time and money

    // 서버 시간과 같은 단위: 1970-01-01 UTC 부터의 초
    public static double getTime()
    {
        // Keeps the fractional seconds as a double.
        return (DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
    }

    // 채팅 신고에 남기는 시간 (밀리초)
    public static long GetNowTimeInServer()
    {
        // Milliseconds are truncated to a whole number.
        return (long)(DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds;
    }

    public static DateTime FromUnixTime(long seconds)
    {
        // The result is in the device's local time zone.
        return UNIX_EPOCH.AddSeconds(seconds).ToLocalTime();
    }

    // Java 의 System.currentTimeMillis() 값을 날짜 문자열로
    public static string ToDateFromJava(long millis)
    {
        return UNIX_EPOCH.AddMilliseconds(millis).ToLocalTime().ToString("yyyy.MM.dd");
    }

    public static bool IsInfiniteInDays(int days)
    {
        // Negative days also count as unlimited. 3650 is unlimited and 3649 is not.
        return days < 0 || days >= INFINITE_DAYS;
    }

    public static bool IsInfiniteInSeconds(long seconds)
    {
        return seconds >= INFINITE_SECONDS;
    }

    // 남은 기간: 1일 이상이면 "n일", 1시간 이상이면 "n시간", 아니면 "n분"
    public static string ItemBeautyTime(double seconds)
    {
        // Negative time is clamped to 0, which then shows as 1 minute.
        return ItemBeautyTime(TimeSpan.FromSeconds(Math.Max(0, seconds)));
    }

    public static string ItemBeautyTime(TimeSpan span)
    {
        // For example, 90000 s (about 1.04 days) gives "1" + Day and 7200 s gives "2" + Hour.
        // Values are truncated, not rounded.
        if (span.TotalDays >= 1)
        {
            return string.Format("{0}{1}", (int)span.TotalDays, LocalizerUtility.Localized("Day"));
        }
        if (span.TotalHours >= 1)
        {
            return string.Format("{0}{1}", (int)span.TotalHours, LocalizerUtility.Localized("Hour"));
        }
        // Anything under a minute, including 0, shows as 1 minute.
        return string.Format("{0}{1}", Math.Max(1, (int)span.TotalMinutes), LocalizerUtility.Localized("Minute"));
    }

    // 초 -> "mm:ss" (한 시간이 넘으면 "h:mm:ss")
    public static string beautyTime(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        if (seconds >= 3600)
        {
            // 3725 gives "1:02:05", with the hours left unpadded. 125 gives "02:05".
            return string.Format("{0}:{1:00}:{2:00}", seconds / 3600, (seconds / 60) % 60, seconds % 60);
        }
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    // 초 -> "mm:ss.ff"
    public static string beautyTime2(float seconds)
    {
        if (seconds < 0f)
        {
            seconds = 0f;
        }
        int whole = (int)seconds;
        // Hundredths are truncated: 65.256 gives "01:05.25". Float error can make this one lower.
        int hundredths = (int)((seconds - whole) * 100f);
        return string.Format("{0:00}:{1:00}.{2:00}", whole / 60, whole % 60, hundredths);
    }

    // 마지막 접속: "n일 전", "n시간 전", "n분 전"
    public static string ToPrettyFormat(TimeSpan span)
    {
        string ago = LocalizerUtility.Localized("Ago");
        if (span.TotalDays >= 1)
        {
            return string.Format("{0}{1} {2}", (int)span.TotalDays, LocalizerUtility.Localized("Day"), ago);
        }
        if (span.TotalHours >= 1)
        {
            return string.Format("{0}{1} {2}", (int)span.TotalHours, LocalizerUtility.Localized("Hour"), ago);
        }
        // A negative span falls through to here and shows as 1 minute ago.
        return string.Format("{0}{1} {2}", Math.Max(1, (int)span.TotalMinutes), LocalizerUtility.Localized("Minute"), ago);
    }

    // 1234567 -> "1,234,567"
    public static string ToMoneyNum(long money)
    {
        // Invariant culture always uses ',' as the group separator. -1234 gives "-1,234".
        return money.ToString("#,##0", System.Globalization.CultureInfo.InvariantCulture);
    }

    // "1.2.3" -> 10203 (각 자리 두 자리씩)
    public static int GetVersionInt(string version)
    {
        int result = 0;
        if (IsNullOrEmpty(version))
        {
            return result;
        }
        string[] parts = version.Split('.');
        for (int i = 0; i < parts.Length; i++)
        {
            int n;
            int.TryParse(parts[i], out n);
            // Each part takes two decimal places: "1.2.3" gives ((1×100)+2)×100+3 = 10203. A part
            // that is not a number counts as 0. Only versions with the same number of parts
            // compare properly, because "1.2" gives 102. Parts must stay under 100, and five or
            // more parts overflow int.
            result = result * 100 + n;
        }
        return result;
    }

    // 핑(ms) -> 스프라이트 번호 ping_0(좋음) .. ping_3(나쁨)
    public static int getPingQuality(int ping)
    {
        // For example, 99 gives 0, 100 gives 1, 250 gives 2 and 400 gives 3. A negative ping gives
        // 0.
        if (ping < 100)
        {
            return 0;
        }
        if (ping < 200)
        {
            return 1;
        }
        if (ping < 400)
        {
            return 2;
        }
        return 3;
    }

    #endregion

    #region Ladder

    public static int FindPersonalLadderLevel(int season, int rank, int score)
    {
        ResourceLadderTier ladder;
        // A season with no tier data gives -1.
        return ResourceManager.Get().ladderTiers.TryGetValue(season, out ladder) ? FindLadderLevel(ladder.personal, rank, score) : -1;
    }

    public static int FindClanLadderLevel(int season, int rank, int score)
    {
        ResourceLadderTier ladder;
        return ResourceManager.Get().ladderTiers.TryGetValue(season, out ladder) ? FindLadderLevel(ladder.clan, rank, score) : -1;
    }

    public static string GetPersonalLadderRankingName(int ladderLevel)
    {
        ResourceLadderTier ladder;
        // Looks up the current season, not a season passed by the caller.
        return ResourceManager.Get().ladderTiers.TryGetValue(GameManager.Get().CurrentLadderSeason, out ladder) ? LadderName(ladder.personal, ladderLevel) : string.Empty;
    }

    public static string GetClanLadderRankingName(int ladderLevel)
    {
        ResourceLadderTier ladder;
        return ResourceManager.Get().ladderTiers.TryGetValue(GameManager.Get().CurrentLadderSeason, out ladder) ? LadderName(ladder.clan, ladderLevel) : string.Empty;
    }

    public static string GetNewEmblemName(int ladderLevel)
    {
        return GetPersonalLadderRankingName(ladderLevel);
    }

    // 단계(ladder level)는 세부 단계까지 펼친 티어 목록에서의 순번이다.
    private static List<ResourceLadderTier.Tier> FlattenTiers(List<ResourceLadderTier.Tier> tiers)
    {
        List<ResourceLadderTier.Tier> result = new List<ResourceLadderTier.Tier>();
        for (int i = 0; i < tiers.Count; i++)
        {
            if (tiers[i].semiTiers != null && tiers[i].semiTiers.Count > 0)
            {
                // A tier with semi-tiers is replaced by them in order. For example, [Gold(G1, G2,
                // G3), Silver] becomes [G1, G2, G3, Silver], so level 3 is Silver.
                result.AddRange(tiers[i].semiTiers);
            }
            else
            {
                result.Add(tiers[i]);
            }
        }
        return result;
    }

    private static int FindLadderLevel(List<ResourceLadderTier.Tier> tiers, int rank, int score)
    {
        List<ResourceLadderTier.Tier> flat = FlattenTiers(tiers);
        for (int i = 0; i < flat.Count; i++)
        {
            ResourceLadderTier.Tier tier = flat[i];
            // The first tier in list order that passes both checks wins, so the list is expected
            // to run from the highest border down.
            if (score < tier.border)
            {
                continue;
            }
            // A tier with a rank limit also needs a rank between 0 and that limit. A negative rank
            // means unranked and fails every limited tier. For example, with score 2100 and rank
            // 15, a tier with border 2000 and rank 10 is skipped and the next tier with border
            // 2000 and no limit is taken.
            if (tier.rank > 0 && (rank < 0 || rank > tier.rank))
            {
                continue;
            }
            return i;
        }
        return -1;
    }

    private static string LadderName(List<ResourceLadderTier.Tier> tiers, int ladderLevel)
    {
        List<ResourceLadderTier.Tier> flat = FlattenTiers(tiers);
        // A level outside the flattened list gives an empty name.
        return ladderLevel >= 0 && ladderLevel < flat.Count ? LocalizerUtility.Localized(flat[ladderLevel].name) : string.Empty;
    }

    #endregion

    #region Game data

    public static bool IsSubOwner(long playerID, TClan clan)
    {
        // Checks both the single sub-owner field and the list. A null clan gives false.
        return clan != null && (clan.subOwnerID == playerID || (clan.subOwnerIDs != null && clan.subOwnerIDs.Contains(playerID)));
    }

    public static Dictionary<string, TKeyValue> ToMap(List<TKeyValue> keyValues)
    {
        Dictionary<string, TKeyValue> map = new Dictionary<string, TKeyValue>();
        if (keyValues != null)
        {
            for (int i = 0; i < keyValues.Count; i++)
            {
                // When keys repeat, the later entry wins. A null list gives an empty map.
                map[keyValues[i].key] = keyValues[i];
            }
        }
        return map;
    }

    public static int IntValue(TKeyValue keyValue)
    {
        int value;
        // A null entry or a value that is not a number gives 0.
        return keyValue != null && int.TryParse(keyValue.value, out value) ? value : 0;
    }

    public static bool BoolValue(TKeyValue keyValue)
    {
        // Uses the same rules as ParseBool, with false for a missing entry.
        return keyValue != null && ParseBool(keyValue.value, false);
    }

    public static int GetIndex<T>(List<T> list, T item)
    {
        return list == null ? -1 : list.IndexOf(item);
    }

    // 뒤에서부터 돈다. action 이 false 를 돌려주면 멈추고 false 를 돌려준다.
    public static bool ReverseIterator<T>(List<T> list, Func<T, bool> action)
    {
        // Going backwards lets the action remove the current element without skipping the ones
        // still to be visited. An empty list gives true.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            // Covers an action that removed more than one element. With 3 items, if the action at
            // index 2 removes items 2 and 1, index 1 is now past the end and is skipped, and index
            // 0 is still visited.
            if (i >= list.Count)
            {
                continue;
            }
            if (!action(list[i]))
            {
                return false;
            }
        }
        return true;
    }

    public static object DeepCopy(object source)
    {
        // protobuf-net copies by serialising and deserialising, so only members it serialises are
        // carried into the copy.
        return source == null ? null : RuntimeTypeModel.Default.DeepClone(source);
    }

    #endregion

    #region Position

    public static Vector2 ToVector2(List<float> values)
    {
        // Null or fewer than two values give (0, 0). Extra values are ignored.
        if (values == null || values.Count < 2)
        {
            return Vector2.zero;
        }
        return new Vector2(values[0], values[1]);
    }

    // 아래에 있는(y 가 작은) 것이 앞에 그려지도록 y 로 z 를 정한다.
    public static float GetZPos(float y)
    {
        // For example, y 500 gives z 5 and y 100 gives z 1, so the lower object has the smaller z.
        return y * 0.01f;
    }

    // 게임 위치는 맵 위에서부터, 클라이언트 위치는 아래에서부터 행을 센다: 타일 (x, y) 의 가운데는
    // (x + 16, 맵 높이 - y - 16) 에 놓인다 (UnitBase.gamePosition, Terrain2D 의 맵 오브젝트 상자).
    public static Vector2 ToGamePos(Vector3 clientPos)
    {
        float mapHeight = Scene_Game.Get().terrain.mapHeight;
        // With mapHeight 640, client (48, 592) gives game (32, 640 - 592 - 16 = 32). Client z is
        // dropped.
        return new Vector2(clientPos.x - 16f, mapHeight - clientPos.y - 16f);
    }

    public static Vector3 ToClientPos(Vector3 gamePos)
    {
        // The inverse of ToGamePos: game (32, 32) gives client (48, 592), with z 5.92 from
        // GetZPos. The game z is ignored.
        float y = Scene_Game.Get().terrain.mapHeight - gamePos.y - 16f;
        return new Vector3(gamePos.x + 16f, y, GetZPos(y));
    }

    #endregion

    #region Encryption

    // 로그인 정보: 세션 키로 AES(CBC, PKCS7, IV = 키의 앞 16 바이트) 한 뒤 Base64
    public static string AESEncryptWithServer(string text, byte[] sessionKey)
    {
        using (Aes aes = Aes.Create())
        {
            // The Aes key setter accepts only 16-, 24- or 32-byte keys and throws for other
            // lengths.
            aes.Key = sessionKey;
            aes.IV = CopyIV(sessionKey);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // Null text encrypts as empty, which still gives one padded 16-byte block, or 24
            // Base64 characters.
            byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }

    // 패치 버전 파일: Base64 로 된 AES-256(CBC, PKCS7, IV = 키의 앞 16 바이트) 암호문
    public static string AESDecrypt256(string base64)
    {
        using (Aes aes = Aes.Create())
        {
            byte[] key;
            using (SHA256 sha = SHA256.Create())
            {
                // The SHA-256 hash gives a 32-byte key, so the cipher runs as AES-256. The IV is
                // the first half of that hash.
                key = sha.ComputeHash(Encoding.UTF8.GetBytes(PATCH_KEY));
            }
            aes.Key = key;
            aes.IV = CopyIV(key);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // Null input, bad Base64 or wrong padding raise exceptions that are not caught here.
            byte[] cipher = Convert.FromBase64String(base64.Trim());
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }

    private static byte[] CopyIV(byte[] key)
    {
        byte[] iv = new byte[16];
        // Copies at most 16 key bytes. A shorter key leaves the remaining IV bytes at zero.
        Array.Copy(key, iv, Math.Min(16, key.Length));
        return iv;
    }

    #endregion

    #region Packet

    // 메시지는 Packet 의 확장 필드에 실린다: 필드 번호 = 패킷 타입 값
    public static void AppendValue(this Packet packet, IExtensible message)
    {
        // The field number comes from packet.type, so the type must be set before the message is
        // appended.
        Extensible.AppendValue(packet, (int)packet.type, message);
    }

    public static T GetExtensible<T>(this Packet packet)
    {
        // Reads the field numbered by the packet's current type, so T must be the message for that
        // type.
        return Extensible.GetValue<T>(packet, (int)packet.type);
    }

    public static byte[] SerializePacket(Packet packet)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            Serializer.Serialize(ms, packet);
            return ms.ToArray();
        }
    }

    public static Packet DeserializePacket(byte[] bytes)
    {
        using (MemoryStream ms = new MemoryStream(bytes))
        {
            return Serializer.Deserialize<Packet>(ms);
        }
    }

    // 호스트 <-> 빅 엔디언 (패킷 길이)
    public static int convertEndian(int value)
    {
        // The same call converts in both directions. On a little-endian device 1 becomes
        // 0x01000000, and on a big-endian device nothing changes.
        return IPAddress.HostToNetworkOrder(value);
    }

    // 이동 패킷 (Packet.move): id(int64), 위치, 방향(sbyte, x127), fieldID(int32), state(int32), moveSpeed(int16)
    // 작은 맵에서는 위치를 int16 픽셀로, 아니면 float 로 쓴다. 모두 빅 엔디언.
    public static byte[] MakeMovePacket(bool isSmallMap, long id, float x, float y, float dirX, float dirY, int fieldID, int state, int moveSpeed)
    {
        // The record is 24 bytes on a small map (8+2+2+1+1+4+4+2) and 28 bytes otherwise
        // (8+4+4+1+1+4+4+2).
        using (MemoryStream ms = new MemoryStream())
        {
            // BinaryWriter always writes little-endian, so each multi-byte value is swapped with
            // HostToNetworkOrder first and lands big-endian on little-endian devices.
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(IPAddress.HostToNetworkOrder(id));
            if (isSmallMap)
            {
                // Rounded to whole pixels. The cast to short keeps only the low 16 bits, so values
                // outside ±32767 wrap.
                bw.Write(IPAddress.HostToNetworkOrder((short)Mathf.RoundToInt(x)));
                bw.Write(IPAddress.HostToNetworkOrder((short)Mathf.RoundToInt(y)));
            }
            else
            {
                // The float's raw bits are swapped as an int, so the value is not converted.
                bw.Write(IPAddress.HostToNetworkOrder(BitConverter.SingleToInt32Bits(x)));
                bw.Write(IPAddress.HostToNetworkOrder(BitConverter.SingleToInt32Bits(y)));
            }
            // Direction is clamped to [-1, 1] and scaled by 127: -1 gives -127 and 0.5 gives 64,
            // which reads back as about 0.504.
            bw.Write((sbyte)Mathf.RoundToInt(Mathf.Clamp(dirX, -1f, 1f) * 127f));
            bw.Write((sbyte)Mathf.RoundToInt(Mathf.Clamp(dirY, -1f, 1f) * 127f));
            bw.Write(IPAddress.HostToNetworkOrder(fieldID));
            bw.Write(IPAddress.HostToNetworkOrder(state));
            // Only the low 16 bits of moveSpeed are sent.
            bw.Write(IPAddress.HostToNetworkOrder((short)moveSpeed));
            bw.Flush();
            return ms.ToArray();
        }
    }

    public static TMove ParseMovePacket(bool isSmallMap, byte[] bytes)
    {
        using (MemoryStream ms = new MemoryStream(bytes))
        {
            BinaryReader br = new BinaryReader(ms);
            TMove move = new TMove();
            move.id = IPAddress.NetworkToHostOrder(br.ReadInt64());
            if (isSmallMap)
            {
                // Positions from a small map come back as whole numbers.
                move.positionX = IPAddress.NetworkToHostOrder(br.ReadInt16());
                move.positionY = IPAddress.NetworkToHostOrder(br.ReadInt16());
            }
            else
            {
                move.positionX = BitConverter.Int32BitsToSingle(IPAddress.NetworkToHostOrder(br.ReadInt32()));
                move.positionY = BitConverter.Int32BitsToSingle(IPAddress.NetworkToHostOrder(br.ReadInt32()));
            }
            // Single bytes need no swap.
            move.directionX = br.ReadSByte() / 127f;
            move.directionY = br.ReadSByte() / 127f;
            move.fieldID = IPAddress.NetworkToHostOrder(br.ReadInt32());
            move.state = IPAddress.NetworkToHostOrder(br.ReadInt32());
            move.moveSpeed = IPAddress.NetworkToHostOrder(br.ReadInt16());
            return move;
        }
    }

    public class TileInfo
    {
        public int x;
        public int y;
        public int tileID;
    }

    // TField.itemTileBytes: 타일마다 x(int16), y(int16), tileID(int32), 빅 엔디언
    public static List<TileInfo> parseItmeTile(byte[] bytes)
    {
        List<TileInfo> list = new List<TileInfo>();
        if (bytes == null)
        {
            return list;
        }
        using (MemoryStream ms = new MemoryStream(bytes))
        {
            BinaryReader br = new BinaryReader(ms);
            // Each tile takes 8 bytes and any shorter tail is ignored: 20 bytes give 2 tiles and 4
            // unread bytes. Null input gives an empty list.
            while (ms.Length - ms.Position >= 8)
            {
                TileInfo info = new TileInfo();
                info.x = IPAddress.NetworkToHostOrder(br.ReadInt16());
                info.y = IPAddress.NetworkToHostOrder(br.ReadInt16());
                info.tileID = IPAddress.NetworkToHostOrder(br.ReadInt32());
                list.Add(info);
            }
        }
        return list;
    }

    #endregion
}
