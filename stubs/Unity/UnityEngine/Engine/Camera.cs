// Stand-in for Unity's Camera (headless engine stand-in): nothing is rendered; points map between
// world, viewport and Screen.width x Screen.height pixels as an orthographic camera would (the
// camera's position and rotation, orthographicSize half the view's height). Camera.main is the
// first enabled live camera tagged "MainCamera".
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float size = 5f;
        private Color background = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        public float orthographicSize
        {
            get { return size; }
            set { size = value; }
        }

        public Color backgroundColor
        {
            get { return background; }
            set { background = value; }
        }

        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var halfHeight = size == 0f ? 1e-6f : size;
            return new Vector3(local.x / (2f * halfHeight * aspect) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x - 0.5f) * 2f * size * aspect, (position.y - 0.5f) * 2f * size, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var w = Screen.width > 0 ? Screen.width : 1;
            var h = Screen.height > 0 ? Screen.height : 1;
            return ViewportToWorldPoint(new Vector3(position.x / w, position.y / h, position.z));
        }
    }
}
