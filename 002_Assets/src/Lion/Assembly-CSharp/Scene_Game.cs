/*
 * Holds Scene_Game helpers for clearing revive-item UI, playing a timed catch animation on the
 * follow camera with a camera shake, opening the settings panel, and loading NGUI or UGUI prefabs.
 * The catch coroutine keeps its Animator in the shared catchAnim field. The settings panel is kept
 * in _panelSetting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Scene_Game : Scene_Base
{
	public void ClearReviveItemUI()
	{
		// Only active children are found, since the default call skips inactive ones.
		InventoryItemPrefab[] componentsInChildren = singleReviveItems.transform.GetComponentsInChildren<InventoryItemPrefab>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			DestroyInventoryItemUI(componentsInChildren[i]);
		}
	}
   
   public IEnumerator MakeCatchAnim()
   {
      // Any earlier animation is removed first, so only one is on screen.
      if (catchAnim != null)
         GameObject.Destroy(catchAnim.gameObject);
      
      GameObject prefab = Resources.Load<GameObject>("Animations/EventMode/HorrorInfection_infect");
      catchAnim = NGUITools.AddChild(followCamera.gameObject, prefab).GetComponent<Animator>();
      ShakeCamera.Shake(5f, 0.3f);
      yield return new WaitForSeconds(4f);
      // Checked again because the object may already be gone after the four-second wait.
      if (catchAnim != null)
         GameObject.Destroy(catchAnim.gameObject);
   }

	public void OnClickBoothStampButton()
	{
		Popup_BoothStamp.Show();
	}

	public T LoadNGUIPrefab<T>(string path, Vector3 localPos = default(Vector3))
	{
		Transform transform = base.transform;
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path)) as GameObject;
		Transform transform2 = gameObject.transform;
		transform2.SetParent(transform);
		transform2.localPosition = localPos;
		transform2.localScale = Vector3.one;
		// The instance is returned inactive, so callers must activate it themselves.
		gameObject.SetActive(value: false);
		return gameObject.GetComponent<T>();
	}

	public GameObject LoadUGUIPrefab(string path, Vector3 localPos = default(Vector3), Transform parent = null)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path)) as GameObject;
		Transform transform = gameObject.transform;
		if (parent != null)
		{
			transform.SetParent(parent);
		}
		// Index 0 makes UGUI draw it behind its later siblings.
		transform.SetSiblingIndex(0);
		transform.localPosition = localPos;
		transform.localScale = Vector3.one;
		gameObject.SetActive(value: false);
		return gameObject;
	}

	public void OpenSetting()
	{
		// The panel is created on first use and then reused.
		if (_panelSetting == null)
		{
			_panelSetting = UnityEngine.Object.Instantiate(_panelSettingPrefab, base.transform);
		}
		Utility.SetActive(_panelSetting, status: true);
	}
}
