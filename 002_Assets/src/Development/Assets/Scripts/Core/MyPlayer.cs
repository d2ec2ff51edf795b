/*
 * Keeps the player's server data on the client and answers questions about what that player owns.
 * A LOGIN_RESULT packet arriving through handleEvent goes to HandleLoginResult, which replaces the
 * player, clan and discount items. Assigning tplayer fills missing public or private sections from
 * the previous snapshot, runs the social achievement check on old versus new, and stores a changed
 * level in PlayerPrefs. The item, emblem, event-item and closet lookups scan the current player's
 * private lists one entry at a time, so they need a player whose private section is set.
 */
using System;
using System.Collections.Generic;
using sylefen;
using UnityEngine;

public class MyPlayer : EventListener
{
	/// <summary>
	/// Previous snapshot, kept by the tplayer setter so HandleLevelUp can compare levels.
	/// </summary>
	private TPlayer oldTPlayer;
	private TPlayer mTPlayer;
	public TClan mTClan;
	public List<TPlayer> mTFriends;
	public TPlayerRPG mTRpg;
	public List<TItem> discountItems;

	public long id
	{
		get
		{
			return this.mTPlayer.id;
		}
	}

	public TPlayer tplayer
	{
		get
		{
			return this.mTPlayer;
		}
		set
		{
			this.oldTPlayer = this.mTPlayer;
			TPlayer tPlayer = value;
			// A null assignment keeps the previous player, so the achievement check then compares
			// the snapshot with itself.
			if (tPlayer == null)
			{
				tPlayer = this.oldTPlayer;
			}
			else
			{
				// A partial update without a public or private section inherits that section from
				// the old snapshot, which must not be null in that case.
				if (tPlayer.@public == null)
				{
					tPlayer.@public = this.oldTPlayer.@public;
				}
				if (tPlayer.@private == null)
				{
					tPlayer.@private = this.oldTPlayer.@private;
				}
			}
			// Runs before mTPlayer is replaced so the check sees both the old and the new values.
			SocialAchievementManager.Get().CheckAchievement(this.oldTPlayer, tPlayer);
			this.mTPlayer = tPlayer;
			// Must come after the assignment, because HandleLevelUp compares oldTPlayer with
			// mTPlayer.
			this.HandleLevelUp();
		}
	}

	public TClan tclan
	{
		get
		{
			return this.mTClan;
		}
		set
		{
			this.mTClan = value;
		}
	}

	public List<TPlayer> tfriends
	{
		get
		{
			return this.mTFriends;
		}
		set
		{
			this.mTFriends = value;
		}
	}

	public TPlayerRPG trpg
	{
		get
		{
			return this.mTRpg;
		}
		set
		{
			this.mTRpg = value;
		}
	}

	public bool isClanMaster
	{
		get
		{
			return this.tclan != null && this.tclan.ownerID == this.tplayer.id;
		}
	}

	public bool hasClanAdmin
	{
		get
		{
			// Unlike isClanMaster, this also accepts players that Utility.IsSubOwner reports as
			// sub-owners.
			return this.tclan != null && (this.tclan.ownerID == this.tplayer.id || Utility.IsSubOwner(this.tplayer.id, this.tclan));
		}
	}

	public bool hasClan
	{
		get
		{
			// A clan object without a players list does not count as membership.
			return this.tclan != null && this.tclan.players != null;
		}
	}

	public void handleEvent(GameEvent e)
	{
		// Only socket packets are handled, and only LOGIN_RESULT among them; everything else is
		// ignored.
		if (e.type != GameEventType.SOCKET_GOT_PACKET)
		{
			return;
		}
		Packet packet = e.args[0] as Packet;
		if (packet.type == Packet.Type.LOGIN_RESULT)
		{
			LoginResult extensible = Utility.GetExtensible<LoginResult>(packet);
			this.HandleLoginResult(extensible);
		}
	}

	public void HandleLoginResult(LoginResult lr)
	{
		// Assigned first so the achievement check and the level check run against the previous
		// player.
		this.tplayer = lr.player;
		this.tclan = lr.clan;
		this.discountItems = lr.discountItems;
	}

	private void HandleLevelUp()
	{
		if (this.oldTPlayer == null || this.oldTPlayer.@public == null || this.mTPlayer == null || this.mTPlayer.@public == null)
		{
			return;
		}
		if (this.oldTPlayer.@public.level == this.mTPlayer.@public.level)
		{
			return;
		}
		// Written only when both snapshots carry public data and the level changed.
		PlayerPrefs.SetInt("LAST_LEVEL", this.mTPlayer.@public.level);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Counts any matching entry, whatever its count or expiry, unlike hasValidItem.
	/// </summary>
	public bool hasItem(int itemID)
	{
		if (Constants.ItemID.IsDefaultItem(itemID))
		{
			return true;
		}
		List<TItem> items = this.mTPlayer.@private.items;
		if (items == null)
		{
			return false;
		}
		long time = (long)Utility.getTime();
		for (int i = 0; i < items.Count; i++)
		{
			TItem tItem = items[i];
			if (tItem.dataID == itemID)
			{
				return true;
			}
		}
		return false;
	}

	public bool hasValidItem(int itemID)
	{
		if (Constants.ItemID.IsDefaultItem(itemID))
		{
			return true;
		}
		List<TItem> items = this.mTPlayer.@private.items;
		if (items == null)
		{
			return false;
		}
		long time = (long)Utility.getTime();
		for (int i = 0; i < items.Count; i++)
		{
			TItem tItem = items[i];
			// Only the first entry with a matching id and a positive count decides. For example,
			// untilAt 1000 at time 900 gives true.
			if (tItem.dataID == itemID && tItem.count > 0)
			{
				return tItem.untilAt > time;
			}
		}
		return false;
	}

	public bool hasInfiniteItem(int itemID)
	{
		if (Constants.ItemID.IsDefaultItem(itemID))
		{
			return true;
		}
		if (this.hasValidItem(itemID))
		{
			MyPlayer myPlayer = GameManager.Get().myPlayer;
			TItem item = myPlayer.getItem(itemID);
			// Remaining lifetime in seconds, which Utility.IsInfiniteInSeconds judges.
			long num = (long)(item.untilAt - Utility.getTime());
			if (Utility.IsInfiniteInSeconds(num))
			{
				return true;
			}
		}
		return false;
	}

	public bool canBuyEventAwesomePackPackage()
	{
		return !this.hasValidItem(3204) && !this.hasEventAllSkin();
	}

	public bool hasEventAllSkin()
	{
		// An empty pack list leaves this true.
		bool result = true;
		List<ResourceItem> eventAwesomePackList = ResourceManager.Get().GetEventAwesomePackList();
		for (int i = 0; i < eventAwesomePackList.Count; i++)
		{
			if (!this.hasInfiniteItem(eventAwesomePackList[i].id))
			{
				result = false;
				break;
			}
		}
		return result;
	}

	public bool hasValidEmblem(int id)
	{
		List<TEmblem> emblems = this.mTPlayer.@private.emblems;
		for (int i = 0; i < emblems.Count; i++)
		{
			TEmblem tEmblem = emblems[i];
			// A createdAt of -1 or lower marks an emblem entry that has not been earned.
			if (tEmblem.dataID == id && tEmblem.createdAt > -1L)
			{
				return true;
			}
		}
		return false;
	}

	public long getEmblemCreatedAt(int id)
	{
		List<TEmblem> emblems = this.mTPlayer.@private.emblems;
		for (int i = 0; i < emblems.Count; i++)
		{
			TEmblem tEmblem = emblems[i];
			if (tEmblem.dataID == id)
			{
				return tEmblem.createdAt;
			}
		}
		// Also 0 when no entry matches, which cannot be told apart from a stored createdAt of 0.
		return 0L;
	}

	public bool isCurrentEmblem(int id)
	{
		// Id 1000 also matches any current emblem from 1001 to 1008. For example, an emblemID of
		// 1005 with id 1000 gives true.
		return (id == 1000 && this.mTPlayer.@public.emblemID >= 1001 && this.mTPlayer.@public.emblemID <= 1008) || this.mTPlayer.@public.emblemID == id;
	}

	public float getEmblemAcheivRatio(int id)
	{
		List<TEmblem> emblems = this.mTPlayer.@private.emblems;
		for (int i = 0; i < emblems.Count; i++)
		{
			TEmblem tEmblem = emblems[i];
			if (tEmblem.dataID == id)
			{
				// For example, currValue 3 and condValue 10 give 0.3. With condValue 0, float
				// division yields infinity or NaN instead of throwing.
				return (float)tEmblem.currValue / (float)tEmblem.condValue;
			}
		}
		return 0f;
	}

	public TItem getItem(int itemID)
	{
		List<TItem> items = this.mTPlayer.@private.items;
		if (items == null)
		{
			return null;
		}
		for (int i = 0; i < items.Count; i++)
		{
			TItem tItem = items[i];
			if (tItem.dataID == itemID)
			{
				return tItem;
			}
		}
		return null;
	}

	public bool CanUseDrawingTile(ResourceItemTile tile)
	{
		// A tile with no drawing-mode item (id 0 or below) is always usable.
		return tile.drawingModeItemID <= 0 || this.hasValidItem(tile.drawingModeItemID);
	}

	public TEventItem GetEventItem(int itemID, int eventID)
	{
		List<TEventItem> eventItems = this.mTPlayer.@private.eventItems;
		if (eventItems == null)
		{
			return null;
		}
		for (int i = 0; i < eventItems.Count; i++)
		{
			TEventItem tEventItem = eventItems[i];
			// The same item can appear once per event, so both ids must match.
			if (tEventItem.dataID == itemID && tEventItem.eventID == eventID)
			{
				return tEventItem;
			}
		}
		return null;
	}

	public TCloset GetClosetByID(long closetID)
	{
		List<TCloset> closets = this.tplayer.@private.closets;
		for (int i = 0; i < closets.Count; i++)
		{
			if (closets[i].closetID == closetID)
			{
				return closets[i];
			}
		}
		return null;
	}

	public void handleGetFriendsResult(GetFriendsResult ll)
	{
		this.tfriends = ll.players;
	}
}
