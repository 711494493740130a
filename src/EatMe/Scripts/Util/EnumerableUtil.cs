using System.Collections;
using System.Linq;

namespace EatMe.Scripts.Util
{
    public static class EnumerableUtil
    {
        /// <summary>
        /// The items in brackets, comma separated, e.g. "[1, 2]" (for logs).
        /// </summary>
        public static string PrintToString(IEnumerable items)
        {
            return "[" + string.Join(", ", items.Cast<object>().Select(item => item == null ? "null" : item.ToString()).ToArray()) + "]";
        }
    }
}
