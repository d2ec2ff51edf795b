using UnityEngine;

// 화면 흔들기: 주 카메라를 amount 만큼의 거리 안에서 duration 초 동안 흔든다.
// 카메라를 따라가는 쪽(FollowCamera)이 LateUpdate 에서 위치를 정하므로, 흔든 만큼은 LateUpdate 끝에
// 더하고 다음 Update 에서 되돌린다.
public class ShakeCamera : MonoBehaviour
{
    private static ShakeCamera _instance;

    private float _amount;
    private float _endTime;
    private Vector3 _offset = Vector3.zero;

    public static void Shake(float amount, float duration)
    {
        if (_instance == null)
        {
            Camera camera = Camera.main;
            if (camera == null)
                return;
            _instance = camera.GetComponent<ShakeCamera>();
            if (_instance == null)
                _instance = camera.gameObject.AddComponent<ShakeCamera>();
        }
        _instance._amount = amount;
        _instance._endTime = Time.time + duration;
    }

    void Update()
    {
        transform.localPosition -= _offset;
        _offset = Vector3.zero;
    }

    void LateUpdate()
    {
        if (Time.time >= _endTime)
            return;
        float angle = Random.Range(0f, Mathf.PI * 2f);
        float distance = Random.Range(0f, _amount);
        _offset = new Vector3(Mathf.Cos(angle) * distance, Mathf.Sin(angle) * distance, 0f);
        transform.localPosition += _offset;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
