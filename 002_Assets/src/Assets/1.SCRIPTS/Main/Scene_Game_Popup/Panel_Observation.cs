/*
 * Runs a room's observer panel. Reload, called from Start and callable again, reads the room's
 * observer list and master ID. It then redraws the buttons, observer names, kick buttons and the
 * allow-observation mark. The click handlers send CHANGE_PLAYER_MODE or CHANGE_ALLOW_OBSERVATION
 * packets without touching the room data, so the display changes only when Reload runs again.
 */
using sylefen;
using UnityEngine;

public class Panel_Observation : PopupPanel
{
    /// <summary>
    /// Whether the observer name list is open; flipped by OnClickToggleObservationPanel and read by
    /// OnBack.
    /// </summary>
    private bool _opExpended;
    private bool _isObserver;

    [SerializeField]
    private UIImageButton toggleOPButton;
    [SerializeField]
    private UILabel waitingObserverCountLabel;
    [SerializeField]
    private UISprite opBackground;
    [SerializeField]
    private UIImageButton observeButton;
    [SerializeField]
    private UISprite observeEyeIcon;
    [SerializeField]
    private UILabel observeButtonLabel;
    [SerializeField]
    private UIImageButton masterObserveButton;
    [SerializeField]
    private GameObject allowObservationButton;
    [SerializeField]
    private UISprite allowObservationSprite;
    [SerializeField]
    private GameObject[] observerNameObjects;
    [SerializeField]
    private UILabel[] observerNameLabels;
    [SerializeField]
    private GameObject[] observerKickButtons;

    private float _observerBtnClickAt;
    private const float OBSERVER_BTN_COOLTIME = 1f;

    public void Start() => Reload();

    public void Reload()
    {
        var playerList = GameManager.Get().room.observerList;

        // Observer status comes from matching my player ID against each entry in the observer
        // list.
        _isObserver = false;
        for (int i = 0; i < playerList.Count; i++)
            if (playerList[i].id == GameManager.Get().myPlayer.id)
            {
                _isObserver = true;
                break;
            }

        var isMaster = GameManager.Get().room.troom.masterPlayerID == GameManager.Get().myPlayer.id;

        Utility.SetActive(observeButton, !isMaster);
        Utility.SetActive(masterObserveButton, isMaster);
        allowObservationButton.SetActive(isMaster);

        // observerNameLabels and observerKickButtons are indexed with the same i, so each needs at
        // least as many entries as observerNameObjects. Slots past the end of the list are blanked
        // and lose their kick button.
        for (int i = 0; i < observerNameObjects.Length; i++)
        {
            if (i >= playerList.Count)
            {
                observerNameLabels[i].text = string.Empty;
                observerKickButtons[i].SetActive(false);
                continue;
            }
            observerNameLabels[i].text =
                $"[FFFE01]Lv.{playerList[i].@public.level}[-] {Utility.NickColor(Utility.escapeNGUISymbols(playerList[i].@public.name), playerList[i].@public.nameColor)}";
            observerKickButtons[i].SetActive(isMaster);
            // The kick button's index is its slot, which equals the observer's position in
            // observerList at this Reload.
            observerKickButtons[i].GetComponent<PlayerKick>().index = i;
        }

        // An observer gets the Play label in the colour below and the _e eye icon; everyone else
        // gets Observe in white with the _n icon.
        observeButtonLabel.text = _isObserver ? LocalizerUtility.Localized("Play") : LocalizerUtility.Localized("Observe");
        observeButtonLabel.color = _isObserver ? new Color(0xFB / 255f, 0x32 / 255f, 0x32 / 255f) : Color.white;
        observeEyeIcon.spriteName = _isObserver ? "btn_eyeicon_e" : "btn_eyeicon_n";
        
        waitingObserverCountLabel.text = $"{playerList.Count}{LocalizerUtility.Localized("People")}";

        Utility.SetActive(allowObservationSprite, GameManager.Get().room.troom.allowObservation);
    }

    public void OnClickToggleObservationPanel()
    {
        _opExpended = !_opExpended;

        if (_opExpended)
        {
            opBackground.SetDimensions(230, 265);
            for (int i = 0; i < observerNameObjects.Length; i++)
                observerNameObjects[i].SetActive(true);
        }
        else
        {
            opBackground.SetDimensions(230, 55);
            for (int i = 0; i < observerNameObjects.Length; i++)
                observerNameObjects[i].SetActive(false);
        }
    }

    public void OnClickToObserve()
    {
        // A click within one second of the last accepted click is refused with a system chat line.
        // Because _observerBtnClickAt starts at 0, this also refuses clicks while Time.time is
        // under one second.
        if (Time.time - _observerBtnClickAt < OBSERVER_BTN_COOLTIME)
        {
            ChattingManager.Get().AddChat(LocalizerUtility.Localized("RetryAfterSeconds"), ChattingManager.GetChatColor(ChattingManager.Type.System, false), ChattingManager.Type.System);
            return;
        }
        _observerBtnClickAt = Time.time;

        // Sends 1 while the player is in the observer list, and 2 otherwise.
        ClientManager.SendPacket(Packet.Type.CHANGE_PLAYER_MODE, new ChangePlayerMode { mode = _isObserver ? 1 : 2 });
    }
    
    public void OnClickToggleAllowObservation()
    {
        ClientManager.SendPacket(Packet.Type.CHANGE_ALLOW_OBSERVATION, new ChangeAllowObservation
        {
            allow = !GameManager.Get().room.troom.allowObservation
        });
    }
    
    public override bool OnBack()
    {
        // Back closes an open name list and returns true. A collapsed panel returns false and does
        // nothing.
        if (!_opExpended)
            return false;

        OnClickToggleObservationPanel();
        return true;
    }
}
