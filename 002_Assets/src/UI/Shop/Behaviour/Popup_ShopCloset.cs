/*
 * Shows one closet. The title is the closet's name, and SkinSetView shows its stored items in
 * skin, wing, aura, name tag and chat balloon order. Refresh finds the same closetID again in the
 * local player's closet list and rebuilds from that entry. If the closet is no longer there, the
 * popup closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using sylefen;

// 옷장 하나에 저장된 스킨들을 자세히 보여주는 상점 팝업 (씬에 놓인 팝업).
public class Popup_ShopCloset : PopupBase
{
    [SerializeField] private SkinSetView _skinSetView;
    [SerializeField] private Text _title;
    [SerializeField] private Button _closeButton;

    private TCloset _closetInfo;

    void Awake()
    {
        _closeButton.onClick.AddListener(Close);
    }

    public void Initialize(TCloset closetInfo)
    {
        _closetInfo = closetInfo;
        _title.text = closetInfo.name;

        List<SkinViewBase.ViewInfo> skins = new List<SkinViewBase.ViewInfo>();
        AddInfo(skins, closetInfo.skinID);
        AddInfo(skins, closetInfo.wingID);
        AddInfo(skins, closetInfo.auraID);
        AddInfo(skins, closetInfo.nameTagID);
        AddInfo(skins, closetInfo.chatBalloonID);

        _skinSetView.Init(skins, true);
    }

    // 옷장 정보가 바뀌면(ClosetResult UPDATE) 내 플레이어의 옷장 목록에서 다시 읽는다.
    public void Refresh()
    {
        // Refresh does nothing until Initialize has run.
        if (_closetInfo == null)
        {
            return;
        }

        List<TCloset> closets = GameManager.Get().myPlayer.tplayer.@private.closets;
        for (int i = 0; i < closets.Count; i++)
        {
            if (closets[i].closetID == _closetInfo.closetID)
            {
                Initialize(closets[i]);
                return;
            }
        }
        Close();
    }

    private void AddInfo(List<SkinViewBase.ViewInfo> infos, int itemID)
    {
        // -1 marks an empty slot, which is left out of the view.
        if (itemID == -1)
        {
            return;
        }

        // 기간이 지난 아이템은 어둡게 보인다.
        infos.Add(new SkinViewBase.ViewInfo(itemID, !GameManager.Get().myPlayer.hasValidItem(itemID)));
    }
}
