using System;

namespace BranoVex.Util.Extension
{
    /// <summary>
    /// <para>Enum that represents a collection of Timespan values.</para>
    /// </summary>
    [Flags]
    public enum EnumTimeSpan
    {
        /// <summary>
        /// <para>Default placeholder value; no value is desired</para>
        /// </summary>
        NONE = 0,
        /// <summary>
        /// <para>Seconds</para>
        /// </summary>
        SECONDS = 100,
        /// <summary>
        /// <para>Minutes</para>
        /// </summary>
        MINUTES = 1000,
        /// <summary>
        /// <para>Hours</para>
        /// </summary>
        HOURS = 10000,
        /// <summary>
        /// <para>Days</para>
        /// </summary>
        DAYS = 1000000,
    }
}
