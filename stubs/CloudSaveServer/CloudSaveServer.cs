// Stand-in for the game's cloud-save server (Server.php, outside code): a small HTTP server on
// 127.0.0.1 that keeps accounts, sessions and one save per account, game and save name in memory.
// It answers the form the game's CloudSave_ServerCoroutine posts: "OK" then "name=value" lines
// (values URL-escaped), or one "<ERROR=key#code>" line. The reset-password mail is printed and kept in
// Mails, as no mail is sent here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace StandIn
{
    public class CloudSaveServer : IDisposable
    {
        class Account { public string salt, hash; }

        readonly HttpListener listener = new HttpListener();
        readonly string md5salt;
        readonly int minPasswordLength;
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        readonly Dictionary<string, string> saves = new Dictionary<string, string>();
        readonly object gate = new object();

        /// <summary>The address to post to (CloudSave_Config.URLtoServer).</summary>
        public string Url { get; }
        /// <summary>The mails the server would have sent: address and text.</summary>
        public List<(string to, string text)> Mails { get; } = new List<(string, string)>();

        /// <summary>Starts on a free port of 127.0.0.1; md5salt and minPasswordLength as the game's CloudSave_Config has them.</summary>
        public CloudSaveServer(string md5salt, int minPasswordLength)
        {
            this.md5salt = md5salt;
            this.minPasswordLength = minPasswordLength;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/Server.php";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string answer;
                lock (gate) answer = Answer(Parse(body));
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        static Dictionary<string, string> Parse(string body)
        {
            var f = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) f[Unescape(pair.Substring(0, eq))] = Unescape(pair.Substring(eq + 1));
            }
            return f;
        }
        static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
        static string Error(string key, int code) { return "<ERROR=" + key + "#" + code + ">"; }
        static string Ok(params (string name, string value)[] fields)
        {
            var sb = new StringBuilder("OK\n");
            foreach (var f in fields) sb.Append(f.name).Append('=').Append(Uri.EscapeDataString(f.value)).Append('\n');
            return sb.ToString();
        }

        string Field(Dictionary<string, string> f, string name) { return f.TryGetValue(name, out string v) ? v : ""; }

        /// <summary>Kept as the md5 of what the client sent, a salt of its own and md5salt, as Server.php keeps it.</summary>
        string Hash(string sent, string salt) { return Md5(sent + salt + md5salt); }
        static string Md5(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(s))) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
        Account NewAccount(string sentPassword)
        {
            var a = new Account { salt = Guid.NewGuid().ToString("N").Substring(0, 8) };
            a.hash = Hash(sentPassword, a.salt);
            return a;
        }
        string NewSession(string email)
        {
            string id = Guid.NewGuid().ToString("N");
            sessions[id] = email;
            return id;
        }

        string Answer(Dictionary<string, string> f)
        {
            string action = Field(f, "action");
            string email = Field(f, "email");
            string saveKey(string who) => who.ToLowerInvariant() + "|" + Field(f, "game_id") + "|" + Field(f, "save_name");
            switch (action)
            {
                case "":
                    return Ok();
                case "register":
                    if (!email.Contains("@")) return Error("tCloudErrorInvalidEmail", 101);
                    if (accounts.ContainsKey(email)) return Error("tCloudErrorEmailAlreadyRegistered", 102);
                    accounts[email] = NewAccount(Field(f, "password"));
                    string first = Field(f, "local_save");
                    if (first.Length > 0) saves[saveKey(email)] = first;
                    return Ok(("session_id", NewSession(email)), ("save", first));
                case "login":
                    if (!accounts.TryGetValue(email, out Account acc) || acc.hash != Hash(Field(f, "password"), acc.salt))
                        return Error("tCloudErrorWrongEmailOrPassword", 103);
                    string local = Field(f, "local_save");
                    if (local.Length > 0 && !saves.ContainsKey(saveKey(email))) saves[saveKey(email)] = local;
                    return Ok(("session_id", NewSession(email)), ("save", saves.TryGetValue(saveKey(email), out string s) ? s : ""));
                case "reset_password":
                    if (!accounts.ContainsKey(email)) return Error("tCloudErrorUnknownEmail", 104);
                    string fresh = Guid.NewGuid().ToString("N").Substring(0, Math.Max(8, minPasswordLength));
                    // The game hashes what the player types with md5salt; the server keeps that hash salted again.
                    accounts[email] = NewAccount(Md5(fresh + md5salt));
                    Mails.Add((email, "Your new password: " + fresh));
                    Console.WriteLine("[cloud server] mail to " + email + ": Your new password: " + fresh);
                    return Ok();
            }
            if (!sessions.TryGetValue(Field(f, "session_id"), out string user)) return Error("tCloudErrorNotLoggedIn", 201);
            switch (action)
            {
                case "load":
                    return Ok(("save", saves.TryGetValue(saveKey(user), out string s) ? s : ""));
                case "store":
                    saves[saveKey(user)] = Field(f, "save");
                    return Ok();
                case "change_password":
                    Account acc = accounts[user];
                    if (acc.hash != Hash(Field(f, "password"), acc.salt)) return Error("tCloudErrorWrongPassword", 202);
                    accounts[user] = NewAccount(Field(f, "new_password"));
                    return Ok();
            }
            return Error("tCloudErrorUnknownRequest", 300);
        }

        public void Dispose() { listener.Stop(); listener.Close(); }
    }
}
