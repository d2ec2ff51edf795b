using UnityEngine;

// transform 을 한 번 찾아 두고 다시 쓴다.
public class CachedTransform : MonoBehaviour
{
    private Transform _transform;

    public new Transform transform
    {
        get
        {
            if (_transform == null)
                _transform = base.transform;
            return _transform;
        }
    }
}
