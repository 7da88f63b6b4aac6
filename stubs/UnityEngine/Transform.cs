// Stand-in for the Unity engine (not Unity's code): Transform and RectTransform keep a real
// hierarchy with local position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] private Transform mParent;
        [NonSerialized] internal List<Transform> Children = new List<Transform>();
        [NonSerialized] private Vector3 mLocalPosition;
        [NonSerialized] private Quaternion mLocalRotation = Quaternion.identity;
        [NonSerialized] private Vector3 mLocalScale = Vector3.one;

        public Transform parent { get => mParent; set => SetParent(value); }
        public Transform root => mParent == null ? this : mParent.root;
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];

        public Vector3 localPosition { get => mLocalPosition; set => mLocalPosition = value; }
        public Quaternion localRotation { get => mLocalRotation; set => mLocalRotation = value; }
        public Vector3 localEulerAngles { get => mLocalRotation.eulerAngles; set => mLocalRotation = Quaternion.Euler(value); }
        public Vector3 localScale { get => mLocalScale; set => mLocalScale = value; }

        public Quaternion rotation
        {
            get => mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation;
            set => mLocalRotation = mParent == null ? value : Inverse(mParent.rotation) * value;
        }

        public Vector3 position
        {
            get => mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition);
            set => mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }

        public Vector3 lossyScale => mParent == null ? mLocalScale : Scale(mParent.lossyScale, mLocalScale);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var local = Inverse(rotation) * (p - position);
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == mParent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (mParent != null) mParent.Children.Remove(this);
            else GameObject.Roots.Remove(gameObject);
            mParent = parent;
            if (parent != null) parent.Children.Add(this);
            else if (gameObject.IsScene) GameObject.Roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            gameObject.Sync();
        }

        public int GetSiblingIndex() => mParent == null ? GameObject.Roots.IndexOf(gameObject) : mParent.Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root is left where it is here; Unity reorders a root object among the scene's
            // roots.
            if (mParent == null) return;
            mParent.Children.Remove(this);
            mParent.Children.Insert(Math.Max(0, Math.Min(index, mParent.Children.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>
        /// Only direct children with exactly this name match here; Unity's Find also takes
        /// slash-separated paths to deeper descendants.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (var c in Children) if (c.name == n) return c;
            return null;
        }

        internal virtual void CopyLocal(Transform src)
        {
            mLocalPosition = src.mLocalPosition;
            mLocalRotation = src.mLocalRotation;
            mLocalScale = src.mLocalScale;
        }

        internal void ReplaceWith(Transform t)
        {
            t.CopyLocal(this);
            t.mParent = mParent;
            if (mParent != null) mParent.Children[mParent.Children.IndexOf(this)] = t;
            t.Children = Children;
            foreach (var c in Children) c.mParent = t;
            Children = new List<Transform>();
            mDestroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These values are stored independently here and never move the transform; in Unity they
        /// derive from one another and from the anchors, and they set the local position.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r)
            {
                anchoredPosition = r.anchoredPosition;
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                offsetMin = r.offsetMin;
                offsetMax = r.offsetMax;
            }
        }
    }
}
