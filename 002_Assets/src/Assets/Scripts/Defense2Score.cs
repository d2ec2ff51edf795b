/*
 * Shows a score of up to six digits as digit sprites, hiding leading zeros. SetScore stores the
 * value and redraws the digits only when the display is shown.
 */
using UnityEngine;

public class Defense2Score : MonoBehaviour
{
    [SerializeField] private GameObject _gameObject;
    [SerializeField] private UISprite _score1;
    [SerializeField] private UISprite _score10;
    [SerializeField] private UISprite _score100;
    [SerializeField] private UISprite _score1000;
    [SerializeField] private UISprite _score10000;
    [SerializeField] private UISprite _score100000;

    private int _score;
    
    public void SetScore(bool show, int score = 0)
    {
        _score = score;

        if (show)
        {
            RefreshScore();
        }
        
        _gameObject.SetActive(show);
    }

    private void RefreshScore()
    {
        // Each digit is the remainder at its place, minus the next lower digit, divided by the
        // place value; that digit is smaller than the place value, so integer division still
        // yields the digit. For 20345: n1=5, n2=(45-5)/10=4, n3=(345-4)/100=3, n4=(345-3)/1000=0,
        // n5=20345/10000=2, n6=0.
        int n1 = _score % 10;
        int n2 = (_score % 100 - n1) / 10;
        int n3 = (_score % 1000 - n2) / 100;
        int n4 = (_score % 10000 - n3) / 1000;
        int n5 = (_score % 100000 - n4) / 10000;
        int n6 = (_score % 1000000 - n4) / 100000;
        
        // Once any higher digit has been shown, lower zeros are shown as 0; for 20345 the 100000
        // sprite is hidden while the 1000 sprite shows 0.
        bool show = false;

        if (!show && n6 == 0)
        {
            Utility.SetActive(_score100000, false);
        }
        else
        {
            show = true;
            Utility.SetActive(_score100000, true);
            _score100000.spriteName = GetSpriteName(n6);
        }
        
        if (!show && n5 == 0)
        {
            Utility.SetActive(_score10000, false);
        }
        else
        {
            show = true;
            Utility.SetActive(_score10000, true);
            _score10000.spriteName = GetSpriteName(n5);
        }
        
        if (!show && n4 == 0)
        {
            Utility.SetActive(_score1000, false);
        }
        else
        {
            show = true;
            Utility.SetActive(_score1000, true);
            _score1000.spriteName = GetSpriteName(n4);
        }
        
        if (!show && n3 == 0)
        {
            Utility.SetActive(_score100, false);
        }
        else
        {
            show = true;
            Utility.SetActive(_score100, true);
            _score100.spriteName = GetSpriteName(n3);
        }
        
        if (!show && n2 == 0)
        {
            Utility.SetActive(_score10, false);
        }
        else
        {
            show = true;
            Utility.SetActive(_score10, true);
            _score10.spriteName = GetSpriteName(n2);
        }
        
        // The ones sprite is never hidden, so a score of 0 shows a single 0.
        _score1.spriteName = GetSpriteName(n1);
    }

    private string GetSpriteName(int n)
    {
        return "nb_score_" + n;
    }
}
