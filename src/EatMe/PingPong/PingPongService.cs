/*
 * Measures round-trip time to the server and watches for a lost connection. Ping sends CM_PING
 * only when no pong is outstanding and the game is not OFFLINE, and stamps lastSentPingTime. Pong
 * turns the stamp into PingMs, a running AvgPingMs and a server clock offset, then clears the
 * stamp and hides connection popups. A loop copies traffic counters from Server each second and
 * raises popups when a stamp grows too old, while another reports the average to analytics every
 * 30 s. Pinging starts on any non-OFFLINE game state change and stops, with statistics cleared,
 * when the app pauses or loses focus.
 */
using System;
using System.Collections;
using SmartLocalization;
using UnityEngine;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Packets;
using EatMe.Analytics;
using EatMe.Character;
using Calleza.Enums;
using EatMe.Config;
using EatMe.GameState;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Popup;
using Debug = BranoVex.Util.Debug;
namespace EatMe.PingPong
{

  public class PingPongService : MonoSingleton<PingPongService>
  {
  
    public int AvgPingMs = 0; // Will be sent periodically to server through analytics
    int PingCounter = 0;

    public long PacketsSent;
    public long PacketsSentPerSecond;
    public long PacketsReceived;
    public long PacketsReceivedPerSecond;
    public long BytesSent;
    public long BytesReceived;
    public long BytesReceivedPerSecond;
    public long BytesSentPerSecond;

    /// <summary>
    /// Offset after subtracting the one-way delay; serverTimeOffsetCompensated keeps the value
    /// before that subtraction.
    /// </summary>
    long serverTimeOffset = 0;
    public long serverTimeOffsetCompensated = 0;

    public bool IsPoorConnection
    {
      // A PingMs of -1 (disconnected) or 0 (just reset) counts as poor only if the configured
      // threshold is below it.
      get { return PingMs > MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.POOR_CONNECTION_MS); }
    }

    /// <summary>
    /// Cleared when a ping goes out and set again by any pong, so a new ping waits until the
    /// previous one is answered.
    /// </summary>
    private bool canSendPing = false;
    public int PingMs = -1;

    float RepeatIntervalSeconds = 2;

    /// <summary>
    /// DateTime.MinValue means no ping is being waited on, and the timeout checks skip that case.
    /// </summary>
    public DateTime lastSentPingTime = DateTime.MinValue;

    // assume maximum decimal number
    int lowestTripDelay = int.MaxValue;

    float MAX_PING_TIMEOUT = 4.5f;

    int MAX_FORC_RECONNECTON_TIMEOUT = 10;
    protected override void Awake()
    {
      base.Awake();
      canSendPing = true;
      // Each non-OFFLINE state change calls StartPingPong again.
      Singleton<GameStateService>.Instance.OnGameStateUpdated +=  (state) => {
                                                                              if(state !=  Calleza.Enums.GameState.OFFLINE)
                                                                              {
                                                                                StartPingPong();
                                                                              }
                                                                         };
    }

    // Use this for initialization
    void Start()
    {
      // Registers the [PacketListener] methods of this object, Pong and OnReceivedPing, with the
      // server.
      Server.INSTANCE.RegisterPacketListeners(this);
      
      StartCoroutine(LogAveragePing());
      StartCoroutine(PingLookup());
      // A new master connection resets the statistics and allows a ping, even if a pong was still
      // awaited.
      Server.INSTANCE.OnConnectedToMasterServer +=()=> {
                                                    lastSentPingTime = DateTime.Now;
                                                    PingMs = 0;
                                                    PingCounter = 0;
                                                    AvgPingMs = 0;
                                                    canSendPing = true;
                                                  };

      // Successful authentication restarts the timeout clock.
      Server.INSTANCE.AuthServer.OnAuthSuccess +=()=> { lastSentPingTime = DateTime.Now; };
    }

    IEnumerator LogAveragePing()
    {
      while (true)
      {
        yield return new WaitForSeconds(30);

        if(Server.INSTANCE.IsConnected() && AvgPingMs > 0)
          Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.AVERAGE_PING, Application.internetReachability, AvgPingMs);
      }
    }

    IEnumerator PingLookup()
    {
      // Stamping after the first 3 s starts the timeout clock before any ping is sent.
      yield return new WaitForSeconds(3);

      lastSentPingTime = DateTime.Now;

      while (true)
      {
        PacketsSent = Server.INSTANCE.PacketsSent;
        PacketsReceived = Server.INSTANCE.PacketsReceived;
        PacketsReceivedPerSecond = Server.INSTANCE.PacketsReceivedPerSecond;
        PacketsSentPerSecond = Server.INSTANCE.PacketsSentPerSecond;

        BytesSent = Server.INSTANCE.BytesSent;
        BytesReceived = Server.INSTANCE.BytesReceived;
        BytesReceivedPerSecond = Server.INSTANCE.BytesReceivedPerSecond;
        BytesSentPerSecond = Server.INSTANCE.BytesSentPerSecond;

        CheckIfInternetStillAvailable();
        yield return new WaitForSeconds(1);
      }
    }

    void CheckIfInternetStillAvailable()
    {
      // After more than 4.5 s without a pong, the disconnection popup is shown each second. After
      // more than 10 s the cannot-connect popup also shows and the stamp is reset, so that popup
      // returns about every 10 s while no pong arrives.
      if( !IsLastPingTimeDefaultTime() && IsPastMaxPingTime())
      {
        Debug.Log("#Packet Way too long before last ping was received, seconds:" +(DateTime.Now - lastSentPingTime).TotalSeconds + " lastPing:" + lastSentPingTime.ToLongTimeString());
        PopupManager.Instance.ShowDisconnectionPopup();

        if(IsPastForceReconnection())
        {
           lastSentPingTime = DateTime.Now;
           PopupManager.Instance.ShowCantConnectPopup(LanguageManager.Instance.GetTextValue("GenericPopup_CantConnectMessage"));
        }
      }
    }

    bool IsLastPingTimeDefaultTime()
    {
      return lastSentPingTime.Equals(DateTime.MinValue);
    }

    bool IsPastMaxPingTime()
    {
       return (DateTime.Now - lastSentPingTime).TotalSeconds > MAX_PING_TIMEOUT;
    }

    bool IsPastForceReconnection()
    {
        return (DateTime.Now - lastSentPingTime).TotalSeconds > MAX_FORC_RECONNECTON_TIMEOUT;
    }

    /// <summary>
    /// Sends one ping at once, then tries every 2 seconds. Tries made while a pong is still
    /// outstanding do nothing, the one made here included.
    /// </summary>
    private void StartPingPong()
    {
      Ping();
      InvokeRepeating("Ping", RepeatIntervalSeconds, RepeatIntervalSeconds);
    }

    public void OnApplicationPause(bool paused)
    {
      if (paused)
      {
        StopPingPong();
      }
    }

    public void OnApplicationFocus(bool focus)
    {
      if (!focus)
      {
        StopPingPong();
      }
    }

    private void StopPingPong()
    {
      Debug.Log("#Packet stopping ping: " + DateTime.Now.ToLongTimeString() + " diff:" + (DateTime.Now - lastSentPingTime).TotalSeconds) ;
      // Clearing the stamp keeps the timeout checks from firing while paused. CancelInvoke stops
      // every pending Invoke on this object, including the repeating Ping.
      lastSentPingTime = DateTime.MinValue;
      PingMs = 0;
      PingCounter = 0;
      AvgPingMs = 0;
      CancelInvoke();
    }

    private void Ping()
    {
      if (canSendPing && Singleton<GameStateService>.Instance.CurrentState != Calleza.Enums.GameState.OFFLINE)
      {
        if (Server.INSTANCE.IsConnected())
        {
          Server.INSTANCE.SendPacket(new CM_PING());
          lastSentPingTime = DateTime.Now;
          canSendPing = false;
        }
        else
        {
          Debug.Log("#Packet ping: server disconnected:");
          // A disconnected server sets PingMs to -1 and clears the stamp, so no timeout popup
          // follows.
          PingMs = -1;
          lastSentPingTime = DateTime.MinValue;
        }
      }
    }

    [PacketListener]
    void Pong(SM_PONG packet)
    {
      DateTime now = DateTime.Now;
      // A pong with no ping waiting has no send time to measure from: one whose ping went out
      // before a pause or focus loss cleared the send time. Measured from MinValue it made the
      // average a large negative, which put every friend "in game" (FriendService).
      if (lastSentPingTime != DateTime.MinValue)
      {
        PingMs = (int)(now - lastSentPingTime).TotalMilliseconds;
        lastSentPingTime = DateTime.MinValue;

        // Running integer average: with AvgPingMs at 100 over 3 pings and a new PingMs of 140,
        // (300 + 140) / 4 = 110.
        AvgPingMs = (AvgPingMs * PingCounter + PingMs) / ++PingCounter;

        // Ticks are 100-nanosecond units, so dividing by 10000 gives milliseconds.
        calculateServerTimeOffset(now.Ticks/10000, PingMs, packet.serverTimeMs);
      }

      // Any pong, measured or not, allows the next ping.
      canSendPing = true;

      HidePopups();
    }

    void HidePopups()
    {
      PopupManager.Instance.HideDisconnectionPopup();
      PopupManager.Instance.HideCantConnectPopup();
    }

    [PacketListener]
    void OnReceivedPing(MASTER_PING packet)
    {
      // Pings started by the server are answered straight away with MASTER_PONG.
      Server.INSTANCE.SendPacket(new MASTER_PONG());
    }

    private void calculateServerTimeOffset(long receivedTimeMs, int rtt, long serverTimeMs)
    {
      // Example: an rtt of 80 ms, received at local time 10000 ms with server time 9000 ms, gives
      // a delay of 40, a compensated offset of 1000 and an offset of 960. The new values are kept
      // only if 40 is lower than every earlier delay.
      int currentTripDelay = rtt / 2; // assume symetric route

      if (currentTripDelay < lowestTripDelay)
      {
        lowestTripDelay = currentTripDelay;

        serverTimeOffsetCompensated = receivedTimeMs - serverTimeMs;

        long newOffset = serverTimeOffsetCompensated - currentTripDelay;

        Debug.LogWarning("Resynchronizing server time -> new offset = " + newOffset + " old offset = " + serverTimeOffset);

        serverTimeOffset = newOffset;
      }
    }
  }
}
