/*
 * Stores world frame updates keyed by frame number in ascending order and creates one on demand.
 * Callers can fetch, remove or clear entries, or walk them in either order.
 */
using System.Collections.Generic;
using Calleza.Enums;
using System.Linq;
using System;
using BranoVex.Util;
using EatMe.GameData;

namespace EatMe.World
{
    public class FrameUpdatesContainer
    {
        /// <summary>
        /// SortedDictionary keeps the keys ascending, and GetHighest and both walks depend on that
        /// order.
        /// </summary>
        SortedDictionary<long, WorldFrameUpdate> frameUpdates = new SortedDictionary<long, WorldFrameUpdate>();

        public WorldFrameUpdate GetOrCreateWorldFrameUpdate(long frame)
        {
            WorldFrameUpdate worldFrameUpdate = null;

            if (frameUpdates.ContainsKey(frame))
            {
                worldFrameUpdate = frameUpdates[frame];
            }
            else
            {
                worldFrameUpdate = new WorldFrameUpdate(frame);
                frameUpdates[frame] = worldFrameUpdate;
            }

            return worldFrameUpdate;
        }

        /// <summary>
        /// An exact match on maxFrame wins; otherwise the entry with the largest key is returned,
        /// even when that key is above maxFrame. With keys 10, 11 and 12, a maxFrame of 11 gives
        /// 11, while 15 and 5 both give 12. On an empty container with no match, Last throws
        /// InvalidOperationException.
        /// </summary>
        public WorldFrameUpdate GetHighest(long maxFrame)
        {
            WorldFrameUpdate frameUpdate = null;
            frameUpdates.TryGetValue(maxFrame, out frameUpdate);
            if (frameUpdate == null)
            {
                frameUpdate = frameUpdates.Values.Last();
            }

            return frameUpdate;
        }


        public WorldFrameUpdate Get(long frame)
        {
            WorldFrameUpdate worldFrameUpdate = null;

            if (frameUpdates.ContainsKey(frame))
            {
                worldFrameUpdate = frameUpdates[frame];
            }

            return worldFrameUpdate;
        }

        public void Remove(long frame)
        {
            frameUpdates.Remove(frame);
        }

        public void ForEach(Action<long, WorldFrameUpdate> action)
        {
            // The action must not add or remove entries, because changing a SortedDictionary
            // during foreach throws.
            foreach (KeyValuePair<long, WorldFrameUpdate> entry in frameUpdates)
            {
                action.Invoke(entry.Key, entry.Value);
            }
        }
        public void ForEachReversed(Action<long, WorldFrameUpdate> action)
        {
            // LINQ Reverse buffers every entry before the first callback runs.
            foreach (KeyValuePair<long, WorldFrameUpdate> entry in frameUpdates.Reverse())
            {
                action.Invoke(entry.Key, entry.Value);
            }
        }
        public void Clear()
        {
            frameUpdates.Clear();
        }
    }
}
