// Stand-in for the Unity engine: the transform hierarchy, written from the callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] Vector3 lp;
        [SerializeField] Quaternion lr = Quaternion.identity;
        [SerializeField] Vector3 ls = Vector3.one;
        internal Transform up;
        internal readonly List<Transform> kids = new List<Transform>();

        public Transform parent { get => up; set => SetParent(value); }
        public int childCount => kids.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException here, while Unity throws its
        /// own exception for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => kids[index];

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            up?.kids.Remove(this);
            up = parent;
            parent?.kids.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                ls = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
            Player.SyncTree(go);
        }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value.Normalized(); }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => up == null ? lp : up.TransformPoint(lp); set => lp = up == null ? value : up.InverseTransformPoint(value); }
        public Quaternion rotation { get => up == null ? lr : up.rotation * lr; set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => up == null ? ls : Vector3.Scale(up.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 v)
        {
            v = lr * Vector3.Scale(ls, v) + lp;
            return up == null ? v : up.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (up != null) v = up.InverseTransformPoint(v);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(v.x / ls.x, v.y / ls.y, v.z / ls.z);
        }
    }
}
