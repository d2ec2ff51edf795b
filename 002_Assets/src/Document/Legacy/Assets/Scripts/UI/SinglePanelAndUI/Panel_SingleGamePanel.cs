/*
 * Hosts four single-story sub-panels and shows one at a time. Init stores the mode manager and
 * scene. OnShow hides everything, takes away player control and shows the requested sub-panel with
 * a matching background height. Refresh updates only the active sub-panels, and OnClose hides them
 * all and gives control back.
 */
using UnityEngine;

public class Panel_SingleGamePanel : PopupPanel {
    private const int HEIGHT_330 = 330;
    private const int HEIGHT_264 = 264;
    private const int HEIGHT_184 = 184;

    [SerializeField]
    private UISprite _background;

    [SerializeField]
    private SinglePanelObject _startButHasLoad;
    [SerializeField]
    private SinglePanelObject _costNeedLoad;
    [SerializeField]
    private SinglePanelObject _normalQuitLoad;
    [SerializeField]
    private SinglePanelObject _menu;

    public Mode39Manager_SINGLE_STORY modeManager;
    public Scene_Game scene;

    /// <summary>
    /// Stays false until Init runs; OnShow does nothing before then because it needs scene.
    /// </summary>
    private bool init;

    public void Init(Mode39Manager_SINGLE_STORY modeManager, Scene_Game scene) {
        this.modeManager = modeManager;
        this.scene = scene;
        init = true;
    }

    public class PanelType {
        public static int START_BUT_HAS_LOAD = 0;
        public static int COST_NEED_LOAD = 1;
        public static int NORMAL_QUIT_LOAD = 2;
        public static int MENU = 3;
    }

    /// <summary>
    /// Returns early if the panel is already showing. Closing first resets every sub-panel, so only
    /// the requested one ends up active. A type outside the four values leaves the panel open with
    /// no sub-panel and the previous background height.
    /// </summary>
    public void OnShow(bool isLobby, int type) {
        if (Utility.IsActive(this)) {
            return;
        }
        if (init) {
            OnClose();
            Utility.SetActive(this, true);
            scene.SetController(false);
            scene.singleGameLoadData.OnShow(isLobby);
            if (type == PanelType.START_BUT_HAS_LOAD) {
                _startButHasLoad.OnShow(isLobby, this, type);
                _background.height = HEIGHT_264;
            }
            else if (type == PanelType.COST_NEED_LOAD) {
                _costNeedLoad.OnShow(isLobby, this, type);
                // The revive-with-item case uses the shorter 264 background; otherwise the panel
                // is 330 tall.
                bool activeItemSprite = _costNeedLoad.CanReviveWithItem();
                if (activeItemSprite) {
                    _background.height = HEIGHT_264;
                }
                else {
                    _background.height = HEIGHT_330;
                }
            }
            else if (type == PanelType.NORMAL_QUIT_LOAD) {
                _normalQuitLoad.OnShow(isLobby, this, type);
                _background.height = HEIGHT_184;
            }
            else if (type == PanelType.MENU) {
                _menu.OnShow(isLobby, this, type);
                _background.height = HEIGHT_264;
            } 
        }
    }

    /// <summary>
    /// Only active sub-panels are refreshed, each with its own type constant.
    /// </summary>
    public void Refresh(bool isLobby) {
        if (Utility.IsActive(_startButHasLoad)) {
            _startButHasLoad.Refresh(isLobby, this, PanelType.START_BUT_HAS_LOAD);
        }
        if (Utility.IsActive(_costNeedLoad)) {
            _costNeedLoad.Refresh(isLobby, this, PanelType.COST_NEED_LOAD);
        }
        if (Utility.IsActive(_normalQuitLoad)) {
            _normalQuitLoad.Refresh(isLobby, this, PanelType.NORMAL_QUIT_LOAD);
        }
        if (Utility.IsActive(_menu)) {
            _menu.Refresh(isLobby, this, PanelType.MENU);
        }
    }

    /// <summary>
    /// The scene guard lets this run before Init, while scene is still null; in that case control
    /// and the load-data view are left alone.
    /// </summary>
    public void OnClose() {
        Utility.SetActive(_startButHasLoad, false);
        Utility.SetActive(_costNeedLoad, false);
        Utility.SetActive(_normalQuitLoad, false);
        Utility.SetActive(_menu, false);
        if (scene != null) {
            scene.SetController(true);
            Utility.SetActive(scene.singleGameLoadData, false);
        }
        Utility.SetActive(this, false);
    }

    public override bool OnBack() {
        if (!isOpen)
            return false;

        OnClose();
        return true;
    }
}
