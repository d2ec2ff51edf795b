/*
 * Shows one selectable entry in a public-join list and passes its click to the owning panel. Init
 * must run before OnClicked, because OnClicked calls into the panel that Init stores.
 * HandleStoryInfo stores the given info, marks it with mode 22 and the join flag, and fills in the
 * room count, name and background. It then branches on type 1, 2 or 3 to fill the description from
 * the story, the episode or the difficulty level.
 */
using UnityEngine;

public class PublicJoinCell : MonoBehaviour
{
    const string TICKET_COUNT = "TicketCount";

    const string LEVEL_DESC = "Ep_Level_{0}_Desc";
    const string LEVEL_SUBDESC = "Ep_Level_{0}_SubDesc";
    
    private const string PUBLIC_ROOM_COUNT = "PublicRoomCount";

    public UITexture background;
    public UILabel modeName;
    public UILabel modeDesc;
    public UILabel subModeDesc;
    public UILabel randomDesc;
    public UILabel publicRoomCount;
    public UISprite glow;

    public GameObject hardModeFrame;
    public UILabel hardModeTicket;
    public GameSprite hardModeTicketSprite;

    [SerializeField]
    UISprite _pressImg;

    Color EASY_COLOR = new Color(0.807f, 0.807f, 0.807f);
    Color NORMAL_COLOR = new Color(0.871f, 0.925f, 0.976f);
    Color HARD_COLOR = Color.red;

    [SerializeField]
    PublicJoinPanel _panel;

    public PublicJoinPanel.CategoryInfo categoryInfo = new PublicJoinPanel.CategoryInfo();

    public void Init(PublicJoinPanel panel)
    {
        _panel = panel;
    }

    public void OnPress()
    {
        Utility.SetActive(_pressImg, true);
    }

    public void OnRelease()
    {
        Utility.SetActive(_pressImg, false);
    }

    public void OnClicked()
    {
        _panel.OnClickCell(this);
    }

    public void HandleStoryInfo(
        PublicJoinPanel.CategoryInfo info, 
        int type, 
        string modeName,
        int roomCount,
        Texture texture,
        bool isJoin = false)
    {
        categoryInfo = info;
        categoryInfo.isJoin = isJoin;

        categoryInfo.name = modeName;
        categoryInfo.mode = 22;

        // The localized text is used as a format string, with the room count as its {0} argument.
        publicRoomCount.text = string.Format(LocalizerUtility.Localized(PUBLIC_ROOM_COUNT), roomCount);

        categoryInfo.categoryType = type;
        this.modeName.text = modeName;

        background.mainTexture = texture;
        background.MakePixelPerfect();

        // Any other type value leaves the description labels as they were.
        if (type == 1)
        {
            HandleStory();
        }
        else if (type == 2)
        {
            HandleEpisode();
        }
        else if (type == 3)
        {
            HandleLevel();
        }
    }

    void HandleStory()
    {
        modeDesc.text = StoryModeConstants.GetStoryDesc(categoryInfo.storyMode, 0);
    }

    void HandleEpisode()
    {
        categoryInfo.categoryType = 2;

        modeDesc.text = StoryModeConstants.GetStoryDesc(
            categoryInfo.storyMode, categoryInfo.storyModeEP);
    }

    void HandleLevel()
    {
        // 매우어려움 모드인지
        hardModeFrame.SetActive(categoryInfo.storyModeLevel == 2);
        // Levels outside 0 to 2 keep the current name color but still get localized keys built
        // from their number.
        if (categoryInfo.storyModeLevel == 0)
        {
            modeName.color = EASY_COLOR;
        }
        else if (categoryInfo.storyModeLevel == 1)
        {
            modeName.color = NORMAL_COLOR;
        }
        else if (categoryInfo.storyModeLevel == 2)
        {
            modeName.color = HARD_COLOR;
            // Both the ticket cost and the ticket sprite come from the first map only, so maps
            // must hold at least one entry for level 2.
            int ticketCount = StoryModeConstants.GetTicketCount(categoryInfo.maps[0]);
            hardModeTicket.text = string.Format(LocalizerUtility.Localized(TICKET_COUNT), ticketCount);

            int ticketSpriteID = StoryModeConstants.GetHardModeTicketID(categoryInfo.maps[0]);

            ResourceItem item = ResourceManager.Get().getItemByID(ticketSpriteID);

            // If no resource matches the ticket ID, the sprite keeps whatever it showed before.
            if (item != null)
            {
                hardModeTicketSprite.resourceSprite = item.sprite;
                hardModeTicketSprite.actionName = "down";
                hardModeTicketSprite.Play(-1);
            }
        }

        Utility.SetActive(subModeDesc, true);
            
        // Keys are built from the level number; for example, level 1 gives Ep_Level_1_Desc and
        // Ep_Level_1_SubDesc.
        modeDesc.text = LocalizerUtility.Localized(
            string.Format(LEVEL_DESC, categoryInfo.storyModeLevel));

        subModeDesc.text = LocalizerUtility.Localized(
            string.Format(LEVEL_SUBDESC, categoryInfo.storyModeLevel));
    }
}
