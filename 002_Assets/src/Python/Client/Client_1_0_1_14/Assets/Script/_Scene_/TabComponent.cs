/*
 * One tab button. Init hooks its Button so a click reports the tab's index to the owning
 * TabManager. Set fills the label and resource from data, and SetSelected swaps the on and off
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;

// 탭 버튼 하나: 눌리면 자기 TabManager 에 자기 순서를 알린다. 선택되면 on, 아니면 off 를 보여준다.
public class TabComponent : MonoBehaviour
{
    [SerializeField]
    private Text _label;
    [SerializeField]
    private GameObject _on;
    [SerializeField]
    private GameObject _off;

    // 코드로 만든 탭의 값 (TabComponentData.resource).
    public object resource;

    private TabManager _manager;
    private int _index;

    public void Init(TabManager manager, int index)
    {
        _manager = manager;
        _index = index;

        Button button = GetComponent<Button>();
        if (button != null)
        {
            // Removing first means that calling Init again, as TabManager.Init can, still leaves
            // one OnClick listener.
            button.onClick.RemoveListener(OnClick);
            button.onClick.AddListener(OnClick);
        }
    }

    public void Set(TabComponentData data)
    {
        resource = data.resource;
        if (_label != null)
            _label.text = data.text;
    }

    public void SetSelected(bool selected)
    {
        if (_on != null)
            _on.SetActive(selected);
        if (_off != null)
            _off.SetActive(!selected);
    }

    public void OnClick()
    {
        // A click asks the manager to fire its callback, unlike the selection that AddButtons
        // makes.
        if (_manager != null)
            _manager.OnClick(_index, true);
    }
}
