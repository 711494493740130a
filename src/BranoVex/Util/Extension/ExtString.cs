using System;

namespace BranoVex.Util.Extension
{
    public static class ExtString
    {
        /// <summary>
        /// Percent-encodes every character that is not unreserved in a URL (spaces as %20, line
        /// breaks and '&' too), so the text fits one query parameter.
        /// </summary>
        public static string EscapeURL(string text)
        {
            return Uri.EscapeDataString(text ?? string.Empty);
        }
    }
}
