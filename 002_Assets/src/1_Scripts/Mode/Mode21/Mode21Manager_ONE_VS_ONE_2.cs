/*
 * Returns one fixed background track for this one-versus-one mode and inherits every other
 * behaviour from ModeManagerBase.
 */
using UnityEngine;

public class Mode21Manager_ONE_VS_ONE_2 : ModeManagerBase
{
	public Mode21Manager_ONE_VS_ONE_2(Room room) : base(room)
	{
	}

	public override string GetModeMusic (bool nearZombie)
	{
		return "BGM_ONE_VS_ONE_2";
	}
}
