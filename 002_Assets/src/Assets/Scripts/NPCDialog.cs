/*
 * A dialog shown here is either a server dialog, which has a target ID and no ResourceDialog, or a
 * client dialog, which has a ResourceDialog and target ID -1. Every entry point sets these fields
 * first and then calls Show to build the labels, the portrait and one Selection_Cell per choice. A
 * click on a choice, or on the panel when there are no choices, goes to Answer. Answer hides the
 * panel and then replies through the route that the fields select. HideDialog clears the visible
 * state and turns back on any animator that a client dialog paused.
 */
using System.Collections.Generic;
using UnityEngine;
using sylefen;

// NPC 대화창 (프리팹 NPCPanel, Scene_Game.npcDialog).
// 서버가 보낸 대화(ShowDialog)와 클라이언트 대화 표(ResourceDialog, ShowClientDialog)를 보여준다.
// 선택지를 고르면 서버 대화는 DialogAnswer 로 답하고, 클라이언트 대화는 모드에 알린다 (HandleDialogAction).
public class NPCDialog : MonoBehaviour
{
    // 보여줄 대화 한 장
    public class Dialog
    {
        public string name;
        public string image;
        public string content;
        public List<string> selections = new List<string>();

        public Dialog Init(string name, string image, string content, List<string> selections = null)
        {
            this.name = name;
            this.image = image;
            this.content = content;
            // The list is copied, so later changes to the caller's list do not change the shown
            // choices.
            this.selections = selections != null ? new List<string>(selections) : new List<string>();
            return this;
        }
    }

    public UILabel nameLabel;
    public UILabel contentLabel;
    public UISprite portrait;
    public UIGrid selectionGrid;
    public Selection_Cell selectionCellPrefab;

    // 선택지를 고를 때까지 기다리는 중
    public bool isDialogWait;

    private bool _skipable;
    private Dialog _dialog;

    // 서버 대화: 대상 ID
    private long _targetID = -1;

    // 클라이언트 대화: 표의 대화, 누르면 모드에 알리는지, 대화가 끝나면 다시 켤 애니메이터
    private ResourceDialog _resourceDialog;
    private bool _notifyMode;
    private Animator _animator;

    private readonly List<Selection_Cell> _cells = new List<Selection_Cell>();

    // 누르면 (선택지가 없을 때) 대화를 닫는다
    public void SetSkipable(bool skipable)
    {
        _skipable = skipable;
    }

    // 위쪽 배너 광고 아래에 놓는다. 이 플랫폼에는 배너 광고가 없어 (AndroidManager.ShowBannerAd) 비켜 줄 자리가 없다.
    public void SetAnchorOffsetTopOfAd()
    {
    }

    public void ShowDialog(Dialog dialog, bool isNPC, long targetID)
    {
        // Clears any client-dialog state left from before, so Answer treats this one as a server
        // dialog.
        _resourceDialog = null;
        _notifyMode = false;
        _animator = null;
        _targetID = targetID;
        Show(dialog, isNPC);
    }

    public void ShowClientDialog(int dialogID, bool notifyMode = false, Animator animator = null)
    {
        ResourceDialog resource = ResourceManager.Get().GetDialogById(dialogID);
        // When the ID is unknown, the warning is logged and the dialog currently on screen is left
        // unchanged.
        if (resource == null)
        {
            Utility.LogWarning("No dialog " + dialogID);
            return;
        }

        List<string> selections = new List<string>();
        for (int i = 0; i < resource.selections.Count; i++)
        {
            selections.Add(resource.selections[i].text);
        }

        _resourceDialog = resource;
        _notifyMode = notifyMode;
        _animator = animator;
        // A target ID of -1 tells OnClick and Answer that no server reply is expected.
        _targetID = -1;
        Show(new Dialog().Init(resource.name, resource.image, resource.content, selections), true);
    }

    public void HideDialog()
    {
        // Only _dialog and the animator are reset here. The target, resource and notify fields
        // stay as they were until the next Show call.
        Utility.SetActive(this, false);
        isDialogWait = false;
        _dialog = null;
        if (_animator != null)
        {
            _animator.enabled = true;
            _animator = null;
        }
    }

    // 선택지 index 를 골랐다 (Selection_Cell)
    public void DialogSelect(int index)
    {
        Answer(index);
    }

    // 대화창을 눌렀다 (NGUI OnClick)
    public void OnClick()
    {
        // A click on the panel only counts when there are no choices. With choices, the player
        // must pick a Selection_Cell.
        if (_dialog == null || _dialog.selections.Count > 0)
        {
            return;
        }
        if (_resourceDialog != null && _notifyMode)
        {
            // An index of -1 tells the mode that the dialog was clicked through rather than
            // answered.
            Answer(-1);
        }
        else if (_skipable || _targetID != -1)
        {
            // A server dialog with no choices always closes on click. A client dialog without
            // notify mode closes only when skipping is allowed.
            HideDialog();
        }
    }

    private void Show(Dialog dialog, bool isNPC)
    {
        _dialog = dialog;
        isDialogWait = dialog.selections.Count > 0;

        Utility.SetActive(this, true);
        nameLabel.text = dialog.name;
        contentLabel.text = dialog.content;
        // The portrait appears only for NPC dialogs that name a sprite.
        Utility.SetActive(portrait, isNPC && !Utility.IsNullOrEmpty(dialog.image));
        if (isNPC && !Utility.IsNullOrEmpty(dialog.image))
        {
            portrait.spriteName = dialog.image;
        }

        // Cells from the previous dialog are destroyed before the new ones are built, so the grid
        // holds exactly one cell per current choice.
        for (int i = 0; i < _cells.Count; i++)
        {
            Destroy(_cells[i].gameObject);
        }
        _cells.Clear();
        for (int i = 0; i < dialog.selections.Count; i++)
        {
            Selection_Cell cell = NGUITools.AddChild(selectionGrid.gameObject, selectionCellPrefab.gameObject).GetComponent<Selection_Cell>();
            // The cell's index is what it later passes back through DialogSelect.
            cell.index = i;
            cell.dialog = this;
            cell.clicked = false;
            cell.label.text = dialog.selections[i];
            Utility.SetActive(cell, true);
            _cells.Add(cell);
        }
        selectionGrid.repositionNow = true;
    }

    private void Answer(int selection)
    {
        // The fields are read into locals before HideDialog. Hiding first turns the paused
        // animator back on before the mode or the server reacts.
        ResourceDialog resource = _resourceDialog;
        long targetID = _targetID;
        bool notifyMode = _notifyMode;

        HideDialog();

        if (resource != null)
        {
            if (notifyMode && Scene_Game.Get() != null)
            {
                Scene_Game.Get().room.modeManager.HandleDialogAction(resource, selection);
            }
        }
        else if (targetID != -1 && selection >= 0)
        {
            ClientManager.SendPacket(Packet.Type.DialogAnswer, new DialogAnswer { targetID = targetID, selection = selection });
        }
    }
}
