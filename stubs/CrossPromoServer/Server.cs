// Stand-in for the cross-promotion server that CrossMarketingManager posts to: a small local HTTP server on 127.0.0.1.
// POST /get_url (form field game_id) -> {"game_img": "http://127.0.0.1:PORT/img/NAME", "game_android_url": "..."} from games.json;
// GET /img/NAME -> that image (named in games.json) beside the program; anything unknown -> 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace CrossPromoServer
{
    public sealed class Server : IDisposable
    {
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly HttpListener listener = new HttpListener();
        readonly string dir;
        readonly Dictionary<string, Dictionary<string, string>> games;
        public readonly int Port;
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
        public string GetUrl { get { return BaseUrl + "/get_url"; } }

        Server(int port, string dir)
        {
            Port = port;
            this.dir = dir;
            games = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(Path.Combine(dir, "games.json")));
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "cross-promotion server" }.Start();
        }

        // port 0 takes a free port; dir defaults to the folder of this program (games.json and the images).
        public static Server Start(int port = 0, string dir = null)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            return new Server(port, dir ?? Path.GetDirectoryName(typeof(Server).Assembly.Location));
        }

        public void Stop()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        public void Dispose() { Stop(); }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(c.Request, c.Response); }
                catch (Exception e) { Console.Error.WriteLine(e.Message); }
                finally { c.Response.Close(); }
            }
        }

        void Answer(HttpListenerRequest req, HttpListenerResponse res)
        {
            string path = req.Url.AbsolutePath;
            Dictionary<string, string> game;
            if (req.HttpMethod == "POST" && path == "/get_url" && games.TryGetValue(GameId(req) ?? "", out game))
            {
                string json = JsonSerializer.Serialize(new Dictionary<string, string> {
                    { "game_img", BaseUrl + "/img/" + Uri.EscapeDataString(game["img"]) },
                    { "game_android_url", game["android_url"] } }, Json);
                Send(res, 200, "application/json", Encoding.UTF8.GetBytes(json));
                return;
            }
            string name = path.StartsWith("/img/") ? Uri.UnescapeDataString(path.Substring(5)) : null;
            if (req.HttpMethod == "GET" && name != null && IsImage(name) && File.Exists(Path.Combine(dir, name)))
            {
                Send(res, 200, "image/png", File.ReadAllBytes(Path.Combine(dir, name)));
                return;
            }
            Send(res, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        // only the images that games.json names are served
        bool IsImage(string name)
        {
            foreach (Dictionary<string, string> g in games.Values) if (g["img"] == name && Path.GetFileName(name) == name) return true;
            return false;
        }

        static string GameId(HttpListenerRequest req)
        {
            string body;
            using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            foreach (string pair in body.Split('&'))
            {
                string[] kv = pair.Split('=', 2);
                if (kv.Length == 2 && Uri.UnescapeDataString(kv[0].Replace('+', ' ')) == "game_id")
                    return Uri.UnescapeDataString(kv[1].Replace('+', ' '));
            }
            return null;
        }

        static void Send(HttpListenerResponse res, int status, string type, byte[] body)
        {
            res.StatusCode = status;
            res.ContentType = type;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
        }

        public static void Main(string[] args)
        {
            Server server = Start(args.Length > 0 ? int.Parse(args[0]) : 8642);
            Console.WriteLine("cross-promotion server on " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
