/*
 * Lets an animated object push events into the running game: it forwards ClientGameEvent codes
 * with string parameters to Scene_Game, spawns an animator prefab under the follow camera and
 * triggers it, opens NPC dialogs and fades the screen. The camera animator instance is held here
 * and destroyed together with this component.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class ClientGameEventSender : MonoBehaviour 
{
	private Animator _animator;
	private Animator _cameraAnimator;

	private Animator animator
	{
		get
		{
			if (_animator == null)
			{
				_animator = GetComponent<Animator>();
			}

			return _animator;
		}
	}

	public void AnimationEnd(string param)
	{
		// Comma-separated parameters become the event's parameter list.
		SendGameEvent (Constants.ClientGameEvent.ANIMATION_END, param.Split (','));
	}

	public void AddCameraPrefab(string prefabName)
	{
		if (_cameraAnimator != null)
		{
			_cameraAnimator = null;
		}

		// Loaded from Resources under Animations/; an unknown name leaves no camera animator.
		Animator prefab = Resources.Load<Animator>(string.Format("Animations/{0}", prefabName));

		if (prefab == null)
		{
			return;
		}

		_cameraAnimator = Instantiate(prefab);

		if (_cameraAnimator != null)
		{
			_cameraAnimator.transform.SetParent(Scene_Game.Get().followCamera.transform);
			_cameraAnimator.transform.localPosition = Vector3.zero;
		}
	}

	public void SendTriggerToCamera(string trigger)
	{
		if (_cameraAnimator == null)
		{
			return;
		}

		// Does nothing until AddCameraPrefab has created an instance.
		_cameraAnimator.SetTrigger(trigger);
	}

	public void SetWarning(string trueOrFalse)
	{
		SendGameEvent (Constants.ClientGameEvent.SET_WARNING, new string[]{ trueOrFalse });
	}

	public void SetSSEp2Warning(int var)
	{
		SendGameEvent (Constants.ClientGameEvent.SET_SS_EP2_WARNING, new string[]{ var.ToString() });
	}

	private void SendGameEvent(Constants.ClientGameEvent eventType, string[] paramList)
	{
		if (Scene_Game.Get() == null)
		{
			return;
		}

		Scene_Game.Get().HandleClientGameEvent(eventType, paramList);
	}

	public void ShowDialog(int id)
	{
		ResourceDialog dialog = ResourceManager.Get().GetDialogById(id);

		if (dialog == null)
		{
			return;
		}

		// The second argument is true only when the dialog has no positive pauseTime; the object's
		// own animator is handed over and then disabled, freezing its animation until something
		// re-enables it.
		bool pause = dialog.pauseTime > 0;
		Scene_Game.Get().npcDialog.ShowClientDialog(id, pause == false, animator);
		animator.enabled = false;
	}

	private IEnumerator PauseAndResume(float time)
	{
		yield return new WaitForSeconds(time);

		// Hides the NPC dialog after the wait and resumes the animator that ShowDialog disabled.
		Utility.SetActive(Scene_Game.Get().npcDialog, false);
		animator.enabled = true;
	}

	public void Fade_In(float time)
	{
		if (Scene_Game.Get() == null)
		{
			return;
		}

		Scene_Game.Get().FadeIn(time, null);
	}

	public void Fade_Out(float time)
	{
		if (Scene_Game.Get() == null)
		{
			return;
		}

		Scene_Game.Get().FadeOut(time, null);
	}

	public void ShowDefense2Ending()
	{
		Utility.SetActive (Scene_Game.Get().defense2_ending, true);
	}

	void OnDestroy()
	{
		if (_cameraAnimator != null)
		{
			Destroy(_cameraAnimator.gameObject);
		}
	}
}
