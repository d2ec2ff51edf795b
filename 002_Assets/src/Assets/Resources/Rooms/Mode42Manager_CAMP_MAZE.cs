/*
 * Runs a maze room mode with chained pets. CreateTailPet walks from the player to the last pet in
 * its chain, gives that unit a new pet record built from petUnit, creates the pet and lets it
 * speak through SayPetMessage. Skill slots are empty before the start and are taken from
 * scene.oneshotSkill after it. Begin state 2 halts the local player and disables the controller,
 * state 3 enables the controller again, and state 5 hides the mission panel.
 */
using System;
using System.Collections.Generic;
using sylefen;
using UnityEngine;

public class Mode42Manager_CAMP_MAZE : ModeManagerBase
{
	private const int EASTER_EGG_PET_0 = 1522;

	private const int EASTER_EGG_PET_1 = 1523;

	private const int EASTER_EGG_PET_2 = 1524;

	private const int EASTER_EGG_HUMAN_0 = 235;

	private const int EASTER_EGG_HUMAN_1 = 276;

	private const int EASTER_EGG_HUMAN_2 = 256;

	private const string EASTER_EGG_MESSAGE_0 = "Mode42EasterEgg0";

	private const string EASTER_EGG_MESSAGE_1 = "Mode42EasterEgg1";

	private const string EASTER_EGG_MESSAGE_2 = "Mode42EasterEgg2";

	public Mode42Manager_CAMP_MAZE(Room room) : base(room) { }

	public void CreateTailPet(PlayerUnit player, MovableUnit petUnit)
	{
		MovableUnit movableUnit = player;
		// Each new pet is attached to the current tail, so repeated calls build a chain: player,
		// then pet, then pet of that pet, and so on.
		while (movableUnit.pet != null)
		{
			movableUnit = movableUnit.pet;
		}
		movableUnit.unitInfo.pet = new TPet
		{
			name = LocalizerUtility.Localized(petUnit.unitInfo.name),
			unitID = petUnit.resourceUnit,
			closenessLevel = 0,
			nameColor = -1
		};
		PetUnit petUnit2 = movableUnit.CreatePet(true);
		this.SayPetMessage(petUnit2, player);
	}

	public override ResourceSkill[] GetSkills()
	{
		return (!this.room.isStarted)
			? new ResourceSkill[2]
			: new ResourceSkill[]
			{
				this.scene.oneshotSkill[0],
				this.scene.oneshotSkill[1]
			};
	}

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		range = -1f;
		showQuad = false;
		enableMask = false;
	}

	public override void HandleBeginState(int state)
	{
		switch (state)
		{
		case 2:
			this.scene.player.isMoving = false;
			this.scene.player.stop();
			this.scene.player.gamePosition = this.scene.player.gamePosition;
			this.scene.SetController(false);
			break;
		case 3:
			this.scene.SetController(true);
			break;
		case 5:
			Utility.SetActive(this.scene.missionPanel, false);
			break;
		}
	}

	public override string GetModeMusic(bool nearZombie)
	{
		return "BGM_PET_MAZE";
	}

	private void SayPetMessage(MovableUnit pet, PlayerUnit master)
	{
		if (pet == null)
		{
			return;
		}

		// Three fixed pairs of pet unit and master unit get special lines. Each pair returns right
		// away, so no second message follows.
		if (pet.resourceUnit == EASTER_EGG_PET_0 && master.resourceUnit == EASTER_EGG_HUMAN_0)
		{
			pet.Say(LocalizerUtility.Localized(EASTER_EGG_MESSAGE_0));
			return;
		}
		if (pet.resourceUnit == EASTER_EGG_PET_1 && master.resourceUnit == EASTER_EGG_HUMAN_1)
		{
			pet.Say(LocalizerUtility.Localized(EASTER_EGG_MESSAGE_1));
			return;
		}
		if (pet.resourceUnit == EASTER_EGG_PET_2 && master.resourceUnit == EASTER_EGG_HUMAN_2)
		{
			pet.Say(LocalizerUtility.Localized(EASTER_EGG_MESSAGE_2));
			return;
		}

		// Otherwise only the local player's pets speak. Each entry in the player's own pet list
		// that matches by unitID and name says the localized level-5 love line, so duplicate
		// entries repeat the line.
		if (!master.isMe)
		{
			return;
		}

		List<TPet> pets = GameManager.Get().myPlayer.tplayer.@private.pets;
		for (int i = 0; i < pets.Count; i++)
		{
			TPet tpet = pets[i];
			if (tpet.unitID == pet.resourceUnit && tpet.name == pet.name)
			{
				// The key is built from the pet's unit id, so for example unit 1530 reads
				// "_petDialog_Love_Id1530_Lv5". The localized format is then filled with the
				// master's name.
				string format = LocalizerUtility.Localized(string.Format("_petDialog_Love_Id{0}_Lv5", pet.resourceUnit));
				pet.Say(string.Format(format, master.unitInfo.name));
			}
		}
	}
}
