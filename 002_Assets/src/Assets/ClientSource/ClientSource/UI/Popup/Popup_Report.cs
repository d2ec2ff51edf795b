/*
 * Player-report popup for a result screen. Show drops the local player and anyone already
 * reported, shows a message instead if no one remains, and otherwise opens the popup with both the
 * full and filtered lists. For RESULT_REPORT it builds two scrollable lists: reportable names and
 * three localized reasons. OK asks for confirmation, then sends a REPORT_PLAYER packet and closes.
 */
using UnityEngine; 
using UnityEngine.UI; 
using System.Collections.Generic;
using sylefen;

public class Popup_Report : PopupBase 
{
	public class ReportType
	{
		public static int RESULT_REPORT = 0;
	}
    
    /// <summary>
    /// Static, so it persists across popup instances and stops a second report of the same id.
    /// </summary>
    public static List<long> alreadyReportPlayerIds = new List<long>();

	[SerializeField] GameObject _resultPanel;
	[SerializeField] Button _okButton;
    
    [SerializeField] ScrollableListUGUI _scrollableList;

	int _reportType;
	List<TPlayer> _players;
	List<string> _reasons;
	List<TPlayer> _canReportPlayers;

	ScrollableListUGUI _resultUser;
	ScrollableListUGUI _resultReason;

	Vector3 resultReasonScrollPos = new Vector3(75, 25, 0f);

	Vector3 resultUserScrollPos = new Vector3(75, 100, 0f);

    public static Popup_Report Show(int type, List<TPlayer> players)
    {
		List<TPlayer> rearrangedPlayers = new List<TPlayer>();
		TPlayer me = GameManager.Get().myPlayer.tplayer;

		for (int i = 0; i < players.Count; ++i)
		{
			if (players[i].id == me.id) continue; // 나는 신고 할 필요 없다.
			if (Popup_Report.alreadyReportPlayerIds.Contains(players[i].id)) continue; // 이미 신고한 사람 스킵.
			rearrangedPlayers.Add(players[i]);	
		}
		
		if (rearrangedPlayers.Count == 0)
		{
			Popup_OneBtn.Show(LocalizerUtility.Localized("ThereIsNoPlayersToReport"));
			return null;
		}

        Popup_Report popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Report>(PopupManager.Type.Popup_Report, false, true);

        if(popup != null)
        {
			// Both lists are kept: the full one is used later to map the selected name back to a
			// player id.
			popup.Initialize(type, players, rearrangedPlayers);	// 초기화...
        }

        return popup;
    }

	public void Initialize(int type, List<TPlayer> players, List<TPlayer> canReportPlayers)
    {
		_players = players;
		_canReportPlayers = canReportPlayers;

		_reportType = type;

		if (_reportType == ReportType.RESULT_REPORT)
		{
			InitReasons();

			InitRoomUser();

			_resultPanel.SetActive(true);
		}
    }

	void InitRoomUser()
	{
		List<string> players = new List<string>();
		for (int i=0; i<_canReportPlayers.Count; i++)
		{
			players.Add(_canReportPlayers[i].@public.name);
		}
		_resultUser = CreateScrollableList(players, _resultPanel, resultUserScrollPos);
	}

	void InitReasons()
    {
		_reasons = new List<string>();
		// Loads keys Report_1 to Report_3; the reason sent is the list index, so Report_1 becomes
		// 0.
		for (int i=1; i<4; i++)
			_reasons.Add(LocalizerUtility.Localized("Report_" + i));

		_resultReason = CreateScrollableList(_reasons, _resultPanel, resultReasonScrollPos);
    }

	ScrollableListUGUI CreateScrollableList(List<string> datas, GameObject parent, Vector3 pos)
	{
		ScrollableListUGUI cell = Instantiate(_scrollableList);
		cell.transform.SetParent(parent.transform);
		Utility.SetActive(cell, true);
		cell.transform.localScale = Vector3.one;
		cell.transform.localPosition = pos;
		cell.Initialize(datas);
		return cell;
	}

    public void OnClickOk()
    {
		if (_reportType == ReportType.RESULT_REPORT)
		{
			
			string message = string.Format(LocalizerUtility.Localized("MessageReportPlayer"), _resultUser.GetSelectedText().text);
            Popup_TwoBtn.Show(message, delegate()
		    {
				long playerId = -1;
				// Players are matched by display name against the full list; a match that is
				// already reported aborts the send, and -1 remains if no name matches.
				for (int i=0; i<_players.Count; i++)
			    {
				    if (_players[i].@public.name.Equals(_resultUser.GetSelectedText().text))
					{
				        if (Popup_Report.alreadyReportPlayerIds.Contains(_players[i].id))
				            return;
				        playerId = _players[i].id;
				        Popup_Report.alreadyReportPlayerIds.Add(_players[i].id);
					}
				}
                if (playerId == -1)
                    return;
                // Disabling the button stops this popup from sending again before it closes.
                _okButton.enabled = false;
				var p = new Packet();
				p.type = Packet.Type.REPORT_PLAYER;
				var hm = new ReportPlayer();
				hm.playerID = playerId;
				// IndexOf of the selected reason text gives 0 to 2, or -1 if the text is not in
				// the list.
				hm.reason = _reasons.IndexOf(_resultReason.GetSelectedText().text);
				Utility.AppendValue(p, hm);

				ClientManager.SendPacket(p);
		        Close();
		    });
		}
    }

	public void OnClickCancel()
	{
		Close();
	}
}
