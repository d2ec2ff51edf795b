/*
 * Keeps the channel server list, fetched as JSON over HTTP, and picks the server to connect to.
 * UpdateServerList runs the download as a coroutine on the current scene. ParseServerList builds a
 * new map that replaces the old one only after every entry has parsed, and the callback runs
 * whether or not the list changed. GetServerToConnect reads that map together with
 * failedServerList and the saved last channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

// 채널 서버 목록과 접속할 서버 고르기.
// 목록은 설정 GAME_SERVER_LIST_URL (기본값: 패치 서버 주소 + "serverlist", 이 기계) 에서 JSON 배열로 받는다:
// [{"id":1,"name":"채널 1","type":0,"address":"127.0.0.1","port":8283,"userCount":0,"maxUserCount":1000}, ...]
public class ServerManager
{
    public class Server
    {
        public int id;
        public string name;
        public int type;
        public string address;
        public int port;
        public int userCount;
        public int maxUserCount;
    }

    private static readonly ServerManager _singleton = new ServerManager();

    /// <summary>
    /// Read once, when the class is first used, so changing the variable later has no effect.
    /// </summary>
    private static readonly string SERVER_LIST_URL = System.Environment.GetEnvironmentVariable("GAME_SERVER_LIST_URL") ?? Constants.UPDATE_URL_PREFIX + "serverlist";

    private Dictionary<int, Server> _serverMap = new Dictionary<int, Server>();

    // 이번 접속 시도에서 접속하지 못한 서버 주소들.
    public List<string> failedServerList = new List<string>();

    public static ServerManager Get()
    {
        return _singleton;
    }

    public Dictionary<int, Server> ServerMap
    {
        get { return _serverMap; }
    }

    // 서버 목록을 새로 받고 callback 을 부른다 (못 받으면 이전 목록 그대로).
    public void UpdateServerList(Action callback = null)
    {
        Scene_Base scene = GameManager.Get().currentScene;
        // Without a scene there is nothing to run the coroutine, so the callback runs at once with
        // the old list.
        if (scene == null)
        {
            Utility.LogWarning("No scene to update the server list.");
            if (callback != null)
                callback();
            return;
        }
        scene.StartCoroutine(UpdateServerListCo(callback));
    }

    private IEnumerator UpdateServerListCo(Action callback)
    {
        WWW www = new WWW(SERVER_LIST_URL);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                ParseServerList(www.text);
            }
            catch (Exception e)
            {
                Utility.LogException(e);
            }
        }
        else
        {
            Utility.LogWarning("Failed to get the server list: " + www.error);
        }
        www.Dispose();

        if (callback != null)
            callback();
    }

    private void ParseServerList(string text)
    {
        JSONNode list = JSON.Parse(text);
        // Filled separately and swapped in at the end, so an exception partway through leaves
        // _serverMap as it was.
        Dictionary<int, Server> servers = new Dictionary<int, Server>();
        foreach (JSONNode node in list.Children)
        {
            Server server = new Server();
            server.id = node["id"].AsInt;
            server.name = node["name"].Value;
            server.type = node["type"].AsInt;
            server.address = node["address"].Value;
            server.port = node["port"].AsInt;
            server.userCount = node["userCount"].AsInt;
            server.maxUserCount = node["maxUserCount"].AsInt;
            // A repeated id keeps the later entry.
            servers[server.id] = server;
            // With several type 2 entries the last one wins. With none, curPLAZAServer keeps its
            // earlier value.
            if (server.type == 2)
                GameManager.Get().curPLAZAServer = server;
        }
        _serverMap = servers;
    }

    // 접속 못 한 서버와 꽉 찬 서버를 빼고, 로그인이면 마지막 채널 ("LAST_CHANNEL") 을, 아니면 가장 한가한 서버를 고른다.
    public Server GetServerToConnect(bool signUp)
    {
        int lastChannel = signUp ? -1 : PlayerPrefs.GetInt("LAST_CHANNEL", -1);
        Server best = null;
        foreach (Server server in _serverMap.Values)
        {
            if (failedServerList.Contains(server.address))
                continue;
            // A maxUserCount of 0 or less means no limit.
            if (server.maxUserCount > 0 && server.userCount >= server.maxUserCount)
                continue;
            // The last channel is returned at once, even if it is busier, but only when it passed
            // both checks above.
            if (server.id == lastChannel)
                return server;
            // The lowest load ratio wins, and on a tie the first one met stays. For example, 500
            // of 1000 (0.5) beats 300 of 400 (0.75). The method returns null when every server is
            // skipped or the map is empty.
            if (best == null || LoadRatio(server) < LoadRatio(best))
                best = server;
        }
        return best;
    }

    private float LoadRatio(Server server)
    {
        // A server with no limit counts as 0, so no server ranks ahead of it.
        return server.maxUserCount > 0 ? (float)server.userCount / server.maxUserCount : 0f;
    }
}
