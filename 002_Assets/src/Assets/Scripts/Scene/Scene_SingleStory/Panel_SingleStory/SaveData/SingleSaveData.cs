/*
 * Shows a label at full alpha, then a coroutine waits 2 seconds, runs the TweenAlpha from 1 to 0
 * over 1 second and hides the object.
 */
using UnityEngine;
using System.Collections;

public class SingleSaveData : MonoBehaviour {

    [SerializeField]
    private UILabel _label;
    [SerializeField]
    private TweenAlpha _ta;

	public SingleSaveData() 
    {
	}

    /// <summary>
    /// Hiding deactivates the GameObject, which also stops any FadeOut coroutine running on it.
    /// </summary>
    public void Show( bool show )
    {
        if (show)
        {
            _label.alpha = 1.0f;
            gameObject.SetActive( true );

            StartCoroutine( FadeOut() );
        }
        else            
            gameObject.SetActive( false );
    }

    private IEnumerator FadeOut()
    {
        yield return new WaitForSeconds( 2.0f );

        _ta.ResetToBeginning();
        _ta.from = 1.0f;
        _ta.to = 0.0f;
        _ta.duration = 1.0f;
        _ta.PlayForward();

        yield return new WaitForSeconds( _ta.duration );

        Show( false );
    }
}
