/*
 * Shows the terms popup. The agree button stores TermsAgree = 1 in PlayerPrefs and hides the
 * panel. The terms button opens the localized TermsURL.
 */
using UnityEngine;
using UnityEngine.UI;

// 이용약관 동의 패널. 동의하면 PlayerPrefs 의 "TermsAgree" 가 1 이 되어 다시 나오지 않는다.
public class Panel_Terms : PopupPanel
{
    [SerializeField] private Button _agreeButton;
    [SerializeField] private Button _termsButton;

    void Awake()
    {
        _agreeButton.onClick.AddListener(OnClickAgree);
        _termsButton.onClick.AddListener(OnClickTerms);
    }

    public void Show()
    {
        Utility.SetActive(this, true);
    }

    public void OnClickAgree()
    {
        PlayerPrefs.SetInt("TermsAgree", 1);
        // Save writes the flag to disk now rather than waiting for a normal quit.
        PlayerPrefs.Save();

        Utility.SetActive(this, false);
    }

    public void OnClickTerms()
    {
        Application.OpenURL(LocalizerUtility.Localized("TermsURL"));
    }
}
