using System.Collections.Generic;
using UnityEngine;
using Global;

// 게임 문자열. 한 줄에 "키 = 값" ('#' 으로 시작하는 줄은 주석, 값 안의 \n 은 줄바꿈).
// PreStrings (Resources/PreStrings/PreStrings_{언어}) 는 패치 전에 쓰는 문자열이고,
// Initialize() 가 국가별 strings 에셋 (Global/{국가}/strings/Strings_{언어}) 의 전체 문자열을 그 위에 읽는다.
public class Localizer
{
    private static readonly Localizer _singleton = new Localizer();

    private Dictionary<string, string> _strings = new Dictionary<string, string>();

    public static Localizer Get()
    {
        return _singleton;
    }

    // 언어별 이미지 등이 있는 경로 ("Localizing/{언어}/").
    public static string LocalizingPath()
    {
        return string.Format("Localizing/{0}/", GlobalManager.Get().LanguageShortName());
    }

    public static string GetModeName(int mode)
    {
        return LocalizerUtility.Localized("Mode_" + mode);
    }

    public void Clear()
    {
        _strings.Clear();
    }

    public void PreInitialize(TextAsset textAsset)
    {
        if (textAsset == null)
        {
            Utility.LogWarning("PreStrings not found: " + GlobalManager.Get().LanguageShortName());
            return;
        }
        Parse(textAsset.text);
    }

    public void Initialize()
    {
        string path = GlobalUtility.GlobalAssetFullName("strings/Strings_" + GlobalManager.Get().LanguageShortName());
        string text = Utility.LoadResource<string>(path);
        if (text != null)
            Parse(text);
    }

    public bool TryGetString(string key, out string value)
    {
        return _strings.TryGetValue(key, out value);
    }

    private void Parse(string text)
    {
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; ++i)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;

            int index = line.IndexOf('=');
            if (index <= 0)
                continue;

            string key = line.Substring(0, index).Trim();
            string value = line.Substring(index + 1).Trim().Replace("\\n", "\n");
            _strings[key] = value;
        }
    }
}
