/*
 * Plays one action of a sprite sheet on this object's Image and loops its shots. Show builds the
 * ResourceSprite, picks the action and shows shot 0. Update then advances to the next shot once
 * the current shot's delayTime has passed. A null _action means nothing is playing.
 */
using UnityEngine;
using UnityEngine.UI;

// uGUI Image 로 보여주는 캐릭터 애니메이션: 스프라이트 json(ResourceSprite 형식)과 텍스처에서 동작 하나를
// 골라 그 장면(shot)들을 각자의 시간만큼 돌려 보여준다.
[RequireComponent(typeof(Image))]
public class AnimatedUGUISprite : MonoBehaviour
{
    private ResourceSprite.Action _action;
    private int _shotIndex;
    private float _nextShotAt;

    public void Show(TextAsset spriteData, Texture2D texture, string actionName)
    {
        _action = null;
        if (spriteData == null || texture == null)
            return;

        // 이 생성자가 동작들의 장면 그림까지 만든다.
        ResourceSprite resource = new ResourceSprite(spriteData.text, texture);
        // An unknown name sets _action to null through the out parameter, so nothing plays.
        if (!resource.actions.TryGetValue(actionName, out _action))
            return;

        _shotIndex = 0;
        ShowShot();
    }

    void Update()
    {
        if (_action == null || Time.time < _nextShotAt)
            return;

        _shotIndex = (_shotIndex + 1) % _action.shots.Count;
        ShowShot();
    }

    private void ShowShot()
    {
        if (_action.shots.Count == 0)
        {
            _action = null;
            return;
        }

        ResourceSprite.Shot shot = _action.shots[_shotIndex];
        Image image = GetComponent<Image>();
        image.sprite = shot.sprite;
        image.SetNativeSize();
        Vector3 scale = transform.localScale;
        // The size is kept and only the sign changes: a scale.x of 2 with xFlip becomes -2.
        scale.x = Mathf.Abs(scale.x) * (shot.xFlip ? -1f : 1f);
        scale.y = Mathf.Abs(scale.y) * (shot.yFlip ? -1f : 1f);
        transform.localScale = scale;
        _nextShotAt = Time.time + shot.delayTime;
    }
}
