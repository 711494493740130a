/*
 * Matches the Android sharer's ShareText and ShareImage signatures, but both bodies are empty, so
 * calls do nothing.
 */
using UnityEngine;

namespace BranoVex.Share
{
    public class ShareIOS
    {
        public static void ShareText(string message = "")
        {

        }

        public static void ShareImage(string filePath, string message = "")
        {

        }
    }
}
