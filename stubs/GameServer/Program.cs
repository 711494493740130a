// Part of the stand-in for the game's servers: the console program. It reads its options and the
// game's data, starts the auth server and the master server on 127.0.0.1 and runs until killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using BranoVex.Network.Packets;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Options options;
            try
            {
                options = Options.Parse(args);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Options.Usage);
                return 2;
            }
            if (options == null)
            {
                Console.WriteLine(Options.Usage);
                return 0;
            }
            Log.Verbose = options.Log;

            var game = new Game(GameData.Load(options.DataPath), options);
            new MasterServer(game, options).Start();
            new AuthServer(game, options).Start();
            Console.WriteLine("GameServer listening: auth http://127.0.0.1:" + options.AuthPort + options.AuthPath
                + ", master 127.0.0.1:" + options.MasterPort + ", ws " + options.WsPort);

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stop.Set(); }))
            {
                stop.Wait();
            }
            return 0;
        }
    }

    public class Options
    {
        public const string Usage =
            "GameServer [--auth-port N] [--master-port N] [--ws-port N] [--min-client-version N] [--log]\n"
            + "           [--data GameData.json] [--config CallezaTollBoxConfig.json] [--match-seconds N]\n"
            + "Defaults: the auth port and path of the client config's auth URL (else 8090 and /auth),\n"
            + "master 9090, ws 9091, min client version 0 (never force an update), matches as long as the data says.";

        public int AuthPort = 8090;
        public string AuthPath = "/auth";
        public int MasterPort = 9090;
        public int WsPort = 9091;
        public int MinClientVersion;
        /// <summary>Every match's length in seconds instead of the data's; 0 keeps the data's.</summary>
        public int MatchSeconds;
        public bool Log;
        public string DataPath = Path.Combine(AppContext.BaseDirectory, "GameData.json");
        public string ConfigPath;

        /// <summary>Null for --help.</summary>
        public static Options Parse(string[] args)
        {
            var options = new Options();
            int? authPort = null;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--auth-port": authPort = Int(args, ++i); break;
                    case "--master-port": options.MasterPort = Int(args, ++i); break;
                    case "--ws-port": options.WsPort = Int(args, ++i); break;
                    case "--min-client-version": options.MinClientVersion = Int(args, ++i); break;
                    case "--match-seconds": options.MatchSeconds = Int(args, ++i); break;
                    case "--log": options.Log = true; break;
                    case "--data": options.DataPath = Value(args, ++i); break;
                    case "--config": options.ConfigPath = Value(args, ++i); break;
                    case "-h":
                    case "--help": return null;
                    default: throw new ArgumentException("unknown argument " + args[i]);
                }
            }
            options.ReadClientConfig();
            if (authPort.HasValue)
            {
                options.AuthPort = authPort.Value;
            }
            return options;
        }

        private static string Value(string[] args, int i)
        {
            if (i >= args.Length) throw new ArgumentException(args[i - 1] + " needs a value");
            return args[i];
        }

        private static int Int(string[] args, int i)
        {
            int value;
            if (!int.TryParse(Value(args, i), out value)) throw new ArgumentException(args[i - 1] + " needs a number");
            return value;
        }

        /// <summary>
        /// Takes the auth port and path from the client's config asset
        /// (src/Resources/Config/CallezaTollBoxConfig.json), so both sides always agree: of the
        /// config's http URLs on 127.0.0.1 or localhost, the one beside a "ConnectionType" equal
        /// to NetworkConfig.ConnectionType, else one whose key or path says "auth", else the
        /// first. The file is looked for beside the program (Resources/Config, copied there with
        /// the game's build), then in src/ above the working and program directories.
        /// </summary>
        private void ReadClientConfig()
        {
            var path = ConfigPath ?? FindClientConfig();
            if (path == null)
            {
                return;
            }
            var urls = new List<KeyValuePair<int, Uri>>();
            using (var document = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement network, selected;
                var connectionType = document.RootElement.ValueKind == JsonValueKind.Object
                    && document.RootElement.TryGetProperty("NetworkConfig", out network) && network.ValueKind == JsonValueKind.Object
                    && network.TryGetProperty("ConnectionType", out selected) ? selected.GetRawText() : null;
                CollectUrls(document.RootElement, string.Empty, false, connectionType, urls);
            }
            var best = urls.Where(u => u.Value.IsLoopback).OrderByDescending(u => u.Key).Select(u => u.Value).FirstOrDefault();
            if (best != null)
            {
                AuthPort = best.Port;
                AuthPath = best.AbsolutePath.Length > 1 ? best.AbsolutePath.TrimEnd('/') : "/";
            }
        }

        private static void CollectUrls(JsonElement element, string key, bool selected, string connectionType, List<KeyValuePair<int, Uri>> urls)
        {
            Uri uri;
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonElement type;
                    var here = connectionType != null && element.TryGetProperty("ConnectionType", out type) && type.GetRawText() == connectionType
                        && key != "NetworkConfig";
                    foreach (var property in element.EnumerateObject()) CollectUrls(property.Value, property.Name, here, connectionType, urls);
                    break;
                case JsonValueKind.Array:
                    foreach (var item in element.EnumerateArray()) CollectUrls(item, key, false, connectionType, urls);
                    break;
                case JsonValueKind.String:
                    if (Uri.TryCreate(element.GetString(), UriKind.Absolute, out uri) && uri.Scheme == Uri.UriSchemeHttp)
                    {
                        var auth = key.IndexOf("auth", StringComparison.OrdinalIgnoreCase) >= 0
                            || uri.AbsolutePath.IndexOf("auth", StringComparison.OrdinalIgnoreCase) >= 0;
                        urls.Add(new KeyValuePair<int, Uri>((selected ? 2 : 0) + (auth ? 1 : 0), uri));
                    }
                    break;
            }
        }

        private static string FindClientConfig()
        {
            var relative = Path.Combine("Resources", "Config", "CallezaTollBoxConfig.json");
            var beside = Path.Combine(AppContext.BaseDirectory, relative);
            if (File.Exists(beside))
            {
                return beside;
            }
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "src", relative);
                    if (File.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>Errors and warnings always; with --log, every packet received and sent and every login.</summary>
    public static class Log
    {
        public static bool Verbose;
        private static readonly object Lock = new object();

        public static void Packet(string line)
        {
            if (Verbose) Write(line);
        }

        public static void Info(string line)
        {
            if (Verbose) Write(line);
        }

        public static void Warn(string line)
        {
            Write("warning: " + line);
        }

        public static void Error(string line)
        {
            Write("error: " + line);
        }

        private static void Write(string line)
        {
            lock (Lock)
            {
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
            }
        }

        /// <summary>The packet's name and its plain fields; arrays by length, nested packets by name.</summary>
        public static string Describe(Packet packet)
        {
            var parts = new List<string>();
            foreach (var field in packet.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = field.GetValue(packet);
                string text;
                if (value == null) text = "null";
                else if (value is Array) text = field.FieldType.GetElementType().Name + "[" + ((Array)value).Length + "]";
                else if (value is Packet) text = value.GetType().Name;
                else if (value is string) text = "\"" + value + "\"";
                else text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                parts.Add(field.Name + "=" + text);
            }
            return packet.GetType().Name + (parts.Count > 0 ? " {" + string.Join(", ", parts) + "}" : string.Empty);
        }
    }
}
