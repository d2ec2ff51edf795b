/*
 * Lists the game servers as selectable channel cells and moves the player to the one picked. show
 * records the current server, asks ServerManager to update its list with RefreshServers as the
 * callback, and opens the panel. RefreshServers reuses existing child cells before AddChannel
 * creates new ones, OnClickChannel moves the highlight, and OnClickLogin connects to the selection
 * when allowed. _selectedServerId marks the highlighted cell, while _selectedServer is set only by
 * a click and is what OnClickLogin uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_ChangeChannel : PopupPanel
{
	[SerializeField]
	private UITable channelTable;
	[SerializeField]
	private Scene_Lobby _scene;
	[SerializeField]
	private UILabel nowChannelLabel;

	private ServerManager.Server _selectedServer;
	private int					_selectedServerId;

	public GameObject channelPrefab;

	public UIScrollView 		channelScrollview;

	/// <summary>
	/// Rebuilt on every RefreshServers call, in the order the cells are filled.
	/// </summary>
	private List<ChannelCell> serverCells = new List<ChannelCell>();

	public void OnClickCancel()
	{
		for(int i = 0; i < serverCells.Count; i++)
		{
			ChannelCell serverCell = serverCells[i];
			serverCell.SetSelected(false, false);
		}

		gameObject.SetActive (false);
	}

	public void show(Scene_Lobby scene)
	{
		_scene = scene;
		_selectedServerId = GameManager.Get().channel.serverID;
		// The word "채널" is stripped from the channel name before it goes into the label.
		SetNowChannelLabel (GameManager.Get().channel.name.Replace ("채널", string.Empty));
		ServerManager.Get().UpdateServerList(RefreshServers);

        channelScrollview.SetDragAmount (0, 0, false);
        channelScrollview.ResetPosition ();
		channelTable.Reposition ();

		gameObject.SetActive (true);
	}

	public void SetNowChannelLabel(string channelName)
	{
		nowChannelLabel.text = "[ " + string.Format(LocalizerUtility.Localized("NowChannel"), channelName) + " ]";
	}
	
	public void RefreshServers()
	{
		List<GameObject> channel = new List<GameObject>();
		// Existing children are collected so their GameObjects can be reused instead of created
		// again.
		for( int i = 0; i < channelTable.gameObject.transform.childCount; ++i )
		{
			Transform child = channelTable.gameObject.transform.GetChild(i);
			channel.Add(child.gameObject);
		}
		
		serverCells.Clear();
		List<ServerManager.Server> serverVaules = new List<ServerManager.Server>(ServerManager.Get().ServerMap.Values);
		for(int serverCount = 0; serverCount < serverVaules.Count; ++serverCount) 
		{
			GameObject go = null;
			// With 3 children and 5 servers, 3 cells are reused and 2 created; with 5 children and
			// 3 servers, the 2 left over are hidden below.
			if(channel.Count > 0)
			{
				go = channel[0];
				channel.RemoveAt(0);
			}
			AddChannel(go, serverVaules[serverCount]);
		}
		
		for( int i = 0; i < channel.Count; ++i )
			NGUITools.SetActive(channel[i], false);
		
		// The table lays out again on its next update, covering both new and hidden cells.
		channelTable.repositionNow = true;
	}
	
	public void OnClickChannel(ServerManager.Server server)
	{
		_selectedServer = server;
		_selectedServerId = server.id;
		
		for(int i = 0; i < serverCells.Count; i++)
		{
			ChannelCell serverCell = serverCells[i];
			serverCell.SetSelected(serverCell.server.id.Equals(_selectedServer.id), true);
		}
	}

	/// <summary>
	/// Adds the ServerUI.
	/// </summary>
	/// <param name="obj">GameObject to reuse, or null to create one</param>
	/// <param name="server">Server shown by the GameObject</param>
	private void AddChannel(GameObject obj, ServerManager.Server server)
	{
		if(obj == null)
		{
			obj = NGUITools.AddChild(channelTable.gameObject, channelPrefab);
		}
		
		if(obj.activeSelf == false)
		{
			NGUITools.SetActive(obj, true);
		}
		
		ChannelCell serverCell = obj.GetComponent<ChannelCell>();
		serverCell.Init(this, channelScrollview, server);
		// The highlight starts on the server whose id matches _selectedServerId, which show sets
		// to the current channel.
		serverCell.SetSelected(server.id.Equals(_selectedServerId), false);
		serverCells.Add(serverCell);

		Dictionary<int, ServerManager.Server> serverMap = ServerManager.Get().ServerMap;
		
		if(false == serverMap.ContainsKey(server.id))
		{
			serverMap[server.id] = server;
		}
		
		// A server with type 2 is stored as the game manager's curPLAZAServer.
		if(server.type == 2)
		{
			GameManager.Get().curPLAZAServer = server;
		}
	}	

	public void OnClickLogin()
	{
		// Nothing happens when no server was clicked, the choice is the current server, or the
		// scene is loading.
		if(_selectedServer == null || _selectedServer.id == GameManager.Get().channel.serverID || _scene.isLoading())
			return;

		// A move is allowed only while the cooldown is below zero; otherwise an alert is shown.
		if (ChangeChannelManager.channelMoveCoolTime < 0) 
		{
			GameManager.Get().ShowLoadingAlert (LocalizerUtility.Localized ("Signing"));
			LoginManager.Get().CloseAndConnect(_selectedServer, true);
		} 
		else 
		{
			Singleton<PopupManager>.Get().ShowOneBtnAlert( LocalizerUtility.Localized("ChangeChannelCoolTimeAlert") );
		}
    }

	public override bool OnBack()
	{
		if(false == isOpen)
		{
			return false;
		}
		
		OnClickCancel();
		return true;
	}
}
