/*
 * Shows a stamp card: the front marks each collected stamp and the rewards already reached, and a
 * button flips to the back. Show opens it, and Initialize reads the static paramList, which has to
 * be set beforehand. While the list is null, Initialize changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Popup_BoothStamp : PopupBase
{
    [SerializeField] private Image _front;
    [SerializeField] private Image _back;
    [SerializeField] private Image[] _stamps;           //stamp sign to show progress
    [SerializeField] private Image[] _alreadyReceived;      //reward received sign

    /// <summary>
    /// Read per stamp slot, with index 10 read on its own, so it needs as many entries as _stamps
    /// and at least 11 in all.
    /// </summary>
    public static List<int> paramList;

    public static Popup_BoothStamp Show()
    {
        Popup_BoothStamp popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_BoothStamp>(PopupManager.Type.Popup_BoothStamp, false, true);
        if (popup != null)
        {
            popup.Initialize();
        }
        return popup;
    }

    public void Initialize()
    {
        if (paramList == null)
        {
            return;
        }

        Utility.SetActive(_front, true);
        Utility.SetActive(_back, false);

        int n = 0;
        for (int i = 0; i < _stamps.Length; i++)
        {
            // Any positive value counts as a collected stamp.
            if (paramList[i] > 0)
            {
                Utility.SetActive(_stamps[i], true);
                n++;
            }
            else
            {
                Utility.SetActive(_stamps[i], false);
            }
        }
        // Reward marks appear at 3, 6 and 10 stamps, and the first also appears when paramList[10]
        // is 1; e.g. 4 stamps shows only the first.
        Utility.SetActive(_alreadyReceived[0], ((n>=3) || paramList[10]==1));
        Utility.SetActive(_alreadyReceived[1], (n>=6) );
        Utility.SetActive(_alreadyReceived[2], (n>=10) );
    }

    public void OnClickFilpButton()
    {
        Utility.SetActive(_front, !_front.IsActive());
        Utility.SetActive(_back, !_back.IsActive());
    }

}
