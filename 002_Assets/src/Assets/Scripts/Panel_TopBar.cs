/*
 * Shows the scene title and the player's two currencies, and sends the back button to the current
 * scene's OnBack. The last Awake wins the static instance. OnDestroy clears it only if it still
 * points to this object. Reload silently does nothing until the player data is loaded, so it is
 * called again from Init.
 */
using UnityEngine;

// NGUI 씬(로비, 클랜, 친구, 설정, 연구소)의 윗줄: 씬 이름, 미네랄과 가스, 뒤로가기 버튼.
public class Panel_TopBar : MonoBehaviour
{
	private static Panel_TopBar _singleton;

	public UILabel sceneNameLabel;
	public UILabel mineralLabel;
	public UILabel gasLabel;
	public UIButton backButton;

	public static Panel_TopBar Get()
	{
		return _singleton;
	}

	void Awake()
	{
		_singleton = this;
		EventDelegate.Add(backButton.onClick, OnClickBackBtn);
	}

	void OnDestroy()
	{
		if (_singleton == this)
		{
			_singleton = null;
		}
	}

	void Start()
	{
		Reload();
	}

	public void Init(string sceneName)
	{
		sceneNameLabel.text = sceneName;
		Reload();
	}

	public void Reload()
	{
		MyPlayer myPlayer = GameManager.Get().myPlayer;
		if (myPlayer == null || myPlayer.tplayer == null)
		{
			return;
		}

		// Minerals show gameMoney and gas shows cashMoney.
		mineralLabel.text = myPlayer.tplayer.@private.gameMoney.ToString();
		gasLabel.text = myPlayer.tplayer.@private.cashMoney.ToString();
	}

	public void OnClickBackBtn()
	{
		GameManager.Get().currentScene.OnBack();
	}
}
