/*
 * Pet picker. Initialize sorts the player's pet list so pets with state 1 come first, and Refresh
 * instantiates one shop cell per pet under the grid, anchored and pivoted at the top left.
 * OnSelectPet passes the chosen pet to the callback given to Show.
 */
using UnityEngine; 
using UnityEngine.UI;
using System.Collections.Generic;
using sylefen;

public class Popup_SelectPet : PopupBase 
{
	[SerializeField] Text _title;
	[SerializeField] ScrollRect _scrollRect;
	[SerializeField] GridLayoutGroup _layout;
	[SerializeField] BasicShopCell _prefab;
	
    System.Action<TPet> _callback;
	List<TPet> _pets;
	
    public static Popup_SelectPet Show(string title, System.Action<TPet> callback)
    {
        Popup_SelectPet popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_SelectPet>(PopupManager.Type.Popup_SelectPet, true, true);

        if(popup != null)
        {
			popup.Initialize(title, callback);
        }

        return popup;
    }

	public void Initialize(string title, System.Action<TPet> callback)
    {
		_callback = callback;
		_title.text = title;
		// The player's own pet list is sorted in place. List.Sort is unstable, so order within
		// each state group may change.
		_pets = GameManager.Get().myPlayer.tplayer.@private.pets;
		_pets.Sort((TPet a, TPet b) => {
			bool aState = a.state == 1;
			// Comparing b's flag with a's gives descending order, so state 1 sorts ahead of every
			// other state.
			return (b.state == 1).CompareTo(aState);
		});

        Refresh();
    }

	void Refresh()
	{
		for(int index=0; index<_pets.Count; index++)
		{
			TPet pet = _pets[index];

			BasicShopCell cell = Instantiate(_prefab);
			ResourceItem item = ResourceManager.Get().getItemByID(pet.unitID);
			cell.Initialize(item);
			cell.transform.SetParent(_layout.transform);
			
			RectTransform t = cell.rectTransform;
			t.anchorMin = new Vector2(0, 1);
			t.anchorMax = new Vector2(0, 1);
			t.pivot = new Vector2(0, 1);
			t.localScale = Vector2.one;
			Vector2 localPos = t.anchoredPosition;
			t.anchoredPosition3D = localPos;	// z 축 0으로 초기화...
            cell.SelectBehaviour(new SelectPetBehaviour());
		}	
	}

	public void OnSelectPet(TPet selected)
	{
		if(_callback != null)
		{
			_callback(selected);
		}
	}
}
