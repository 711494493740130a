/*
 * Spins the object each frame around Axis at Speed degrees per second, scaled by frame time so the
 * rate does not depend on frame rate.
 */
using UnityEngine;

namespace EatMe.UI.Helper
{
    public class ObjectRotator : MonoBehaviour
    {
        public Vector3 Axis;
        public float Speed;

        private void Update()
        {
            transform.Rotate(Axis, Speed * Time.deltaTime);
        }
    }
}
