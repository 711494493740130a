/*
 * Base connection that holds back outgoing packets until the client reports it is fully loaded.
 * SendPacket sends at once when connected and either loaded or given a PreloadingPacket; any other
 * packet is queued, except a PreloadingPacket, which is discarded. OnClientFullyLoaded flushes the
 * queue in order, and Disconnect clears the loaded flag, so the gate applies again after each
 * reconnect.
 */
using System;
using System.Net;
using System.Linq;
using System.Collections.Generic;
using EatMe.Scripts.Util;
using BranoVex.Network.Packets;
using BranoVex.Util.TaskManager;

namespace BranoVex.Network
{
    public abstract class Connection
    {
        public abstract long BytesSent { get; }
        public abstract long BytesReceived { get; }
        public abstract void Connect(string hostname, int port, IPAddress ipAddress);
        public abstract void ConnectToLastEndPoint();
        public abstract bool Connected { get; }
        public abstract bool Connecting { get; }

        /// <summary>
        /// Subclasses raise this with the connect result; OnConnectedEvent adds handlers to it and
        /// removes them from it.
        /// </summary>
        protected Action<bool> OnConnected;

        protected Action<Packet> onPacketSent;

        /// <summary>
        /// It starts as an empty delegate, so invoking it needs no null check unless a caller
        /// assigns null.
        /// </summary>
        public Action OnDisconnected = () => { };
        protected abstract void StartSendPacket(Packet packet);

        private bool isClientFullyLoaded;
        private List<Packet> PendingClientPackets = new List<Packet>();

        protected Connection()
        {
            OnConnectedEvent += (connected) =>
            {
                if (connected)
                {
                    SendPendingPreloadingPackets();
                }
            };
        }

        public event Action<bool> OnConnectedEvent { add => OnConnected += value; remove => OnConnected -= value; }
        public event Action<Packet> OnPacketSentEvent { add => onPacketSent += value; remove => onPacketSent -= value; }

        /// <summary>
        /// Queued packets go straight to StartSendPacket, which skips both the Connected check and
        /// onPacketSent.
        /// </summary>
        public void OnClientFullyLoaded()
        {
            isClientFullyLoaded = true;

            foreach (var packet in PendingClientPackets)
            {
                StartSendPacket(packet);
            }
            PendingClientPackets.Clear();
        }

        public virtual void Disconnect()
        {
            isClientFullyLoaded = false;
        }

        public void SendPacket(Packet packet)
        {
            var isPreloadingPacket = packet is PreloadingPacket;
            if (Connected && (isClientFullyLoaded || isPreloadingPacket))
            {
                if( null != onPacketSent )
                {
                    onPacketSent.Invoke( packet );
                }

                StartSendPacket(packet);
            }
            else
            {
                // A PreloadingPacket that can't be sent now is neither sent nor queued.
                if( !isPreloadingPacket )
                {
                    Util.Debug.Log($"Client packet: {packet.GetType().FullName} is queued due to ClientNotFullyLoaded state.");
                    PendingClientPackets.Add( packet );
                }
            }
        }

        private void SendPendingPreloadingPackets()
        {
            // Send Preloading packets first
            foreach (var pendingPacket in PendingClientPackets.OfType<PreloadingPacket>())
            {
                SendPacket((Packet)pendingPacket);
            }
            // The removal comes after the loop, because changing the list inside the foreach would
            // break its enumeration.
            PendingClientPackets.RemoveAll(p => p is PreloadingPacket);
        }
    }
}
