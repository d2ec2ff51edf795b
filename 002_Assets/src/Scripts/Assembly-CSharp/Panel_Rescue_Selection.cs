/*
 * One role card in the rescue role picker. Initialize binds it to its Panel_RescueSelect and a
 * role and resets it to a clickable, team-colored card with that role's icon and texts. OnClick
 * passes the role back to the panel's SelectRole. SetDisable swaps in the greyed "_b" icon, hides
 * the outline, shows the already-selected label and blocks clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Rescue_Selection : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private Image _bg;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _name;

    [SerializeField]
    private Text _desc;

    [SerializeField]
    private Text _aldreadySelected;

    [SerializeField]
    private Image _outline;

    private Panel_RescueSelect _panel;

    public int role { get; private set; }

    public void OnClick()
    {
        _panel.SelectRole(role);
    }

    public void Initialize(Panel_RescueSelect panel, int role)
    {
        _panel = panel;
        _button.interactable = true;
        this.role = role;
        sylefen.TPlayer myTPlayer = Scene_Game.Get().room.myTPlayer;
        Utility.SetActive(_outline);
        // Red for team 0 and light blue otherwise, the same rule the panel uses for its top light.
        _outline.color = ((myTPlayer.game.team != 0) ? new Color(0f, 0.78f, 1f) : Color.red);
        _bg.color = Color.white;
        _icon.sprite = Utility.LoadResource<Sprite>($"Data/Sprites/RescueModeIcon/rescue_mode_{role}.png");
        _name.text = LocalizerUtility.L($"Mode55_role_name_{role}");
        _name.color = Color.white;
        _desc.text = LocalizerUtility.L($"Mode55_role_desc_{role}");
        _desc.color = Color.white;
        Utility.SetActive(_aldreadySelected, state: false);
    }

    /// <summary>
    /// Initialize undoes every change made here, so a card can be reused in the next round.
    /// </summary>
    public void SetDisable()
    {
        _button.interactable = false;
        Utility.SetActive(_outline, state: false);
        _icon.sprite = Utility.LoadResource<Sprite>($"Data/Sprites/RescueModeIcon/rescue_mode_{role}_b.png");
        _bg.color = new Color(0.4f, 0.4f, 0.4f);
        _name.color = new Color(0.4f, 0.4f, 0.4f);
        _desc.color = new Color(0.4f, 0.4f, 0.4f);
        Utility.SetActive(_aldreadySelected);
    }
}
