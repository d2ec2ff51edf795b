/*
 * Relays camera and scene commands from a scene object to Scene_Game: follow targets, a fixed
 * camera point, orthographic size, shaking, grayscale and player visibility. Each method first
 * looks up Scene_Game.Get() and returns quietly when it is null, and all but CameraShaking and
 * GrayScaleSet also return when its followCamera is unset.
 */
using UnityEngine;

public class CameraTargeter : MonoBehaviour {

	[SerializeField]
	private GameObject[] _tagets;

	public void SetTarget(int index) {

		// Indexes at or past the array end are ignored.
		if (index >= _tagets.Length) {
			return;
		}

		if (Scene_Game.Get() == null || Scene_Game.Get().followCamera == null) {
			return;
		}

		Scene_Game.Get().followCamera.SetTarget(_tagets [index]);
	}

	public void SetTargetToNull() {
		if (Scene_Game.Get() == null || Scene_Game.Get().followCamera == null) {
			return;
		}

		Scene_Game.Get().followCamera.SetTarget(null);
	}

	public void StopCameraMove() {

		if (Scene_Game.Get() == null || Scene_Game.Get ().followCamera == null) {
			return;
		}

		// Hands the camera this object's transform and its local position to hold.
		Scene_Game.Get().followCamera.SetFix(transform, transform.localPosition);
	}

	public void SetCameraSize(int size) {

		if (Scene_Game.Get() == null || Scene_Game.Get ().followCamera == null) {
			return;
		}

		Scene_Game.Get().followCamera.GetCamera.orthographicSize = size;
	}

	public void SetTargetToPlayer() {

		if (Scene_Game.Get() == null || Scene_Game.Get ().followCamera == null) {
			return;
		}

		Scene_Game.Get().followCamera.SetTarget(Scene_Game.Get().player.gameObject);
	}

	public void ShowPlayers(int set) {
		if (Scene_Game.Get() == null || Scene_Game.Get().followCamera == null) {
			return;
		}

		// Only 1 shows the players; any other value hides them.
		if (set == 1) {
			Scene_Game.Get().ShowPlayers();
		} else {
			Scene_Game.Get().HidePlayers();
		}
	}


	public void ResetCameraSize() {
		SetCameraSize(200);
	}

	public void CameraShaking(string timeAndPower) {

		if (Scene_Game.Get() == null) {
			return;
		}

		// With "a,b" the second value is passed first to Shake and the first value second; a
		// single value is paired with 5.0, three or more values do nothing, and a parse failure is
		// swallowed by the catch.
		string[] valueArray = timeAndPower.Split (',');

		try {
			if (Utility.IsNullOrEmpty (timeAndPower)) {
				ShakeCamera.Shake (5.0f, 0.3f);
			} else if (valueArray.Length == 1) {
				ShakeCamera.Shake (5.0f, float.Parse (valueArray [0].Trim ()));
			} else if (valueArray.Length == 2) {
				ShakeCamera.Shake (float.Parse (valueArray [1].Trim ()), float.Parse (valueArray [0].Trim ()));
			}	
		} catch (System.Exception) {
		}
	}

	public void GrayScaleSet(int set) {
		if (Scene_Game.Get() == null) {
			return;
		}

		Scene_Game.Get().SetGrayscale((set==1));
	}

}
