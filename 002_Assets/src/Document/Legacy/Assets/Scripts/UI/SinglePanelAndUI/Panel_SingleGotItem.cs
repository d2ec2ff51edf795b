/*
 * Pops up an icon and message for an item gained or removed, or for a trophy, and hides itself
 * about two seconds later; each new call restarts the timer.
 */
using UnityEngine;

public class Panel_SingleGotItem : MonoBehaviour {
    private const string GOT_ITEM_STRING_FORMAT = "SingleStoryItemFound";
    private const string LOSE_ITEM_STRING_FORMAT = "SingleStoryItemRemoved";

    [SerializeField]
    private UISprite _icon;
    [SerializeField]
    private UILabel _text;
    private float _timer;

    public void GotItem(ResourceItem resItem, int count) {
        Refresh(resItem.iconName, resItem.name, count);
        // The sound plays only in single-story mode: revive items get the treasure box sound, and
        // other items get the item sound.
        Mode39Manager_SINGLE_STORY modeManager = Scene_Game.Get().room.modeManager as Mode39Manager_SINGLE_STORY;
        if (modeManager != null) {
            AudioController.Play(modeManager.reviveItemList.Contains(resItem) ? "SE_SINGLE_STORY_TREASURE_BOX" : "SE_SINGLE_STORY_GET_ITEM");
        }
    }

    public void GotTrophy() {
        Refresh("Olivia_Item_03", LocalizerUtility.Localized("Trophy"), 1);
        AudioController.Play("SE_SINGLE_STORY_GET_TROPHY");
    }

    private void Refresh(string spriteName, string itemName, int count) {
        InitTimer();
        _icon.spriteName = spriteName;
        _icon.MakePixelPerfect();
        _icon.transform.localScale = new Vector3(3, 3);
        // A count of zero or more uses the found message and a negative count uses the removed
        // one, with the item name inserted as the first format argument.
        _text.text = string.Format(LocalizerUtility.Localized(count >= 0 ? GOT_ITEM_STRING_FORMAT : LOSE_ITEM_STRING_FORMAT), itemName);
        gameObject.SetActive(true);
    }

    private void InitTimer() {
        _timer = 2f;
    }

    private void Update() {
        if (_timer > 0f) {
            _timer -= Time.deltaTime;
        }
        else {
            gameObject.SetActive(false);
        }
    }
}
