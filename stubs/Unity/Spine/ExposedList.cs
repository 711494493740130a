// Stand-in for the Spine runtime's ExposedList<T> (headless engine stand-in): a growable list
// whose backing array (Items) is public, read up to Count.
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items;
        public int Count;

        public ExposedList() : this(4) { }

        public ExposedList(int capacity) { Items = new T[Math.Max(capacity, 0)]; }

        public void Add(T item)
        {
            if (Count == Items.Length)
                Array.Resize(ref Items, Math.Max(4, Items.Length * 2));
            Items[Count++] = item;
        }

        /// <summary>Sets Count to newSize, growing the array with default items as needed.</summary>
        public ExposedList<T> Resize(int newSize)
        {
            if (newSize > Items.Length)
                Array.Resize(ref Items, newSize);
            for (var i = newSize; i < Count; i++)
                Items[i] = default(T);
            Count = newSize;
            return this;
        }

        public void Clear()
        {
            Array.Clear(Items, 0, Count);
            Count = 0;
        }
    }
}
