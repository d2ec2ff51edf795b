/*
 * Shows a stage banner for story defense maps. ShowStage sets the title sprite at once and
 * requests the bundle. OnDF2AssetLoaded then picks an atlas and body sprite from the current
 * terrain's episode. _stage carries the stage number from the show call to that callback. Both
 * showing and hiding first stop any stored coroutine.
 */
using Global;
using UnityEngine;

using System.Collections.Generic;

public class Panel_Defense2Stage : MonoBehaviour
{
	[SerializeField] private GameObject _gameObject;
	[SerializeField] private UISprite _txt;
	[SerializeField] private UISprite _body;

	private Coroutine coroutine;
	private int _stage;

	/// <summary>
	/// Holds the single bundle name requested on every show, lower-cased and built once in Awake.
	/// </summary>
	private List<string> assetNames = new List<string>();

	public void Awake()
	{
		assetNames.Clear();
		assetNames.Add(GlobalUtility.GlobalAssetFullName("df2").ToLower());
	}
	
	public void ShowStage(bool show, int stage = 0)
	{
		if (coroutine != null) 
			StopCoroutine(coroutine);

		if (show) {
			_stage = stage;
			_gameObject.SetActive(true);
			// Stage numbers are 1-based and sprite names 0-based, so stage 3 gives "txt_stage_02".
			_txt.spriteName = "txt_stage_0" + (stage - 1);

			// bundle load
			AssetBundleManager.get().LoadAssets(this, null, OnDF2AssetLoaded, assetNames);
		} else {
			_gameObject.SetActive(false);
		}
	}

	public void OnDF2AssetLoaded(bool success)
	{
		if (success) {
			if (StoryModeConstants.IsDF2EP1(Scene_Game.Get().terrain.dataID)) {
				_body.atlas = DataManager.get().DF2_EP1;
				_body.spriteName = "stage_0" + (_stage - 1);
				_body.MakePixelPerfect();
			} else if (StoryModeConstants.IsDF2EP2(Scene_Game.Get().terrain.dataID)) {
				_body.atlas = DataManager.get().DF2_EP2;
				_body.spriteName = "stage_ep2_0" + (_stage - 1);
				_body.MakePixelPerfect();
			} else if (StoryModeConstants.IsDF2EP3(Scene_Game.Get().terrain.dataID)) {
				_body.atlas = DataManager.get().DF2_EP3;
				_body.spriteName = "stage_ep3_0" + (_stage - 1);
				_body.MakePixelPerfect();
			} else if (StoryModeConstants.IsHeroesEp2(Scene_Game.Get().terrain.dataID)) {
				_body.atlas = DataManager.get().HEROES_EP2;
				_body.spriteName = "stage_0" + (_stage - 1);
				_body.MakePixelPerfect();
			} else if (StoryModeConstants.IsHeroesEp3(Scene_Game.Get().terrain.dataID)) {
				_body.atlas = DataManager.get().HEROES_EP3;
				_body.spriteName = "stage_0" + (_stage - 1);
				_body.MakePixelPerfect();
			} else if (StoryModeConstants.IsHeroesEp4(Scene_Game.Get().terrain.dataID)) {
				_body.atlas = DataManager.get().HEROES_EP4;
				_body.spriteName = "stage_0" + (_stage - 1);
				_body.MakePixelPerfect();
			} else {
				// Terrains in none of the listed episodes, and failed loads, leave the body
				// without an atlas.
				_body.atlas = null;
			}
		}
		else
		{
			_body.atlas = null;
		}
	}
}
