using UnityEngine;

// 보스의 체력 막대. Init 으로 보스를 받고 매 프레임 체력을 보여준다.
public class Panel_BossHP : MonoBehaviour
{
	public UISlider hpSlider;
	public UILabel hpLabel;

	private MovableUnit _boss;

	public void Init(MovableUnit boss)
	{
		_boss = boss;
		Refresh();
	}

	void Update()
	{
		Refresh();
	}

	private void Refresh()
	{
		if (_boss == null || _boss.unitInfo == null)
		{
			return;
		}

		int hp = _boss.unitInfo.hp;
		int maxHP = _boss.unitInfo.maxHP;
		hpSlider.value = maxHP > 0 ? (float)hp / maxHP : 0f;
		hpLabel.text = string.Format("{0}/{1}", hp, maxHP);
	}
}
