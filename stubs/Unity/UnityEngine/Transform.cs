// Stand-in for Unity's Transform (headless engine stand-in): a real parent/child tree with sibling
// order, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public bool hasChanged { get; set; }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform))
                return;
            for (var t = p; !ReferenceEquals(t, null); t = t.parentTransform)
                if (ReferenceEquals(t, this))
                    return;
            var was = Engine.SnapshotLive(gameObject);
            var wp = position;
            var wr = rotation;
            var ws = lossyScale;
            if (!ReferenceEquals(parentTransform, null))
                parentTransform.children.Remove(this);
            else
                Engine.RemoveRoot(gameObject);
            parentTransform = p;
            if (!ReferenceEquals(p, null))
                p.children.Add(this);
            else
                Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            hasChanged = true;
            Engine.ApplyLiveChanges(was);
        }

        private static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; hasChanged = true; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; hasChanged = true; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(parentTransform, null) ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPosition = ReferenceEquals(parentTransform, null) ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentTransform, null) ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = ReferenceEquals(parentTransform, null) ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Multiplies scales axis by axis and ignores rotation, so a child turned 90° about z
            // under a parent scaled (2,1,1) gets (2,1,1) here, where Unity's world-matrix estimate
            // gives about (1,2,1).
            get { return ReferenceEquals(parentTransform, null) ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPos + localRot * Vector3.Scale(localScl, p);
            return ReferenceEquals(parentTransform, null) ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = ReferenceEquals(parentTransform, null) ? p : parentTransform.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRot) * (v - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }

        public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
                localRotation = localRot * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public void Rotate(Vector3 axis, float angle) { localRotation = localRot * Quaternion.AngleAxis(angle, axis); }

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir != Vector3.zero)
                rotation = Quaternion.LookRotation(dir);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An out-of-range index throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        internal List<Transform> ChildList() { return new List<Transform>(children); }

        public Transform root
        {
            get
            {
                var t = this;
                while (!ReferenceEquals(t.parentTransform, null))
                    t = t.parentTransform;
                return t;
            }
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children)
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }

        internal Transform FindDeep(string n, bool activeOnly)
        {
            foreach (var c in children)
            {
                if (activeOnly && !c.gameObject.activeSelf)
                    continue;
                if (c.name == n)
                    return c;
                var found = c.FindDeep(n, activeOnly);
                if (found != null)
                    return found;
            }
            return null;
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; !ReferenceEquals(t, null); t = t.parentTransform)
                if (ReferenceEquals(t, p))
                    return true;
            return false;
        }

        public void DetachChildren()
        {
            foreach (var c in ChildList())
                c.SetParent(null, true);
        }

        private List<Transform> Siblings()
        {
            return ReferenceEquals(parentTransform, null) ? null : parentTransform.children;
        }

        public int GetSiblingIndex()
        {
            var s = Siblings();
            return s == null ? Engine.RootIndex(gameObject) : s.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            var s = Siblings();
            if (s == null)
            {
                Engine.SetRootIndex(gameObject, index);
                return;
            }
            s.Remove(this);
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>
        /// Enumerates a copy of the child list, so reparenting children during a foreach neither
        /// throws nor shifts the loop, unlike Unity's enumerator, which reads the live children by
        /// index.
        /// </summary>
        public IEnumerator GetEnumerator() { return ChildList().GetEnumerator(); }
    }
}
