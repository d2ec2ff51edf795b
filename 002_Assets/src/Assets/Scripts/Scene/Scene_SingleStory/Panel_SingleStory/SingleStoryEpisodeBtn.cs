/*
 * Draws one episode entry, swapping between selected and normal images and text colors, and
 * reports clicks to the panel given in Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleStoryEpisodeBtn : MonoBehaviour 
{
    [SerializeField]    private Image _choosedImage;
    [SerializeField]    private Image _normalImage;
    [SerializeField]    private Text _modeTypeText;
    [SerializeField]    private Text _episodeTitleText;

    private Panel_SingleStoryModeSelect _panel;

    private SingleStoryConstants.Episode _episode;

    public SingleStoryEpisodeBtn() 
    {
        
    }

    public void Refresh( Panel_SingleStoryModeSelect panel , SingleStoryConstants.Episode episode , bool selected )
    {
        _panel = panel;
        _episode = episode;

        Utility.SetActive(_choosedImage, selected);
        Utility.SetActive(_normalImage, !selected);

        _modeTypeText.text = SingleStoryConstants.GetModeType( _episode );
        // Unselected text in both labels uses the same tint (0.819, 0.501, 0.501); selected text
        // is white.
        _modeTypeText.color = selected ? Color.white : new Color( 0.819f , 0.501f , 0.501f );

        _episodeTitleText.text = SingleStoryConstants.GetTitle( _episode );
        _episodeTitleText.color = selected ? Color.white : new Color( 0.819f , 0.501f , 0.501f );
    }

    /// <summary>
    /// Refresh must have run first, since _panel is set only there.
    /// </summary>
    public void OnClick()
    {
        _panel.OnClickEpisode( _episode );
    }
}
