// Part of the stand-in for the game's servers: the master server's state and its dispatch. Each
// received packet goes by its type to the [PacketHandler] method of this (partial) class that
// takes (Connection, that packet type); the handlers run one at a time under Sync. This file also
// holds the handshake: init, compression, auth, ping, and one login per account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    /// <summary>
    /// Marks a handler: an instance method of Game taking (Connection, a packet type). Without
    /// BeforeAuth the packet is ignored until the connection has passed CM_MASTER_AUTH.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PacketHandlerAttribute : Attribute
    {
        public bool BeforeAuth;
    }

    /// <summary>Marks a method of Game taking (Connection), run after an account's login and lobby data.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class OnAuthedAttribute : Attribute
    {
    }

    /// <summary>Marks a method of Game taking (Connection), run when an account's current connection closes.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class OnClosedAttribute : Attribute
    {
    }

    public partial class Game
    {
        /// <summary>Held by every handler and by anyone else touching accounts or connections.</summary>
        public readonly object Sync = new object();
        public readonly GameData Data;
        public readonly Accounts Accounts;
        public readonly Options Options;

        private readonly Dictionary<long, Connection> online = new Dictionary<long, Connection>();
        private readonly Dictionary<Type, KeyValuePair<MethodInfo, bool>> handlers = new Dictionary<Type, KeyValuePair<MethodInfo, bool>>();
        private readonly List<MethodInfo> authedHooks = new List<MethodInfo>();
        private readonly List<MethodInfo> closedHooks = new List<MethodInfo>();
        private readonly HashSet<Type> unhandled = new HashSet<Type>();

        /// <summary>Every packet read from a client, before its handler runs (on the connection's thread).</summary>
        public event Action<Connection, Packet> PacketReceived;

        public Game(GameData data, Options options)
        {
            Data = data;
            Options = options;
            Accounts = new Accounts(data);
            foreach (var method in typeof(Game).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var parameters = method.GetParameters();
                var handler = method.GetCustomAttribute<PacketHandlerAttribute>();
                if (handler != null)
                {
                    if (parameters.Length != 2 || parameters[0].ParameterType != typeof(Connection)
                        || !typeof(Packet).IsAssignableFrom(parameters[1].ParameterType) || parameters[1].ParameterType.IsAbstract)
                    {
                        throw new InvalidOperationException(method.Name + ": a handler takes (Connection, a packet type)");
                    }
                    if (handlers.ContainsKey(parameters[1].ParameterType))
                    {
                        throw new InvalidOperationException("two handlers for " + parameters[1].ParameterType.Name);
                    }
                    handlers[parameters[1].ParameterType] = new KeyValuePair<MethodInfo, bool>(method, handler.BeforeAuth);
                }
                var hooks = method.IsDefined(typeof(OnAuthedAttribute)) ? authedHooks : method.IsDefined(typeof(OnClosedAttribute)) ? closedHooks : null;
                if (hooks != null)
                {
                    if (parameters.Length != 1 || parameters[0].ParameterType != typeof(Connection))
                    {
                        throw new InvalidOperationException(method.Name + ": a hook takes (Connection)");
                    }
                    hooks.Add(method);
                }
            }
        }

        public static long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>The account's current connection, or null when it is offline.</summary>
        public Connection ConnectionOf(long accountId)
        {
            Connection connection;
            return online.TryGetValue(accountId, out connection) && !connection.Closed ? connection : null;
        }

        /// <summary>
        /// Online till the close of its connection is handled (last seen, friends told, world
        /// left), not only till the connection closed: one who saw it offline and then changed
        /// the account had the change undone by that handling.
        /// </summary>
        public bool IsOnline(long accountId)
        {
            lock (Sync)
            {
                return online.ContainsKey(accountId);
            }
        }

        /// <summary>Sends to the account if it is online; false if not.</summary>
        public bool SendTo(long accountId, Packet packet)
        {
            var connection = ConnectionOf(accountId);
            if (connection == null)
            {
                return false;
            }
            connection.Send(packet);
            return true;
        }

        public IEnumerable<Connection> OnlineConnections
        {
            get { return online.Values.Where(c => !c.Closed).ToList(); }
        }

        internal void Opened(Connection connection)
        {
            Log.Info(connection + " connected");
            connection.Send(new SM_MASTER_SERVER_INIT { serverTime = NowMs() });
        }

        internal void Received(Connection connection, byte[] payload, int count)
        {
            Packet packet;
            try
            {
                packet = Wire.Decode(payload, 0, count);
            }
            catch (Exception e)
            {
                Log.Warn(connection + ": unreadable packet (id " + ((payload[0] << 8) | payload[1]) + "): " + e.Message);
                return;
            }
            if (Log.Verbose)
            {
                Log.Packet("<- " + connection + " " + Log.Describe(packet));
            }
            var received = PacketReceived;
            if (received != null)
            {
                received(connection, packet);
            }
            KeyValuePair<MethodInfo, bool> handler;
            if (!handlers.TryGetValue(packet.GetType(), out handler))
            {
                lock (unhandled)
                {
                    if (unhandled.Add(packet.GetType()))
                    {
                        Log.Warn(connection + ": no handler for " + packet.GetType().Name + ", ignored (said once per packet type)");
                    }
                }
                return;
            }
            lock (Sync)
            {
                if (connection.Closed)
                {
                    return;
                }
                if (connection.Account == null && !handler.Value)
                {
                    Log.Warn(connection + ": " + packet.GetType().Name + " before CM_MASTER_AUTH, ignored");
                    return;
                }
                try
                {
                    handler.Key.Invoke(this, new object[] { connection, packet });
                }
                catch (TargetInvocationException e)
                {
                    Log.Error(connection + ": " + handler.Key.Name + " failed: " + e.InnerException);
                }
            }
        }

        internal void Closed(Connection connection)
        {
            Log.Info(connection + " closed");
            lock (Sync)
            {
                Connection current;
                if (connection.Account == null || !online.TryGetValue(connection.Account.Id, out current) || current != connection)
                {
                    return;
                }
                online.Remove(connection.Account.Id);
                RunHooks(closedHooks, connection);
            }
        }

        private void RunHooks(List<MethodInfo> hooks, Connection connection)
        {
            foreach (var hook in hooks)
            {
                try
                {
                    hook.Invoke(this, new object[] { connection });
                }
                catch (TargetInvocationException e)
                {
                    Log.Error(connection + ": " + hook.Name + " failed: " + e.InnerException);
                }
            }
        }

        [PacketHandler(BeforeAuth = true)]
        private void OnEnableStreamCompression(Connection connection, CM_ENABLE_STREAM_COMPRESSION packet)
        {
            connection.EnableCompression(new SM_ENABLE_STREAM_COMPRESSION());
        }

        /// <summary>
        /// A known account id with the token auth gave: SUCCESS, then the lobby data. Anything
        /// else: FAILED, and the connection stays unauthenticated. A login replaces the account's
        /// earlier connection, which is told SOMEBODY_LOGGED_IN_ON_ACC and closed.
        /// </summary>
        [PacketHandler(BeforeAuth = true)]
        private void OnMasterAuth(Connection connection, CM_MASTER_AUTH packet)
        {
            if (connection.Account != null)
            {
                Log.Warn(connection + ": second CM_MASTER_AUTH ignored");
                return;
            }
            var account = Accounts.Get(packet.accountId);
            if (account == null || account.Token != packet.authToken)
            {
                Log.Info(connection + ": refused account " + packet.accountId);
                connection.Send(new SM_MASTER_AUTH_RESPONSE { authResponse = MasterAuthResponse.FAILED });
                return;
            }
            Connection earlier;
            if (online.TryGetValue(account.Id, out earlier) && earlier != connection)
            {
                earlier.Send(new SM_MASTER_CONNECTION_CLOSED { reason = ConnectionCloseReason.SOMEBODY_LOGGED_IN_ON_ACC });
                earlier.Close();
            }
            connection.Account = account;
            connection.ClientVersion = packet.clientVersion;
            online[account.Id] = connection;
            Log.Info(connection + ": account " + account.Id + " logged in");
            connection.Send(new SM_MASTER_AUTH_RESPONSE { authResponse = MasterAuthResponse.SUCCESS });
            StartOfSession(account);
            SendLobby(connection);
            RunHooks(authedHooks, connection);
        }

        [PacketHandler]
        private void OnPing(Connection connection, CM_PING packet)
        {
            connection.Send(new SM_PONG { serverTimeMs = NowMs() });
        }

        /// <summary>The client's answer to MASTER_PING; nothing to do.</summary>
        [PacketHandler]
        private void OnMasterPong(Connection connection, MASTER_PONG packet)
        {
        }
    }
}
