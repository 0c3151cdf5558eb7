// Stands in for the game's own server: answers HTTPServer's requests (win rank, share page) on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>A made-up rival on the win board.</summary>
    public class Rival
    {
        public string Nickname;
        public int Gender;
        public int WinCount;
    }

    public class StandInServer
    {
        public const int Seed = 8790;
        public const int RivalCount = 50;

        /// <summary>The rivals it holds, by descending win count (made up from Seed).</summary>
        public static readonly IReadOnlyList<Rival> Rivals = MakeRivals();

        private readonly HttpListener listener = new HttpListener();
        private readonly string basePath;
        private Thread thread;

        private StandInServer(Uri uri)
        {
            basePath = uri.AbsolutePath.TrimEnd('/');
            listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Path).TrimEnd('/') + "/");
        }

        /// <summary>Listens on baseUrl (127.0.0.1 or localhost only) and serves on a background thread.</summary>
        public static StandInServer Start(string baseUrl)
        {
            Uri uri = new Uri(baseUrl);
            if (uri.Scheme != "http" || !(uri.Host == "127.0.0.1" || uri.Host == "localhost"))
                throw new ArgumentException("the stand-in server only listens on http://127.0.0.1 or localhost: " + baseUrl);
            StandInServer server = new StandInServer(uri);
            server.listener.Start();
            server.thread = new Thread(server.Serve) { IsBackground = true, Name = "StandInServer" };
            server.thread.Start();
            return server;
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; } // closed by Stop
                try { Answer(ctx); }
                catch (Exception e) { Console.Error.WriteLine("StandInServer: " + e.Message); }
            }
        }

        private void Answer(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (path.StartsWith(basePath)) path = path.Substring(basePath.Length);
            var query = ctx.Request.QueryString;
            if (ctx.Request.HttpMethod != "GET") Reply(ctx, 405, "text/plain", "GET only");
            else if (path == "/winrank") WinRank(ctx, query["accountid"], query["wincount"]);
            else if (path == "/share") Reply(ctx, 200, "text/html", SharePage(query));
            else Reply(ctx, 404, "text/plain", "not found");
        }

        /// <summary>
        /// The top rows and the requester's place: 1 + the rivals with more wins (-1 without an account id).
        /// </summary>
        private static void WinRank(HttpListenerContext ctx, string accountid, string wincount)
        {
            if (!int.TryParse(wincount, out int wins))
            {
                Reply(ctx, 400, "text/plain", "wincount must be a number");
                return;
            }
            var ranks = Rivals.Select((r, i) => new Dictionary<string, object>
            {
                { "PKrank", i + 1 }, { "PKscore", r.WinCount }, { "wincount", r.WinCount },
                { "wincountrank", i + 1 }, { "nickname", r.Nickname }, { "gender", r.Gender },
            }).ToList();
            int place = string.IsNullOrEmpty(accountid) ? -1 : Rivals.Count(r => r.WinCount > wins) + 1;
            var reply = new Dictionary<string, object>
            {
                { "ranks", ranks },
                { "player", new Dictionary<string, object> { { "wincountrank", place }, { "wincount", wins } } },
            };
            Reply(ctx, 200, "application/json", JsonSerializer.Serialize(reply));
        }

        /// <summary>The share link: the game's query comes Base64 encoded in x (DataManager.GetShareUrl).</summary>
        private static string SharePage(System.Collections.Specialized.NameValueCollection query)
        {
            string inviter = query["accountid"];
            try
            {
                // x is not escaped by the game, so a '+' of the Base64 arrives as a space
                string x = query["x"];
                if (x != null) inviter = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(Convert.FromBase64String(x.Replace(' ', '+'))))["accountid"];
            }
            catch (FormatException) { }
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>六边形消除</title></head><body>"
                + "<h1>六边形消除</h1><p>快来和我一起玩吧！</p>"
                + (string.IsNullOrEmpty(inviter) ? "" : "<p>邀请人ID：" + WebUtility.HtmlEncode(inviter) + "</p>")
                + "</body></html>";
        }

        private static void Reply(HttpListenerContext ctx, int status, string type, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static List<Rival> MakeRivals()
        {
            string[] first = { "快乐", "安静", "勇敢", "迷糊", "温柔", "调皮", "机智", "呆萌", "淡定", "贪吃" };
            string[] second = { "小熊", "星星", "月光", "橘子", "布丁", "云朵", "海风", "松果", "企鹅", "饭团" };
            Random rnd = new Random(Seed);
            List<Rival> rivals = new List<Rival>();
            int wins = 300;
            while (rivals.Count < RivalCount)
            {
                string name = first[rnd.Next(first.Length)] + second[rnd.Next(second.Length)];
                if (rivals.Any(r => r.Nickname == name)) continue;
                rivals.Add(new Rival { Nickname = name, Gender = rnd.Next(3), WinCount = wins });
                wins -= rnd.Next(1, 10);
            }
            return rivals;
        }
    }
}
