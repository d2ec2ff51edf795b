/*
 * Top bar UI showing the scene title or logo, both currencies and an event item count. It keeps
 * one static instance set in Awake and cleared in OnDestroy, so Get returns null when no top bar
 * is loaded. Start fills the title and money once; other code must call the Refresh methods after
 * values change. Buttons open the settings scene, the shop and offer popups, or pass back presses
 * to the current scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using sylefen;

public class Topbar : MonoBehaviour 
{
  private static Topbar _singleton;

  [SerializeField]
  private Text _sceneName;
  
  [SerializeField]
  private Text _mineral;

  [SerializeField]
  private Text _gas;

  [SerializeField]
  private Image _event;

  [SerializeField]
  private Button _eventNotcieButton;
  
  [SerializeField]
  private Image _logo;
  
  [SerializeField]
  private bool _enableLogo;

  public static Topbar Get()
  {
    return _singleton;
  }

  void Awake()
  {
    _singleton = this;
  }

  void OnDestroy()
  {
    _singleton = null;
  }

  // Use this for initialization
  void Start()
  {
    RefreshTitle();
    RefreshMoney();
  }

  public void SetSceneName(string sceneName)
  {
    // Setting a name always switches the logo off, so the text is shown.
    _enableLogo = false;
    _sceneName.text = sceneName;

    RefreshTitle();
  }

  public void RefreshTitle()
  {
    // Logo and scene name are exclusive: exactly one of them is active.
    Utility.SetActive(_logo, _enableLogo);
    Utility.SetActive(_sceneName, !_enableLogo);
  }

  public void RefreshMoney()
  {
    // Mineral shows gameMoney and gas shows cashMoney from the player's private data.
    _mineral.text = GameManager.Get().myPlayer.tplayer.@private.gameMoney.ToString();
    _gas.text = GameManager.Get().myPlayer.tplayer.@private.cashMoney.ToString();    
  }
  
  public void RefreshEvent(bool isEventTab)
  {
    // Expects the event object's first child to be the icon Image and its second child the count
    // Text.
    var eventIcon = _event.transform.GetChild(0).GetComponent<Image>();
    var eventCountText = _event.transform.GetChild(1).GetComponent<Text>();
    Utility.SetActive(_event, isEventTab);
    if (isEventTab)
    {
      //이벤트 아이템 id
      int itemId = 6012;
      
      // The icon comes from this item's money texture and is resized to the sprite's own size.
      eventIcon.sprite = ResourceManager.Get().getItemByID(itemId).MoneyTexture.ToSprite();
      eventIcon.SetNativeSize();
      
      var myPlayer = GameManager.Get().myPlayer;
      // With no player, the count text is left as it was.
      if(myPlayer != null)
      {
        var eventItem = myPlayer.getItem(itemId);
        if (eventItem != null)
        {
          eventCountText.text = eventItem.count.ToString();
        }
        else
        {
          // The item is not owned, so the count shows 0.
          eventCountText.text = "0";
        }
      }
      // Whether the notice button shows depends on the current event.
      Utility.SetActive(_eventNotcieButton, Constants.EventKey.isShowEventNoticeButton(GameManager.Get().CurrentEvent));
    }
  }

  public void OnClickSetting()
  {
    AwesomeSceneManager.Get().Load("Scene_Setting");
  }

  public void OnClickCashCharge()
  {
    Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Gas>(PopupManager.Type.Popup_Gas, true, true);
  }

  public void OnClickMineralCharge()
  {
    Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Mineral>(PopupManager.Type.Popup_Mineral, true, true);
  }

  public void OnClickFreeGas()
  {
    Singleton<PopupManager>.Get().OpenFromPrefab<Popup_OfferWall>(PopupManager.Type.Popup_OfferWall, true, true);
  }

  public void OnClickBackBtn()
  {
    // Back is handled by whatever scene is current in GameManager.
    GameManager.Get().currentScene.OnBack();
  }

  public void OnClickEventNoticeButton()
  {
    Popup_Image_OneBtn.Show(Constants.EventKey.getEventNoticeImagePath(GameManager.Get().CurrentEvent),
      new Color(1.0f, 0.4117647f, 0.7058824f), null, Constants.EventKey.getEventNoticeTitle(GameManager.Get().CurrentEvent), null);
  }
}
