// Stand-in for ProCamera2D's ProCamera2DParallax (headless stand-in): after every frame's updates
// each layer's camera moves by its Speed times the distance this GameObject (the main camera) has
// moved since the layer was first seen.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DParallax : MonoBehaviour
    {
        public List<ProCamera2DParallaxLayer> ParallaxLayers = new List<ProCamera2DParallaxLayer>();

        private readonly Dictionary<ProCamera2DParallaxLayer, KeyValuePair<Vector3, Vector3>> starts =
            new Dictionary<ProCamera2DParallaxLayer, KeyValuePair<Vector3, Vector3>>();

        private void LateUpdate()
        {
            var main = transform.position;
            foreach (var layer in ParallaxLayers)
            {
                if (layer == null || layer.CameraTransform == null)
                    continue;
                KeyValuePair<Vector3, Vector3> start;
                if (!starts.TryGetValue(layer, out start))
                {
                    start = new KeyValuePair<Vector3, Vector3>(main, layer.CameraTransform.position);
                    starts[layer] = start;
                }
                var moved = (main - start.Key) * layer.Speed;
                layer.CameraTransform.position = new Vector3(start.Value.x + moved.x, start.Value.y + moved.y, layer.CameraTransform.position.z);
            }
        }
    }
}
