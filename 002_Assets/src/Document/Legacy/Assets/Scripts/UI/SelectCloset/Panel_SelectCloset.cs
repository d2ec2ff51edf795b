using UnityEngine;
using System;
using System.Collections.Generic;
using sylefen;
using UnityEngine.UI;

/// <summary>
/// 스킨 박스 창.
/// - 스킨, 날개, 아우라, 채팅말풍선, 네임태그 정보가 담겨있음
/// - 하나의 박스에 스킨과 네임태그 중 하나만 담겨있을 수 있음
/// - 박스 중 스킨만 인식함. 이 외 인식할 것이 있다면 경우의 수 늘려야 됨.
/// - 인식할 경우, 각 아이템 프리팹을 만들고 누르면 스킨박스 효과가 적용되게 함.
/// </summary>
public class Panel_SelectCloset : PopupPanel
{
    [SerializeField]
    private GameObject _prefab;
    [SerializeField]
    private GridLayoutGroup _scrollLayout;
    [SerializeField]
    private GameObject _emptyString;

    private List<TCloset> _closets;

    /// <summary>
    /// 스킨박스 정보 리로드
    /// </summary>
    private void ReloadClosets()
    {
        // The template is kept inactive and skipped, so only copies from earlier loads are
        // destroyed.
        _prefab.SetActive(false);
        foreach (ClosetPrefab old in _scrollLayout.GetComponentsInChildren<ClosetPrefab>(true))
        {
            if (old.gameObject != _prefab)
                Destroy(old.gameObject);
        }
        _closets = GameManager.Get().myPlayer.tplayer.@private.closets;

        //(옵션) closetID 순으로 정렬
        _closets.Sort(delegate (TCloset a, TCloset b)
        {
            return a.closetID.CompareTo(b.closetID);
        });
    }

    /// <summary>
    /// 스킨박스 정보로 아이템 프리팹을 생성.
    /// - 스킨박스 안에 스킨이 있을 경우에만 추가한다.
    /// </summary>
    private void AddClosetsToScrollView()
    {
        bool isEmpty = true;
        float width = 0f;

        for (int i = 0; i < _closets.Count; i++)
        {
            TCloset tCloset = _closets[i];

            // 스킨이 없을 경우 리스트에 넣지 않음
            if (tCloset.auraID == -1 && tCloset.chatBalloonID == -1 && tCloset.nameTagID == -1 && tCloset.skinID == -1 && tCloset.wingID == -1)
                continue;

            GameObject go = (GameObject)Instantiate(_prefab);
            go.transform.SetParent(_scrollLayout.transform);
            go.SetActive(true);
            go.transform.localScale = Vector3.one;

            ClosetPrefab pref = go.GetComponent<ClosetPrefab>();
            pref.Init(this, tCloset);
            // Content width grows by one cell plus spacing per entry. Example: 3 entries with cell
            // 100 and spacing 10 give 330.
            width += _scrollLayout.cellSize.x + _scrollLayout.spacing.x;
            isEmpty = false;
        }
        RectTransform objScrollLayoutRectTr = _scrollLayout.GetComponent<RectTransform>();
        objScrollLayoutRectTr.sizeDelta = new Vector2(width, 0);

        _emptyString.SetActive(isEmpty);
    }

    /// <summary>
    /// 닫기 버튼
    /// </summary>
    public void OnClickOKBtn()
    {
        OnClose(true);
    }

    /// <summary>
    /// 스킨 박스 창이 닫힐 때 발생하는 이벤트.
    /// - 창을 종료하는 패킷 서버로 보냄
    /// </summary>
    private void OnDestroy()
    {
        // Sends the close packet whenever the panel is destroyed while the scene exists. This runs
        // apart from OnClose, which may already have sent it.
        if (Scene_Game.Get() != null)
        {
            Scene_Game.Get().SendUseClosetEffect(false);
        }
    }

    /// <summary>
    /// true일 경우: 닫기버튼을 누른 경우
    /// false일 경우: 게임을 나갈 때 강제 종료. OnClick(닫기 버튼) 함수를 억지로 호출하여 강제 종료.
    /// </summary>
    public void OnClose()
    {
        OnClose(true);
    }

    /// <summary>
    /// false closes without sending the packet here; OnDestroy still sends it later if the scene
    /// exists.
    /// </summary>
    public void OnClose(bool sendEffectPacket)
    {
        Scene_Game.Get().SetController(true);
        Utility.SetActive(this, false);
        Scene_Game.Get().Refresh();
        if (sendEffectPacket)
        {
            Scene_Game.Get().SendUseClosetEffect(false);
        }
    }

    /// <summary>
    /// 스킨 박스 창 리프레쉬.
    /// </summary>
    public void RefreshUI()
    {
        ReloadClosets();
        AddClosetsToScrollView();
    }

    /// <summary>
    /// 패널 열린상태를 PopupPanelManager에 알림
    /// </summary>
    public override bool OnBack()
    {
        // Returns true only when this call closed the panel.
        if (!isOpen)
            return false;

        OnClose(true);
        return true;
    }
}
