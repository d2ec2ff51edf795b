// 키로 게임 문자열을 찾는다. 없는 키는 키 그대로, 인자가 있으면 string.Format 으로 채운다.
public static class LocalizerUtility
{
    public static string Localized(string key, params object[] args)
    {
        if (key == null)
            return string.Empty;

        string value;
        if (!Localizer.Get().TryGetString(key, out value))
            value = key;

        if (args != null && args.Length > 0)
            value = string.Format(value, args);
        return value;
    }

    public static string L(string key, params object[] args)
    {
        return Localized(key, args);
    }
}
