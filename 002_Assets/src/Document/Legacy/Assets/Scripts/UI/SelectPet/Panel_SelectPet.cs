using UnityEngine;
using System.Collections.Generic;
using System;
using sylefen;

/// <summary>
/// 펫 소환창 + 이름바꾸기(소환하지 않기)
/// Panel_SelectPet.cs
/// </summary>
public class Panel_SelectPet : PopupPanel
{
    /// <summary>
    /// Mode values handed to every PetPrefab.
    /// </summary>
    public const int Mode_Summon = 0;   //펫 소환하기
    public const int Mode_Rename = 1;   //펫 이름 바꾸기
    public const int Mode_NameColor = 2;   //펫 이름 색상 바꾸기

    private List<PetPrefab> _petItems = new List<PetPrefab>();

    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private GameObject _prefab;
    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private GameObject _summonBg;
    [SerializeField]
    private GameObject _renameBg;
    [SerializeField]
    private GameObject _emptyString;

    private List<TPet> pets;
    /// <summary>
    /// Only the summon UI gives control back to the scene and refreshes it on close.
    /// </summary>
    private bool _isSummonUI;
    private int _mode;    //0:소환하기창, 1: 펫 이름바꾸기 창

    /// <summary>
    /// 펫 정보 리로드
    /// </summary>
    private void ReloadPets()
    {
        //딕셔너리에는 기본키가 없기 때문에 데이터 초기화시켜줘야 함.(SetData 재호출 방지)
        for (int i = 0; i < _petItems.Count; i++)
        {
            PetPrefab item = _petItems[i];
            // DestroyImmediate removes old items at once, so the grid reposition below does not
            // include them.
            DestroyImmediate(item.gameObject);
        }
        _petItems.Clear();

        _prefab.SetActive(false);
        pets = GameManager.Get().myPlayer.tplayer.@private.pets;

        //(옵션) 소환중인 펫을 우선 정렬
        pets.Sort(delegate (TPet a, TPet b)
        {
            bool a_summoning = a.state == PetState.SUMMON;
            // Example: a not summoning and b summoning gives true.CompareTo(false) = 1, so a goes
            // after b.
            return (b.state == PetState.SUMMON).CompareTo(a_summoning);
        });
    }

    /// <summary>
    /// 펫 정보로 아이템 프리팹 리스트를 생성
    /// </summary>
    private void AddPetsToScrollView(int mode)
    {
        //// 펫 프리팹 생성
        for (int i = 0; i < pets.Count; i++)
        {
            GameObject go = (GameObject)Instantiate(_prefab);
            go.transform.SetParent(_grid.transform);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            PetPrefab pref = go.GetComponent<PetPrefab>();
            pref.Initialize(this, pets[i], _isSummonUI, mode);
            _petItems.Add(pref);
        }

        // Every pet gets an entry, so the empty text shows only when the pet list itself is empty.
        _emptyString.SetActive(pets.Count == 0);
        // Set after all children are added, so a single reposition covers them all.
        _grid.repositionNow = true;
    }

    /// <summary>
    /// 닫기 버튼
    /// </summary>
    public void OnClickOKBtn()
    {
        OnClose();
    }

    public void OnClose()
    {
        if (_isSummonUI)
        {
            Scene_Game.Get().SetController(true);
            Utility.SetActive(this, false);
            Scene_Game.Get().Refresh();
        }
        else
        {
            Utility.SetActive(this, false);
        }
    }

    /// <summary>
    /// 펫 소환창 리로드
    /// </summary>
    public void RefreshSummonUI()
    {   
        _summonBg.SetActive(true);
        _renameBg.SetActive(false);
        _isSummonUI = true;
        _title.text = LocalizerUtility.Localized("PetList");
        ReloadPets();
        AddPetsToScrollView(Mode_Summon);
    }

    //! 펫 이름 바꾸기 Ui
    public void RefreshRenameUI()
    {
        _summonBg.SetActive(false);
        _renameBg.SetActive(true);
        _isSummonUI = false;
        _title.text = LocalizerUtility.Localized("SelectPetToRename");
        ReloadPets();
        AddPetsToScrollView(Mode_Rename);
    }

    public void RefreshNameColorUI() {
        // Name colour reuses the rename background and, like rename, does not restore the
        // controller on close.
        _summonBg.SetActive(false);
        _renameBg.SetActive(true);
        _isSummonUI = false;
        _title.text = LocalizerUtility.Localized("SelectPetToNameColor");
        ReloadPets();
        AddPetsToScrollView(Mode_NameColor);
    }

    /// <summary>
    /// 패널 열린상태를 PopupPanelManager에 알림
    /// </summary>
    public override bool OnBack()
    {
        if (!isOpen)
            return false;

        OnClose();
        return true;
    }
}
