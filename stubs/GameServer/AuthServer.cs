// Part of the stand-in for the game's servers: the auth server. An HTTP GET as the client's
// AuthServer.cs builds it finds or creates the account and answers with the master server's
// address, in the JSON fields the client reads (ids and ports as strings, flags as bools).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class AuthServer
    {
        /// <summary>Prefixes of the tokens the sign-in stand-ins hand the client; the user id follows.</summary>
        private const string FacebookPrefix = "fb-standin:";
        private const string PlayGamesPrefix = "gpg-standin:";

        private readonly Game game;
        private readonly Options options;
        private readonly HttpListener listener = new HttpListener();

        public AuthServer(Game game, Options options)
        {
            this.game = game;
            this.options = options;
            listener.Prefixes.Add("http://127.0.0.1:" + options.AuthPort + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Run) { IsBackground = true, Name = "Auth" }.Start();
        }

        private void Run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                var request = context.Request;
                var path = request.Url.AbsolutePath.TrimEnd('/');
                if (path != options.AuthPath.TrimEnd('/'))
                {
                    Reply(context, 404, Failure("no such path " + path));
                    return;
                }
                if (request.HttpMethod != "GET")
                {
                    Reply(context, 405, Failure("GET only"));
                    return;
                }
                var query = ParseQuery(request.Url.Query);
                var reply = Authenticate(query);
                Log.Info("auth " + Describe(query) + " -> " + reply);
                Reply(context, 200, reply);
            }
            catch (Exception e)
            {
                Log.Error("auth request failed: " + e);
                try { Reply(context, 200, Failure("server error")); } catch (Exception) { }
            }
        }

        /// <summary>
        /// The reply for one login. A bad request is answered 200 with success false and an
        /// error, as the client only reads the body of a successful HTTP reply (any other status
        /// makes it retry forever).
        /// </summary>
        private string Authenticate(Dictionary<string, string> query)
        {
            int clientVersion;
            if (!int.TryParse(Get(query, "client_version"), out clientVersion))
            {
                return Failure("client_version missing or not a number");
            }
            if (clientVersion < options.MinClientVersion)
            {
                return Json(new Dictionary<string, object>
                {
                    { "success", false },
                    { "force_update", true },
                    { "error", "client version " + clientVersion + " is below " + options.MinClientVersion },
                });
            }
            var deviceId = Get(query, "device_id");
            LoginKind kind;
            string key;
            if (query.ContainsKey("fb_auth_token"))
            {
                kind = LoginKind.Facebook;
                key = Strip(Get(query, "fb_auth_token"), FacebookPrefix);
            }
            else if (query.ContainsKey("game_center_access_token"))
            {
                kind = LoginKind.GameCenter;
                key = Strip(Get(query, "game_center_access_token"), PlayGamesPrefix);
            }
            else if (query.ContainsKey("google_play_access_token"))
            {
                kind = LoginKind.GooglePlay;
                key = Get(query, "gpg_usr_id");
                var code = Get(query, "google_play_access_token");
                if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(code))
                {
                    return Failure("google_play_access_token and gpg_usr_id are both needed");
                }
                if (code.StartsWith(PlayGamesPrefix, StringComparison.Ordinal) && Strip(code, PlayGamesPrefix) != key)
                {
                    return Failure("the Google Play auth code is not for user " + key);
                }
            }
            else
            {
                kind = LoginKind.Guest;
                key = deviceId;
            }
            if (string.IsNullOrEmpty(key))
            {
                return Failure(kind == LoginKind.Guest ? "device_id missing" : "empty " + kind + " token");
            }

            Account account;
            lock (game.Sync)
            {
                account = game.Accounts.FindOrCreate(kind, key, deviceId);
            }
            long friendToJoin;
            long.TryParse(Get(query, "friend_to_join_id"), out friendToJoin);
            return Json(new Dictionary<string, object>
            {
                { "success", true },
                { "account_id", account.Id.ToString() },
                { "auth_token", account.Token },
                { "update", false },
                { "master_server_ip", "127.0.0.1" },
                { "master_server_host", "127.0.0.1" },
                { "master_server_port", options.MasterPort.ToString() },
                { "master_server_ws_port", options.WsPort.ToString() },
                { "friend_to_join_id", Math.Max(0, friendToJoin).ToString() },
            });
        }

        private static string Strip(string token, string prefix)
        {
            return token != null && token.StartsWith(prefix, StringComparison.Ordinal) ? token.Substring(prefix.Length) : token;
        }

        private static string Get(Dictionary<string, string> query, string name)
        {
            string value;
            return query.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>The client does not URL-encode its values; decoding still accepts encoded ones.</summary>
        private static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (var part in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = part.IndexOf('=');
                var name = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
                result[name] = eq < 0 ? string.Empty : Uri.UnescapeDataString(part.Substring(eq + 1));
            }
            return result;
        }

        private static string Describe(Dictionary<string, string> query)
        {
            var parts = new List<string>();
            foreach (var pair in query)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            return string.Join("&", parts);
        }

        private static string Failure(string error)
        {
            return Json(new Dictionary<string, object> { { "success", false }, { "force_update", false }, { "error", error } });
        }

        private static string Json(Dictionary<string, object> fields)
        {
            return JsonSerializer.Serialize(fields);
        }

        private static void Reply(HttpListenerContext context, int status, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
