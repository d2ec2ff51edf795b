/*
 * Plays a box-opening animation, then reveals rewards one at a time from two parallel lists of
 * item ids and day counts. ShowItems loads the box image and stores the lists, ShowItemInner
 * activates the panel and starts ShowOpening, and that coroutine ends by calling ShowItem for the
 * first reward. Each OnClose, also reached through OnBack, shows the next reward by removing the
 * head of both lists, and the panel hides once either list is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using sylefen;

public class Panel_Awesomepack : PopupPanel
{
	[SerializeField]
	private UISprite _white;
	[SerializeField]
	private UITexture _awesompackImage;
	[SerializeField]
	private GameSprite _item;
	[SerializeField]
	private UILabel _itemInfo;
	[SerializeField]
	private GameObject _opening;
	[SerializeField]
	private GameObject _opened;

	/// <summary>
	/// Tween components cached in Awake from the flash sprite and the box texture.
	/// </summary>
	private TweenAlpha _whiteTweenAlpha;
	private TweenScale _imageTweenScale;
	private TweenPosition _imageTweenPosition;

	private List<int> _items;
	private List<int> _dayCounts;
	private ResourceItem _curItem;
	private int _curDayCount;

    void Awake()
    {
        _whiteTweenAlpha = _white.GetComponent<TweenAlpha>();
        _imageTweenScale = _awesompackImage.GetComponent<TweenScale>();
        _imageTweenPosition = _awesompackImage.GetComponent<TweenPosition>();
    }

	/// <summary>
	/// 아이템들을 보여주는 연출을 시작하는 함수
	/// </summary>
	/// <param name="items"></param>
	public void ShowItems(List<int> items, List<int> dayCounts, string awesomepackImage = "awesome.png")
	{
		// The image name is appended to "Data/Sprites/"; the default is "awesome.png".
		_awesompackImage.mainTexture = Utility.LoadResource<Texture2D>(string.Format("Data/Sprites/{0}", awesomepackImage));
		_awesompackImage.MakePixelPerfect ();
		// The lists are kept by reference and ShowItem removes entries from them, so the caller's
		// lists are emptied as rewards are shown.
		_items = items;
		_dayCounts = dayCounts;
		ShowItemInner ();
	}
	
	/// <summary>
	/// 2015/05/13 AwesomePack 아이템을 획득시 연출을 보여준다.
	/// </summary>
	private void ShowItemInner()
	{
		Utility.SetActive(this, true);
		
		_opening.SetActive (true);
		_opened.SetActive (false);

		StartCoroutine (ShowOpening ());
	}
	
	/// <summary>
	/// AwesomePack 아이템을 획득시 연출을 보여준다.
	/// </summary>
	private IEnumerator ShowOpening()
	{
		// 비활성화후 초기화
		Utility.SetActive (_whiteTweenAlpha, false);	
		_awesompackImage.transform.localPosition = new Vector3 (0, 0, 1);		// 원래 위치로 이동.
		_awesompackImage.transform.localScale = new Vector3 (1.5f, 1.5f);	// 원래 크기로 변경.
		_imageTweenScale.ResetToBeginning ();

		// 아이템이 점점 커진다.
		_imageTweenScale.PlayForward ();
		
		// Timeline: the box grows for 0.5 s, then the flash fades in over 0.5 s while the box
		// moves, and at 1.5 s the opened view replaces the opening view as the flash fades out
		// over 1.5 s.
		yield return new WaitForSeconds (0.5f);
		
		// 아이템이 커진 후 화이트 그림자가 나타났다가 사라진다.
		Utility.SetActive (_whiteTweenAlpha, true);
		_whiteTweenAlpha.from = 0;
		_whiteTweenAlpha.to = 1f;					
		_whiteTweenAlpha.duration = 0.5f;		
		// Alpha starts at 0 so the flash is invisible before the tween's first update.
		_white.color = new Color(1, 1, 1, 0);

		_whiteTweenAlpha.ResetToBeginning ();
		
		_imageTweenPosition.ResetToBeginning ();
		_whiteTweenAlpha.PlayForward ();		
		_imageTweenPosition.PlayForward ();
		
		yield return new WaitForSeconds (1);
		
		_opening.SetActive (false);
		_opened.SetActive (true);
		
		_whiteTweenAlpha.from = 1;
		_whiteTweenAlpha.to = 0f;					
		_whiteTweenAlpha.duration = 1.5f;						
		_whiteTweenAlpha.ResetToBeginning ();
		_whiteTweenAlpha.PlayForward ();		
		
		// The first reward appears together with the opened view, while the fade-out is still
		// running.
		ShowItem ();
	}
	
	/// <summary>
	/// 아이템 정보를 보여준다.
	/// </summary>
	private void ShowItem()
	{
		// Showing stops at the shorter list; with 3 items and 2 day counts the third item is never
		// shown.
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
		
		// An id with no item still consumes one entry from each list but updates nothing on
		// screen.
		if(_curItem != null)
		{
            ResourceUnit unit = ResourceManager.Get().getUnitByID(_curItem.unitID);

			_item.resourceSprite = unit.sprite;
			_item.actionName = "down";
			_item.Play(-1);
			_item.MakePixelPerfect();
			// Costume items are drawn at twice the size.
			_item.transform.localScale = _curItem.type == ResourceItem.Type.Costume ? Vector3.one * 2 : Vector3.one;           

			// 출석 보상 중 코스툼과 별자리는 유효기간 표시 안함.
			if (unit.id == 6015 || unit.id == 6016)
			{
				_itemInfo.text = string.Format("{0}", _curItem.fullName);
			}
			else if(_curDayCount >= 3650)	// 10년 이상이면 영구 처리
            {
                 _itemInfo.text = string.Format("{0} {1}", _curItem.fullName, LocalizerUtility.Localized("Infinite"));
            }
            else
            {
                 // For a day count of 30 this reads the full name, a space, 30 and the localized
                 // day word.
                 _itemInfo.text = string.Format("{0} {1}{2}", _curItem.fullName, _curDayCount, LocalizerUtility.Localized("Day"));
		    }
		}
	}

	public void OnClose()
	{
		// Each close shows the next reward; the panel stays open until ShowItem finds a list
		// empty.
		ShowItem ();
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
