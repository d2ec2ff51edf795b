/*
 * Lists the room's players who can still be sent a friend request, with one AddFriendCell per
 * player in a grid. GetPlayersToInvite leaves out the local player, existing friends and any id in
 * the static alreadyInvited list. Show runs that filter before opening and shows a one-button
 * message instead when nobody qualifies. A cell click reaches OnClickAddFriend, which records the
 * id and rebuilds the list, so invited players drop out.
 */
using System.Collections.Generic;
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class Popup_AddFriend : PopupBase
{
    [SerializeField] private GridLayoutGroup _scrollLayout;
    [SerializeField] private AddFriendCell _addFriendCell;

    private List<TPlayer> _roomPlayers;

    /// <summary>
    /// Static, so it outlives this popup and keeps filtering the same ids each time the popup is
    /// opened again.
    /// </summary>
    public static List<long> alreadyInvited = new List<long>();

    public static Popup_AddFriend Show(List<TPlayer> players)
    {
        List<TPlayer> playerInfos = GetPlayersToInvite(players);
        if (playerInfos.Count == 0)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("ThereIsNoPlayersToInvite"));
            return null;
        }

        Popup_AddFriend popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_AddFriend>(PopupManager.Type.Popup_AddFriend, false);
        if (popup != null)
        {
            // The unfiltered list is kept so every Refresh filters again against the current
            // invited ids and friends.
            popup.Initialize(players);
        }
        return popup;
    }

    public void Initialize(List<TPlayer> players)
    {
        _roomPlayers = players;

        Refresh();
    }

    public void Refresh()
    {
        Clear();
        List<TPlayer> tPlayers = GetPlayersToInvite(_roomPlayers);
        if (tPlayers.Count == 0)
        {
            Close();
        }

        RectTransform rt = _scrollLayout.GetComponent<RectTransform>();
        // The grid only ever grows, to one cell height per row. For example 4 players with 60-unit
        // cells need 240, and the grid is then placed at y = 170 - 240 = -70.
        float height = tPlayers.Count * this._scrollLayout.cellSize.y;
        if (rt.sizeDelta.y < height)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
            _scrollLayout.transform.localPosition = new Vector3(-230, -height + 170, 0);
        }

        for (int i = 0; i < tPlayers.Count; i++)
        {
            AddPlayer(tPlayers[i]);
        }
    }

    void Clear()
    {
        // Destroy is deferred until the end of the frame, so the old cells are still children
        // while the new ones are added.
        foreach (Transform child in _scrollLayout.transform)
        {
            Destroy(child.gameObject);
        }
    }

    void AddPlayer(TPlayer player)
    {
        AddFriendCell cell = Instantiate(_addFriendCell);
        cell.transform.SetParent(_scrollLayout.transform);
        cell.SetActive(true);
        cell.transform.localScale = Vector3.one;
        cell.Initialize(player, this);
    }

    public void OnClose()
    {
        Close();
    }

    public void OnClickAddFriend(long id)
    {
        alreadyInvited.Add(id);
        Refresh();
    }

    private static bool IsAlreadyInvited(TPlayer player)
    {
        for (int i = 0; i < alreadyInvited.Count; i++)
        {
            if (player.id == alreadyInvited[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Players are matched to the local player by id, and friendship is checked through
    /// GameManager.
    /// </summary>
    private static List<TPlayer> GetPlayersToInvite(List<TPlayer> players)
    {
        List<TPlayer> filteredPlayers = new List<TPlayer>();

        TPlayer myPlayer = GameManager.Get().myPlayer.tplayer;
        for (int i = 0; i < players.Count; i++)
        {
            TPlayer player = players[i];
            if (player.id == myPlayer.id)
            {
                continue;
            }

            if (GameManager.Get().IsMyFriendPlayer(player))
            {
                continue;
            }

            if (IsAlreadyInvited(player))
            {
                continue;
            }

            filteredPlayers.Add(players[i]);
        }
        return filteredPlayers;
    }
}
