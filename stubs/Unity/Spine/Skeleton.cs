// Stand-in for the Spine runtime's Skeleton (headless engine stand-in): keeps the skin, the
// slots with the attachments set on them, and the tint; there are no bones to pose.
namespace Spine
{
    public class Skeleton
    {
        public Skeleton()
        {
            Slots = new ExposedList<Slot>();
            R = G = B = A = 1f;
        }

        public Skin Skin { get; private set; }
        public ExposedList<Slot> Slots { get; private set; }
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }

        /// <summary>Any name is accepted, as there is no skeleton data to check it against; null removes the skin.</summary>
        public void SetSkin(string skinName) { Skin = skinName == null ? null : new Skin(skinName); }

        /// <summary>The named slot, or null.</summary>
        public Slot FindSlot(string slotName)
        {
            for (var i = 0; i < Slots.Count; i++)
                if (Slots.Items[i].Name == slotName)
                    return Slots.Items[i];
            return null;
        }

        /// <summary>Shows the named attachment in the slot (a slot is made on first use); null clears it.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            var slot = FindSlot(slotName);
            if (slot == null)
            {
                slot = new Slot(slotName);
                Slots.Add(slot);
            }
            slot.Attachment = attachmentName == null ? null : new Attachment(attachmentName);
        }

        /// <summary>Slots go back to their setup attachment, which is none without skeleton data.</summary>
        public void SetToSetupPose()
        {
            for (var i = 0; i < Slots.Count; i++)
                Slots.Items[i].Attachment = null;
        }

        /// <summary>Nothing to compute: the stand-in has no bones.</summary>
        public void UpdateWorldTransform() { }
    }
}
