/*
 * Pops up a summary of a saved single-story run: map name, progress, play time, revive items and
 * trophy count, all taken from the mode manager passed to Init. Init must run before OnShow.
 * OnShow fetches the mode info and only then calls Refresh and shows the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using sylefen;

public class Panel_LoadData : MonoBehaviour {
    [SerializeField]
    private UILabel mapName;
    [SerializeField]
    private UILabel progress;
    [SerializeField]
    private UILabel playTime;
    [SerializeField]
    private GameObject reviveItems;
    [SerializeField]
    private UILabel coinCurrentAmount;
    [SerializeField]
    private UILabel coinTotalAmount;

    private Mode39Manager_SINGLE_STORY _modeManager;
    private Mode39Manager_SINGLE_STORY.ModeInfo _modeinfo;
    private List<ResourceItem> _reviveItemList;
    private List<InventoryItemPrefab> _reviveitems = new List<InventoryItemPrefab>();

    public void Init(Mode39Manager_SINGLE_STORY modeManager) {
        _modeManager = modeManager;
    }

    public void OnShow(bool isLobby) {
        // An already visible panel is left as it is, without a refresh.
        if(Utility.IsActive(this) == true) return;

        _modeinfo = _modeManager.GetModeInfo();
        // Missing mode info or no saved data leaves the panel hidden.
        if(_modeinfo == null || !_modeinfo.hasSaveData) return;

        Refresh();
        Utility.SetActive(this, true);
    }

    private void Refresh() {
        ResourceMap map = ResourceManager.Get().getMapByID(_modeinfo.startMap);
        mapName.text = map == null ? string.Empty : map.name;
        progress.text = _modeinfo.progressPercent.ToString();

        playTime.text = _modeManager.GetPlayTime();

        // Destroys the item objects from the previous refresh and clears the list, so repeated
        // shows do not stack copies under reviveItems.
        for(int i = 0; i < _reviveitems.Count; i++) {
            InventoryItemPrefab reviveIVTP = _reviveitems[i];
            Object.DestroyImmediate(reviveIVTP.gameObject);
        }

        _reviveitems.Clear();
        _reviveItemList = _modeManager.reviveItemList;
        if (_reviveItemList != null)
        {
            for (int i = 0; i < _reviveItemList.Count; i++)
            {
                ResourceItem reviveItem = _reviveItemList[i];
                InventoryItemPrefab itemObj = Object.Instantiate(Scene_Game.Get().InventoryItemPrefab);
                itemObj.transform.SetParent(reviveItems.transform);
                itemObj.transform.localScale = Vector3.one;
                itemObj.transform.localPosition = Vector3.zero;
                Utility.SetActive(itemObj, true);
                InventoryItemPrefab itemPrefab = itemObj.GetComponent<InventoryItemPrefab>();
                itemPrefab.Init(reviveItem, InventoryItemPrefab.PrefabType.REVIVE_ITEM_UI_IN_LOAD_DATA, true);
                // Each item is created under reviveItems at local zero and passed to the mode
                // manager. It is then tracked in _reviveitems for the next cleanup.
                _modeManager.SetLoadDataReviveItemUI(itemPrefab, true);
                _reviveitems.Add(itemPrefab);
            }
        }
        coinCurrentAmount.text = _modeinfo.savedTrophy.ToString();
        // Trophy text is split across two labels: saved 3 with max 10 shows "3" and "/10".
        coinTotalAmount.text = "/" + _modeinfo.maxTrophy;
    }

    public void OnClickCancel() {
        Utility.SetActive(this, false);
    }
}
