// Stand-in for Unity's JsonUtility (headless engine stand-in): fields as Unity serializes them
// (public or [SerializeField], not properties), enums as numbers, nested [Serializable] objects,
// arrays and lists; object references are left out.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityStandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return Read(JsonNode.Parse(json), type, null);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
                return;
            var node = JsonNode.Parse(json) as JsonObject;
            if (node != null)
                ReadFields(node, objectToOverwrite);
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var node = Write(obj, obj.GetType());
            return node == null ? "{}" : node.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        private static void ReadFields(JsonObject node, object target)
        {
            foreach (var f in SerializedFields.Of(target.GetType()))
            {
                JsonNode value;
                if (!node.TryGetPropertyValue(f.Name, out value) || typeof(Object).IsAssignableFrom(f.FieldType))
                    continue;
                try
                {
                    f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
                }
                catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException)
                {
                }
            }
        }

        internal static object Read(JsonNode node, Type type, object existing)
        {
            if (node == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return node is JsonValue ? node.ToString() : node.ToJsonString();
            if (type.IsEnum)
            {
                var v = node.AsValue();
                string s;
                if (v.TryGetValue(out s))
                    return Enum.Parse(type, s, true);
                return Enum.ToObject(type, v.GetValue<long>());
            }
            if (type == typeof(bool))
                return node.GetValue<bool>();
            if (type.IsPrimitive || type == typeof(decimal))
            {
                var v = node.AsValue();
                double d;
                if (!v.TryGetValue(out d))
                    d = double.Parse(v.ToString(), CultureInfo.InvariantCulture);
                return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                var arr = node.AsArray();
                var et = type.GetElementType();
                var result = Array.CreateInstance(et, arr.Count);
                for (var i = 0; i < arr.Count; i++)
                    result.SetValue(Read(arr[i], et, null), i);
                return result;
            }
            if (SerializedFields.IsList(type))
            {
                var arr = node.AsArray();
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in arr)
                    list.Add(Read(item, et, null));
                return list;
            }
            var obj = node as JsonObject;
            if (obj == null)
                return existing;
            var target = existing ?? Activator.CreateInstance(type, true);
            ReadFields(obj, target);
            return target;
        }

        private static JsonNode Write(object value, Type type)
        {
            if (value == null)
                return type == typeof(string) ? JsonValue.Create("") : null;
            // A UnityEngine.Object, even a MonoBehaviour or ScriptableObject passed straight to
            // ToJson, writes nothing, so ToJson gives "{}" for it, where Unity serializes such an
            // object's fields.
            if (value is Object)
                return null;
            if (value is string)
                return JsonValue.Create((string)value);
            if (type.IsEnum)
                return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (value is bool)
                return JsonValue.Create((bool)value);
            if (value is float)
                return JsonValue.Create((float)value);
            if (value is double)
                return JsonValue.Create((double)value);
            if (type.IsPrimitive || value is decimal)
                return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            var list = value as IList;
            if (list != null)
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var arr = new JsonArray();
                foreach (var item in list)
                    arr.Add(Write(item, et));
                return arr;
            }
            var obj = new JsonObject();
            foreach (var f in SerializedFields.Of(type))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType))
                    continue;
                obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            }
            return obj;
        }
    }
}
