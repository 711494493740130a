using System.IO;
using UnityEngine;

namespace BranoVex.Share
{
    /// <summary>
    /// Shares through the platform's share sheet. An image is first saved as a PNG file in the
    /// app's data folder, since the share sheets take a file. Platforms without a share sheet only
    /// log what would have been shared.
    /// </summary>
    public static class Share
    {
        private const string SHARED_IMAGE_FILE = "share.png";

        public static void ShareText(string message)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    ShareAndroid.ShareText(message);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    ShareIOS.ShareText(message);
                    break;
                default:
                    Debug.Log("[Share] no share sheet on " + Application.platform + ", text: " + message);
                    break;
            }
        }

        public static void ShareImage(byte[] imageBytes, string message)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var filePath = Path.Combine(Application.persistentDataPath, SHARED_IMAGE_FILE);
            File.WriteAllBytes(filePath, imageBytes);

            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    ShareAndroid.ShareImage(filePath, message);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    ShareIOS.ShareImage(filePath, message);
                    break;
                default:
                    Debug.Log("[Share] no share sheet on " + Application.platform + ", image " + filePath + ": " + message);
                    break;
            }
        }
    }
}
