using UnityEngine;

namespace BranoVex.Util
{
    public static class ScreenShot
    {
        /// <summary>
        /// The whole screen as it is now, as PNG bytes; RGB24 drops alpha, which sharing does not
        /// need. Call it once the frame has rendered (at the end of the frame) to capture it.
        /// </summary>
        public static byte[] TakeScreenShot()
        {
            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();
            var png = texture.EncodeToPNG();
            Object.Destroy(texture);
            return png;
        }
    }
}
