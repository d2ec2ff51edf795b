/*
 * Resolves the service nation and the game language and stores both in PlayerPrefs. The nation
 * getter calls GetRegion the first time, while the cached value is still None. GetRegion takes the
 * saved value if there is one; otherwise it picks a nation from the device language. The language
 * getter reads PlayerPrefs on every access, and when nothing is saved it falls back to the device
 * language without storing it. Both setters write the value and save at once, and the short-name
 * helpers read these getters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Global
{
    // 서비스 국가와 게임 언어. 둘 다 PlayerPrefs 에 저장된다 ("NATION", "LANGUAGE", 고르기 전에는 -1).
    public class GlobalManager
    {
        private const string NATION_KEY = "NATION";
        private const string LANGUAGE_KEY = "LANGUAGE";

        private static readonly GlobalManager _singleton = new GlobalManager();

        // 패치 때 글로벌 (국가별) 에셋만 받는다.
        public bool loadGlobalAssetOnly = false;

        /// <summary>
        /// None means not yet resolved; GetRegion assigns a value in every branch, so the getter
        /// calls it only once.
        /// </summary>
        private Nations _nation = Nations.None;

        public static GlobalManager Get()
        {
            return _singleton;
        }

        public Nations nation
        {
            get
            {
                if (_nation == Nations.None)
                    GetRegion();
                return _nation;
            }
            set
            {
                _nation = value;
                // PlayerPrefs.Save writes to disk immediately, so the choice survives the app
                // being closed before Unity's own save.
                PlayerPrefs.SetInt(NATION_KEY, (int)value);
                PlayerPrefs.Save();
            }
        }

        public Language language
        {
            get
            {
                // A stored -1 means no language was chosen yet; because the fallback is not
                // cached, a change of device language shows on the next read until a language is
                // set.
                int saved = PlayerPrefs.GetInt(LANGUAGE_KEY, -1);
                return saved == -1 ? LanguageOfSystem() : (Language)saved;
            }
            set
            {
                PlayerPrefs.SetInt(LANGUAGE_KEY, (int)value);
                PlayerPrefs.Save();
            }
        }

        // 저장된 국가가 없으면 기기 언어로 정한다.
        public void GetRegion()
        {
            // A saved nation always takes priority over the device language.
            int saved = PlayerPrefs.GetInt(NATION_KEY, -1);
            if (saved != -1)
            {
                _nation = (Nations)saved;
                return;
            }

            // Example: on a Japanese device with nothing saved, the nation becomes INTERNATIONAL,
            // while LanguageOfSystem gives JAPANESE. A Korean device gives KOREA.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    _nation = Nations.KOREA;
                    break;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseTraditional:
                    _nation = Nations.TAIWAN;
                    break;
                case SystemLanguage.English:
                    _nation = Nations.USA;
                    break;
                default:
                    _nation = Nations.INTERNATIONAL;
                    break;
            }
            Utility.Log("Region: " + _nation);
        }

        /// <summary>
        /// KOREA, TAIWAN and USA each get a single language; INTERNATIONAL and any other nation
        /// fall to default and get English, Japanese and Thai in that order.
        /// </summary>
        public List<Language> GetUsableLanguage(Nations nation)
        {
            List<Language> languages = new List<Language>();
            switch (nation)
            {
                case Nations.KOREA:
                    languages.Add(Language.KOREAN);
                    break;
                case Nations.TAIWAN:
                    languages.Add(Language.CHINESE_TRADITIONAL);
                    break;
                case Nations.USA:
                    languages.Add(Language.ENGLISH);
                    break;
                default:
                    languages.Add(Language.ENGLISH);
                    languages.Add(Language.JAPANESE);
                    languages.Add(Language.THAI);
                    break;
            }
            return languages;
        }

        public string NationShortName()
        {
            return GlobalUtility.ShortName(nation);
        }

        public string LanguageShortName()
        {
            return GlobalUtility.ShortName(language);
        }

        /// <summary>
        /// Both Chinese system languages map to CHINESE_TRADITIONAL, and any language not listed
        /// maps to ENGLISH.
        /// </summary>
        private Language LanguageOfSystem()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    return Language.KOREAN;
                case SystemLanguage.Japanese:
                    return Language.JAPANESE;
                case SystemLanguage.Thai:
                    return Language.THAI;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseTraditional:
                    return Language.CHINESE_TRADITIONAL;
                default:
                    return Language.ENGLISH;
            }
        }
    }
}
