/*
 * Older single-story result screen. initialize reads the current room, its single-story mode
 * manager, the local player and the mode info, in that order, because each later refresh reads
 * these fields. It then fills labels for the clear text, gold, exp and play time. Finally it
 * stacks a trophy row and one row per revive item downward between two divider lines.
 */
using sylefen;
using UnityEngine;

public class Panel_SingleStoryResult_Old : MonoBehaviour
{
    [SerializeField]
    private UILabel _record;
    [SerializeField]
    private UISprite _longLineAbove;
    [SerializeField]
    private UISprite _longLineBottom;
    [SerializeField]
    private SingleStoryResultItem _singleStoryResultItemPrefab;

    [SerializeField]
    private UILabel _clear;
    [SerializeField]
    private UILabel _mineral;
    [SerializeField]
    private UILabel _exp;

    private SingleStoryResultItem[] _inventory;

    private Room _room;
    private TPlayer _myTPlayer;
    private Mode39Manager_SINGLE_STORY.ModeInfo _info;
    private Mode39Manager_SINGLE_STORY _modeManager;

    /// <summary>
    /// Both offsets are 45 units downward: the step after the trophy row uses SMALL_DELTA, and each
    /// item row uses DELTA.
    /// </summary>
    private static Vector3 DELTA = new Vector3(0f, -45f, 0f);
    private static Vector3 SMALL_DELTA = new Vector3(0f, -45f, 0f);

    public void initialize()
    {
        _room = GameManager.Get().room;
        _modeManager = _room.modeManager as Mode39Manager_SINGLE_STORY;
        _myTPlayer = _room.myTPlayer;
        _info = _modeManager.GetModeInfo();
        RefreshCommon();
        RefreshRecord();
        RefreshInventory();
        var chatManager = Scene_Game.Get().chattingManager;
        chatManager.SetOneLineUI();
        
    }

    private void RefreshCommon()
    {
        _clear.text = LocalizerUtility.Localized("SingleStoryClear");
        _mineral.text = _room.myTPlayer.gameResult.gold.ToString();
        _exp.text = _room.myTPlayer.gameResult.exp.ToString();
    }


    private void RefreshRecord()
    {
        _record.text = _modeManager.GetPlayTime();
    }

    private void RefreshInventory()
    {
        int itemListSize = _modeManager.reviveItemList.Count;
        // One slot for each revive item, plus slot 0 for the trophy row.
        _inventory = new SingleStoryResultItem[itemListSize + 1];

        // Rows start one step below the upper divider line.
        Vector3 delta = _longLineAbove.transform.localPosition + DELTA;
        var list = _modeManager.reviveItemList;

        // Trophy
        var item = Instantiate(_singleStoryResultItemPrefab) as SingleStoryResultItem;
        // SetParent keeps world scale by default, so the scale is reset to one afterwards to keep
        // rows at unit scale under this panel.
        item.transform.SetParent(transform);
        item.transform.localScale = Vector3.one;
        item.InitializeTrophy(_info.trophy, _info.maxTrophy);
        item.transform.localPosition = delta;
        _inventory[0] = item;
        delta += SMALL_DELTA;

        for (int i = 0; i < list.Count; i++)
        {
            var itemBase = list[i];
            int count = 0;
            // Items absent from the inventory show a count of 0.
            if (_info.inventoryItems.ContainsKey(itemBase.id)) count = _info.inventoryItems[itemBase.id];
            var resultItem = Instantiate(_singleStoryResultItemPrefab) as SingleStoryResultItem;
            resultItem.transform.SetParent(transform);
            resultItem.transform.localScale = Vector3.one;
            resultItem.Initialize(itemBase, count);
            resultItem.transform.localPosition = delta;
            _inventory[i + 1] = resultItem;
            delta += DELTA;
        }

        // Example: with 2 revive items and the upper line at y 0, the rows sit at -45, -90 and
        // -135. delta ends at -180, and the 10-unit lift puts the bottom line at -170.
        delta += new Vector3(0, 10);
        _longLineBottom.transform.localPosition = delta;
    }
}
