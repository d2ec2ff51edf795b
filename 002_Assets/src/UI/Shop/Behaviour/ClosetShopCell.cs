/*
 * Shows one outfit closet in the shop, or an "add closet" slot that can be bought.
 * InitializeUpgradeCloset sets up the purchase slot with a PurchasableBehaviour.
 * Initialize(TCloset) turns the closet's five item IDs into preview entries, flags items that are
 * no longer valid, and picks the empty or filled layout. OnClickButton then acts on the state left
 * by whichever initializer ran last: it buys, renames through an input popup, asks for
 * confirmation when items have expired, or sends a change request directly. SetPopup supplies the
 * detail popup that SeeDetailButton opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using sylefen;

public class ClosetShopCell : ShopCellBase
{
    /// <summary>
    /// The button's x position is 107 when it stands alone and 79 when it shares the row with the
    /// detail button; the upgrade slot and empty closets use the first, filled closets the second.
    /// </summary>
    private static readonly Vector3 POS_ONE_BTN = new Vector3(107.0f, -320, 0);
    private static readonly Vector3 POS_TWO_BTN = new Vector3(79.0f, -320, 0);

    [SerializeField]
    private SkinSetView _skinSetView;

    [SerializeField]
    private GameObject _plusSprite;

    [SerializeField]
    private GameObject _seeDetailBtn;

    /// <summary>
    /// Each initializer replaces this, and OnClickButton does nothing while it is null, so a cell
    /// that was never initialized ignores clicks.
    /// </summary>
    private ShopBehaviour _behaviour;
    private Popup_ShopCloset _popup;

    private TCloset _closetInfo;
    private bool _isUpgrade;
    private bool _isEmptyCloset;

    /// <summary>
    /// AddInfo sets this when any closet item fails hasValidItem; OnClickButton reads it to ask for
    /// confirmation before applying the closet.
    /// </summary>
    private bool _haveExpiredItem;

    public void SetPopup(Popup_ShopCloset popup)
    {
        _popup = popup;
    }

    public void InitializeUpgradeCloset()
    {
        _isUpgrade = true;
        _haveExpiredItem = false;

        _plusSprite.SetActive(true);
        _seeDetailBtn.SetActive(false);

        Utility.SetActive(_skinSetView, false);

        _behaviour = new PurchasableBehaviour();
        _behaviour.Initialize(this);
        _behaviour.Refresh();

        btnText.text = LocalizerUtility.Localized("AddCloset");
        btn.GetComponent<RectTransform>().localPosition = POS_ONE_BTN;
    }


    public void Initialize(TCloset closetInfo)
    {
        // A null closet returns before any state changes, so the cell keeps its previous setup.
        if(closetInfo == null)
        {
            return;
        }

        _closetInfo = closetInfo;
        _isUpgrade = false;
        // Reset before the AddInfo calls, because they only ever set it to true.
        _haveExpiredItem = false;

        _plusSprite.SetActive(false);
        Utility.SetActive(_skinSetView, true);

        _behaviour = new UsableBehaviour();
        _behaviour.Initialize(this);
        _behaviour.Refresh();

        background.sprite = greenBg;

        List<SkinViewBase.ViewInfo> skins = new List<SkinViewBase.ViewInfo>();

        AddInfo(skins, _closetInfo.skinID);
        AddInfo(skins, _closetInfo.wingID);
        AddInfo(skins, _closetInfo.auraID);
        AddInfo(skins, _closetInfo.nameTagID);
        AddInfo(skins, _closetInfo.chatBalloonID);

        // A closet whose five IDs are all -1 counts as empty: it gets the empty title, and
        // SetCurrentSet fills its preview with the player's current outfit instead.
        if(skins.Count == 0)
        {
            _isEmptyCloset = true;
            title.text = LocalizerUtility.Localized("EmptyCloset");
            _seeDetailBtn.SetActive(false);
            btnText.text = LocalizerUtility.Localized("SaveCloset");
            btn.transform.localPosition = POS_ONE_BTN;
            SetCurrentSet(skins);
        }
        else
        {
            _isEmptyCloset = false;
            title.text = closetInfo.name;
            _seeDetailBtn.SetActive(true);
            btnText.text = LocalizerUtility.Localized("WearAll");
            btn.transform.localPosition = POS_TWO_BTN;
        }

        _skinSetView.Init(skins, false, false);
    }

    /// <summary>
    /// Skips the ID -1; any other ID is added, with the second ViewInfo flag set true and
    /// _haveExpiredItem raised when the player no longer holds the item validly. Example: IDs 5,
    /// -1, 7 with only 7 invalid give two entries and _haveExpiredItem true.
    /// </summary>
    private void AddInfo(List<SkinViewBase.ViewInfo> infos, int itemID)
    {
        if(itemID == -1)
        {
            return;
        }

        if(GameManager.Get().myPlayer.hasValidItem(itemID))
        {
            infos.Add(new SkinViewBase.ViewInfo(itemID, false));
        }
        else
        {
            infos.Add(new SkinViewBase.ViewInfo(itemID, true));
            _haveExpiredItem = true;
        }
    }

    /// <summary>
    /// Appends the player's current avatar: humanAvatarID first, then the avatarIDs entries in the
    /// order 0, 2, 3, 1, each with the flag set true.
    /// </summary>
    private void SetCurrentSet(List<SkinViewBase.ViewInfo> infos)
    {
        infos.Add(new SkinViewBase.ViewInfo(myPlayer.tplayer.@public.humanAvatarID, true));
        infos.Add(new SkinViewBase.ViewInfo(myPlayer.tplayer.@private.avatarIDs[0], true));
        infos.Add(new SkinViewBase.ViewInfo(myPlayer.tplayer.@private.avatarIDs[2], true));
        infos.Add(new SkinViewBase.ViewInfo(myPlayer.tplayer.@private.avatarIDs[3], true));
        infos.Add(new SkinViewBase.ViewInfo(myPlayer.tplayer.@private.avatarIDs[1], true));
    }

    public void OnClickButton()
    {
        if(_behaviour != null)
        {
            if(_isUpgrade)
            {
                _behaviour.OnClickButton();
            }
            else if(_isEmptyCloset)
            {
                Popup_Input.Show(LocalizerUtility.Localized("ChangeClosetNameAlert"), delegate (string closetName) 
                {
                    // Names longer than 8 characters are rejected before the empty check; either
                    // failure shows a one-button alert and sends nothing.
                    if(closetName.Length > 8)
                    {
                        Popup_OneBtn.Show(LocalizerUtility.Localized("ClosetNameTooLong"));
                        return;
                    }

                    if(Utility.IsNullOrEmpty(closetName))
                    {
                        Popup_OneBtn.Show(LocalizerUtility.Localized("ClosetNameEmpty"));
                        return;
                    }

                    Popup_Loading.Show();
                    ClientManager.SendPacket(Packet.Type.CLOSET_UPDATE_REQUEST, new ClosetRequest
                    {
                        type = (uint)ClosetRequest.RequestType.RENAME,
                        closetID = _closetInfo.closetID,
                        name = closetName,
                    });
                });
            }
            else if(_haveExpiredItem)
            {
                Popup_TwoBtn.Show(LocalizerUtility.Localized("UseClosetExpiredAlert"), delegate ()
                {
                    Popup_Loading.Show();
                    ClientManager.SendPacket(Packet.Type.CLOSET_UPDATE_REQUEST, new ClosetRequest
                    {
                        type = (uint)ClosetRequest.RequestType.CHANGE,
                        closetID = _closetInfo.closetID
                    });
                });
            }
            else
            {
                Popup_Loading.Show();
                ClientManager.SendPacket(Packet.Type.CLOSET_UPDATE_REQUEST, new ClosetRequest
                {
                    type = (uint)ClosetRequest.RequestType.CHANGE,
                    closetID = _closetInfo.closetID
                });
            }
        }
    }

    /// <summary>
    /// SetPopup must have been called first; the popup is opened before Initialize fills it with
    /// the stored closet.
    /// </summary>
    public void SeeDetailButton()
    {
        _popup.Open(true, true);
        _popup.Initialize(_closetInfo);
    }
}
