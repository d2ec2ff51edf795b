/*
 * Plays a short siren alert. Play shows the object, tweens it in to x 130, starts the siren sound
 * and starts a coroutine; any coroutine already running from an earlier Play is stopped first. The
 * coroutine cycles four sprite frames every 0.1 seconds. Once the counted time passes 1.1 it
 * tweens the object back toward x -130. Once it passes 1.5, Stop hides the object and stops the
 * sound.
 */
using DG.Tweening;
using UnityEngine;

public class Panel_ZombieTrigger : MonoBehaviour
{
    [SerializeField] private UISprite _siren;
    [SerializeField] private GameObject _gameObject;

    private bool _isPlaying;
    private int _idx;
    private float _playTime;

    private const int COUNT = 4;
    private const float PLAY_TIME = 1.5f;

    private Coroutine _coroutine;

    public void Play()
    {
        _gameObject.SetActive(true);
        _idx = 0;
        _isPlaying = true;
        _playTime = 0.0f;
        _gameObject.transform.DOLocalMove(new Vector3(130.0f, 50.0f), 0.3f);
        AudioController.Play("SE_SIREN");

        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        
        _coroutine = StartCoroutine(PlaySiren());
    }
    
    /// <summary>
    /// `_playTime` counts steps of 0.1 rather than measuring real time. The move-out tween is
    /// started again on each step between about 1.1 and 1.5.
    /// </summary>
    private System.Collections.IEnumerator PlaySiren()
    {
        while (true)
        {
            if (_playTime > PLAY_TIME)
            {
                Stop();
                yield break;
            }

            if (_playTime > 1.1f)
            {
                _gameObject.transform.DOLocalMove(new Vector3(-130.0f, 50.0f), 0.3f);
            }

            // Frame names run from "siren_ani_01" to "siren_ani_04" because `_idx` wraps at COUNT.
            _siren.spriteName = "siren_ani_0" + (_idx + 1);
            _idx = (_idx + 1) % COUNT;
            _playTime += 0.1f;

            yield return new WaitForSeconds(0.1f);
        }
    }

    private void Stop()
    {
        _isPlaying = false;
        // Pauses any running tween before snapping the object to its hidden spot, so an unfinished
        // move cannot carry it away afterwards.
        _gameObject.transform.DOPause();
        _gameObject.transform.localPosition = new Vector3(-130.0f, 50.0f);
        _gameObject.SetActive(false);

        AudioController.Stop("SE_SIREN");
    }
}
