/*
 * Builds one dialog line from XML: the localized speaker name and content, the raw face image
 * name, the action after the line, the pause time (default 0) and any answer choices. Each
 * Selection element below the node becomes a choice. Its inner text is localized and its Action
 * attribute is parsed with the same rule as the dialog's own action.
 */
using System;
using System.Collections.Generic;
using System.Xml;

// Dialogs.xml 의 Dialog: NPC 대사 하나와, 대사 뒤 (또는 고른 답 뒤) 에 할 일.
public class ResourceDialog : ResourceBase
{
    /// <summary>
    /// The members have implicit values 0 to 6 in this order, and ActionOf also accepts those
    /// numbers. Reordering the members changes what numeric text means.
    /// </summary>
    public enum Action
    {
        None,
        NextStep,
        ExitGame,
        CameraToNPC,
        CameraReset,
        Respawn,
        ReturnToHome,
    }

    public class Selection
    {
        public string text;
        public Action action;
    }

    //  Fields...
    public string image;        // 말하는 NPC 의 얼굴 그림
    public string content;
    public Action action;
    public float pauseTime;     // 0 보다 크면 대사 동안 멈춘다
    public List<Selection> selections = new List<Selection>();

    //  Constructors...
    private ResourceDialog(int id) : base(id) { }

    //  Static methods...
    public static ResourceDialog LoadFrom(XmlNode n)
    {
        ResourceDialog irsc = new ResourceDialog(int.Parse(n.Attributes["ID"].InnerText));

        irsc.name = LocalizerUtility.Localized(Utility.GetChildText(n, "Name", string.Empty));
        irsc.image = Utility.GetChildText(n, "Image", string.Empty);
        irsc.content = LocalizerUtility.Localized(Utility.GetChildText(n, "Content", string.Empty));
        irsc.action = ActionOf(Utility.GetChildText(n, "Action", null));
        irsc.pauseTime = Utility.GetChildFloat(n, "PauseTime", 0f);

        XmlNodeList selectionNodes = n.SelectNodes(".//Selection");
        for (int i = 0; i < selectionNodes.Count; i++)
        {
            Selection selection = new Selection();
            // InnerText joins the text of all nodes under the Selection element, and that result
            // is used as the localization key.
            selection.text = LocalizerUtility.Localized(selectionNodes[i].InnerText);
            selection.action = ActionOf(Utility.GetAttributeText(selectionNodes[i], "Action", null));
            irsc.selections.Add(selection);
        }

        return irsc;
    }

    /// <summary>
    /// Missing or unparsable text gives None. Other text is trimmed and matched case-insensitively.
    /// " nextstep " gives NextStep, and the numeric text "2" gives ExitGame.
    /// </summary>
    private static Action ActionOf(string text)
    {
        Action action;
        if (text == null || !Enum.TryParse(text.Trim(), true, out action))
            return Action.None;

        return action;
    }
}
