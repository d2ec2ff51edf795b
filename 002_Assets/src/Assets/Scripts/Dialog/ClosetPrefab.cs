/*
 * Displays one saved closet outfit in a selection list and applies it on request. Init stores the
 * panel and outfit and builds the preview. OnClickUse first checks the player's buffs. It then
 * asks for confirmation when the outfit holds items the player no longer validly owns, sends a
 * closet update request and closes the panel.
 */
using System;
using System.Collections.Generic;
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class ClosetPrefab : MonoBehaviour
{
    [SerializeField] private Text _name;
    [SerializeField] private SkinSetView _skinSetView;
    
    private TCloset _tCloset;
    private Panel_SelectCloset _selectClosetPanel;
    private bool _haveExpiredItem;

    public void Init(Panel_SelectCloset panel, TCloset tCloset)
    {
        _selectClosetPanel = panel;
        _tCloset = tCloset;
        
        Refresh();
    }

    private void Refresh()
    {
        if (_tCloset == null)
        {
            return;
        }

        // The flag is reset on each refresh so it reflects only the current outfit's items.
        _haveExpiredItem = false;
        
        _name.text = _tCloset.name;
        
        List<int> ids = new List<int>();
        ids.Add(_tCloset.skinID);
        ids.Add(_tCloset.wingID);
        ids.Add(_tCloset.auraID);
        ids.Add(_tCloset.nameTagID);
        ids.Add(_tCloset.chatBalloonID);

        List<SkinViewBase.ViewInfo> viewInfos = new List<SkinViewBase.ViewInfo>();
        
        for (int i = 0; i < ids.Count; ++i)
        {
            int id = ids[i];
            // Negative ids mark empty slots and are left out of the preview.
            if (id < 0)
            {
                continue;
            }

            if (GameManager.Get().myPlayer.hasValidItem(id) == true)
            {
                viewInfos.Add(new SkinViewBase.ViewInfo(id, false));
            }
            else
            {
                _haveExpiredItem = true;
                // Items that fail hasValidItem are still shown, flagged as expired, and they make
                // OnClickUse ask for confirmation.
                viewInfos.Add(new SkinViewBase.ViewInfo(id, true));
            }
        }
        _skinSetView.Init(viewInfos, false, false);
    }

    public void OnClickUse()
    {
        List<BuffBase> buffs = Scene_Game.Get().player.buffs;
        // Any active buff that blocks plaza contents stops the outfit change with a message,
        // before any confirmation is asked for.
        for (int i = 0; i < buffs.Count; i++)
        {
            if (Constants.BuffType.CannotUsePlazaContents(buffs[i].dataID))
            {
                Scene_Game.Get().ShowCenterLabel(LocalizerUtility.Localized("CantClosetDuringPotion"));
                return;
            }
        }
        
        if (_haveExpiredItem == true)
        {
            // The request is sent and the panel closed only if the player confirms.
            Popup_TwoBtn.Show(LocalizerUtility.Localized("UseClosetExpiredAlert"), delegate
            {
                ClientManager.SendPacket(Packet.Type.CLOSET_UPDATE_REQUEST, new ClosetRequest()
                {
                    type = 4,
                    closetID = _tCloset.closetID
                });
                _selectClosetPanel.OnClose();
            });
        }
        else
        {
            ClientManager.SendPacket(Packet.Type.CLOSET_UPDATE_REQUEST, new ClosetRequest()
            {
                type = 4,
                closetID = _tCloset.closetID
            });
            _selectClosetPanel.OnClose();
        }
    }
}
