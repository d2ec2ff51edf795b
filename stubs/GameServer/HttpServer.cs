// Game server stand-in (the game's server is not rebuilt): what the client fetches over HTTP, on
// http://127.0.0.1:PORT/ (Constants.UPDATE_URL_PREFIX, setting GAME_HTTP_URL):
//   GET  serverlist            ServerManager's channel list (JSON), from the state's channels, each
//                              with the port it listens on and its load
//   POST report                ExceptionHandler's reports, kept in the state
//   GET  notice/FILE           the notice images named in LoginResult.notices (from notices/)
//   GET  FOLDER/AssetHash.txt  "bundle:md5_size" for each bundle the folder's manifest lists
//   GET  FOLDER/...            AssetBundleManager's patch files, from patch/: the manifest (a file named
//                              like the folder, e.g. Android/Android: one bundle name a line),
//                              PatchVersion.txt (the version, encrypted as Utility.AESDecrypt256 reads
//                              it: 1) and the bundles (the engine stand-in's format: one asset a line).
//   GET  ranking_v5.php        Scene_Ranking's rankings (JSON), from the state's players and records
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using sylefen;

public class HttpServer
{
    private const string ASSET_HASH_FILE_NAME = "AssetHash.txt";

    private readonly ServerState _state;
    private readonly string _patchDir;
    private readonly string _noticeDir;
    private readonly HttpListener _listener = new HttpListener();

    public HttpServer(ServerState state, string patchDir, string noticeDir)
    {
        _state = state;
        _patchDir = patchDir;
        _noticeDir = noticeDir;
        _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", state.httpPort));
    }

    public void Start()
    {
        _listener.Start();
        Thread thread = new Thread(Run);
        thread.IsBackground = true;
        thread.Start();
    }

    private void Run()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context = _listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Serve(context));
        }
    }

    private void Serve(HttpListenerContext context)
    {
        try
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            byte[] body = null;
            if (path == "serverlist")
            {
                body = Encoding.UTF8.GetBytes(ServerList());
                context.Response.ContentType = "application/json";
            }
            else if (path == "report" && context.Request.HttpMethod == "POST")
            {
                body = Encoding.UTF8.GetBytes(Report(context.Request));
            }
            else if (path == "ranking_v5.php")
            {
                body = Encoding.UTF8.GetBytes(Ranking(context.Request.QueryString));
                context.Response.ContentType = "application/json";
            }
            else if (path.StartsWith("notice/"))
            {
                body = ReadFile(_noticeDir, path.Substring("notice/".Length));
            }
            else if (Path.GetFileName(path) == ASSET_HASH_FILE_NAME)
            {
                string hashes = AssetHashes(Path.GetDirectoryName(path));
                body = hashes == null ? null : Encoding.UTF8.GetBytes(hashes);
            }
            else
            {
                body = ReadFile(_patchDir, path);
            }

            if (body == null)
            {
                context.Response.StatusCode = 404;
                body = Encoding.UTF8.GetBytes("Not found: " + path);
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
        catch (Exception e)
        {
            Console.WriteLine("HTTP error: " + e.Message);
            context.Response.StatusCode = 500;
        }
        finally
        {
            context.Response.Close();
        }
    }

    private string ServerList()
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        lock (_state)
        {
            foreach (ServerState.Channel channel in _state.channels)
            {
                Dictionary<string, object> server = new Dictionary<string, object>();
                server["id"] = channel.id;
                server["name"] = channel.name;
                server["type"] = channel.type;
                server["address"] = "127.0.0.1";
                server["port"] = channel.port;
                // The load in tenths of the capacity, as a channel list shows it (ServerManager sends a
                // new player to the least loaded channel: the first while all are about as quiet).
                int tenth = Math.Max(1, channel.maxUserCount / 10);
                server["userCount"] = channel.online.Count / tenth * tenth;
                server["maxUserCount"] = channel.maxUserCount;
                list.Add(server);
            }
        }
        return JsonSerializer.Serialize(list);
    }

    // WWWForm posts application/x-www-form-urlencoded fields (type, message, version, ...).
    private string Report(HttpListenerRequest request)
    {
        string form;
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            form = reader.ReadToEnd();
        }
        StringBuilder report = new StringBuilder();
        foreach (string field in form.Split('&'))
        {
            int index = field.IndexOf('=');
            if (index <= 0)
            {
                continue;
            }
            string key = WebUtility.UrlDecode(field.Substring(0, index));
            string value = WebUtility.UrlDecode(field.Substring(index + 1));
            report.Append(key).Append(": ").Append(value).Append('\n');
        }
        int count;
        lock (_state)
        {
            _state.reports.Add(report.ToString());
            count = _state.reports.Count;
        }
        Console.WriteLine("Client report #" + count + "\n" + report);
        return "OK " + count;
    }

    // One line a bundle of the folder's manifest: "name:md5_size" (AssetBundleManager keeps "md5_size").
    private string AssetHashes(string folder)
    {
        string folderName = Path.GetFileName(folder ?? string.Empty);
        if (folderName.EndsWith("_beta"))
        {
            folderName = folderName.Substring(0, folderName.Length - "_beta".Length);
        }
        byte[] manifest = ReadFile(_patchDir, Path.Combine(folder ?? string.Empty, folderName));
        if (manifest == null)
        {
            return null;
        }
        StringBuilder hashes = new StringBuilder();
        foreach (string line in Encoding.UTF8.GetString(manifest).Split('\n'))
        {
            string name = line.Trim();
            byte[] bundle = name.Length == 0 ? null : ReadFile(_patchDir, Path.Combine(folder, name));
            if (bundle == null)
            {
                continue;
            }
            string md5 = Convert.ToHexString(MD5.HashData(bundle)).ToLowerInvariant();
            hashes.Append(name).Append(':').Append(md5).Append('_').Append(bundle.Length).Append('\n');
        }
        return hashes.ToString();
    }

    // ranking_v5.php?idx=TYPE&area=NATION[&lastMonthWinner=1|PLAYER_ID]: the rows Scene_Ranking reads
    // (a JSON array, best first, each with its rank): idx 0 level/exp, 4 personal ladder, 5 clan ladder,
    // 20000 event, 10000 + episode single story best times, any other a story map's records.
    // lastMonthWinner=1: the best record of the month before; a player's id: that player's row.
    private string Ranking(NameValueCollection query)
    {
        int idx;
        int.TryParse(query["idx"], out idx);
        string winner = query["lastMonthWinner"];
        if (ResourceManager.Get().ladderTiers.Count == 0)
        {
            ResourceManager.Get().InitLadderTiers();    // the game's ladder tiers (a lone server stand-in)
        }
        List<Dictionary<string, object>> rows;
        lock (_state)
        {
            DateTime thisMonth = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1, 0, 0, 0, DateTimeKind.Utc);
            bool lastMonth = winner == "1";
            DateTime from = lastMonth ? thisMonth.AddMonths(-1) : DateTime.MinValue;
            DateTime until = lastMonth ? thisMonth : DateTime.MaxValue;
            if (idx == (int)Scene_Ranking.RankingType.LEVEL)
            {
                rows = PlayerRows(p => p.level * 1000000000L + p.exp, p => p.exp);
            }
            else if (idx == (int)Scene_Ranking.RankingType.PERSONAL_LADDER)
            {
                rows = PlayerRows(p => p.ladderScore, p => p.ladderScore);
                foreach (Dictionary<string, object> row in rows)
                {
                    row["ladderLevel"] = Utility.FindPersonalLadderLevel(_state.ladderSeason, (int)row["rank"], (int)row["value"]);
                }
            }
            else if (idx == (int)Scene_Ranking.RankingType.CLAN_LADDER)
            {
                rows = ClanLadderRows();
            }
            else if (idx == (int)Scene_Ranking.RankingType.EVENT)
            {
                rows = PlayerRows(p => p.eventValue, p => p.eventValue);
            }
            else if (idx >= (int)Scene_Ranking.RankingType.SINGLE_STORY)
            {
                rows = SingleStoryRows(idx, from, until);
            }
            else
            {
                rows = StoryRows(idx, from, until);
            }
        }
        long playerID;
        if (winner == "1")
        {
            rows = rows.GetRange(0, Math.Min(1, rows.Count));
        }
        else if (long.TryParse(winner, out playerID))
        {
            rows = rows.FindAll(row => row.ContainsKey("player_id") && (int)row["player_id"] == playerID);
        }
        return JsonSerializer.Serialize(rows);
    }

    // Every player, best first by the key, with value, level, exp and player_id.
    private List<Dictionary<string, object>> PlayerRows(Func<ServerState.PlayerData, long> key, Func<ServerState.PlayerData, int> value)
    {
        List<ServerState.PlayerData> players = new List<ServerState.PlayerData>(_state.players.Values);
        players.Sort((a, b) => key(b) != key(a) ? key(b).CompareTo(key(a)) : a.id.CompareTo(b.id));
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        for (int i = 0; i < players.Count; i++)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            row["rank"] = i > 0 && key(players[i]) == key(players[i - 1]) ? rows[i - 1]["rank"] : i + 1;
            row["name"] = players[i].name;
            row["value"] = value(players[i]);
            row["level"] = players[i].level;
            row["exp"] = players[i].exp;
            row["player_id"] = (int)players[i].id;
            rows.Add(row);
        }
        return rows;
    }

    // The clans of the players (by the clan area's clan) in the order of their rank (the sum of their members' ladder
    // scores, then the minerals donated).
    private List<Dictionary<string, object>> ClanLadderRows()
    {
        Dictionary<long, int> scores = new Dictionary<long, int>();
        foreach (ServerState.PlayerData player in _state.players.Values)
        {
            if (player.clanID != 0 && _state.clanOf(player.clanID) != null)
            {
                int score;
                scores.TryGetValue(player.clanID, out score);
                scores[player.clanID] = score + player.ladderScore;
            }
        }
        List<long> clanIDs = new List<long>(scores.Keys);
        clanIDs.Sort((a, b) => _state.clanOf(a).rank != _state.clanOf(b).rank ? _state.clanOf(a).rank.CompareTo(_state.clanOf(b).rank) : a.CompareTo(b));
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        for (int i = 0; i < clanIDs.Count; i++)
        {
            TClan clan = _state.clanOf(clanIDs[i]);
            int score = scores[clanIDs[i]];
            int rank = clan.rank;
            Dictionary<string, object> row = new Dictionary<string, object>();
            row["rank"] = rank;
            row["name"] = clan.name;
            row["value"] = score;
            row["score"] = score;
            row["clan_id"] = (int)clan.id;
            row["mark0ID"] = clan.mark0ID;
            row["mark0Color"] = clan.mark0Color.ToString();
            row["mark1ID"] = clan.mark1ID;
            row["mark1Color"] = clan.mark1Color.ToString();
            row["ladderLevel"] = Utility.FindClanLadderLevel(_state.ladderSeason, rank, score);
            rows.Add(row);
        }
        return rows;
    }

    // A story map's records made in [from, until), by score, then round.
    private List<Dictionary<string, object>> StoryRows(int idx, DateTime from, DateTime until)
    {
        List<ServerState.StoryRecord> records = _state.storyRecords.FindAll(r => r.idx == idx && r.at >= from && r.at < until);
        records.Sort((a, b) => a.score != b.score ? b.score.CompareTo(a.score) : b.round.CompareTo(a.round));
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        for (int i = 0; i < records.Count; i++)
        {
            ServerState.StoryRecord record = records[i];
            List<string> names = new List<string>();
            Dictionary<string, object> row = new Dictionary<string, object>();
            for (int p = 0; p < 4; p++)
            {
                long id = p < record.players.Count ? record.players[p] : 0;
                ServerState.PlayerData player;
                if (_state.players.TryGetValue(id, out player))
                {
                    names.Add(player.name);
                }
                row["player" + (p + 1) + "_id"] = (int)id;
            }
            bool tie = i > 0 && record.score == records[i - 1].score && record.round == records[i - 1].round;
            row["rank"] = tie ? rows[i - 1]["rank"] : i + 1;
            row["members"] = string.Join(", ", names);
            row["name"] = row["members"];
            row["value"] = record.score;
            row["score"] = record.score;
            row["round"] = record.round;
            row["type"] = idx.ToString();
            rows.Add(row);
        }
        return rows;
    }

    // Each player's best time of a single story episode made in [from, until), fastest first.
    private List<Dictionary<string, object>> SingleStoryRows(int idx, DateTime from, DateTime until)
    {
        Dictionary<long, ServerState.SingleStoryRecord> best = new Dictionary<long, ServerState.SingleStoryRecord>();
        foreach (ServerState.SingleStoryRecord record in _state.singleStoryRecords)
        {
            ServerState.SingleStoryRecord other;
            if (record.idx == idx && record.at >= from && record.at < until && _state.players.ContainsKey(record.playerID)
                && (!best.TryGetValue(record.playerID, out other) || record.time < other.time))
            {
                best[record.playerID] = record;
            }
        }
        List<ServerState.SingleStoryRecord> records = new List<ServerState.SingleStoryRecord>(best.Values);
        records.Sort((a, b) => a.time != b.time ? a.time.CompareTo(b.time) : a.playerID.CompareTo(b.playerID));
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        for (int i = 0; i < records.Count; i++)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            row["rank"] = i > 0 && records[i].time == records[i - 1].time ? rows[i - 1]["rank"] : i + 1;
            row["name"] = _state.players[records[i].playerID].name;
            row["value"] = (int)records[i].time;
            row["time"] = records[i].time;
            row["player_id"] = (int)records[i].playerID;
            row["mode_type"] = records[i].modeType;
            rows.Add(row);
        }
        return rows;
    }

    // A file under the folder, or null (also for paths leading out of it).
    private static byte[] ReadFile(string dir, string relative)
    {
        string root = Path.GetFullPath(dir);
        string full = Path.GetFullPath(Path.Combine(root, relative));
        if (!full.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(full))
        {
            return null;
        }
        return File.ReadAllBytes(full);
    }
}
