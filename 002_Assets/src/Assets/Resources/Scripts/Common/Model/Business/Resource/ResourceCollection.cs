/*
 * Builds one skin-collection group from XML. The name, description and reward text are each looked
 * up through LocalizerUtility.Localized. Every Skin element below the node adds an entry with its
 * item ID and blinder sprite, position and size.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

// Collections.xml 의 Collection: 스킨 도감의 묶음 하나. 묶음의 스킨을 다 모으면 보상을 받는다.
public class ResourceCollection : ResourceBase
{
    /// <summary>
    /// One slot in the collection, filled in from a Skin element's attributes.
    /// </summary>
    public class Skin
    {
        public int itemID;
        public string blinderSpriteName;    // 아직 없는 스킨을 가리는 그림
        public Vector3 blinderColliderPos;  // 가린 그림을 누르는 자리
        public Vector3 blinderColliderSize;
    }

    //  Fields...
    public string desc;
    public string rewardDesc;
    public string spriteName;
    public bool isExcluded;
    public List<Skin> skins = new List<Skin>();

    //  Constructors...
    public ResourceCollection(int id) : base(id) { }

    //  Static methods...
    public static ResourceCollection LoadFrom(XmlNode n)
    {
        ResourceCollection irsc = new ResourceCollection(int.Parse(n.Attributes["ID"].InnerText));

        // The child text itself is used as the localization key. Without the child, a key is built
        // from the ID: for ID 12 the name key is _collection_12_name.
        irsc.name = LocalizerUtility.Localized(Utility.GetChildText(n, "Name", string.Format("_collection_{0}_name", irsc.id)));
        irsc.desc = LocalizerUtility.Localized(Utility.GetChildText(n, "Desc", string.Format("_collection_{0}_desc", irsc.id)));
        irsc.rewardDesc = LocalizerUtility.Localized(Utility.GetChildText(n, "RewardDesc", string.Format("_collection_{0}_reward", irsc.id)));
        irsc.spriteName = Utility.GetChildText(n, "Sprite", string.Empty);
        irsc.isExcluded = Utility.GetChildBoolean(n, "Excluded", false);

        // The .//Skin path matches at any depth under this node, and the skins list keeps document
        // order.
        XmlNodeList skinNodes = n.SelectNodes(".//Skin");
        for (int i = 0; i < skinNodes.Count; i++)
        {
            Skin skin = new Skin();
            // A missing ItemID attribute gives -1.
            skin.itemID = Utility.GetAttributeInt(skinNodes[i], "ItemID", -1);
            skin.blinderSpriteName = Utility.GetAttributeText(skinNodes[i], "Blinder", string.Empty);
            // Position and size both come from attributes on the Skin element and keep z at 0.
            skin.blinderColliderPos = new Vector3(Utility.GetAttributeFloat(skinNodes[i], "X", 0f), Utility.GetAttributeFloat(skinNodes[i], "Y", 0f), 0f);
            skin.blinderColliderSize = new Vector3(Utility.GetAttributeFloat(skinNodes[i], "Width", 0f), Utility.GetAttributeFloat(skinNodes[i], "Height", 0f), 0f);
            irsc.skins.Add(skin);
        }

        return irsc;
    }
}
