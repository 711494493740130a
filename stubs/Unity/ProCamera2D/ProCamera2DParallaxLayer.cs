// Stand-in for ProCamera2D's ProCamera2DParallaxLayer (headless stand-in): one parallax layer, the
// camera that draws it and how fast it moves compared with the main camera.
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [Serializable]
    public class ProCamera2DParallaxLayer
    {
        public Transform CameraTransform;
        public float Speed = 1f;
    }
}
