// Stand-in for the game's web server (the /api/services/ requests of HTTPControllerScript): plain, on 127.0.0.1, state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public static class GameServer
{
    /// <summary>Usage: GameServer --port N [--config FILE]; FILE is the ads config that /api/services/mediation answers.</summary>
    public static void Main(string[] args)
    {
        int port = 5080;
        string config = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--config") config = Path.GetFullPath(args[i + 1]);
        }
        var listener = Start(port, config);
        Console.WriteLine("Game server on " + listener.Prefixes.First() + (config == null ? " (no ads config)" : " with " + config));
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Listens on 127.0.0.1:port and answers one request at a time until the listener is stopped.</summary>
    public static HttpListener Start(int port, string configPath)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var board = new Board { ConfigPath = configPath };
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                board.Answer(context);
            }
        });
        return listener;
    }

    private sealed class Board
    {
        public string ConfigPath;
        private readonly Dictionary<string, string> names = new Dictionary<string, string>();
        private readonly Dictionary<string, (int Score, long Order)> bests = new Dictionary<string, (int, long)>();
        private long clock;

        public void Answer(HttpListenerContext context)
        {
            var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            string device = query["deviceid"] ?? string.Empty;
            string name = query["name"] ?? string.Empty;
            int.TryParse(query["score"], out int score);
            int status = 200;
            string body;
            try
            {
                switch (context.Request.Url.AbsolutePath.TrimEnd('/'))
                {
                    case "/api/services/mediation":
                        body = ConfigPath != null && File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath) : "false";
                        break;
                    case "/api/services/userscore":
                        Submit(device, name, score);
                        body = TopTen(device);
                        break;
                    case "/api/services/topscore":
                        body = TopTen(device);
                        break;
                    case "/api/services/getrank":
                        body = Framed(new { rank = 1 + bests.Values.Count(b => b.Score > score) });
                        break;
                    case "/api/services/changename":
                        bool renamed = device.Length > 0 && name.Length > 0;
                        if (renamed) names[device] = name;
                        body = renamed ? "{\"status\":\"ok\"}" : "{\"status\":\"fail\"}";
                        break;
                    default:
                        status = 404;
                        body = "not found";
                        break;
                }
            }
            catch (Exception ex)
            {
                status = 500;
                body = ex.Message;
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private void Submit(string device, string name, int score)
        {
            if (device.Length == 0) return;
            if (name.Length > 0) names[device] = name;
            else if (!names.ContainsKey(device)) names[device] = "Guest";
            if (!bests.TryGetValue(device, out var best) || score > best.Score) bests[device] = (score, ++clock);
        }

        /// <summary>The ten best, earlier score first on a tie; "me" marks the asking device.</summary>
        private string TopTen(string device)
        {
            var rows = bests.OrderByDescending(p => p.Value.Score).ThenBy(p => p.Value.Order).Take(10)
                .Select((p, i) => new { stt = i + 1, name = names[p.Key], score = p.Value.Score, me = p.Key == device });
            return Framed(new { data = rows });
        }

        /// <summary>The reply framing the game strips before parsing: one character before the object and one between it and the last.</summary>
        private static string Framed(object value) => "[" + JsonSerializer.Serialize(value) + "]\n";
    }
}
