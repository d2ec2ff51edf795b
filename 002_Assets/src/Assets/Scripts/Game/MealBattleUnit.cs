/*
 * A customer unit for a meal-serving minigame: it lines up vertically with another unit, takes
 * food until its order is complete, then walks off. The order and the food served so far are
 * bitmasks, where bit i stands for food slot i. Init must run first to set the sprite, the order,
 * the side and the finish callback. Attach slides the unit to the target's height and then hands
 * off to FollowUnit. Each accepted CheckAnswer refreshes the balloon checkmarks and the plate.
 * Completing the order calls Exit, which stops following, walks right and destroys the object
 * after EXIT_TIME.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MealBattleUnit : UnitBase
{
    private const float ATTACH_SPEED = 5f;
    private const float EXIT_TIME = 5f;

    public const float MOVE_TIME = 0.5f;

    [SerializeField]
    private GameObject _answerBalloon;

    [SerializeField]
    private GameObject[] _answerFoods;

    [SerializeField]
    private GameObject[] _answerCheckmarks;

    [SerializeField]
    private GameObject _wrongBalloon;

    [SerializeField]
    private GameObject[] _plateFoods;

    [SerializeField]
    protected GameSprite _sprite;

    [SerializeField]
    protected SpriteRenderer _newShadowSprite;

    private int _mealAnswer;
    private int _curHaveFood;
    private bool _isEnemy;

    private Coroutine _followUnitCoroutine;

    public event System.Action _onFinished;
    public override float height
    {
        // Visible height is the sprite height times its Y scale; Init uses it to put the shadow at
        // the unit's feet.
        get { return _sprite.height * _sprite.scaleY; }
    }

    public void Init(int dataID, bool isEnemy, Vector2 pos, int mealAnswer, System.Action onFinished)
    {
        ResourceUnit ru = ResourceManager.Get().getUnitByID(dataID);
        if (ru != null)
        {
            _sprite.resourceSprite = ru.sprite;
            _sprite.transform.localScale = Vector2.one;
            _sprite.actionName = ACTION_LEFT_IDLE;
        }

        gamePosition = pos;
         _mealAnswer = mealAnswer;
        _curHaveFood = 0;
        _onFinished = onFinished;
        _isEnemy = isEnemy;

        _answerBalloon.SetActive(false);
        _wrongBalloon.SetActive(false);

        for (int i = 0; i < _plateFoods.Length; ++i)
        {
            _plateFoods[i].SetActive(false);
        }

        ResourceSprite.Shadow shadow = _sprite.GetShadow();
        
        if ( shadow != null )
        {
            _newShadowSprite.transform.localScale = new Vector3(shadow.scaleX, shadow.scaleY);
            // The shadow sits half the height below the centre, lowered further by the shadow
            // offset; the next line then forces its world z to 0.
            _newShadowSprite.transform.localPosition = new Vector3(shadow.offsetX, (-height / 2f) - shadow.offsetY);
            _newShadowSprite.transform.position = new Vector3(_newShadowSprite.transform.position.x, _newShadowSprite.transform.position.y, 0f);
            _newShadowSprite.gameObject.SetActive(true);
        }

        UpdateBalloon();
    }

    public void SetDown()
    {
        _sprite.actionName = ACTION_DOWN_IDLE;
    }

    public void MoveLeft()
    {
        StartCoroutine(MoveLeftRoutime());
    }

    private IEnumerator MoveLeftRoutime()
    {
        _sprite.actionName = ACTION_LEFT;
        _sprite.Play();

        Vector3 to = transform.position + Vector3.left * 32f;
        TweenPosition twPos = TweenPosition.Begin(gameObject, MOVE_TIME, to);
        twPos.method = UITweener.Method.Linear;

        // The wait matches the tween duration, so the idle pose starts just as the 32-unit move
        // finishes.
        yield return new WaitForSeconds(MOVE_TIME);

        _sprite.Stop();
        _sprite.actionName = ACTION_LEFT_IDLE;
    }

    public void Attach(MovableUnit unit, bool showBalloon = true)
    {
        if( _answerBalloon != null )
        {
            _answerBalloon.SetActive(showBalloon);
        }

        StartCoroutine(AttachRoutine(unit));
    }

    private IEnumerator AttachRoutine(MovableUnit unit)
    {
        _sprite.actionName = ACTION_LEFT;
        _sprite.Play();

        while (true)
        {
            // A positive yDiff means this unit is above the target. It then steps down by at most
            // ATTACH_SPEED per frame, so a gap of 12 closes as 5, 5, 2. A negative yDiff is below
            // ATTACH_SPEED, so the unit closes the whole gap in a single frame.
            float yDiff = transform.position.y - unit.transform.position.y;
            if (Mathf.Abs(yDiff) > float.Epsilon)
            {
                if (yDiff < ATTACH_SPEED)
                    transform.position += Vector3.down * yDiff;
                else
                    transform.position += Vector3.down * ATTACH_SPEED;
            }
            else
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        // The handle is kept so that Exit can stop the following.
        _followUnitCoroutine = StartCoroutine(FollowUnit(unit));
    }

    private IEnumerator FollowUnit(MovableUnit unit)
    {
        while (true)
        {
            if (unit == null || _sprite == null)
            {
                yield break;
            }

            // The unit snaps to the target's y every frame, and the walk animation plays only on
            // frames where the target has moved.
            float yDiff = unit.transform.position.y - transform.position.y;
            if (Mathf.Abs(yDiff) < float.Epsilon)
            {
                _sprite.Stop();
                _sprite.actionName = ACTION_LEFT_IDLE;

                yield return null;

                continue;
            }

            _sprite.actionName = ACTION_LEFT;
            _sprite.Play();

            transform.position += Vector3.up * yDiff;

            yield return null;
        }
    }

    public void Exit(bool showRandomFood = false)
    {
        if (_followUnitCoroutine != null)
        {
            // Stopping the follow keeps the exit tween from being pulled back vertically.
            StopCoroutine(_followUnitCoroutine);
        }

        // The negative X scale mirrors the sprite to face right while it moves 500 units right
        // over EXIT_TIME.
        transform.localScale = new Vector3(-1f, 1f, 1f);
        Vector3 to = transform.position + Vector3.right * 500;
        TweenPosition twPos = TweenPosition.Begin(gameObject, EXIT_TIME, to);
        twPos.method = UITweener.Method.Linear;

        _sprite.actionName = ACTION_LEFT;
        _sprite.Play();

        if (showRandomFood)
        {
            // The integer Random.Range gives 16 to 31, so bit 4 is always set and bits 0 to 3
            // vary, showing a random mix on the plate.
            _curHaveFood = Random.Range(16, 32);
            UpdatePlate();
        }

        Destroy(gameObject, EXIT_TIME);
    }

    private IEnumerator ShowWrongBalloon()
    {
        _wrongBalloon.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        _wrongBalloon.SetActive(false);
    }

    public bool CheckAnswer(int answer)
    {
        // An answer is rejected if it shares no bit with the order or repeats a bit already
        // served. For example, with order 5 and 1 served, answer 4 is accepted and completes the
        // order, but answer 2 is refused.
        if ((_mealAnswer & answer) == 0 ||
            (_curHaveFood & answer) != 0)
        {
            StartCoroutine(ShowWrongBalloon());
            return false;
        }

        _curHaveFood += answer;

        UpdateBalloon();
        UpdatePlate();

        if (_mealAnswer == _curHaveFood)
        {
            _answerBalloon.SetActive(false);

            Exit();

            if (_onFinished != null)
                _onFinished.Invoke();
        }

        return true;
    }

    private void UpdateBalloon()
    {
        for (int i = 0; i < _answerFoods.Length; ++i)
        {
            _answerFoods[i].SetActive((_mealAnswer & (int)System.Math.Pow(2, i)) != 0);
            // Indexing by i requires _answerCheckmarks to be at least as long as _answerFoods.
            _answerCheckmarks[i].SetActive((_curHaveFood & (int)System.Math.Pow(2, i)) != 0);
        }
    }

    private void UpdatePlate()
    {
        // The plate array is split in halves, with the first used when _isEnemy is false and the
        // second when it is true. With 8 plate foods on the enemy side, bit 1 lights index 5.
        for (int i = 0; i < _plateFoods.Length / 2; ++i)
        {
            _plateFoods[(_isEnemy ? i + (_plateFoods.Length / 2) : i)].SetActive((_curHaveFood & (int)System.Math.Pow(2, i)) != 0);
        }
    }
}
