// Stand-in for the GameAnalytics SDK's GA_MiniJSON (headless stand-in): a strict JSON reader giving
// Hashtable for objects, ArrayList for arrays, string, double, bool and null; null also when the
// text is not valid JSON.
using System.Collections;
using System.Globalization;
using System.Text;

namespace GameAnalyticsSDK.Utilities
{
    /// <summary>
    /// JsonDecode hands the text to Reader, a cursor that parses one value by recursive descent and
    /// then allows only whitespace after it. Value dispatches to Object, Array, String, Number or
    /// the literals. Each step advances the shared index i and returns false at the first error,
    /// which JsonDecode turns into null. Nesting deeper than MaxDepth fails rather than recursing
    /// further.
    /// </summary>
    public class GA_MiniJSON
    {
        public static object JsonDecode(string json)
        {
            if (json == null)
                return null;
            var reader = new Reader(json);
            object value;
            if (!reader.Value(out value, 0))
                return null;
            reader.SkipSpace();
            return reader.AtEnd ? value : null;
        }

        private sealed class Reader
        {
            private const int MaxDepth = 512;
            private readonly string s;
            private int i;

            internal Reader(string text) { s = text; }

            internal bool AtEnd { get { return i >= s.Length; } }

            internal void SkipSpace()
            {
                while (i < s.Length && (s[i] == ' ' || s[i] == '\t' || s[i] == '\n' || s[i] == '\r'))
                    i++;
            }

            internal bool Value(out object value, int depth)
            {
                value = null;
                SkipSpace();
                if (i >= s.Length || depth > MaxDepth)
                    return false;
                var c = s[i];
                if (c == '{')
                    return Object(out value, depth);
                if (c == '[')
                    return Array(out value, depth);
                if (c == '"')
                {
                    string str;
                    var ok = String(out str);
                    value = str;
                    return ok;
                }
                if (c == '-' || (c >= '0' && c <= '9'))
                    return Number(out value);
                if (Word("true"))
                {
                    value = true;
                    return true;
                }
                if (Word("false"))
                {
                    value = false;
                    return true;
                }
                return Word("null");
            }

            private bool Word(string word)
            {
                if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
                    return false;
                i += word.Length;
                return true;
            }

            private bool Object(out object value, int depth)
            {
                value = null;
                var table = new Hashtable();
                i++;
                SkipSpace();
                if (i < s.Length && s[i] == '}')
                {
                    i++;
                    value = table;
                    return true;
                }
                while (true)
                {
                    SkipSpace();
                    string key;
                    if (i >= s.Length || s[i] != '"' || !String(out key))
                        return false;
                    SkipSpace();
                    if (i >= s.Length || s[i] != ':')
                        return false;
                    i++;
                    object item;
                    if (!Value(out item, depth + 1))
                        return false;
                    table[key] = item;
                    SkipSpace();
                    if (i >= s.Length)
                        return false;
                    if (s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    if (s[i] != '}')
                        return false;
                    i++;
                    value = table;
                    return true;
                }
            }

            private bool Array(out object value, int depth)
            {
                value = null;
                var list = new ArrayList();
                i++;
                SkipSpace();
                if (i < s.Length && s[i] == ']')
                {
                    i++;
                    value = list;
                    return true;
                }
                while (true)
                {
                    object item;
                    if (!Value(out item, depth + 1))
                        return false;
                    list.Add(item);
                    SkipSpace();
                    if (i >= s.Length)
                        return false;
                    if (s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    if (s[i] != ']')
                        return false;
                    i++;
                    value = list;
                    return true;
                }
            }

            private bool String(out string value)
            {
                value = null;
                var sb = new StringBuilder();
                i++;
                while (i < s.Length)
                {
                    var c = s[i++];
                    if (c == '"')
                    {
                        value = sb.ToString();
                        return true;
                    }
                    if (c < ' ')
                        return false;
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (i >= s.Length)
                        return false;
                    var e = s[i++];
                    switch (e)
                    {
                        case '"': sb.Append('"'); break;
                        case '\\': sb.Append('\\'); break;
                        case '/': sb.Append('/'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                                return false;
                            sb.Append((char)code);
                            i += 4;
                            break;
                        default:
                            return false;
                    }
                }
                return false;
            }

            private bool Number(out object value)
            {
                value = null;
                var start = i;
                if (s[i] == '-')
                    i++;
                if (i >= s.Length || s[i] < '0' || s[i] > '9')
                    return false;
                if (s[i] == '0')
                    i++;
                else
                    Digits();
                if (i < s.Length && s[i] == '.')
                {
                    i++;
                    if (Digits() == 0)
                        return false;
                }
                if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
                {
                    i++;
                    if (i < s.Length && (s[i] == '+' || s[i] == '-'))
                        i++;
                    if (Digits() == 0)
                        return false;
                }
                double d;
                if (!double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return false;
                value = d;
                return true;
            }

            private int Digits()
            {
                var start = i;
                while (i < s.Length && s[i] >= '0' && s[i] <= '9')
                    i++;
                return i - start;
            }
        }
    }
}
