/*
 * Announces hot-time bonuses read from the login result through a gold cell and an experience
 * cell, each shown only when its ratio is above 1. Show fills the comment and title texture, sizes
 * the background and places the cells and close button by how many bonuses apply, and opens the
 * panel only when at least one does.
 */
using UnityEngine;
using sylefen;

public class Panel_HotTime : PopupPanel
{
    [SerializeField]
	private UILabel _comment;
	[SerializeField]
	private UITexture _eventTexture;
    [SerializeField]
    private UISprite _background;
    [SerializeField]
    private GameObject _expCell;
    [SerializeField]
    private UILabel _expLabel;
    [SerializeField]
    private GameObject _goldCell;
    [SerializeField]
    private UILabel _goldLabel;
    [SerializeField]
    private GameObject _closeBtn;

	public void Show()
	{
        var loginResult = GameManager.Get().loginResult;
        var goldRatio = loginResult.hottimeGoldRatio;
        var expRatio = loginResult.hottimeEXPRatio;

		_comment.text = loginResult.hottimeComment;
		
		_eventTexture.mainTexture = Utility.LoadResource<Texture2D>(Global.GlobalUtility.GlobalAssetFullName("ETC/hottime_txt.png"));

        var count = 0;
		
        if(goldRatio > 1)
        {
            ++count;
            _goldCell.SetActive(true);
            // The label shows the bonus percent; a ratio of 2 gives 100.
            _goldLabel.text = string.Format(LocalizerUtility.Localized("HotTimeGold"), ((goldRatio - 1) * 100));
        }
        else
        {
            _goldCell.SetActive(false);
        }

        if(expRatio > 1)
        {
            ++count;
            _expCell.SetActive(true);
            _expLabel.text = string.Format(LocalizerUtility.Localized("HotTimeExp"), ((expRatio - 1) * 100));
        }
        else
        {
            _expCell.SetActive(false);
        }

        if(count == 0)
        {
            // With no bonus the panel is not activated.
            return;
        }
        else if(count == 1)
        {
            _background.SetDimensions(384, 362);
            // Both cells move to the centre, but only the active one is visible.
            _goldCell.transform.localPosition = _expCell.transform.localPosition = Vector3.zero;
            _closeBtn.transform.localPosition = new Vector3(210, 140);
        }
        else if(count == 2)
        {
            _background.SetDimensions(524, 362);
            // With both bonuses the gold cell sits right and the exp cell left, 120 units from
            // centre.
            _goldCell.transform.localPosition = new Vector3(120, 0, 0);
            _expCell.transform.localPosition = new Vector3(-120, 0, 0);
            _closeBtn.transform.localPosition = new Vector3(290, 140);
        }

        Utility.SetActive(this, true);
	}

	public void OnClose()
	{
		Utility.SetActive(this, false);
	}
	
	public override bool OnBack()
	{
		if(false == isOpen)
		{
			return false;
		}
		
		OnClose();
		return true;
	}
}
