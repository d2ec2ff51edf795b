/*
 * Builds the lobby entry for one game mode from XML. It holds the localized name, the requirement
 * and play-time keys (kept unlocalized), the party round count and the room-list bar style.
 * Missing children fall back to fixed defaults. The colors go through ColorOf, which accepts only
 * six hex digits.
 */
using System.Xml;
using UnityEngine;

// GameModes.xml 의 GameMode: 로비의 모드 정보와 방 목록 칸 모양.
public class ResourceGameMode : ResourceBase
{
    /// <summary>
    /// Both defaults are white. DifficultyFontColor also uses DEFAULT_EVENT_NAME_COLOR as its
    /// fallback.
    /// </summary>
    public static readonly Color DEFAULT_EVENT_NAME_COLOR = Color.white;
    public static readonly Color DEFAULT_EVENT_COUNT_COLOR = Color.white;

    //  Fields...
    public string reqLevel;         // 문자열 키 (Localized 로 보여준다)
    public string reqUserNum;
    public string playTime;
    public int partyModeRound;

    public string eventListBar;
    public string secretListBar;
    public Color eventNameFontColor;
    public Color eventCountFontColor;
    public bool eventSetborder;
    public bool isShowPublicRoomCount;
    public string difficultyString;
    public Color difficultyFontColor;

    //  Constructors...
    private ResourceGameMode(int id) : base(id) { }

    //  Static methods...
    public static ResourceGameMode LoadFrom(XmlNode n)
    {
        ResourceGameMode irsc = new ResourceGameMode(int.Parse(n.Attributes["ID"].InnerText));

        // Without a Name child, ID 5 uses the key Mode_5.
        irsc.name = LocalizerUtility.Localized(Utility.GetChildText(n, "Name", string.Format("Mode_{0}", irsc.id)));
        irsc.reqLevel = Utility.GetChildText(n, "ReqLevel", string.Empty);
        irsc.reqUserNum = Utility.GetChildText(n, "ReqUserNum", string.Empty);
        irsc.playTime = Utility.GetChildText(n, "PlayTime", string.Empty);
        // -1 when the PartyModeRound child is missing.
        irsc.partyModeRound = Utility.GetChildInt(n, "PartyModeRound", -1);

        irsc.eventListBar = Utility.GetChildText(n, "EventListBar", "m_event_nolimit_roomlist_bar");
        irsc.secretListBar = Utility.GetChildText(n, "SecretListBar", "m_roomlist_bar_a_n");
        irsc.eventNameFontColor = ColorOf(n, "EventNameFontColor", DEFAULT_EVENT_NAME_COLOR);
        irsc.eventCountFontColor = ColorOf(n, "EventCountFontColor", DEFAULT_EVENT_COUNT_COLOR);
        irsc.eventSetborder = Utility.GetChildBoolean(n, "EventSetBorder", true);
        irsc.isShowPublicRoomCount = Utility.GetChildBoolean(n, "ShowPublicRoomCount", true);
        irsc.difficultyString = Utility.GetChildText(n, "Difficulty", string.Empty);
        irsc.difficultyFontColor = ColorOf(n, "DifficultyFontColor", DEFAULT_EVENT_NAME_COLOR);

        return irsc;
    }

    // 색은 "ffaa00" 처럼 6자리 16진수
    private static Color ColorOf(XmlNode n, string childName, Color defaultColor)
    {
        string hex = Utility.GetChildText(n, childName, null);
        // Only a trimmed length of exactly 6 is converted. "#ffaa00" (7 characters), "fa0" and
        // eight-digit values fall back to the default.
        if (hex == null || hex.Trim().Length != 6)
            return defaultColor;

        return Utility.HexToColor(hex.Trim());
    }
}
