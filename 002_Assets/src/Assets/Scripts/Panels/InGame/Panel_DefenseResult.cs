/*
 * Fills the defense result screen. Initialize lays the players out on podiums and Refresh writes
 * the reward texts, each after the base class has done its part. Stage and total time come from
 * the first defense record of the room result.
 */
using sylefen;
using UnityEngine;

public class Panel_DefenseResult : Panel_ResultBase
{
	private const float _intervalX = 200f;

	[SerializeField] private GameObject _playerPodium;
	[SerializeField] private GameObject _playerPodiumImages;

	[SerializeField] private GameObject _expLight;
	[SerializeField] private GameObject _goldLight;

	private Vector3 podiumPos = new Vector3(10f, -113f, 0f);

	public override void Initialize(RoomResultData roomResultData)
	{
		base.Initialize(roomResultData);
		SetPlayer();
	}


	public override void Refresh()
	{
		base.Refresh();
		SetTextUI();
	}

	private void SetTextUI()
	{
		TPlayer myData = _roomResultData.MyTPlayer;

		// Observers get no rewards, so both reward lights are hidden.
		if (Scene_Game.Get().ObserverMode)
		{
			_expLight.SetActive(false);
			_goldLight.SetActive(false);
		}
		else
		{

			SetNumberText(_expLight, Scene_Game.Get().ObserverMode ? 0 : myData.gameResult.exp);
			SetNumberText(_goldLight, Scene_Game.Get().ObserverMode ? 0 : myData.gameResult.gold);
			CheckBounsData(myData, _expLight.transform.GetChild(1), _goldLight.transform.GetChild(1));
		}
	}
	private void SetPlayer()
	{
		// Centers up to four players 200 apart. With 2 players addInterval is 200, so x is -100
		// and 100; with 4 it is 0, so x runs from -300 to 300.
		float addInterval = (4 - _players.Count ) * 100f;

		for (int i = 0; i < _players.Count; i++)
		{
			CreateResultPlayer(_players[i], new Vector3(-300f + addInterval +  _intervalX * i, 50f), _playerPodium.transform);
			// _playerSkinList is indexed with the same i as _players, so the two lists must line
			// up.
			CreatePodium(_playerSkinList[i]);
			_playerSkinList[i].SetHighLightScale(0.65f, 0.8f);

		} 
	}

	private void CreatePodium(SkinGameView playerSkin)
	{
		GameObject go = UnityEngine.Object.Instantiate(_playerPodiumImages);
		go.transform.SetParent(playerSkin.transform);
		// Moves the podium to the first place among the skin's children.
		go.transform.SetSiblingIndex(0);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = podiumPos;

		Utility.SetActive(go.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(), true);
		go.SetActive(true);

	}

	protected override void StageActiveSetting(string name)
	{
		CreateResultTextData(name, _roomResultData.TRoom.defenseRecords[0].round);
	}

	protected override void TotalTimeActiveSetting(string name)
	{
		CreateResultTextData(name, Utility.beautyTime((int)_roomResultData.TRoom.defenseRecords[0].time));
	}
}
