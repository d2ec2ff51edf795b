using UnityEngine;
using System.Collections.Generic;
using sylefen;
using UnityEngine.UI;

//! Class Panel_SelectRide
/*! Panel_SelectRide.cs */
public class Panel_SelectRide : PopupPanel {

    [SerializeField]
    private Text _title;
    [SerializeField]
    private GameObject _prefab;
    [SerializeField]
    private GridLayoutGroup _scrollLayout;
    [SerializeField]
    private GameObject _emptyString;

    private List<TRide> rides;

    private List<RidePrefab> _rideItems = new List<RidePrefab>();

    /// <summary>
    /// 라이드 정보 리로드
    /// </summary>
    private void ReloadRides() {
        //딕셔너리에는 기본키가 없기 때문에 데이터 초기화시켜줘야 함.(SetData 재호출 방지)
        for (int i = 0; i < _rideItems.Count; i++) {
            RidePrefab item = _rideItems[i];
            // Removed immediately, so the old items are gone before new ones join the layout in
            // the same frame.
            DestroyImmediate(item.gameObject);
        }
        _rideItems.Clear();
        _prefab.SetActive(false);
        rides = GameManager.Get().myPlayer.tplayer.@private.rides;

        //(옵션) 소환중인 라이드를 우선 정렬
        rides.Sort(delegate (TRide a, TRide b) {
            bool a_summoning = a.state == RideState.RIDE;
            return (b.state == RideState.RIDE).CompareTo(a_summoning);
        });
    }

    /// <summary>
    /// 라이드 정보로 아이템 프리팹 리스트를 생성
    /// </summary>
    private void AddRidesToScrollView() {
        // 생성된 라이드가 없으면 EmptyString 보여줌
        bool isEmpty = true;
        float width = 0f;
        for (int i = 0; i < rides.Count; i++) {
            ResourceItem item = ResourceManager.Get().getItemByID(rides[i].unitID);
            // Missing items and items of any other type get no entry.
            if (item == null || item.type != (uint)ItemType.RIDE) // 아이템 타입 RIDE가 아니면 not generate
                continue;
            MyPlayer player = GameManager.Get().myPlayer;
            // Validity is only checked when a player exists. With no player, the ride is listed.
            if (player != null && player.hasValidItem(rides[i].unitID) == false)
                continue;
            GameObject go = (GameObject)Instantiate(_prefab);
            go.transform.SetParent(_scrollLayout.transform);
            go.SetActive(true);
            go.transform.localScale = Vector3.one;

            RidePrefab pref = go.GetComponent<RidePrefab>();
            pref.Init(this, rides[i], item);
            // Content width grows by one cell plus spacing per listed ride, not per ride in the
            // list.
            width += _scrollLayout.cellSize.x + _scrollLayout.spacing.x;
            isEmpty = false;
            _rideItems.Add(pref);
        }

        RectTransform objScrollLayoutRectTr = _scrollLayout.GetComponent<RectTransform>();
        objScrollLayoutRectTr.sizeDelta = new Vector2(width, 0);

        // The empty text also shows when rides exist but all were filtered out.
        _emptyString.SetActive(isEmpty);
    }

    /// <summary>
    /// 닫기 버튼
    /// </summary>
    public void OnClickOKBtn() {
        OnClose();
    }

    /// <summary>
    /// 라이드 선택창 닫기
    /// </summary>
    public void OnClose()
    {
        Scene_Game.Get().SetController(true);
        Utility.SetActive(this, false);
        Scene_Game.Get().Refresh();
    }

    /// <summary>
    /// 라이드 선택창 리로드 
    /// </summary>
    public void RefreshUI() {
        _title.text = LocalizerUtility.Localized("SelectRide");
        ReloadRides();
        AddRidesToScrollView();
    }

    /// <summary>
    /// 패널 열린상태를 PopupPanelManager에 알림
    /// </summary>
    public override bool OnBack() {
        if (!isOpen)
            return false;

        OnClose();
        return true;
    }
}
