using System;

namespace BranoVex.Util
{
    public static class DateUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds since the Unix epoch, UTC.
        /// </summary>
        public static long CurrentEpocTimeMillis()
        {
            return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// The local wall-clock time counted as if it were UTC, so it is ahead of
        /// CurrentEpocTimeMillis by the local offset.
        /// </summary>
        public static long CurrentLocalEpocTimeMillis()
        {
            return (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// Local time of a UTC Unix timestamp in milliseconds.
        /// </summary>
        public static DateTime GetDateTime(long epocTimeMillis)
        {
            return Epoch.AddMilliseconds(epocTimeMillis).ToLocalTime();
        }
    }
}
