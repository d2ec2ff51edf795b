/*
 * Plays a staggered pop-in of three text sprites and then removes itself. Start points all three
 * sprites at the shared image-text atlas from DataManager. Play starts a coroutine that waits 0.8
 * s and then pops in bonus, time and awesomepiece in that order, 0.16 s apart. Each sprite scales
 * from 0 to 1.2 and then settles to 1.0 while the next one pops. After a 1.7 s hold the whole
 * object is deactivated and destroyed, about 2.98 s after Play, so each instance plays only once.
 */
using UnityEngine;

public class BonusTime : MonoBehaviour
{
    [SerializeField]
    private TweenScale _awesomepiece;
    [SerializeField]
    private TweenScale _bonus;
    [SerializeField]
    private TweenScale _time;

    public void Play()
    {
        this.StartCoroutine(this.PlayCoroutine());
    }

    public void Start()
    {
        UISprite awesomepieceSprite = this._awesomepiece.GetComponent<UISprite>();
        UISprite bonusSprite = this._bonus.GetComponent<UISprite>();
        UISprite timeSprite = this._time.GetComponent<UISprite>();

        awesomepieceSprite.atlas = DataManager.@get().imageTextAtlas;
        bonusSprite.atlas = DataManager.@get().imageTextAtlas;
        timeSprite.atlas = DataManager.@get().imageTextAtlas;
    }

    /// <summary>
    /// Each To100 on a sprite is started in the same step as To120 on the next one, so the settle
    /// and the next pop overlap. The 0.16 s waits match the tween duration, so every pop is
    /// finished before its settle restarts the same tween.
    /// </summary>
    private System.Collections.IEnumerator PlayCoroutine()
    {
        Utility.SetActive(this._bonus, false);
        Utility.SetActive(this._time, false);
        Utility.SetActive(this._awesomepiece, false);

        yield return new WaitForSeconds(0.8f);

        Utility.SetActive(this._bonus, true);
        Utility.SetActive(this._time, false);
        Utility.SetActive(this._awesomepiece, false);
        this.To120(this._bonus);
        yield return new WaitForSeconds(0.16f);

        Utility.SetActive(this._time, true);
        this.To120(this._time);
        this.To100(this._bonus);
        yield return new WaitForSeconds(0.16f);

        Utility.SetActive(this._awesomepiece, true);
        this.To120(this._awesomepiece);
        this.To100(this._time);
        yield return new WaitForSeconds(0.16f);

        this.To100(this._awesomepiece);

        yield return new WaitForSeconds(1.7f);

        // Deactivating before Destroy hides the object at once, because Destroy takes effect only
        // at the end of the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    private void To120(TweenScale ts)
    {
        // The tween is reset before from and to are changed, so it replays from its start even if
        // it already ran forward.
        ts.ResetToBeginning();
        ts.from = new Vector3(0, 0);
        ts.to = new Vector3(1.2f, 1.2f);
        ts.duration = 0.16f;
        ts.PlayForward();
    }

    private void To100(TweenScale ts)
    {
        // This starts at 1.2, the end scale of To120, so the sprite shrinks back without a visible
        // jump.
        ts.ResetToBeginning();
        ts.from = new Vector3(1.2f, 1.2f);
        ts.to = new Vector3(1f, 1f);
        ts.duration = 0.16f;
        ts.PlayForward();
    }

}
