/*
 * Small Unity helpers: cloning an object that survives scene loads, a full enabled check for a
 * component, setting a layer across a hierarchy with an optional filter, and copying the current
 * screen into a texture.
 */
using System;
using UnityEngine;

namespace BranoVex.Util
{
    public static class UnityHelper
    {
        public static UnityEngine.Object InstantateDoNotDestroyObj(UnityEngine.Object originalObject)
        {
            var obj = UnityEngine.Object.Instantiate(originalObject);
            // The clone is marked so that it persists across scene loads, and the original is left
            // as it was.
            UnityEngine.Object.DontDestroyOnLoad(obj);
            return obj;
        }

        public static bool IsEnabled(this MonoBehaviour monoBehaviour)
        {
            // True only when the component is enabled and its GameObject is active both locally
            // and in the hierarchy.
            return monoBehaviour.enabled && monoBehaviour.gameObject.activeSelf && monoBehaviour.gameObject.activeInHierarchy;
        }

        public static void SetLayerRecursively(this GameObject gameObject, int layer, Func<GameObject, bool> filter = null)
        {
            // The filter only controls this object's layer change. The recursion below still
            // visits the children of an object the filter rejects.
            if (filter == null || filter(gameObject))
            {
                gameObject.layer = layer;
            }
            foreach (Transform child in gameObject.transform)
            {
                SetLayerRecursively(child.gameObject, layer, filter);
            }
        }

        public static Texture2D TakeScreenshot()
        {
            int width = Screen.width;
            int height = Screen.height;
            // An RGB24 texture with no mipmaps, the size of the screen.
            Texture2D res = new Texture2D(width, height, TextureFormat.RGB24, false);
            // ReadPixels copies from the current render target, so this must run after the frame
            // is drawn. Apply then uploads the pixels.
            res.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            res.Apply();
            return res;
        }
    }
}
