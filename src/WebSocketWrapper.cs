/*
 * Carries the game's network traffic over a WebSocket URL as one persistent Unity component that
 * callers use through the Socket interface. Initialize must supply the packet service before
 * Connect. Connect starts a coroutine that opens the socket, reports the result, then polls for
 * incoming frames once per frame. Each non-empty frame is wrapped in a read buffer and passed to
 * the packet service with the per-connection context. An empty frame closes the connection and
 * raises OnDisconnectedFromServer.
 */
using System;
using System.Collections;
using System.Net;
using MilaDex.BranoVex.Network;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using UnityEngine;

public class WebSocketWrapper : MonoBehaviour, Socket
{
    public static WebSocketWrapper Instance;

    [HideInInspector]
    public string Url;

    [Header("Editor Only")]
    public bool EnableWebSocket;

    [SerializeField]
    [Header("Browser Console")]
    private bool logEnabled;

    private WebSocket webSocket;

    private PacketReceivedService packetReceivedService;

    private SocketContext context = new SocketContext();

    public event Action OnDisconnectedFromServer;

    public long BytesSent { get; set; }

    public long BytesReceived { get; set; }

    public bool Connected { get; set; }

    private void Awake()
    {
        // A second instance destroys its own game object at once, so only the first one survives
        // scene loads.
        if (Instance != null) {
            DestroyImmediate(gameObject);
            return;
        }

        // In a WebGL build the WebSocket path is forced on and console logging follows the
        // inspector flag.
        if (Application.platform == RuntimePlatform.WebGLPlayer) {
            EnableWebSocket = true;
            Debug.logger.logEnabled = logEnabled;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Initialize(PacketReceivedService packetReceivedService)
    {
        this.packetReceivedService = packetReceivedService;
    }

    public void Connect(string url, Action<bool> OnConnectedResult)
    {
        Url = url;
        StartCoroutine(ConnectRoutine(url, OnConnectedResult));
    }

    public void Close()
    {
        // Connected is cleared even when no socket was ever created; Shutdown and Disconnect both
        // end here, and reuse is ignored.
        Connected = false;
        if (webSocket != null) {
            webSocket.Close();
        }
    }

    /// <summary>
    /// endIndex is exclusive: Send(buf, 4, 10) copies the six bytes at indices 4 to 9 and adds 6 to
    /// BytesSent. webSocket must already exist.
    /// </summary>
    public void Send(byte[] byteArray, int startIndex, int endIndex)
    {
        BytesSent += endIndex - startIndex;
        byte[] data = new byte[endIndex - startIndex];
        Array.Copy(byteArray, startIndex, data, 0, endIndex - startIndex);
        webSocket.Send(data);
    }

    public void BeginConnect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult)
    {
    }

    public void Connect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult)
    {
    }

    public void Shutdown()
    {
        Close();
    }

    public void Disconnect(bool reuse = false)
    {
        Close();
    }

    public void BeginSend(byte[] byteArray, int startIndex, int endIndex)
    {
        Send(byteArray, startIndex, endIndex);
    }

    private IEnumerator ConnectRoutine(string url, Action<bool> OnConnectedResult)
    {
        webSocket = new WebSocket(new Uri(url));
        // Each connection is a new stream from the server, so its decompression starts afresh.
        context = new SocketContext();
        yield return StartCoroutine(webSocket.Connect());
        // Connected is set only after the connect coroutine finishes, from whether it failed.
        Connected = webSocket.error == null;
        // The callback also fires on failure, and polling starts either way.
        OnConnectedResult.Invoke(Connected);
        StartCoroutine(ReceiveData());
    }

    private IEnumerator ReceiveData()
    {
        while (true) {
            // A null result means nothing is queued yet, while an empty array is taken as the
            // server closing.
            byte[] receivedBytes = webSocket.Recv();

            if (receivedBytes != null) {
                if (receivedBytes.Length > 0) {
                    Debug.Log("Websocket: Receiving Data: " + receivedBytes.Length + " bytes");
                    ReceivedData(receivedBytes);
                } else {
                    Debug.Log("Socket: Received Disconnect Request from Server! Disconnecting...");
                    Disconnect();

                    // Disconnected from server
                    if (OnDisconnectedFromServer != null) {
                        OnDisconnectedFromServer.Invoke();
                    }

                    yield break;
                }
            }

            yield return null;
        }
    }

    private void ReceivedData(byte[] dataBytes)
    {
        var readStateObject = new ReadStateObject();

        // The buffer starts from a fresh ReadStateObject's limit and capacity, then its limit is
        // raised by the frame length.
        var byteBuffer = new HeapByteBuffer(dataBytes, 0, readStateObject.ReadBuffer.Limit) {
            Capacity = readStateObject.ReadBuffer.Capacity
        };

        BytesReceived += dataBytes.Length;

        int newLimit = byteBuffer.Limit + dataBytes.Length;
        byteBuffer.limit(newLimit);
        readStateObject.ReadBuffer = byteBuffer;

        // The same context serves every frame of one connection until a reconnect replaces it.
        packetReceivedService.HandleReceivedPacket(readStateObject, context);
    }
}
