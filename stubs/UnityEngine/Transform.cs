// Stand-in for UnityEngine.Transform: place, rotation and scale of a game object, composed
// through its parents as Unity does (scale, then rotation, then translation), and its children.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>Place of a game object in the hierarchy and in space.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField = Vector3.zero;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;

        internal Transform()
        {
        }

        /// <summary>Takes the place, parent and children of another transform (RectTransform upgrade).</summary>
        internal void TakeOver(Transform old)
        {
            localPositionField = old.localPositionField;
            localRotationField = old.localRotationField;
            localScaleField = old.localScaleField;
            parentField = old.parentField;
            if (parentField != null)
            {
                int i = parentField.children.IndexOf(old);
                if (i >= 0) parentField.children[i] = this;
            }
            children.AddRange(old.children);
            foreach (var c in children) c.parentField = this;
            old.children.Clear();
            old.parentField = null;
        }

        public Vector3 localPosition
        {
            get => localPositionField;
            set => localPositionField = value;
        }

        public Vector3 localScale
        {
            get => localScaleField;
            set => localScaleField = value;
        }

        /// <summary>World position.</summary>
        public Vector3 position
        {
            get => parentField == null ? localPositionField : parentField.TransformPoint(localPositionField);
            set => localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        /// <summary>World rotation.</summary>
        public Quaternion rotation
        {
            get => parentField == null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        /// <summary>World scale (the product of the scales up the chain).</summary>
        public Vector3 lossyScale
        {
            get
            {
                var s = localScaleField;
                return parentField == null ? s : Vector3.Scale(parentField.lossyScale, s);
            }
        }

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Local point to world point.</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            var v = localRotationField * Vector3.Scale(localScaleField, point) + localPositionField;
            return parentField == null ? v : parentField.TransformPoint(v);
        }

        /// <summary>World point to local point.</summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var v = parentField == null ? point : parentField.InverseTransformPoint(point);
            v = Quaternion.Inverse(localRotationField) * (v - localPositionField);
            return new Vector3(Div(v.x, localScaleField.x), Div(v.y, localScaleField.y), Div(v.z, localScaleField.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // ---- hierarchy ---------------------------------------------------------------------

        public Transform parent
        {
            get => parentField;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Moves under a new parent, keeping the world place when worldPositionStays.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (destroyed || p == parentField) return;
            if (p != null && (p == this || p.IsChildOf(this))) return;
            var go = gameObjectField;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (parentField != null) parentField.children.Remove(this);
            else World.RootRemoved(go);
            parentField = p;
            if (p != null) p.children.Add(this);
            else World.RootAdded(go);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                if (p != null)
                {
                    var ps = p.lossyScale;
                    localScaleField = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                }
                else localScaleField = scale;
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive && !isActive) World.Deactivated(go);
            else if (!wasActive && isActive) World.Activated(go);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        /// <summary>The child with the name, or a path "a/b" down through children.</summary>
        public Transform Find(string n)
        {
            // A null name gives null in this stub, unlike Unity, which throws
            // ArgumentNullException.
            if (n == null) return null;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children)
                    if (c.gameObjectField.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentField)
                if (t == p) return true;
            return false;
        }

        public void SetSiblingIndex(int index)
        {
            if (parentField == null) { World.SetRootIndex(gameObjectField, index); return; }
            var list = parentField.children;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    /// <summary>An error raised by the engine.</summary>
    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
