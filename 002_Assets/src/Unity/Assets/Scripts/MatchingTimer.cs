using UnityEngine;

// 래더 상대를 찾는 동안 (방 상태 7) 기다린 시간을 보여준다. 매칭이 끝나면 Scene_Game 이 없앤다.
public class MatchingTimer : MonoBehaviour
{
    public UILabel timeLabel;

    private float _startedAt;

    void OnEnable()
    {
        _startedAt = Time.time;
    }

    void Update()
    {
        int seconds = (int)(Time.time - _startedAt);
        timeLabel.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
}
