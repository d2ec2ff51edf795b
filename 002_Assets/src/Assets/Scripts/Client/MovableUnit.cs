using UnityEngine;

public partial class MovableUnit
{
    // 누르고 있는 스킬(PRESSING)을 쓰는 동안의 모습 (매 프레임): 있어야 할 모습이 없으면 만들어 준다.
    // 스킬이 끝나면 HandlePressEffectEnd 가 되돌린다.
    public void HandlePressEffect(MovableUnit unit, ResourceSkill skill, ref Color color)
    {
        //슈퍼스타: 누르는 동안 투명해진다.
        if (skill.id == 960)
        {
            if (_playerUnit != null && !_playerUnit.isTransparent)
                _playerUnit.SetTransparent(true, true);
        }
        //누르는 동안 반투명해진다.
        else if (skill.id == 961)
        {
            color = new Color(color.r, color.g, color.b, 0.5f);
        }
    }
}
