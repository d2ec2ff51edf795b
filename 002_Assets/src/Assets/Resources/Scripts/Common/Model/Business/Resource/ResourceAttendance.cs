/*
 * Builds one attendance board from its XML node. It reads the ID attribute, the Sprite child's
 * name, size and position attributes, and one stamp position for each Check element. The reset
 * period comes from the Loop child, defaults to the number of stamp positions and is never below
 * 1.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

// Global/{나라}/Attendance.xml 의 Attendance: 출석 이벤트 판 하나.
public class ResourceAttendance : ResourceBase
{
    public class SpriteInfo
    {
        public string spriteName;
        public Vector2 size;
        public Vector3 localPos;
    }

    //  Fields...
    public SpriteInfo spriteInfo = new SpriteInfo();
    public int loop;                                            // 며칠마다 처음부터 다시 찍는지
    public List<Vector3> checkPositions = new List<Vector3>();  // 날마다 도장 찍는 자리

    //  Constructors...
    private ResourceAttendance(int id) : base(id) { }

    //  Static methods...
    public static ResourceAttendance LoadFrom(XmlNode n)
    {
        // A missing or non-numeric ID attribute throws here.
        ResourceAttendance irsc = new ResourceAttendance(int.Parse(n.Attributes["ID"].InnerText));

        XmlNode spriteNode = n.SelectSingleNode("Sprite");
        irsc.spriteInfo.spriteName = Utility.GetAttributeText(spriteNode, "Name", string.Empty);
        irsc.spriteInfo.size = new Vector2(Utility.GetAttributeFloat(spriteNode, "Width", 0f), Utility.GetAttributeFloat(spriteNode, "Height", 0f));
        irsc.spriteInfo.localPos = new Vector3(Utility.GetAttributeFloat(spriteNode, "X", 0f), Utility.GetAttributeFloat(spriteNode, "Y", 0f), 0f);

        // The .//Check path matches Check elements at any depth under this node, in document
        // order, so the list follows the XML order.
        XmlNodeList checkNodes = n.SelectNodes(".//Check");
        for (int i = 0; i < checkNodes.Count; i++)
        {
            irsc.checkPositions.Add(new Vector3(Utility.GetAttributeFloat(checkNodes[i], "X", 0f), Utility.GetAttributeFloat(checkNodes[i], "Y", 0f), 0f));
        }

        // With 7 Check nodes and no Loop, the loop is 7. With no Check nodes and no Loop, it is 0
        // and becomes 1. A Loop of -3 also becomes 1.
        irsc.loop = Utility.GetChildInt(n, "Loop", irsc.checkPositions.Count);
        if (irsc.loop <= 0)
            irsc.loop = 1;

        return irsc;
    }
}
