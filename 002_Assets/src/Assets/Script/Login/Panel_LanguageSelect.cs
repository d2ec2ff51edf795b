/*
 * A first-run language picker. Show activates the panel, hides the template button, removes the
 * old cells and clones the template once for each language that GlobalManager allows for the
 * current nation. Clicking a cell stores that language, reinitializes the Localizer and hides the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Global;

// 처음 실행할 때 게임 언어를 고르는 패널. 나라에서 쓸 수 있는 언어마다 버튼이 하나 생긴다.
public class Panel_LanguageSelect : PopupPanel
{
    [SerializeField] private GridLayoutGroup _scrollLayout;
    [SerializeField] private Button _languageButton;

    private List<Language> _languages = new List<Language>();

    public void Show()
    {
        Utility.SetActive(this, true);
        // The template stays hidden; each clone is activated on its own.
        Utility.SetActive(_languageButton, false);

        foreach (Transform child in _scrollLayout.transform)
        {
            Destroy(child.gameObject);
        }

        _languages = GlobalManager.Get().GetUsableLanguage(GlobalManager.Get().nation);
        for (int i = 0; i < _languages.Count; i++)
        {
            AddLanguage(i);
        }
    }

    void AddLanguage(int index)
    {
        Button cell = Instantiate(_languageButton);
        // SetParent keeps the world scale by default, so the local scale is reset to 1 afterwards.
        cell.transform.SetParent(_scrollLayout.transform);
        Utility.SetActive(cell, true);
        cell.transform.localScale = Vector3.one;
        cell.name = _languages[index].ToString();

        Text label = cell.GetComponentInChildren<Text>();
        if (label != null)
        {
            label.text = _languages[index].ToString();
        }

        // index is a new parameter on every AddLanguage call, so each button captures its own
        // position in _languages.
        cell.onClick.AddListener(() => OnClickLanguage(index));
    }

    public void OnClickLanguage(int index)
    {
        // The language is stored before Localizer.Get().Initialize() runs.
        GlobalManager.Get().language = _languages[index];
        Localizer.Get().Initialize();

        Utility.SetActive(this, false);
    }
}
