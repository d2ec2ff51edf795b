/*
 * Converts nation and language enums into the short codes used in resource paths, and converts
 * language codes back into languages. The two tables cover only the exceptions: an enum name that
 * is not in a table falls back to its own name in lower case. ShortNameToLanguage runs ShortName
 * in reverse, so it agrees with whatever both tables produce.
 */
using System;
using System.Collections.Generic;

namespace Global
{
    public static class GlobalUtility
    {
        private static readonly Dictionary<string, string> NATION_SHORT_NAMES = new Dictionary<string, string>
        {
            { "KOREA", "kr" },
            { "TAIWAN", "tw" },
            { "USA", "us" },
            { "INTERNATIONAL", "global" },
        };

        private static readonly Dictionary<string, string> LANGUAGE_SHORT_NAMES = new Dictionary<string, string>
        {
            { "KOREAN", "ko" },
            { "ENGLISH", "en" },
            { "JAPANESE", "ja" },
            { "THAI", "th" },
            { "CHINESE", "zh" },
            { "CHINESE_TRADITIONAL", "zh_TW" },
            { "TAIWANESE", "zh_TW" },
        };

        // 나라별 리소스: Resources/Global/{나라}/{name}
        public static string GlobalAssetFullName(string name)
        {
            // The path has the form "Global/{nation code}/{name}". The nation code comes from the
            // GlobalManager instance, so that instance must exist before this is called.
            return string.Format("Global/{0}/{1}", GlobalManager.Get().NationShortName(), name);
        }

        public static string ShortName(Nations nation)
        {
            string shortName;
            string key = nation.ToString().ToUpperInvariant();
            // A value missing from the table falls back to its lower-case name, so Nations.None
            // becomes "none".
            return NATION_SHORT_NAMES.TryGetValue(key, out shortName) ? shortName : key.ToLowerInvariant();
        }

        public static string ShortName(Language language)
        {
            string shortName;
            string key = language.ToString().ToUpperInvariant();
            // Both CHINESE_TRADITIONAL and TAIWANESE map to "zh_TW". Only CHINESE_TRADITIONAL
            // exists in the Language enum, so it is the one that produces that code.
            return LANGUAGE_SHORT_NAMES.TryGetValue(key, out shortName) ? shortName : key.ToLowerInvariant();
        }

        public static Language ShortNameToLanguage(string shortName)
        {
            foreach (Language language in Enum.GetValues(typeof(Language)))
            {
                // The match ignores case, so "zh_tw" finds CHINESE_TRADITIONAL. An unknown code
                // falls through to default(Language), which is KOREAN because KOREAN = 0.
                if (string.Equals(ShortName(language), shortName, StringComparison.OrdinalIgnoreCase))
                {
                    return language;
                }
            }
            return default(Language);
        }
    }
}
