/*
 * Shows two team scores and the number of switches left. The label text is the only place these
 * counts are kept: each update parses it, changes it and writes it back. Reset zeroes both scores
 * and sets 3 switches left. RoundEnd restores the 3.
 */
using UnityEngine;

public class Panel_SwitchPoint : MonoBehaviour 
{
	#region Public Properities

	[SerializeField] private UILabel[] _totalPoint;
	[SerializeField] private UILabel _curLeftSwitch;

	#endregion Public Properities
	
	#region MonoBehaviour Methods

	public void Start()
	{
		Reset();
	}

	#endregion MonoBehaviour Methods

	#region Public Methods
	
	public void Reset()
	{
		_totalPoint[0].text = (0).ToString();
		_totalPoint[1].text = (0).ToString();
		_curLeftSwitch.text = 3.ToString();
	}
	
	public void KillSwitch(int team)
	{
		// Only team indices 0 and 1 are counted; any other value is ignored.
		if (team != 0 && team != 1)
		{
			return;
		}
		
		// `int.Parse` needs the label to hold digits, which Reset provides from Start.
		int score = int.Parse(_totalPoint[team].text);
		_totalPoint[team].text = (score + 1).ToString();

		int leftSwitch = int.Parse(_curLeftSwitch.text);
		// The count of switches left stops at 0, while the team score keeps rising.
		if (leftSwitch > 0)
		{
			_curLeftSwitch.text = (leftSwitch - 1).ToString();
		}
	}

	public void RoundEnd()
	{
		_curLeftSwitch.text = 3.ToString();
	}
	
	#endregion Public Methods
}
