/*
 * Sets each parallax layer's speed from its ParallaxLayerSize and the scaled world size, then
 * gives the same bound to TestMover.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using BranoVex.Util.TaskManager;
using UnityEngine;

public class TestParallaxScaler : MonoBehaviour
{
    public TestMover mover;
    public ProCamera2DParallax parallaxX;
    public ProCamera2DParallax parallaxY;

    public Transform Env;

    public float worldSize = 300;

    float max
    {
        get
        {
            return worldSize * Env.localScale.x;
        }
    }

    void Start()
    {
        parallaxX.ParallaxLayers.ForEach(layer =>
        {
            var param = layer.CameraTransform.GetComponentInChildren<ParallaxLayerSize>();

            if (param != null)
            {
                // With worldSize 300 and an x scale of 2, max is 600; a layer 150 wide gets (600 -
                // 150) / 600 = 0.75, and one 600 wide gets 0. Layers without ParallaxLayerSize
                // keep their speed, and both axes use the x scale.
                layer.Speed = (max - param.x) / max;
            }
        }
        );

        parallaxY.ParallaxLayers.ForEach(layer =>
        {
            var param = layer.CameraTransform.GetComponentInChildren<ParallaxLayerSize>();

            if (param != null)
            {
                layer.Speed = (max - param.y) / max;
            }
        }

        );

        if (mover != null)
        {
            // TestMover.Start also sets this bound, so whichever Start runs last wins.
            mover.SetMaxCood(max);
        }

    }
}
