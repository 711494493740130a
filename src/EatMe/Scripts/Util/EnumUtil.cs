using System;

namespace EatMe.Scripts.Util
{
    public static class EnumUtil
    {
        /// <summary>
        /// The value of T named by value (its name or its number); throws if there is none.
        /// </summary>
        public static T ParseEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
