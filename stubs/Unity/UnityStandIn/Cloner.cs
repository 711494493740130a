// Stand-in for Unity's Object.Instantiate (headless engine stand-in): a GameObject is copied with
// its children and components; serialized field values are copied, references inside the copied
// tree point at the copies, and Awake/OnEnable run on the live copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class Cloner
    {
        private const int MaxDepth = 6;

        internal static Transform TransformOf(Object o)
        {
            var go = o as GameObject;
            if (go != null)
                return go.transform;
            var c = o as Component;
            return c == null ? null : c.transform;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace)
        {
            if (!Object.IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            var map = new Dictionary<Object, Object>();
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    LifeCycle.Call(copy, "Awake");
                    LifeCycle.Call(copy, "OnEnable");
                }
                return copy;
            }
            var before = Engine.CreatingAssets;
            Engine.CreatingAssets = false;
            GameObject clone;
            var made = new List<GameObject>();
            try
            {
                clone = CloneTree(srcGo, map, made);
                foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    if (pair.Key is Transform)
                        continue;
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map, 0);
                }
                clone.name = srcGo.name + "(Clone)";
                var wp = srcGo.transform.position;
                clone.transform.SetParent(parent, false);
                if (worldSpace)
                    clone.transform.position = wp;
            }
            finally
            {
                Engine.CreatingAssets = before;
            }
            foreach (var go in made)
                go.constructing = false;
            foreach (var go in made)
                foreach (var c in go.components.ToArray())
                    if (!(c is Transform))
                        SceneFiller.Fill(c, go);
            Engine.ActivateTree(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(src.name);
            go.constructing = true;
            made.Add(go);
            go.tag = src.tag;
            go.layer = src.layer;
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)go.transform;
            dt.localPos = st.localPos;
            dt.localRot = st.localRot;
            dt.localScl = st.localScl;
            dt.anchorMin = st.anchorMin;
            dt.anchorMax = st.anchorMax;
            dt.pivot = st.pivot;
            dt.sizeDelta = st.sizeDelta;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var copy = Engine.CreateRaw(go, c.GetType());
                if (copy == null)
                    continue;
                var b = c as Behaviour;
                if (b != null)
                    ((Behaviour)copy).SetEnabledRaw(b.enabled);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map, made);
                Engine.RemoveRoot(cc);
                cc.transform.parentTransform = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        /// <summary>Copies what Unity would serialize; the stand-in's own component types keep all their state.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            var engineAssembly = typeof(Object).Assembly;
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var own = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (!own && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            var o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            // Past this depth the object is shared, not copied; Unity's serializer copies up to
            // ten levels.
            if (depth >= MaxDepth)
                return v;
            var type = v.GetType();
            var array = v as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (SerializedFields.IsList(type))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v)
                    copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            // Unity does not serialize dictionaries, so its clone keeps the field's initial value;
            // here the entries are copied.
            var dict = v as IDictionary;
            if (dict != null && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict)
                    copy[e.Key] = CopyValue(e.Value, map, depth + 1);
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                && (type.Namespace == null || !type.Namespace.StartsWith("System")))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
