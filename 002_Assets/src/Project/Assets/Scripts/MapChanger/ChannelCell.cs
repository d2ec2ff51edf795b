/*
 * One row in a channel list. Init stores the server and panel, hooks the row into drag scrolling
 * and calls Refresh, which shows the channel name and a load bar colored by occupancy. Clicks go
 * to the panel, and the panel drives SetSelected. Selecting an already selected row by click asks
 * the panel to log in.
 */
using System;
using UnityEngine;

public class ChannelCell : MonoBehaviour 
{
    public UISprite sprite;
    public UIButton button;
    public UILabel channelLabel;
    public UILabel count;
    public bool isSelected = false;
    private Panel_ChangeChannel _panel;
    private ServerManager.Server _server;
    [SerializeField]
    private UISlider _slider;

    public ServerManager.Server server
    {
        get 
		{ 
			return _server; 
		}
    }
	
    public void Init(Panel_ChangeChannel panel, UIScrollView scrollView, ServerManager.Server server)
    {
        _server = server;
        _panel = panel;
        GetComponent<UIDragScrollView>().scrollView = scrollView;
		Refresh();
    }
	
	private void Refresh()
	{	
        // Removes the literal "채널" from the server name before display.
        channelLabel.text = _server.name.Replace("채널", string.Empty);

		float ratio = (float)server.userCount / (float)server.maxUserCount;
        // The full threshold sits a little below capacity. For example, with maxUserCount 1000,
        // max = (990 - 100) / 1000 = 0.89, so above 89% the bar shows full and red, above 80%
        // orange, and otherwise white.
        float max = ((server.maxUserCount * 0.99f) - 100f) / server.maxUserCount;

        if (ratio > max)
        {
            ratio = 1;
            channelLabel.color = new Color(251f / 255, 50f / 255, 50f / 255);
        }
        else if (ratio > 0.8f)
        {
            channelLabel.color = new Color(255f / 255, 138f / 255, 0f / 255);
        }
        else
        {
            channelLabel.color = Color.white;
        }
        _slider.value = ratio;
	}
		
    public void SetSelected(bool value, bool click = false)
    {
        // Login fires only when the row was already selected and is selected again by a click.
        if (isSelected && value && click)
        {
            _panel.OnClickLogin();
        }

        sprite.spriteName = value ? "list_tap_d_p" : "list_tap_d_n";
        isSelected = value;
    }

    public void OnClickCell()
    {
        _panel.OnClickChannel(_server);
    }
}
