/*
 * Mirrors a GameSprite on the same object into a separately scaled copy. Init builds a holder
 * child and a copy beneath it, and Active toggles the holder. While the origin is active, Update
 * copies its sprite, action and play state every frame. Init must run before Active, because
 * Active uses the holder that Init creates.
 */
using UnityEngine;

public class CopiedGameSprite : MonoBehaviour
{
    private GameSprite _origin;
    private Transform _parent;
    private GameSprite _copied;
    private bool _set;

    public void Init(Vector3 scale, int sortingOrder)
    {
        _origin = GetComponent<GameSprite>();
        if (_origin == null)
        {
            return;
        }
            
        // The holder carries the requested scale and the per-frame offset, so the copy itself
        // stays at unit scale and zero position.
        _parent = new GameObject("parent").transform;
        _parent.SetParent(transform);
        _parent.localPosition = Vector3.zero;
        _parent.transform.localScale = scale;

        Transform copiedTf = new GameObject("copied").transform;
        copiedTf.SetParent(_parent);
        copiedTf.localPosition = Vector3.zero;
        copiedTf.localScale = Vector3.one;
        
        _copied = copiedTf.gameObject.AddComponent<GameSprite>();
        _copied.spriteRenderer.sortingOrder = sortingOrder;
    }

    public void Active(bool set)
    {
        _set = true;
        _parent.gameObject.SetActive(set);
    }

    private void Update()
    {
        if (_origin == null)
        {
            return;
        }
        
        if (_origin.isActiveAndEnabled)
        {
            _copied.resourceSprite = _origin.resourceSprite;
            _copied.actionName = _origin.actionName;
            _parent.localPosition = new Vector3(0, -_origin.height, 0);
            
            if (_origin.playing)
            {
                _copied.Play();
            }
            else
            {
                _copied.Stop();
            }
        }
    }
}
