/*
 * Ice mode manager. While the room is started and the local player's enemyTag is 0, Update creates
 * the ice panel once and keeps it shown, and it hides the panel otherwise. Room state 3 sets up
 * warnings, music is always the event track, and humans get skill 800 only in room states 0 or 3.
 */
using UnityEngine;
public class Mode19Manager_ICE : ModeManagerBase
{
    public Mode19Manager_ICE(Room room) : base(room)
    {
    }

    public override void Update(float dt)
    {
        base.Update(dt);

        if (room.isStarted == true && scene.player.unitInfo.enemyTag == 0)
        {
            if (scene.panelIceSmell == null)
                scene.panelIceSmell = UnityEngine.Object.Instantiate(scene.panelIceSmellPrefab, scene.inGamePanel.transform);

            Utility.SetActive(scene.panelIceSmell, true);
        }
        else if(scene.panelIceSmell != null)
        {
            Utility.SetActive(scene.panelIceSmell, false);
        }

    }

    public override void HandleBeginState(int state)
    {
        if (state == 3)
        {
            scene.InitWarnings(new Vector2(80f, 720f), 25, 20);
        }
    }

    public override string GetModeMusic(bool nearZombie)
    {
        return "BGM_EVENT";
    }

    public override ResourceSkill[] GetSkills()
    {
        if (Constants.EnemyTag.IsHuman(scene.player.unitInfo.enemyTag))
        {
            return new ResourceSkill[] {
                (room.state == 0 || room.state == 3)? ResourceManager.Get().getSkillByID(800) : null,
                null
            };
        }

        return base.GetSkills();
    }


    /// <summary>
    /// Touching depends on the attacker's tag. Tag 1 may touch a target with neither state bit 128
    /// nor bit 8 set, tag 0 may touch only a tag-0 target with bit 128 set, and any other tag
    /// touches nothing.
    /// </summary>
    public override bool IsTouchable(MovableUnit attacker, MovableUnit attacked)
    {
        if(attacker.unitInfo.enemyTag == 1)
        {
            //아이스 상태가 아니면 터치할 수 있다.
            return (attacked.unitInfo.state & 128) == 0 
                && (attacked.unitInfo.state & 8) == 0;
        }
        else if(attacker.unitInfo.enemyTag == 0)
        {
            //아군에게 얼림상태는 터치할 수 있다.
            return attacked.unitInfo.enemyTag == 0 && (attacked.unitInfo.state & 128) != 0; 
        }

        return false;
    }

}
