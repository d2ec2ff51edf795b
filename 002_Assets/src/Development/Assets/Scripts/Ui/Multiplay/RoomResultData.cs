/*
 * Captures a room's end-of-game state for the result screen. The constructor reads the
 * mode-specific flag or play time, then passes player, defense-record and game data through
 * Utility.DeepCopy into new objects. It copies only selected TRoom fields. After construction the
 * properties are read-only to other classes.
 */
using System.Collections.Generic;
using sylefen;

public class RoomResultData
{
	public int Mode { get; private set; }

	public bool IsNoLimit { get; private set; }

	public List<TPlayer> PlayerList { get; private set; }

	public TPlayer MyTPlayer { get; private set; }

	public TRoom TRoom { get; private set; }

	public string PlayTime { get; private set; }

	public RoomResultData(Room room)
	{
		this.Mode = room.mode;
		// IsNoLimit becomes true only for a mode 22 room whose manager is a
		// Mode22Manager_DEFENSE_2 with isNolimit set. Otherwise it stays false.
		if (room.mode == 22)
		{
			Mode22Manager_DEFENSE_2 mode22Manager_DEFENSE_ = room.modeManager as Mode22Manager_DEFENSE_2;
			if (mode22Manager_DEFENSE_ != null && mode22Manager_DEFENSE_.isNolimit)
			{
				this.IsNoLimit = true;
			}
		}
		else if (room.mode == 39)
		{
			Mode39Manager_SINGLE_STORY mode39Manager_SINGLE_STORY = room.modeManager as Mode39Manager_SINGLE_STORY;
			// PlayTime is set only for mode 39 and stays null in other modes.
			this.PlayTime = mode39Manager_SINGLE_STORY.GetPlayTime();
		}
		else
		{
			this.IsNoLimit = false;
		}
		// Only id, public, game and gameResult are carried over. The private section is left
		// unset.
		this.MyTPlayer = new TPlayer();
		this.MyTPlayer.id = room.myTPlayer.id;
		this.MyTPlayer.@public = (TPlayerPublic)Utility.DeepCopy(room.myTPlayer.@public);
		this.MyTPlayer.game = (TPlayerGame)Utility.DeepCopy(room.myTPlayer.game);
		this.MyTPlayer.gameResult = (TPlayerGameResult)Utility.DeepCopy(room.myTPlayer.gameResult);
		this.PlayerList = new List<TPlayer>();
		for (int i = 0; i < room.playerList.Count; i++)
		{
			this.PlayerList.Add((TPlayer)Utility.DeepCopy(room.playerList[i]));
		}
		this.TRoom = new TRoom();
		this.TRoom.isVip = room.troom.isVip;
		this.TRoom.selectedMap = room.troom.selectedMap;
		this.TRoom.winnerTeam = room.troom.winnerTeam;
		// This relies on a new TRoom already holding non-null defenseRecords and scores lists.
		for (int j = 0; j < room.troom.defenseRecords.Count; j++)
		{
			this.TRoom.defenseRecords.Add((TDefenseRecord)Utility.DeepCopy(room.troom.defenseRecords[j]));
		}
		for (int k = 0; k < room.troom.scores.Count; k++)
		{
			// Scores are added as they are, without going through DeepCopy.
			this.TRoom.scores.Add(room.troom.scores[k]);
		}
	}
}
