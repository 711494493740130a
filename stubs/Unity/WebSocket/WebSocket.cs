// Stand-in for the WebGL WebSocket plug-in class (headless stand-in over
// System.Net.WebSockets.ClientWebSocket): Connect is a coroutine, Send sends one binary message,
// Recv returns the next message, null when none has arrived, and an empty array once closed.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

public class WebSocket
{
    private readonly Uri url;
    private readonly ClientWebSocket socket = new ClientWebSocket();
    private readonly ConcurrentQueue<byte[]> received = new ConcurrentQueue<byte[]>();
    private readonly object sendLock = new object();

    public WebSocket(Uri url)
    {
        this.url = url;
    }

    public string error { get; private set; }

    public IEnumerator Connect()
    {
        var connecting = socket.ConnectAsync(url, CancellationToken.None);
        while (!connecting.IsCompleted)
            yield return null;
        if (connecting.Status != TaskStatus.RanToCompletion)
        {
            error = connecting.Exception == null ? "connection failed" : connecting.Exception.GetBaseException().Message;
            received.Enqueue(new byte[0]);
            yield break;
        }
        Task.Run(ReceiveLoop);
    }

    private async Task ReceiveLoop()
    {
        var chunk = new byte[16 * 1024];
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                using (var message = new MemoryStream())
                {
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(new ArraySegment<byte>(chunk), CancellationToken.None).ConfigureAwait(false);
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            received.Enqueue(new byte[0]);
                            return;
                        }
                        message.Write(chunk, 0, result.Count);
                    } while (!result.EndOfMessage);
                    received.Enqueue(message.ToArray());
                }
            }
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        received.Enqueue(new byte[0]);
    }

    public void Send(byte[] buffer)
    {
        lock (sendLock)
            socket.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
    }

    public byte[] Recv()
    {
        byte[] message;
        return received.TryDequeue(out message) ? message : null;
    }

    public void Close()
    {
        if (socket.State == WebSocketState.Open)
            socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
    }
}
