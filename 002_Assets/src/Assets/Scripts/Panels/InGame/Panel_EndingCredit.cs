/*
 * Fills one credit slot per room player with name and avatar, and hides slots beyond the player
 * count.
 */
using UnityEngine;

public class Panel_EndingCredit : MonoBehaviour 
{
	public ECUser[] userSlots;

	public void Start()
	{
		var users = GameManager.Get().room.playerList;

		for (int i = 0; i < userSlots.Length; i++)
			Utility.SetActive(userSlots[i], users.Count > i);
		
		for (int i = 0; i < users.Count; i++)
			userSlots[i].Set(users[i].@public.name, users[i].@public.humanAvatarID);
	}
}
