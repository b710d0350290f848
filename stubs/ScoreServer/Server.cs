// Stand-in for the game's score server: keeps scores in memory and answers sql.php on localhost.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace ScoreServer
{
    public class Server
    {
        public const int DefaultPort = 8095;

        readonly HttpListener listener = new HttpListener();
        readonly string[] badWords;
        readonly Dictionary<string, List<(string nick, int score)>> games = new Dictionary<string, List<(string, int)>>();

        public string Url { get; }

        // A null file means no refused words.
        public Server(int port, string badWordsFile)
        {
            Url = "http://localhost:" + port + "/";
            listener.Prefixes.Add(Url);
            badWords = badWordsFile == null ? new string[0]
                : File.ReadAllLines(badWordsFile).Select(w => w.Trim()).Where(w => w.Length > 0).ToArray();
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            listener.Close();
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int code = 200;
            string body;
            try
            {
                HttpListenerRequest req = ctx.Request;
                body = null;
                if (req.HttpMethod == "POST" && req.Url.AbsolutePath == "/sql.php")
                {
                    string text;
                    using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                    body = Answer(HttpUtility.ParseQueryString(text));
                }
                if (body == null) { code = 400; body = "{\"error\":\"bad request\"}"; }
            }
            catch (Exception e) { code = 500; body = JsonSerializer.Serialize(new { error = e.Message }); }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = code;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        // The answer to a form, or null when the form is not understood.
        string Answer(NameValueCollection form)
        {
            string game = form["game"];
            if (string.IsNullOrEmpty(game)) return null;
            switch (form["action"])
            {
                case "setScore":
                    string nick = form["nick"];
                    if (string.IsNullOrEmpty(nick) || !int.TryParse(form["score"], NumberStyles.Integer, CultureInfo.InvariantCulture, out int score)) return null;
                    if (badWords.Any(w => nick.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)) return "{\"status\":2}";
                    lock (games)
                    {
                        if (!games.TryGetValue(game, out var list)) games[game] = list = new List<(string, int)>();
                        list.Add((nick, score));
                    }
                    return "{\"status\":1}";
                case "getScores":
                    if (!int.TryParse(form["limit"], NumberStyles.Integer, CultureInfo.InvariantCulture, out int limit) || limit < 0) return null;
                    object[] rows;
                    lock (games)
                    {
                        games.TryGetValue(game, out var list);
                        rows = (list ?? new List<(string, int)>()).OrderByDescending(s => s.score).Take(limit)
                            .Select(s => (object)new { nick = s.nick, score = s.score }).ToArray();
                    }
                    return JsonSerializer.Serialize(new { parameters = rows });
                default:
                    return null;
            }
        }
    }
}
