/*
 * Clicks go to the game scene. Show animates the button to -180 or 0 degrees around Y over 0.5
 * seconds with DOTween, and Reset snaps it back to zero at once.
 */
using DG.Tweening;
using UnityEngine;

public class PlazaUI_Button : MonoBehaviour
{
    [SerializeField]
    private Transform btn;

    public void OnClickPlazaUIButton()
    {
        Scene_Game.Get().OnClickPlazaUI();
    }

    public void Reset()
    {
        btn.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public void Show(bool set)
    {
        if (set)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(btn.transform.DOLocalRotate(new Vector3(0, -180f, 0), 0.5f));
        }
        else
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(btn.transform.DOLocalRotate(Vector3.zero, 0.5f));
        }
    }
}
