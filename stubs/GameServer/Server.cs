// Stand-in for the game's server: the HTTP side. Listens on http://127.0.0.1:<port>/ only, routes a
// request by its path with the "/v1" prefix and the leading "/" taken off (the game builds
// "<host>/v1" + path, sometimes without a "/"), reads the form fields (Loader) or the signed "param"
// JSON (SignedLoader; the signature is not checked) and answers in the shape the loader reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public class ApiError : Exception
    {
        public readonly string Reason;
        public readonly string Action;

        public ApiError(string reason, string action, string message) : base(message)
        {
            Reason = reason;
            Action = action;
        }
    }

    public class Request
    {
        public string Path;
        public bool Robot;
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public JsonObject Param = new JsonObject();

        // The first of the keys found, in the param JSON first, then in the form fields, then in the
        // values the state gives the parameters signed requests leave out.
        public string Get(params string[] keys)
        {
            foreach (var k in keys)
            {
                JsonNode n;
                if (Param.TryGetPropertyValue(k, out n) && n != null)
                    return n is JsonValue ? n.ToString() : n.ToJsonString();
            }
            foreach (var k in keys)
            {
                string v;
                if (Form.TryGetValue(k, out v)) return v;
            }
            foreach (var k in keys)
            {
                string v;
                if (Server.State.MissingParams.TryGetValue(k, out v)) return v;
            }
            return null;
        }

        public long Long(params string[] keys)
        {
            long v;
            return long.TryParse(Get(keys), out v) ? v : 0;
        }

        public int Int(params string[] keys) { return (int)Long(keys); }

        public float Float(params string[] keys)
        {
            double v;
            var s = Get(keys);
            return s != null && double.TryParse(s.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? (float)v : 0f;
        }

        public bool Bool(params string[] keys)
        {
            var s = Get(keys);
            return s == "1" || "true".Equals(s, StringComparison.OrdinalIgnoreCase);
        }
    }

    public static class Server
    {
        static HttpListener listener;
        static Thread thread;
        static readonly object gate = new object();
        static string statePath;

        public static GameState State { get; set; }
        public static string BaseUrl { get; private set; }

        // Paths asked for, in order (normalised), for tests to read back.
        public static readonly List<string> Requests = new List<string>();

        // Only the escapes JSON needs, so the game's parser reads strings as written.
        public static readonly System.Text.Json.JsonSerializerOptions Plain = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        // Starts listening on 127.0.0.1 (port 0 picks a free port) and returns "http://127.0.0.1:<port>".
        // The state comes from env GAME_SERVER_STATE when that file exists, else from the seed.
        public static string Start(int port = 0)
        {
            Stop();
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            statePath = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
            if (State == null) State = GameState.Load(statePath);
            BaseUrl = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            var l = listener;
            thread = new Thread(() => Loop(l)) { IsBackground = true, Name = "GameServer" };
            thread.Start();
            return BaseUrl;
        }

        // Stops listening. The state stays (Server.State) until set or reset to null.
        public static void Stop()
        {
            if (listener == null) return;
            listener.Close();
            thread.Join(2000);
            listener = null;
            thread = null;
        }

        static void Loop(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext context;
                try { context = l.GetContext(); }
                catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception e) { Console.Error.WriteLine("GameServer: " + e); }
                finally { try { context.Response.Close(); } catch (Exception) { } }
            }
        }

        public static string Normalise(string path)
        {
            string p = Uri.UnescapeDataString(path ?? "").TrimStart('/');
            if (p.StartsWith("v1")) p = p.Substring(2).TrimStart('/');
            return p;
        }

        static void Handle(HttpListenerContext context)
        {
            var http = context.Request;
            string path = Normalise(http.Url.AbsolutePath);
            // A program whose API host ends in /robot (the robot scene's) is the robot: its signed
            // requests, which name no player, are answered for the robot account.
            bool robot = path.StartsWith("robot/");
            if (robot) path = Normalise(path.Substring(6));
            lock (gate) Requests.Add(path);
            if (path.StartsWith("files/"))
            {
                string name = path.Substring(6);
                if (name.Length == 0 || name.Contains("/") || name.Contains(".."))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                Write(context.Response, Catalog.Bytes(name), name.EndsWith(".wav") ? "audio/wav" : "image/png");
                return;
            }
            if (http.HttpMethod != "POST")
            {
                // SignedLoader.ReportAPIWarning's GET and other pages: acknowledged.
                Write(context.Response, Encoding.UTF8.GetBytes("{}"), "application/json");
                return;
            }
            var request = new Request { Path = path, Robot = robot };
            string body;
            using (var reader = new StreamReader(http.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            ReadForm(http.ContentType, body, request.Form);
            foreach (var kv in request.Form)
            {
                if (kv.Key != "255378" && kv.Key != "param" && !kv.Value.TrimStart().StartsWith("{")) continue;
                try
                {
                    var obj = JsonNode.Parse(kv.Value) as JsonObject;
                    if (obj == null) continue;
                    request.Param = obj;
                    if (kv.Key == "255378" || kv.Key == "param") break;
                }
                catch (Exception) { }
            }
            JsonObject reply;
            lock (gate)
            {
                reply = Api.Answer(request, BaseUrl);
                State.Save(statePath);
            }
            Write(context.Response, Encoding.UTF8.GetBytes(reply.ToJsonString(Plain)), "application/json");
        }

        static void Write(HttpListenerResponse response, byte[] bytes, string type)
        {
            response.StatusCode = 200;
            response.ContentType = type;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        // Form fields of an x-www-form-urlencoded or a multipart/form-data body.
        static void ReadForm(string contentType, string body, Dictionary<string, string> form)
        {
            contentType = contentType ?? "";
            int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (contentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && b >= 0)
            {
                string boundary = "--" + contentType.Substring(b + 9).Trim('"', ' ');
                foreach (var part in body.Split(boundary))
                {
                    int headEnd = part.IndexOf("\r\n\r\n");
                    if (headEnd < 0) continue;
                    string head = part.Substring(0, headEnd);
                    var name = System.Text.RegularExpressions.Regex.Match(head, "name=\"?([^\";\r\n]+)").Groups[1].Value;
                    if (name.Length == 0) continue;
                    string value = part.Substring(headEnd + 4);
                    if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
                    form[name] = value;
                }
                return;
            }
            foreach (var pair in body.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq);
                string v = eq < 0 ? "" : pair.Substring(eq + 1);
                form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
            }
        }
    }
}
