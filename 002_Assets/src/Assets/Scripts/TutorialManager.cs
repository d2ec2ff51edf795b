/*
 * Shows one-time tutorials and tracks them with PlayerPrefs flags. For a game mode, the in-game
 * tutorial for modes 20 and 22 takes precedence over a cutscene listed in ResourceManager. The
 * shown flag is set before the yes/no prompt appears, so declining still counts as seen. The
 * in-game tutorial builds a local room and loads the game. The lobby, lab and collection scenes
 * each show an NPC dialog whose ids InitTutorialDialog reads from XML, so that call must come
 * before ShowTutorial.
 */
using UnityEngine;
using System.Xml;
using sylefen;

public class TutorialManager {
  public bool forceChangeBGMState = false;
  private int _lobbyDialogID;
  private int _labDialogID;
  private int _collectionDialogID;
  const string DID_SHOW_CUTSCENE = "did_show_cutscene";
  const string DID_PLAY_INAGAME_TUTORIAL = "did_play_ingame_tutorial";
  const string MODE_KEY_PREFIX = "Mode_{0}";
  const string DID_SHOW_TUTORIAL = "did_show_tutorial";

  static TutorialManager _singleton = new TutorialManager();

  public TutorialManager() {
  }

  public static TutorialManager Get() {
    return _singleton;
  }

  public bool HaveToPlayTutorial(int mode) {
    if (HasIngameTutorial(mode)) {
      // The key is the prefix with the mode appended, for example "did_play_ingame_tutorial20",
      // the same string that PlayIngameTutorial builds by concatenation.
      int didPlayTutorial = PlayerPrefs.GetInt(string.Format("{0}{1}", DID_PLAY_INAGAME_TUTORIAL, mode), 0);

      return didPlayTutorial != 1;
    }
    else if (HasCutScene(mode)) {
      int didShowTutorial = PlayerPrefs.GetInt(string.Format("{0}{1}", DID_SHOW_CUTSCENE, mode), 0);

      return didShowTutorial != 1;
    }

    return false;
  }

  public bool HasCutScene(int mode) {
    return ResourceManager.Get().cutScenes.ContainsKey(mode);
  }

  public bool HasIngameTutorial(int mode) {
    return mode == 20 || mode == 22;
  }

  public void PlayTutorial(GameObject parent, int mode, System.Action noCallback, bool ask = true) {
    if (HasIngameTutorial(mode)) {
      //show ingame tutorial
      PlayIngameTutorial(mode, noCallback, true);
    }
    else if (HasCutScene(mode)) {
      //show cutscene
      ShowCutScene(parent, mode, noCallback, true);
    }
  }

  public void PlayIngameTutorial(int mode) {
    PlayIngameTutorial(mode, null);
  }

  public void PlayIngameTutorial(int mode, System.Action noCallback, bool ask = true) {
    // The flag is stored before the prompt, so answering no still marks this tutorial as played.
    PlayerPrefs.SetInt(DID_PLAY_INAGAME_TUTORIAL + mode, 1);

    if (ask) {
      string modeKey = string.Format(MODE_KEY_PREFIX, mode);

      // A result of 1 starts the tutorial, and any other answer runs noCallback if one was given.
      GameManager.Get().showCustomAlert("Panel_Alert", string.Format(LocalizerUtility.Localized("DoUWannaPlayInagmeTutorial"), LocalizerUtility.Localized(modeKey)),
        delegate(Panel_Alert alert, int result) {
        if (result == 1) {
          PlayIngameTutorialInner(mode);
        }
        else if (noCallback != null) {
          noCallback();
        }
      },
      Panel_Alert.ButtonType.YES_NO, LocalizerUtility.Localized("PlayTutorial"), LocalizerUtility.Localized("PlayGame"), false);
    }
    else {
      PlayIngameTutorialInner(mode);
    }
  }

  void PlayIngameTutorialInner(int mode) {
    // Mode 20 maps to 100 and 22 maps to 101, and any other mode leaves 0.
    int tutorialMode = 0;
    if (mode == 20) {
      tutorialMode = 100;
    }
    else if (mode == 22) {
      tutorialMode = 101;
    }

    TRoom initialRoomInfo = new TRoom();
    initialRoomInfo.mode = tutorialMode;
    initialRoomInfo.enableItemTile = true;
    initialRoomInfo.state = 3;

    // The local player gets a fresh TPlayerGame on team -1 and is the only player in the room
    // passed to handleJoinRoom before the game scene loads.
    TPlayer newMe = GameManager.Get().myPlayer.tplayer;
    newMe.game = new TPlayerGame();
    newMe.game.team = -1;
    initialRoomInfo.players.Add(newMe);

    GameManager.Get().handleJoinRoom(initialRoomInfo);

    AwesomeSceneManager.Get().LoadGame();
  }

  public void ShowCutScene(GameObject parent, int mode) {
    ShowCutScene(parent, mode, null);
  }

  public void ShowCutScene(GameObject parent, int mode, System.Action noCallback, bool ask = true) {
    ResourceCutScene res = ResourceManager.Get().GetCutSceneByMode(mode);
    // When no cutscene resource exists, noCallback runs at once and no flag is written.
    if (res == null) {
      if (noCallback != null) {
        noCallback();
      }
      return;
    }

    PlayerPrefs.SetInt(DID_SHOW_CUTSCENE + mode, 1);

    if (ask) {
      string modeKey = string.Format(MODE_KEY_PREFIX, mode);

      GameManager.Get().showCustomAlert("Panel_Alert", string.Format(LocalizerUtility.Localized("DoUWannaWatchCutScene"), LocalizerUtility.Localized(modeKey)),
        delegate (Panel_Alert alert, int result)
        {
          if (result == 1)
          {
            ShowCutSceneInner(res, parent, mode);
          }
          else if (noCallback != null)
          {
            noCallback();
          }
        },
      Panel_Alert.ButtonType.YES_NO, LocalizerUtility.Localized("WatchCutScene"), LocalizerUtility.Localized("PlayGame"), false);
    }
    else {
      ShowCutSceneInner(res, parent, mode);
    }
  }

  void ShowCutSceneInner(ResourceCutScene res, GameObject parent, int mode) {
    GameObject child = Resources.Load<GameObject>("Fx_CCTV/" + res.fileName);
    // The shown flag has already been written, so a missing prefab still counts as seen.
    if (child == null) {
      GameManager.Get().showAlert("Ing", Panel_Alert.ButtonType.OKAY);
      return;
    }

    AndroidManager.ShowBannerAd(false);

    // When the FX and BGM enabled states differ, the current BGM on/off state and volume are saved
    // to PlayerPrefs and BGM takes the FX settings, and forceChangeBGMState records that this swap
    // happened.
    if (GameManager.Get().fxEnabled != GameManager.Get().bgmEnabled) {
      forceChangeBGMState = true;

      AudioController.StopMusic(0f);
      PlayerPrefs.SetInt("BGM_ONOFF_SAVE_FOR_CUTSCENE", GameManager.Get().bgmEnabled ? 1 : 0);
      PlayerPrefs.SetFloat("BGM_VOLUME_SAVE_FOR_CUTSCENE", GameManager.Get().bgmVolume);
      PlayerPrefs.Save();
      GameManager.Get().bgmVolume = GameManager.Get().fxVolume;
      GameManager.Get().bgmEnabled = GameManager.Get().fxEnabled;
    }
    else {
      forceChangeBGMState = false;
    }

    AudioController.StopMusic(1f);

    parent.SetActive(true);
    NGUITools.AddChild(parent, child);
  }

  public bool HaveToShowTutorial(Scene_Base scene) {
    if (scene is Scene_Lobby
      || scene is Scene_Lab
      || scene is Scene_Collection) {
      // The key appends the scene's type, for example DID_SHOW_TUTORIAL followed by the
      // Scene_Lobby type name, so each scene class is tracked on its own.
      bool didShowTutorial = PlayerPrefs.GetInt(DID_SHOW_TUTORIAL + scene.GetType(), 0) == 1;
      return !didShowTutorial;
    }
    else {
      return false;
    }
  }

  public void ShowTutorial(Scene_Base scene) {
    if (scene is Scene_Lobby) {
      ShowLobbyTutorial(scene);
    }
    else if (scene is Scene_Lab) {
      ShowLabTutorial(scene);
    }
    else if (scene is Scene_Collection) {
      ShowCollectionTutorial(scene);
    }
    else {
      // For any other scene the method returns before the finished flag is written.
      return;
    }

    // The flag is written as soon as the dialog opens, not when it is closed or skipped.
    SetTutorialFinished(scene);
  }

  void SetTutorialFinished(Scene_Base scene){
    PlayerPrefs.SetInt(DID_SHOW_TUTORIAL + scene.GetType(), 1);
  }

  private NPCDialog LoadNPCDialog(Scene_Base scene)
  {
    // Adds the NPCPanel prefab as a child of the scene's object and marks the dialog as skippable.
    GameObject prefab = Resources.Load("NPCPanel", typeof(GameObject)) as GameObject;
    GameObject go = NGUITools.AddChild (scene.gameObject, prefab);
    NPCDialog dialog = go.GetComponent<NPCDialog> ();
    dialog.SetSkipable(true);
    return dialog;
  }

  private void ShowLobbyTutorial(Scene_Base scene) {
    NPCDialog dialog = LoadNPCDialog (scene);
    dialog.SetAnchorOffsetTopOfAd();
    dialog.ShowClientDialog(_lobbyDialogID);
  }
  
  private void ShowLabTutorial(Scene_Base scene) {
    NPCDialog dialog = LoadNPCDialog (scene);
    Utility.SetFrontLayerRecursively(dialog.gameObject);
    dialog.ShowClientDialog(_labDialogID);
  }

  private void ShowCollectionTutorial(Scene_Base scene) {
    NPCDialog dialog = LoadNPCDialog (scene);
    dialog.ShowClientDialog(_collectionDialogID);
  }

  public void InitTutorialDialog(XmlNode n) {
    const string STR_ID = "ID";

    // ".//" matches the named element at any depth under n.
    XmlNode lobbyDialogStringNode = n.SelectSingleNode(".//Lobby");
    XmlNode labDialogStringNode = n.SelectSingleNode(".//Lab");
    XmlNode collectionDialogStringNode = n.SelectSingleNode(".//Collection");

    // -1 is passed as the default for a missing node or ID attribute.
    this._lobbyDialogID = Utility.GetAttributeInt(lobbyDialogStringNode, STR_ID, -1);
    this._labDialogID = Utility.GetAttributeInt(labDialogStringNode, STR_ID, -1);
    this._collectionDialogID = Utility.GetAttributeInt(collectionDialogStringNode, STR_ID, -1);
  }
}
