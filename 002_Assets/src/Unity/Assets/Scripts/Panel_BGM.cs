/*
 * Lets the player cycle through a list of music names with the prev and next buttons.
 * GetSelectedBGM returns null until one is picked or after a new list arrives.
 */
using UnityEngine;

// 게임 안에서 배경음악을 고르는 패널. 고르지 않았으면(-1) 모드의 기본 음악이 나온다.
public class Panel_BGM : MonoBehaviour
{
	public UILabel bgmLabel;
	public UIButton prevButton;
	public UIButton nextButton;

	private string[] _bgmList = new string[0];
	private int _selectedIndex = -1;

	void Awake()
	{
		EventDelegate.Add(prevButton.onClick, OnClickPrev);
		EventDelegate.Add(nextButton.onClick, OnClickNext);
	}

	public void SetBGMList(string[] bgmList)
	{
		_bgmList = bgmList;
		_selectedIndex = -1;
		Refresh();
	}

	public string GetSelectedBGM()
	{
		if (_selectedIndex < 0 || _selectedIndex >= _bgmList.Length)
		{
			return null;
		}
		return _bgmList[_selectedIndex];
	}

	public void OnClickPrev()
	{
		if (_bgmList.Length == 0)
		{
			return;
		}
		// From no choice (-1) or from the first entry, Prev wraps to the last one: with 3 names,
		// -1 becomes 2.
		_selectedIndex = (_selectedIndex <= 0) ? _bgmList.Length - 1 : _selectedIndex - 1;
		Refresh();
	}

	public void OnClickNext()
	{
		if (_bgmList.Length == 0)
		{
			return;
		}
		// From -1, Next lands on 0 and then wraps: with 3 names, 2 becomes 0.
		_selectedIndex = (_selectedIndex + 1) % _bgmList.Length;
		Refresh();
	}

	private void Refresh()
	{
		string bgm = GetSelectedBGM();
		bgmLabel.text = bgm != null ? bgm : string.Empty;
	}
}
