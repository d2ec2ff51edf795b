/*
 * Shows the episodes available for single-story mode and sends the chosen episode's map to the
 * server. Refresh fills the shared base display for the selected episode. It then shows only the
 * buttons whose episode map is in the current room's mode map list, and marks the selected one.
 * Clicking an episode stores it and runs Refresh again; confirming sends a game-setting packet and
 * closes the panel.
 */
using System.Collections.Generic;
using sylefen;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;

public class Panel_SingleStoryModeSelect : Panel_SingleStoryWaitingUIBase
{
    [SerializeField]
    private SingleStoryEpisodeBtn[] _episodeButtons;

    [SerializeField]
    private Text _episodeDesc;

    private SingleStoryConstants.Episode _selected;

    public void Refresh(SingleStoryConstants.Episode episode)
    {
        base.Refresh(episode);
        // Zeroing both offsets stretches the panel to fill its parent rectangle.
        rectTransform.offsetMin = new Vector2(0, 0);
        rectTransform.offsetMax = new Vector2(0, 0);
        _selected = episode;
        _episodeDesc.text = SingleStoryConstants.GetDesc(_selected);
		List<int> maps = GameManager.Get().room.troom.modeMaps;
        for (int i = 0; i < _episodeButtons.Length; ++i)
        {
            // Button index i is cast straight to the episode, so button order in the array must
            // match the episode enum order.
            SingleStoryConstants.Episode episodeElem = (SingleStoryConstants.Episode)i;
			if (maps.Contains(SingleStoryConstants.GetMapID(episodeElem)))
			{
				Utility.SetActive(_episodeButtons[i], true);
				_episodeButtons[i].Refresh(this, episodeElem, (i == (int)_selected));
			}
			else
			{
				Utility.SetActive(_episodeButtons[i], false);
			}
        }
    }

    public void OnClickEpisode(SingleStoryConstants.Episode episode)
    {
        _selected = episode;
        Refresh(_selected);
    }

    public void OnClickSelectEpisode()
    {
        var setting = new SetGameSetting();
        setting.map = SingleStoryConstants.GetMapID(_selected);
        ClientManager.SendPacket(Packet.Type.SET_GAME_SETTING, setting);
        Close();
    }

    public void OnClose()
    {
        Close();
    }
}
