// Stand-in for what a scene or a prefab would hold (headless engine stand-in; engine scenes are
// not written): a script's null serialized fields get what the editor would have wired, a fresh
// child GameObject carrying the component the field asks for (a prefab asset where the field is
// named as a prefab), blank placeholders for art, empty strings, arrays and lists, new
// [Serializable] objects. Depth is bounded.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class SceneFiller
    {
        internal const int MaxDepth = 3;
        private static int depth;

        /// <summary>owner is the GameObject that holds target, or null for assets such as ScriptableObjects.</summary>
        internal static void Fill(object target, GameObject owner)
        {
            foreach (var f in SerializedFields.Of(target.GetType()))
            {
                var value = f.GetValue(target);
                var o = value as Object;
                if (value != null && (o == null || Object.IsAlive(o)))
                    continue;
                var made = Make(f.FieldType, f.Name, owner);
                if (made != null)
                    f.SetValue(target, made);
            }
        }

        private static object Make(Type type, string fieldName, GameObject owner)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (SerializedFields.IsList(type))
                return Activator.CreateInstance(type);
            if (depth >= MaxDepth)
                return null;
            depth++;
            try
            {
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    if (type.IsAbstract || type.ContainsGenericParameters)
                        return null;
                    var child = NewChild(fieldName, owner);
                    if (type == typeof(GameObject))
                        return child;
                    return child.AddComponent(type);
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                    return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
                if (typeof(Object).IsAssignableFrom(type))
                    return Placeholder(type, fieldName);
                if (SerializedFields.IsSerializableClass(type))
                {
                    var obj = Activator.CreateInstance(type, true);
                    Fill(obj, owner);
                    return obj;
                }
                return null;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return null;
            }
            finally
            {
                depth--;
            }
        }

        private static GameObject NewChild(string fieldName, GameObject owner)
        {
            var prefabField = fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            var before = Engine.CreatingAssets;
            Engine.CreatingAssets = owner == null || owner.isAsset || prefabField;
            try
            {
                var child = new GameObject(fieldName);
                if (owner != null && !prefabField)
                    child.transform.SetParent(owner.transform, false);
                return child;
            }
            finally
            {
                Engine.CreatingAssets = before;
            }
        }

        /// <summary>A blank asset (sprite, texture, clip, material...) standing for missing art.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract)
                return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
