/*
 * Builds the single-story result screen on top of the shared result panel. Initialize runs the
 * base setup and places the local player's model on the podium. The SingleStorySetting override
 * caches the mode info, then adds a trophy goal entry and one entry per revive item. SetTextUI
 * reads that cached modeInfo for the episode name, so SingleStorySetting has to have run before
 * Refresh.
 */
using System.Collections.Generic;
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class Panel_SingleStoryResult : Panel_ResultBase
{
    [SerializeField]
    private Text _modeName;

    [SerializeField]
    private Image _podiumStory;

	[SerializeField]
	private GameObject _expLight;

	[SerializeField]
	private GameObject _goldLight;

    private Mode39Manager_SINGLE_STORY.ModeInfo modeInfo;

    private readonly Vector3 playerPos = new Vector3(0, 125, 0);

    public override void Initialize(RoomResultData roomResultData)
    {
        base.Initialize(roomResultData);
        SetPlayer();
    }

    public override void Refresh()
    {
        base.Refresh();
        SetTextUI();
    }

    private void SetTextUI()
    {
        TPlayer player = _roomResultData.MyTPlayer;
        // Episode is zero-based but the key is one-based: episode 0 looks up SingleStory_Episode1.
        _modeName.text = LocalizerUtility.Localized(string.Format("SingleStory_Episode{0}", modeInfo.episode + 1));
		// In single mode both reward rows are hidden instead of being filled with numbers.
		if (Constants.SINGLEMODE)
		{
			_expLight.SetActive(false);
			_goldLight.SetActive(false);
		}
		else
		{
	        SetNumberText(_expLight, player.gameResult.exp);
	        SetNumberText(_goldLight, player.gameResult.gold);
		}
	    // Runs in both branches, passing child 1 of each reward row as the place for bonus data.
	    CheckBounsData (player, _expLight.transform.GetChild(1), _goldLight.transform.GetChild(1));
    }

    private void SetPlayer()
    {
        TPlayer player = _roomResultData.MyTPlayer;
        CreateResultPlayer(player, playerPos, _podiumStory.transform);
    }

    protected override void SingleStorySetting()
    {
        Mode39Manager_SINGLE_STORY modeManager = (Mode39Manager_SINGLE_STORY)Scene_Game.Get().room.modeManager;
        modeInfo = modeManager.GetModeInfo();
        CreateResultImageGoal("Olivia_Item_03", modeInfo.trophy, modeInfo.maxTrophy);
        List<ResourceItem> list = modeManager.reviveItemList;
        for (int i = 0; i < list.Count; i++)
        {
            ResourceItem item = list[i];
            int count = 0;
            // A revive item missing from the inventory is shown with a count of 0.
            if (modeInfo.inventoryItems.ContainsKey(item.id)) count = modeInfo.inventoryItems[item.id];
            CreateResultImageData(item.iconName, count);
        }
    }

    protected override void ArriveTimeActiveSetting(string name)
    {
        CreateResultTextData(name, _roomResultData.PlayTime);
    }
}
