// Stand-in for Unity's Transform: a 2D hierarchy of positions, z rotations and scales (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localEuler;

        internal Transform() { }

        internal void Attach(GameObject go) { owner = go; go.components.Add(this); }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        // Read back in 0..360, as Unity.
        public Vector3 localEulerAngles
        {
            // Unity stores a quaternion and may read back other angles for the same rotation, such
            // as when x is above 90; here the stored angles are only wrapped, so -90 reads as 270.
            get { return new Vector3(Mathf.Repeat(localEuler.x, 360f), Mathf.Repeat(localEuler.y, 360f), Mathf.Repeat(localEuler.z, 360f)); }
            set { localEuler = value; }
        }

        // Only the z angle goes through the parents.
        public Vector3 eulerAngles
        {
            get { Vector3 e = localEulerAngles; return new Vector3(e.x, e.y, Mathf.Repeat(WorldZ(), 360f)); }
            set { localEulerAngles = new Vector3(value.x, value.y, value.z - (parentValue is null ? 0f : parentValue.WorldZ())); }
        }

        float WorldZ() { return localEuler.z + (parentValue is null ? 0f : parentValue.WorldZ()); }

        public Vector3 lossyScale
        {
            get { return parentValue is null ? localScale : Vector3.Scale(localScale, parentValue.lossyScale); }
        }

        public Vector3 position
        {
            get { return parentValue is null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue is null ? value : parentValue.InverseTransformPoint(value); }
        }

        // Local point -> world: scale, rotate about z, move, then the same for each parent.
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = Vector3.Scale(p, localScale);
            Vector3 r = RotateZ(s, localEuler.z) + localPosition;
            return parentValue is null ? r : parentValue.TransformPoint(r);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!(parentValue is null)) p = parentValue.InverseTransformPoint(p);
            Vector3 r = RotateZ(p - localPosition, -localEuler.z);
            Vector3 sc = localScale;
            return new Vector3(Div(r.x, sc.x), Div(r.y, sc.y), Div(r.z, sc.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        static Vector3 RotateZ(Vector3 v, float degrees)
        {
            if (degrees == 0f) return v;
            double rad = degrees * Math.PI / 180.0, c = Math.Cos(rad), s = Math.Sin(rad);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        // Setting the parent keeps the world position, z rotation and scale.
        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentValue)) return;
            for (Transform t = newParent; !(t is null); t = t.parentValue)
                if (ReferenceEquals(t, this)) throw new InvalidOperationException("A transform cannot be its own ancestor.");
            Vector3 worldPos = position, worldScale = lossyScale;
            float worldZ = WorldZ();
            bool wasActive = owner.activeInHierarchy;

            SetParentSilently(newParent);

            if (worldPositionStays)
            {
                position = worldPos;
                localEuler = new Vector3(localEuler.x, localEuler.y, worldZ - (parentValue is null ? 0f : parentValue.WorldZ()));
                Vector3 ps = parentValue is null ? Vector3.one : parentValue.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Engine.ActiveChanged(owner, wasActive);
        }

        internal void SetParentSilently(Transform newParent)
        {
            if (!(parentValue is null)) parentValue.children.Remove(this);
            parentValue = newParent;
            if (!(newParent is null)) newParent.children.Add(this);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        // A direct child by name, or a path such as "a/b".
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        /// <summary>
        /// The children are copied first, so reparenting children inside a foreach still visits
        /// each one, unlike Unity's live enumeration by index, which can skip some.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }
}
