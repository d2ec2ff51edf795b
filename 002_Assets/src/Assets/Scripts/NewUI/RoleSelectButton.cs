using UnityEngine;
using System;

/// <summary>
/// 역할 선택 버튼
/// </summary>
public class RoleSelectButton : MonoBehaviour
{
    [SerializeField]
    private int _role = 0;

    [SerializeField]
    private GameObject _readyImage;

    [SerializeField]
    private GameObject _selectImage;

    [SerializeField]
    private GameObject _nameBG;

    [SerializeField]
    private UILabel _nameLabel;

    /// <summary>
    /// Selected and ready are never both true; each setter assigns both flags.
    /// </summary>
    private bool _isSelected = false;
    private bool _isReady = false;

    /// <summary>
    /// 버튼 클릭시, 이벤트 발생
    /// </summary>
    public event Action<int> onClicked;

    public int Role
    {
        get { return _role; }
    }

    public bool IsSelected
    {
        // Counts the ready state as taken too, so callers see a role held in either state.
        get { return _isSelected || _isReady; }    // 듀얼 포지션이라 이렇게 해야 d_d
    }

    public void Init()
    {
        this.SetDeselected();
    }

    /// <summary>
    /// 선택된 형태로 변경
    /// </summary>
    public void SetSelected(string name)
    {
        _isSelected = true;
        _isReady = false;
        _nameLabel.text = name;

        this.RefreshGUI();
    }

    /// <summary>
    /// 선택되지 않은 형태로 변경
    /// </summary>
    public void SetDeselected()
    {
        _isSelected = false;
        _isReady = false;

        this.RefreshGUI();
    }

    /// <summary>
    /// 레디 형태로 변경
    /// </summary>
    public void SetReady()
    {
        // Leaves the name label as set by the last SetSelected call.
        _isSelected = false;
        _isReady = true;

        this.RefreshGUI();
    }

    public void OnClicked()
    {
        // With no subscribers the click is ignored.
        if (this.onClicked != null)
            this.onClicked(_role);
    }

    /// <summary>
    /// GUI 새로 고침
    /// </summary>
    private void RefreshGUI()
    {
        _readyImage.SetActive(_isReady);
        _selectImage.SetActive(_isSelected);
        _nameBG.SetActive(_isSelected || _isReady);
    }
}
