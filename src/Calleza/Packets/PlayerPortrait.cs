/*
 * Serializes a bundle of player audience attributes: ten single strings followed by six string
 * lists. Each list travels as a count followed by that many strings. Both methods visit the fields
 * in the same fixed order, the scalars first and then lifeStages, categories, interests and the
 * three brands lists from strong to weak.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Audience data of the player, carried by CM_QUETTRA_PORTRAIT.
    /// </summary>
    public class PlayerPortrait : Packet
    {
        public string gender;
        public string mcc;
        public string mnc;
        public string carrier;
        public string age;
        public string locale;
        public string device;
        public string googleAdId;
        public string country;
        public string city;
        /// <summary>
        /// Each array field is a list whose length is sent ahead of its items. An empty array sends
        /// a count of 0 and no strings.
        /// </summary>
        public string[] lifeStages;
        public string[] categories;
        public string[] interests;
        public string[] brands_strong;
        public string[] brands_medium;
        public string[] brands_weak;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            gender = protocol.ReadString(buffer);
            mcc = protocol.ReadString(buffer);
            mnc = protocol.ReadString(buffer);
            carrier = protocol.ReadString(buffer);
            age = protocol.ReadString(buffer);
            locale = protocol.ReadString(buffer);
            device = protocol.ReadString(buffer);
            googleAdId = protocol.ReadString(buffer);
            country = protocol.ReadString(buffer);
            city = protocol.ReadString(buffer);
            // The count prefix sizes the array before any string is read. A count of 3 allocates
            // three slots and the loop then consumes exactly three strings, while a count of 0
            // leaves an empty array and moves on to the next list.
            lifeStages = new string[buffer.getShort()];
            for (int i = 0; i < lifeStages.Length; i++)
            {
                lifeStages[i] = protocol.ReadString(buffer);
            }
            categories = new string[buffer.getShort()];
            for (int i = 0; i < categories.Length; i++)
            {
                categories[i] = protocol.ReadString(buffer);
            }
            interests = new string[buffer.getShort()];
            for (int i = 0; i < interests.Length; i++)
            {
                interests[i] = protocol.ReadString(buffer);
            }
            brands_strong = new string[buffer.getShort()];
            for (int i = 0; i < brands_strong.Length; i++)
            {
                brands_strong[i] = protocol.ReadString(buffer);
            }
            brands_medium = new string[buffer.getShort()];
            for (int i = 0; i < brands_medium.Length; i++)
            {
                brands_medium[i] = protocol.ReadString(buffer);
            }
            brands_weak = new string[buffer.getShort()];
            for (int i = 0; i < brands_weak.Length; i++)
            {
                brands_weak[i] = protocol.ReadString(buffer);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The six arrays must be non-null before writing, since each one's Length is read for
            // its count. A null array throws NullReferenceException partway through, after the
            // earlier fields are already in the buffer.
            protocol.WriteString(buffer, gender);
            protocol.WriteString(buffer, mcc);
            protocol.WriteString(buffer, mnc);
            protocol.WriteString(buffer, carrier);
            protocol.WriteString(buffer, age);
            protocol.WriteString(buffer, locale);
            protocol.WriteString(buffer, device);
            protocol.WriteString(buffer, googleAdId);
            protocol.WriteString(buffer, country);
            protocol.WriteString(buffer, city);
            // The count is written from the array's Length, and the loop below runs over that same
            // Length, so the count and the number of strings written always agree.
            protocol.WriteShort(buffer, lifeStages.Length);
            for (int i = 0; i < lifeStages.Length; i++)
            {
                protocol.WriteString(buffer, lifeStages[i]);
            }
            protocol.WriteShort(buffer, categories.Length);
            for (int i = 0; i < categories.Length; i++)
            {
                protocol.WriteString(buffer, categories[i]);
            }
            protocol.WriteShort(buffer, interests.Length);
            for (int i = 0; i < interests.Length; i++)
            {
                protocol.WriteString(buffer, interests[i]);
            }
            // The brands lists go strong, medium, weak, the same order ReadPacketData fills them.
            // Swapping any two would put one list's strings into another.
            protocol.WriteShort(buffer, brands_strong.Length);
            for (int i = 0; i < brands_strong.Length; i++)
            {
                protocol.WriteString(buffer, brands_strong[i]);
            }
            protocol.WriteShort(buffer, brands_medium.Length);
            for (int i = 0; i < brands_medium.Length; i++)
            {
                protocol.WriteString(buffer, brands_medium[i]);
            }
            protocol.WriteShort(buffer, brands_weak.Length);
            for (int i = 0; i < brands_weak.Length; i++)
            {
                protocol.WriteString(buffer, brands_weak[i]);
            }
        }
    }
}
