// Stand-in for ProCamera2D's ProCamera2D (headless stand-in): follows its camera targets after
// every frame's updates, moving its GameObject in x and y towards the targets' influence-weighted
// centre, smoothed by the follow smoothness (0 = at once).
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public float HorizontalFollowSmoothness = 0.15f;
        public float VerticalFollowSmoothness = 0.15f;

        private readonly List<CameraTarget> targets = new List<CameraTarget>();
        private float velocityX;
        private float velocityY;

        private sealed class CameraTarget
        {
            internal Transform Transform;
            internal float InfluenceH;
            internal float InfluenceV;
        }

        public void AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f)
        {
            if (targetTransform == null)
                return;
            targets.Add(new CameraTarget { Transform = targetTransform, InfluenceH = targetInfluenceH, InfluenceV = targetInfluenceV });
        }

        /// <summary>The targets are let go at once, whatever the duration.</summary>
        public void RemoveAllCameraTargets(float duration = 0f)
        {
            targets.Clear();
        }

        private void LateUpdate()
        {
            targets.RemoveAll(t => t.Transform == null);
            float sumH = 0f, sumV = 0f, x = 0f, y = 0f;
            foreach (var t in targets)
            {
                var p = t.Transform.position;
                x += p.x * t.InfluenceH;
                y += p.y * t.InfluenceV;
                sumH += t.InfluenceH;
                sumV += t.InfluenceV;
            }
            var pos = transform.position;
            if (sumH > 0f)
                pos.x = HorizontalFollowSmoothness <= 0f ? x / sumH : Mathf.SmoothDamp(pos.x, x / sumH, ref velocityX, HorizontalFollowSmoothness);
            if (sumV > 0f)
                pos.y = VerticalFollowSmoothness <= 0f ? y / sumV : Mathf.SmoothDamp(pos.y, y / sumV, ref velocityY, VerticalFollowSmoothness);
            if (sumH > 0f || sumV > 0f)
                transform.position = pos;
        }
    }
}
