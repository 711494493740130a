using UnityEngine;

namespace BranoVex.Share
{
    public class ShareAndroid
    {
        private static AndroidJavaClass intentClass;
        private static AndroidJavaObject intentObject;
        private static AndroidJavaClass unityPlayer;
        private static AndroidJavaObject currentActivity;
        private static AndroidJavaClass uriClass;
        private static AndroidJavaObject uriObject;

        public static void ShareText(string message = "")
        {
            SetupSharing();
            // setType returns the Java Intent, so the call is typed as returning an
            // AndroidJavaObject even though the result is ignored.
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            // The extra's key is read from the Java Intent class at runtime rather than written
            // out as a literal.
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
            currentActivity.Call("startActivity", intentObject);
        }


        public static void ShareImage(string filePath, string message)
        {
            SetupSharing();
            // Must come after SetupSharing and before the putExtra below, because it refreshes
            // uriObject, which EXTRA_STREAM reads.
            SetupSharingForImage(filePath);
            // The MIME type is always image/jpeg, whatever the file's extension.
            intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
            currentActivity.Call("startActivity", intentObject);

        }

        private static void SetupSharingForImage(string destination)
        {
            if (uriClass == null)
            {
                uriClass = new AndroidJavaClass("android.net.Uri");
            }
            uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
        }
        private static void SetupSharing()
        {
            if (intentClass == null)
            {
                intentClass = new AndroidJavaClass("android.content.Intent");
            }
            if (intentObject == null)
            {
                // The intent is created once, and every later share reuses this same object.
                intentObject = new AndroidJavaObject("android.content.Intent");
                // The action is set only when the object is created, so later calls rely on it
                // staying ACTION_SEND.
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            }

            if (unityPlayer == null)
            {
                unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }
            if (currentActivity == null) 
            {
                // The activity is read once from UnityPlayer's static field and kept for all later
                // shares.
                currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
            }
        }
    }
}
