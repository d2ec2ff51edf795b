/*
 * A lobby mode cell. A click reports its modeID to the scene. SetTicketFrame shows or hides the
 * ticket requirement for a given mode, filling in the needed count and loading the ticket item's
 * sprite texture from resources.
 */
using UnityEngine;

public class InfoModeCell : MonoBehaviour
{
    /// <summary>
    /// Localization key whose text takes the needed ticket count as a format argument.
    /// </summary>
    private const string TICKET_COUNT = "TicketCount";

    public UILabel label;
    public UITexture background;
    public UIDragScrollView dragScrollView;
    public UIEventTrigger eventTrigger;
    public UIButton button;
    public UITexture modeImage;
    public UITexture modeNameImage;
    public UIImageButton infoButton;
    public GameObject ticketFrame;
    public UILabel ticketLabel;
    public UITexture ticketImage;
    
    public Scene_Lobby scene;
    public int cellIdx;
    public int modeID;

    public void OnClickCell()
    {
        scene.OnClickInfoCell(modeID);
    }

    public void SetTicketFrame(int mode)
    {
        if(Constants.Ticket.isNeedTicketMode(mode) == false)
        {
            ticketFrame.SetActive(false);
        }
        else
        {
            ticketFrame.SetActive(true);
            var needCount = Constants.Ticket.GetNeedTicketCount(mode);
            ticketLabel.text = string.Format(LocalizerUtility.Localized(TICKET_COUNT), needCount);

            var ticketDataId = Constants.Ticket.GetModeTicketID(mode);
            var itemData = ResourceManager.Get().getItemByID(ticketDataId);
            // If the ticket item is not found, the frame still shows the count but the image is
            // left unchanged.
            if (itemData != null)
            {
                ticketImage.mainTexture = Utility.LoadResource<Texture2D>(string.Format("Data/Sprites/{0}", itemData.sprite.sourceName), true);
                ticketImage.MakePixelPerfect();
                // Drawn at half of its pixel-perfect size.
                ticketImage.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            }
        }
    }
}
