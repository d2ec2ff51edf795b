// Game server stand-in (the game's server is not rebuilt): what the client fetches over HTTP, on
// http://127.0.0.1:PORT/ (Constants.UPDATE_URL_PREFIX, setting GAME_HTTP_URL):
//   GET  serverlist            ServerManager's channel list (JSON), from the state's channels, each
//                              with the port it listens on
//   POST report                ExceptionHandler's reports, kept in the state
//   GET  notice/FILE           the notice images named in LoginResult.notices (from notices/)
//   GET  FOLDER/AssetHash.txt  "bundle:md5_size" for each bundle the folder's manifest lists
//   GET  FOLDER/...            AssetBundleManager's patch files, from patch/: the manifest (a file named
//                              like the folder, e.g. Android/Android: one bundle name a line),
//                              PatchVersion.txt (the version, encrypted as Utility.AESDecrypt256 reads
//                              it: 1) and the bundles (the engine stand-in's format: one asset a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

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
                server["userCount"] = channel.online.Count;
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
