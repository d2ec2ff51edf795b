/*
 * Reads a ladder tier table from XML into two lists, personal and clan, each keeping the XML's
 * document order. Each Tier holds a name, numeric border, top and rank, and optional sub-tiers.
 * Personal tiers take their colors from 0–255 RGB attributes, and their sub-tiers copy the
 * parent's colors. Clan tiers and their sub-tiers all use white.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class ResourceLadderTier : ResourceBase
{
    /// <summary>
    /// semiTiers is null at construction; LoadFrom assigns the list built from the SemiTier
    /// children.
    /// </summary>
    public class Tier
    {
        public string name;
        public int border;
        public List<Tier> semiTiers;
        public Color lightColor;
        public Color textColor;
        public int top;
        public int rank;

        public Tier(string name, int border, int top, int rank, Color lightColor, Color textColor, List<Tier> semiTiers = null)
        {
            this.name = name;
            this.border = border;
            this.rank = rank;
            this.semiTiers = semiTiers;
            this.lightColor = lightColor;
            this.textColor = textColor;
            this.top = top;
        }
    }
    
    public List<Tier> personal = new List<Tier>();
    
    public List<Tier> clan = new List<Tier>();

    //  Constructors...
    public ResourceLadderTier(int id) : base(id) { }

    //  Static methods...
    public static ResourceLadderTier LoadFrom(XmlNode n)
    {
        // The No attribute gives the id. The Personal and Clan elements must exist for the load to
        // succeed.
        ResourceLadderTier irsc = new ResourceLadderTier(int.Parse(n.Attributes["No"].InnerText));

        XmlNode personalInfo = n.SelectSingleNode(".//Personal");
        XmlNodeList personalTiers = personalInfo.SelectNodes(".//Tier");
        for(int i = 0 ; i < personalTiers.Count ; ++i)
        {
            XmlNode tierNode = personalTiers[i];
            string name = Utility.GetChildText(tierNode, "Name", string.Empty);
            // Border, Top and Rank are read as text with the default "-1". A missing element
            // therefore gives -1, while non-numeric text throws.
            int border = int.Parse(Utility.GetChildText(tierNode, "Border", "-1"));
            int top = int.Parse(Utility.GetChildText(tierNode, "Top", "-1"));
            int rank = int.Parse(Utility.GetChildText(tierNode, "Rank", "-1"));
            
            XmlNode lightColorNode = tierNode.SelectSingleNode(".//LightColor");
            // Each channel is divided by 255 and alpha is 1. Example: r=255 g=128 b=0 gives (1,
            // about 0.502, 0).
            Color lightColor = new Color(float.Parse(Utility.GetAttributeText(lightColorNode, "r"))/255f, float.Parse(Utility.GetAttributeText(lightColorNode, "g"))/255f, float.Parse(Utility.GetAttributeText(lightColorNode, "b"))/255f);
            
            XmlNode textColorNode = tierNode.SelectSingleNode(".//TextColor");
            Color textColor = new Color(float.Parse(Utility.GetAttributeText(textColorNode, "r"))/255f, float.Parse(Utility.GetAttributeText(textColorNode, "g"))/255f, float.Parse(Utility.GetAttributeText(textColorNode, "b"))/255f);

            Tier tier = new Tier(name, border, top, rank, lightColor, textColor);

            // .//SemiTier searches the whole subtree of this Tier element.
            XmlNodeList semiTierNodes = tierNode.SelectNodes(".//SemiTier");
            if(semiTierNodes != null)
            {
                List<Tier> semiTiers = new List<Tier>();
                for(int j = 0 ; j < semiTierNodes.Count ; ++j)
                {
                    XmlNode semiTierNode = semiTierNodes[j];
                    string semiName = Utility.GetChildText(semiTierNode, "Name", string.Empty);
                    int semiBorder = int.Parse(Utility.GetChildText(semiTierNode, "Border", "-1"));
                    int semiTop = int.Parse(Utility.GetChildText(semiTierNode, "Top", "-1"));
                    int semiRank = int.Parse(Utility.GetChildText(semiTierNode, "Rank", "-1"));

                    // 컬러는 섞을수 없으니 무시
                    semiTiers.Add(new Tier(semiName, semiBorder, semiTop, semiRank, lightColor, textColor));
                }
                // Assigned even when there are no SemiTier children, which leaves an empty list
                // rather than null.
                tier.semiTiers = semiTiers;
            }

            irsc.personal.Add(tier);
        }
        
        XmlNode clanInfoInfo = n.SelectSingleNode(".//Clan");
        XmlNodeList clanTiers = clanInfoInfo.SelectNodes(".//Tier");
        for(int i = 0 ; i < clanTiers.Count ; ++i)
        {
            XmlNode tierNode = clanTiers[i];
            string name = Utility.GetChildText(tierNode, "Name", string.Empty);
            int border = int.Parse(Utility.GetChildText(tierNode, "Border", "-1"));
            int top = int.Parse(Utility.GetChildText(tierNode, "Top", "-1"));
            int rank = int.Parse(Utility.GetChildText(tierNode, "Rank", "-1"));
            // Clan tiers read no color elements and use white for both colors.
            Tier tier = new Tier(name, border, top, rank , Color.white, Color.white);

            XmlNodeList semiTierNodes = tierNode.SelectNodes(".//SemiTier");
            if(semiTierNodes != null)
            {
                List<Tier> semiTiers = new List<Tier>();
                for(int j = 0 ; j < semiTierNodes.Count ; ++j)
                {
                    XmlNode semiTierNode = semiTierNodes[j];
                    string semiName = Utility.GetChildText(semiTierNode, "Name", string.Empty);
                    int semiBorder = int.Parse(Utility.GetChildText(semiTierNode, "Border", "-1"));
                    int semiTop = int.Parse(Utility.GetChildText(semiTierNode, "Top", "-1"));
                    int semiRank = int.Parse(Utility.GetChildText(semiTierNode, "Rank", "-1"));
                    
                    // 컬러는 섞을수 없으니 무시
                    semiTiers.Add(new Tier(semiName, semiBorder, semiTop, semiRank, Color.white, Color.white));
                }
                tier.semiTiers = semiTiers;
            }

            irsc.clan.Add(tier);
        }

        return irsc;
    }
}
