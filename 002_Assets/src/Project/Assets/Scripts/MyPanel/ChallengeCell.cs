/*
 * A grid cell for one emblem, or an inert placeholder used to pad rows when Init receives -1. Init
 * hides the visible parts and disables the button for placeholders, and looks up the emblem
 * otherwise. Clicking a real cell makes the panel select its emblem and redraw the detail area.
 */
using UnityEngine;

public class ChallengeCell : MonoBehaviour
{   
    public UISprite background;
    public UISprite emblemSprite;
    public UILabel challengeNumber;
    public GameObject choiceBox;
    public UIProgressBar acheiveRatio;
    private bool _isNullCell;
    public UIButton clickButton;
    public ResourceEmblem emblem;
    public int challengeIndex;
    public ChallengePanel challengePanel;
    public bool isNotYetReady = false;

    public void Init(ChallengePanel challengePanel, int emblemID, UIDraggablePanel2 scrollView)
    {
        _isNullCell = emblemID == -1;
        CellActiveSet();
        this.challengePanel = challengePanel;
        GetComponent<UIDragScrollView>().scrollView = scrollView;
        if(!_isNullCell)
            emblem = ResourceManager.Get().GetEmblemByID(emblemID);
    }

    private void CellActiveSet()
    {
        var active = !_isNullCell;

        Utility.SetActive(background, active);
        Utility.SetActive(emblemSprite, active);
        Utility.SetActive(challengeNumber, active);
        clickButton.enabled = active;

        // Only placeholders force the choice box and progress bar off; for real cells the panel
        // sets them before calling Init.
        if (_isNullCell)
        {
            choiceBox.SetActive(false);
			Utility.SetActive(acheiveRatio, false);
        }
    }

    public void OnClick()
    {
        // Placeholders ignore clicks even if the button is still receiving events.
        if (_isNullCell)
            return;

        challengePanel.SelectEmblemUpdate(emblem.id);
        challengePanel.SetInformation();
    }
}
