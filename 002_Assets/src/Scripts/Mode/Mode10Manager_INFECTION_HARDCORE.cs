/// <summary>
/// Infection hardcore mode that sets the box skin unit, leaves RefreshGUI empty and reports no unit
/// as near a zombie. Human players get only the second skill slot, taken from the scene's one-shot
/// skills, and in room state 3 their view mask becomes the limited-view type. Everyone else uses
/// the base skills and mask.
/// </summary>
public class Mode10Manager_INFECTION_HARDCORE : ModeManagerBase
{
    public Mode10Manager_INFECTION_HARDCORE(Room room) : base(room)
    {
        room.boxSkinUnitID = 1007;
    }

    public override void RefreshGUI()
    {
    }

    public override bool NearZombie(MovableUnit unit)
    {
        return false;
    }
    

    public override ResourceSkill[] GetSkills()
    {
        if (Constants.EnemyTag.IsHuman(scene.player.unitInfo.enemyTag))
        {
            return new ResourceSkill[]
            {
                null,
                scene.oneshotSkill[1]
            };
        }

        return base.GetSkills();
    }

    public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad,
        ref bool enableMask)
    {
        base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);

        if (Constants.EnemyTag.IsHuman(scene.player.unitInfo.enemyTag) == true && room.state == 3)
        {
            maskType = CircleMask.Type.LIMTED_VIEW;
        }
    }
}
