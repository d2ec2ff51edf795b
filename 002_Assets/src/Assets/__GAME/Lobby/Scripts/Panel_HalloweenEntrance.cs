/*
 * Shows the player's count of the ticket item TICKET_ID and switches between a no-ticket view and
 * an animated has-ticket view. OnShow activates the panel and refreshes it; OnClose, also used by
 * OnBack, stops the animation and hides it.
 */
using UnityEngine;
using sylefen;

public class Panel_HalloweenEntrance : PopupPanel
{	
    public GameObject hasTicket;
    [SerializeField]
    private UISpriteController shopSpriteAnim;
    [SerializeField]
    private UILabel ticketCount;
	[SerializeField]
	private GameObject noTicket;

	public const int TICKET_ID = 6010;
    private const string HALLOWEEN_ENTRANCE_ANIM = "HalloweenEntranceAnim";
	
	public void OnShow()
	{
		Utility.SetActive(this, true);
        Refresh();
	}

	private void Refresh()
	{
		// Defaults to zero tickets, so a missing player or item leaves the no-ticket view showing.
		ticketCount.text = "0";
		noTicket.SetActive(true);

		MyPlayer hero = GameManager.Get().myPlayer;
		if(hero != null)
		{
			TItem item = hero.getItem(TICKET_ID);
			if(item != null)
			{
				ticketCount.text = item.count.ToString();
                // An item with count 0 shows "0" and keeps the no-ticket view.
                if (item.count > 0)
                {
                    hasTicket.SetActive(true);
                    shopSpriteAnim.Play(HALLOWEEN_ENTRANCE_ANIM);
                    noTicket.SetActive(false);
                }
            }
		}
	}
	
	public void OnClose()
	{
        shopSpriteAnim.Stop();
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
