using System;
using UnityEngine;

namespace EatMe.UI.Bubble
{
    /// <summary>
    /// How a bubble is laid out: the Transform it points at, which way it is flipped, and whether
    /// the speaking fish (with its OK button) shows.
    /// </summary>
    [Serializable]
    public class BubbleMsgViewData
    {
        public Transform PointingTarget;
        public bool FlipX;
        public bool FlipY;
        public bool ShowFish;
    }
}
