using BranoVex.Network;
using BranoVex.Network.Buffer;

namespace Calleza.Packets
{
    /// <summary>
    /// A point or velocity of the match world inside a packet: X then Y, each a float. It is
    /// written inline, not as a nested packet.
    /// </summary>
    public struct NetVector2
    {
        public float X;
        public float Y;

        public NetVector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public UnityEngine.Vector2 ToVector2()
        {
            return new UnityEngine.Vector2(X, Y);
        }

        public static NetVector2 Read(IProtocol protocol, ByteBuffer buffer)
        {
            float x = protocol.ReadFloat(buffer);
            float y = protocol.ReadFloat(buffer);
            return new NetVector2(x, y);
        }

        public void Write(IProtocol protocol, ByteBuffer buffer)
        {
            protocol.WriteFloat(buffer, X);
            protocol.WriteFloat(buffer, Y);
        }
    }
}
