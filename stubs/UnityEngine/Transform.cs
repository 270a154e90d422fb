// Stand-in for the Unity engine: Transform (local and world pose, hierarchy, directions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 mLocalPosition;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition { get => mLocalPosition; set => mLocalPosition = value; }
        public Quaternion localRotation { get => mLocalRotation; set => mLocalRotation = value; }
        public Vector3 localScale { get => mLocalScale; set => mLocalScale = value; }

        public Vector3 position
        {
            get => mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition);
            set => mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation;
            set => mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }
        /// <summary>
        /// This is the product of the local scales along the chain, with rotation ignored; Unity
        /// also accounts for a rotated parent whose scale is not uniform.
        /// </summary>
        public Vector3 lossyScale => mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
            return mParent == null ? inParent : mParent.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (mParent != null) p = mParent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition);
            return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        /// <summary>Turns by the Euler angles about its own axes.</summary>
        public void Rotate(Vector3 eulers) { mLocalRotation = mLocalRotation * Quaternion.Euler(eulers); }

        // ---- hierarchy ----
        public Transform parent { get => mParent; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];
        public IEnumerator GetEnumerator() => mChildren.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>Moves under p (null: to the scene root); keeps the world pose unless worldPositionStays is false.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            // There is no check that p lies below this transform, whereas Unity refuses such a
            // parent with an error.
            if (p == mParent) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            if (mParent != null) mParent.mChildren.Remove(this);
            else EngineLoop.SceneRoots.Remove(gameObject);
            mParent = p;
            if (p != null) p.mChildren.Add(this);
            else EngineLoop.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineLoop.Refresh(gameObject);
        }
    }
}
