/*
 * Builds a popup that lets the player pick a party mode from a scrolling grid of image cells,
 * choose a player limit and an optional password, and then ask the server to create a sub-room.
 * Init fills _partyModes through GetPartyModes and spawns one cell per mode. Each cell's click
 * runs SetCreateMode, which records the mode id and rebuilds the player-limit dropdown through
 * ReloadOption. OnClickCreate turns the dropdown text back into a number and sends the request,
 * and OnClickInfo fills a separate detail panel for one mode.
 */
using System.Collections.Generic;
using sylefen;
using UnityEngine;

public class Panel_PartyTentMaking : PopupPanel
{
    [SerializeField]
    private UIInput _passwordInput;

    [SerializeField]
    private UIPopupList _playerLimitList;

    /// <summary>
    /// Mode id, not index, of the current choice; ReloadOption reads it and OnClickCreate sends it.
    /// </summary>
    private int _createSelectedMode;

    /// <summary>
    /// Mode ids in display order; cell i in the grid stands for entry i here.
    /// </summary>
    private List<int> _partyModes = new List<int>();

    /// <summary>
    /// Index into _partyModes of the last cell whose click succeeded, so Refresh can reselect it;
    /// stays 0 until then.
    /// </summary>
    private int _lastMode;

    [SerializeField]
    private UIScrollView _modeScrollView;

    [SerializeField]
    private UIGrid _modeGrid;

    [SerializeField]
    private GameObject _modePrefab;

    [SerializeField]
    private GameObject _infoPanel;

    [SerializeField]
    private UILabel _infoModeName;

    [SerializeField]
    private UILabel _infoTime;

    [SerializeField]
    private UILabel _infoPlayerLimits;

    [SerializeField]
    private UILabel _infoRound;

    [SerializeField]
    private UILabel _infoDesc;

    /// <summary>
    /// Each call adds one child per mode to _modeGrid and does not remove children from earlier
    /// calls.
    /// </summary>
    public void Init()
    {
        _infoPanel.SetActive(value: false);
        GetPartyModes();
        // Every click handler captures these two lists, so by the time a click fires they hold the
        // textures of all cells.
        List<UITexture> modeButtonImages = new List<UITexture>();
        List<UITexture> modeNameImages = new List<UITexture>();
        for (int i = 0; i < _partyModes.Count; i++)
        {
            // Per-iteration copy of the index, so each closure keeps its own cell index instead of
            // sharing the loop variable.
            int _i = i;
            GameObject go = NGUITools.AddChild(_modeGrid.gameObject, _modePrefab);
            InfoModeCell component = go.GetComponent<InfoModeCell>();
            UITexture texture = component.background;
            UITexture modeNameTexture = component.modeNameImage;
            component.modeID = _partyModes[i];
            component.dragScrollView.scrollView = _modeScrollView;
            component.eventTrigger.onClick.Add(new EventDelegate(delegate
            {
                // Recolors only when a mode exists, because SetCreateMode returns false on an
                // empty list.
                if (SetCreateMode(_i))
                {
                    int num = 0;
                    // Dims every button and name image to 25% grey, then lights only this cell's
                    // pair, so exactly one cell looks selected.
                    for (int j = 0; j < modeButtonImages.Count; j++)
                    {
                        UITexture uITexture = modeButtonImages[j];
                        UITexture uITexture2 = modeNameImages[j];
                        uITexture.color = new Color(0.25f, 0.25f, 0.25f);
                        uITexture2.color = new Color(0.25f, 0.25f, 0.25f);
                        num++;
                    }
                    texture.color = new Color(1f, 1f, 1f);
                    modeNameTexture.color = new Color(1f, 1f, 1f);
                    _lastMode = _i;
                }
            }));
            if (_partyModes[i] == 32)
            {
                Utility.SetActive(component.infoButton, state: false);
            }
            else
            {
                Utility.SetActive(component.infoButton);
                UIEventTrigger component2 = component.infoButton.GetComponent<UIEventTrigger>();
                component2.onRelease.Add(new EventDelegate(delegate
                {
                    // Checks that the cell's mode is still listed, since GetPartyModes can rebuild
                    // _partyModes after the cells exist.
                    if (_partyModes.Contains(component.modeID))
                    {
                        OnClickInfo(component.modeID);
                    }
                }));
            }
            // The image path comes from the mode id; mode 5 loads
            // "Data/Sprites/ModeImages/create_room_mode_5.png".
            texture.mainTexture = Utility.LoadResource<Texture2D>("Data/Sprites/ModeImages/" + string.Format("create_room_mode_{0}.png", _partyModes[i]));
            modeNameTexture.MakePixelPerfect();
            modeButtonImages.Add(texture);
            // The first cell starts bright and the rest dim, which matches the SetCreateMode(0)
            // call after the loop.
            texture.color = ((i == 0) ? new Color(1f, 1f, 1f) : new Color(0.25f, 0.25f, 0.25f));
            modeNameTexture.mainTexture = Utility.LoadResource<Texture2D>(Localizer.LocalizingPath() + string.Format("ModeImage/create_room_mode_txt_{0}.png", _partyModes[i]));
            modeNameTexture.MakePixelPerfect();
            modeNameImages.Add(modeNameTexture);
            modeNameTexture.color = ((i == 0) ? new Color(1f, 1f, 1f) : new Color(0.25f, 0.25f, 0.25f));
            if (_partyModes[i] == 32)
            {
                modeNameTexture.transform.localPosition += new Vector3(0f, 25f, 0f);
            }
            go.SetActive(value: true);
        }
        _modeGrid.repositionNow = true;
        SetCreateMode(0);
    }

    /// <summary>
    /// Reselecting rebuilds the dropdown and resets it to the largest limit; it does not change
    /// cell colors.
    /// </summary>
    public void Refresh()
    {
        SetCreateMode(_lastMode);
        _passwordInput.value = string.Empty;
    }

    /// <summary>
    /// Rebuilds the list only on a test server or when the channel type is 2; otherwise it returns
    /// and leaves _partyModes as it was, which is empty on the first call.
    /// </summary>
    public void GetPartyModes()
    {
        if (!GameManager.Get().IsTestServer() && GameManager.Get().channel.type != 2)
        {
            return;
        }
        _partyModes.Clear();
        List<TMode> list = GameManager.Get().loginResult.modes;
        // Sorts the login result's own list in place by ascending sort value; sort values 3, 1, 2
        // put their ids in the order 1, 2, 3.
        list.Sort((TMode A, TMode B) => A.sort.CompareTo(B.sort));
        for (int i = 0; i < list.Count; i++)
        {
            _partyModes.Add(list[i].modeId);
        }
        _partyModes.RemoveAll((int mode) => !Constants.Mode.IsPartyMode(mode) || Constants.Mode.IsBoothMode(mode));
    }

    /// <summary>
    /// An index at or beyond Count falls back to 0; with 3 modes, idx 5 selects the first mode.
    /// </summary>
    public bool SetCreateMode(int idx)
    {
        if (_partyModes.Count == 0)
        {
            return false;
        }
        if (_partyModes.Count <= idx)
        {
            idx = 0;
        }
        _createSelectedMode = _partyModes[idx];
        ReloadOption();
        return true;
    }

    /// <summary>
    /// Each entry is a limit followed by the localized "People" suffix. With limits {4, 6, 8} and
    /// suffix S, the entries are "4S", "6S", "8S", and the last one, "8S", becomes the selected
    /// value.
    /// </summary>
    private void ReloadOption()
    {
        int[] playerLimits = Constants.Mode.GetPlayerLimits(_createSelectedMode);
        _playerLimitList.items.Clear();
        for (int i = 0; i < playerLimits.Length; i++)
        {
            _playerLimitList.items.Add(string.Format("{0}{1}", playerLimits[i], LocalizerUtility.Localized("People")));
        }
        _playerLimitList.value = string.Format("{0}{1}", playerLimits[playerLimits.Length - 1], LocalizerUtility.Localized("People"));
    }

    /// <summary>
    /// Strips the suffix from the selected text to get the number back; if the suffix is empty, the
    /// text is parsed unchanged.
    /// </summary>
    public void OnClickCreate()
    {
        int limit;
        string text = LocalizerUtility.Localized("People");
        string s;
        if (text.IsNullOrEmpty())
        {
            s = _playerLimitList.value;
        }
        else
        {
            string text2 = _playerLimitList.value.Replace(text, string.Empty);
            s = text2;
        }
        if (!int.TryParse(s, out limit))
        {
            // Text that cannot be parsed sends a limit of 8.
            limit = 8;
        }
        ClientManager.SendPacket(Packet.Type.CREATE_SUBROOM, new CreateSubRoom
        {
            name = "텐트",
            mode = _createSelectedMode,
            playerLimit = limit,
            secret = _passwordInput.value.Trim()
        });
        Scene_Game.Get().SetController(set: true);
        Utility.SetActive(this, state: false);
    }

    /// <summary>
    /// Localization keys are built from the id; modeID 7 reads "Mode_7" and "NewDescription_7". A
    /// round count of zero or less shows "-".
    /// </summary>
    public void OnClickInfo(int modeID)
    {
        ResourceGameMode gameModeById = ResourceManager.Get().GetGameModeById(modeID);
        _infoModeName.text = LocalizerUtility.L($"Mode_{modeID}");
        _infoTime.text = LocalizerUtility.L(gameModeById.playTime);
        _infoPlayerLimits.text = LocalizerUtility.L(gameModeById.reqUserNum);
        _infoRound.text = ((gameModeById.partyModeRound <= 0) ? "-" : string.Format("{0}{1}", gameModeById.partyModeRound, LocalizerUtility.L("Round")));
        _infoDesc.text = LocalizerUtility.L($"NewDescription_{modeID}");
        _infoPanel.SetActive(value: true);
    }

    public void OnClickInfoOK()
    {
        _infoPanel.SetActive(value: false);
    }

    /// <summary>
    /// Restores the game controller and hides the panel the same way a successful create does, then
    /// also refreshes the scene.
    /// </summary>
    public void OnClose()
    {
        Scene_Game.Get().SetController(set: true);
        Utility.SetActive(this, state: false);
        Scene_Game.Get().Refresh();
    }

    /// <summary>
    /// Returns false while closed so the back press goes elsewhere; otherwise it closes the panel
    /// and consumes the press.
    /// </summary>
    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }
        OnClose();
        return true;
    }
}
