/*
 * Plays a chat-balloon reveal animation, then shows rewards one at a time from parallel lists of
 * item ids and day counts. The public ShowItems activates the panel, stores the lists and starts
 * ShowOpening; after two seconds the coroutine swaps to the opened view and calls the
 * parameterless ShowItems, which takes the head of both lists. Each OnClose shows the next reward,
 * and the panel hides when either list is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using sylefen;

public class Panel_ChatBalloonGacha : PopupPanel
{
	[SerializeField]
	private UISprite _white;
	[SerializeField]
	private UITexture _chatBalloon;
	[SerializeField]
	private UILabel _itemInfo;
	[SerializeField]
	private GameSprite _nameTag;
	[SerializeField]
	private GameObject _opening;
	[SerializeField]
	private GameObject _opened;
	
	private TweenAlpha _whiteTweenAlpha;
	private TweenAlpha _balloonTweenAlpha;
	
	/// <summary>
	/// Kept by reference and consumed from the front, so the caller's lists shrink as rewards are
	/// shown.
	/// </summary>
	private List<int> _items;
	private List<int> _dayCounts;
	private ResourceItem _curItem;
	private int _curDayCount;
	
	void Awake()
	{
		_whiteTweenAlpha = _white.GetComponent<TweenAlpha>();
		_balloonTweenAlpha = _chatBalloon.GetComponent<TweenAlpha> ();
	}
	
	/// <summary>
	///  내부에서 비선형으로 상자를 보상으로 바꾸는 연출도 가진다.
	/// </summary>
	/// <param name="items"></param>
	public void ShowItems(List<int> items, List<int> dayCounts)
	{
		Utility.SetActive(this, true);
		
		_opening.SetActive (true);
		_opened.SetActive (false);
		
		_items = items;
		_dayCounts = dayCounts;
		
		StartCoroutine (ShowOpening ());
	}
	
	/// <summary>
	/// 아이템 획득시 연출을 보여준다.
	/// </summary>
	private IEnumerator ShowOpening()
	{
		_white.color = new Color(1, 1, 1, 0);

		_whiteTweenAlpha.from = 0;
		_whiteTweenAlpha.to = 1f;					
		_whiteTweenAlpha.duration = 0.7f;		
		_whiteTweenAlpha.ResetToBeginning ();
		_whiteTweenAlpha.PlayForward ();		
		
		// The pivot is Bottom while the balloon is placed and its tweens restarted, then set back
		// to Center in the same frame.
		_chatBalloon.pivot = UIWidget.Pivot.Bottom;
		_chatBalloon.transform.localPosition = new Vector3 (0, -278f, 1);		// 원래 위치로 이동.
		_chatBalloon.transform.localScale = new Vector3 (1.5f, 1.5f);	// 원래 크기로 변경.

		_balloonTweenAlpha.ResetToBeginning ();
		_balloonTweenAlpha.PlayForward ();		
		
		// Every TweenScale on the balloon is restarted, however many are attached.
		TweenScale[] tweenScale = _chatBalloon.GetComponents<TweenScale> ();
		for (int i = 0; i < tweenScale.Length; i++) 
		{
			tweenScale[i].ResetToBeginning ();
			tweenScale[i].PlayForward ();			
		}
		_chatBalloon.pivot = UIWidget.Pivot.Center;
		
		// The flash has faded in over 0.7 s; after 2 s the opened view appears and the flash fades
		// out over 0.5 s.
		yield return new WaitForSeconds (2);
		
		_opening.SetActive (false);
		_opened.SetActive (true);
		
		_whiteTweenAlpha.from = 1;
		_whiteTweenAlpha.to = 0f;					
		_whiteTweenAlpha.duration = 0.5f;						
		_whiteTweenAlpha.ResetToBeginning ();
		_whiteTweenAlpha.PlayForward ();		
		
		ShowItems ();
	}
	
	/// <summary>
	/// 아이템 정보를 보여준다.
	/// </summary>
	private void ShowItems()
	{
		// Stops at the shorter list; once either is empty, the panel hides.
		if(_items.Count <= 0 || _dayCounts.Count <= 0)
		{
			Utility.SetActive(this, false);
			return;
		}
		
		int itemId = _items[0];
		_curItem = ResourceManager.Get().getItemByID(itemId);
		_items.RemoveAt (0);
		
		_curDayCount = _dayCounts[0];
		_dayCounts.RemoveAt (0);
		
		if(_curItem != null)
		{
				
			Utility.SetActive(_nameTag, true);
			_nameTag.resourceSprite = _curItem.sprite;
			_nameTag.MakePixelPerfect();
			_nameTag.transform.localScale = Vector3.one * 1.5f;
			
			if(_curDayCount >= 3650)	// 10년 이상이면 영구 처리
			{
				_itemInfo.text = string.Format("{0} {1}", _curItem.name, LocalizerUtility.Localized("Infinite"));
			}
			else
			{
				// For 7 days the label shows the name, a space, 7 and the localized day word.
				_itemInfo.text = string.Format("{0} {1}{2}", _curItem.name, _curDayCount, LocalizerUtility.Localized("Day"));
			}
		}
	}
	
	public void OnClose()
	{
		// Each close advances to the next reward.
		ShowItems ();
	}
	
	public override bool OnBack()
	{
		if(false == isOpen)
		{
			return false;
		}
		
		OnClose();
		return true;
	}
}
