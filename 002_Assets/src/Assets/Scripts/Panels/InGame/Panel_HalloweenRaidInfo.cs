/*
 * Shows the raid boss's remaining HP and a countdown to an event deadline. Init fills in the HP or
 * jumps to the clear state. SetClear and SetFailure swap the HP widgets for a result sprite.
 * LateUpdate refreshes the countdown text every frame.
 */
using UnityEngine;

public class Panel_HalloweenRaidInfo : MonoBehaviour
{
	[SerializeField] private UILabel _leftHP;
	[SerializeField] private UILabel _leftTime;
	[SerializeField] private UIProgressBar _progressBar;

	[SerializeField] private UISprite _resultSprite;

	private System.DateTime dateTime;

	public void Init(int hp, int maxHP)
	{
		if (hp <= 0)
		{
			SetClear();
			return;
		}

		Utility.SetActive(_leftTime, true);
		Utility.SetActive(_leftHP, true);
		Utility.SetActive(_progressBar, true);
		Utility.SetActive(_resultSprite, false);

		_leftHP.text = Utility.ToMoneyNum(hp);
		// Cast to float so the ratio isn't integer division: 250 of 1000 gives 0.25.
		_progressBar.value = (float)hp / maxHP;

		// Only two event codes set a deadline. For others, dateTime stays at its default minimum,
		// so LateUpdate shows the ended text.
		int currentEvent = GameManager.Get().CurrentEvent;
		if (currentEvent == 20171031)
		{
			dateTime = new System.DateTime(2017, 10, 31, 23, 59, 59);
		}
		else if (currentEvent == 20181031)
		{
			dateTime = new System.DateTime(2018, 10, 31, 23, 59, 59);
		}
		
	}

	public void SetClear()
	{
		Utility.SetActive(_leftTime, false);
		Utility.SetActive(_leftHP, false);
		Utility.SetActive(_progressBar, false);
		Utility.SetActive(_resultSprite, true);
		_resultSprite.spriteName = "Halloween_Event_TXT_CLEAR";
		_resultSprite.MakePixelPerfect();
	}

	public void SetFailure()
	{
		Utility.SetActive(_leftTime, false);
		Utility.SetActive(_leftHP, false);
		Utility.SetActive(_progressBar, false);
		Utility.SetActive(_resultSprite, true);
		_resultSprite.spriteName = "Halloween_Event_TXT_FAIL";
		_resultSprite.MakePixelPerfect();
	}

	private void LateUpdate()
	{
		if(dateTime > System.DateTime.Now)
		{
			System.TimeSpan ts = dateTime - System.DateTime.Now;
			_leftTime.text = string.Format("남은 시간 {0:0}일 {1:00}시간 {2:00}분 {3:00}초", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
		}
		else
		{
			_leftTime.text = "이벤트 종료";
		}
	}
}
