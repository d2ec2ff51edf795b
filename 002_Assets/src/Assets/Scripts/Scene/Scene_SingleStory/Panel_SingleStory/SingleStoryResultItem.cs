/*
 * Fills one result row either as an item with its count or as a trophy with count and maximum,
 * toggling which labels are visible for each kind.
 */
using UnityEngine;

public class SingleStoryResultItem : MonoBehaviour 
{
    /// <summary>
    /// With maxCount 10, RefreshTrophy shows "/ 10" next to the count label.
    /// </summary>
    private const string MAX_COUNT_FORMAT = "/ {0}";

    [SerializeField]    private UISprite _icon;
    [SerializeField]    private UILabel _nameLabel;
    [SerializeField]    private UILabel _trophyCount;
    [SerializeField]    private UILabel _trophyMaxCount;
    [SerializeField]    private UILabel _itemCountX;
    [SerializeField]    private UILabel _itemCount;

    ResourceItem _resItem;
	public SingleStoryResultItem() 
    {
	
	}

    public void Initialize( ResourceItem resItem , int count )
    {
        _resItem = resItem;

        Refresh( count );
    }

    public void InitializeTrophy( int count , int maxCount )
    {
        RefreshTrophy( count , maxCount );
    }

    /// <summary>
    /// Needs _resItem set by Initialize; the trophy labels are hidden, and the x label and count
    /// are shown.
    /// </summary>
    void Refresh( int count )
    {
        _nameLabel.text = _resItem.name;
        _icon.spriteName = _resItem.iconName;

        Utility.SetActive( _trophyCount , false );
        Utility.SetActive( _trophyMaxCount , false );
        Utility.SetActive( _itemCount , true );
        Utility.SetActive( _itemCountX , true );
        _itemCount.text = count.ToString();
    }

    /// <summary>
    /// Uses a localized name and a fixed sprite instead of item data, so _resItem is not needed.
    /// </summary>
    void RefreshTrophy( int count , int maxCount )
    {
        _nameLabel.text = LocalizerUtility.Localized( "Trophy" );
        _icon.spriteName = "Olivia_Item_03";

        Utility.SetActive( _trophyCount , true );
        Utility.SetActive( _trophyMaxCount , true );
        Utility.SetActive( _itemCount , false );
        Utility.SetActive( _itemCountX , false );
        _trophyCount.text = count.ToString();
        _trophyMaxCount.text = string.Format( MAX_COUNT_FORMAT , maxCount );
    }
}
