/*
 * Fills the personal result labels from the local player's game result. An observer sees "-" and
 * zeros. A negative rank also shows "-".
 */
using sylefen;
using UnityEngine;

// 개인전 결과: 내 순위와 받은 골드, 경험치.
public class Panel_Classic_Old : MonoBehaviour
{
	public UILabel rankLabel;
	public UILabel goldLabel;
	public UILabel expLabel;

	public void initialize()
	{
		Room room = GameManager.Get().room;
		bool observer = Scene_Game.Get().ObserverMode;
		TPlayerGameResult result = room.myTPlayer.gameResult;

		rankLabel.text = (observer || result.rank < 0) ? "-" : string.Format(LocalizerUtility.Localized("RankPlace"), result.rank);
		goldLabel.text = (observer ? 0 : result.gold).ToString();
		expLabel.text = (observer ? 0 : result.exp).ToString();
	}
}
