/*
 * Slides the plaza button bar in and out with a DOTween sequence and passes each button click on
 * to the game scene. Show first updates which optional buttons are visible. It then moves the bar
 * to x 0 to show it, or to x 300 and then deactivates the panel to hide it.
 */
using DG.Tweening;
using UnityEngine;

public class Panel_PlazaUI : MonoBehaviour
{
    [SerializeField]
    private GameObject buttons;

    [SerializeField]
    private GameObject _tentBtn;

    [SerializeField]
    private GameObject _rideBtn;

    private Sequence _move;

    public void Show(bool set)
    {
        _rideBtn.SetActive(GameManager.Get().RideEnabled);
        _tentBtn.SetActive(Scene_Game.Get().room.mode == 18);
        // While a slide is running, Show returns after updating only button visibility, so a
        // second call cannot cut off a move.
        if (_move != null && _move.IsPlaying())
        {
            return;
        }
        if (_move != null)
        {
            _move.Kill();
        }
        if (set)
        {
            Utility.SetActive(this);
            _move = DOTween.Sequence().Append(buttons.transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.5f, snapping: true));
        }
        else
        {
            _move = DOTween.Sequence().Append(buttons.transform.DOLocalMove(new Vector3(300f, 0f, 0f), 0.5f, snapping: true)).AppendCallback(delegate
            {
                Utility.SetActive(this, state: false);
            });
        }
    }

    /// <summary>
    /// Puts the bar at the hidden x 300 without animating.
    /// </summary>
    public void Reset()
    {
        buttons.transform.localPosition = new Vector3(300f, 0f, 0f);
    }

    public void OnClickTent()
    {
        Scene_Game.Get().OnClickCreateTent();
    }

    public void OnClickPet()
    {
        Scene_Game.Get().OnClickSelectPet();
    }

    public void OnClickRide()
    {
        Scene_Game.Get().OnClickSelectRide();
    }

    public void OnClickCloset()
    {
        Scene_Game.Get().OnClickSelectCloset();
    }
}
