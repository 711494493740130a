// Stand-in for Unity's Input (headless engine stand-in): there is no keyboard, mouse or touch
// screen, so nothing is ever pressed, axes rest at 0 and the mouse sits at the screen's origin.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetKey(KeyCode key) { return false; }

        public static bool GetKeyDown(KeyCode key) { return false; }

        public static bool GetKeyUp(KeyCode key) { return false; }

        public static bool GetMouseButton(int button) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }

        public static bool GetMouseButtonUp(int button) { return false; }
    }
}
