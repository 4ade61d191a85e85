// Stand-in for the Unity engine: transforms with a parent chain (no engine code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion unitRot = Quaternion.identity;
        // Kept of unit length when set, as the engine keeps it.
        Quaternion localRot
        {
            get { return unitRot; }
            set { unitRot = Quaternion.Normalize(value); }
        }
        Vector3 localScl = Vector3.one;

        internal Transform root() { return parentTransform == null ? this : parentTransform.root(); }

        internal Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }
        Vector3 TransformPoint(Vector3 local) { return position + rotation * Vector3.Scale(lossyScale, local); }
        Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 p = Quaternion.Inverse(rotation) * (world - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                localScl = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            Host.Reparented(gameObject);
        }

        // Direct children only, inactive ones too.
        public Transform Find(string name)
        {
            foreach (Transform child in children)
            {
                // A name with '/' is compared as it stands, while Unity's Transform.Find follows
                // it as a path down through the children.
                if (!child.destroyed && child.gameObject.name == name) return child;
            }
            return null;
        }

        /// <summary>
        /// Walks a copy of the children, so reparenting during the loop does not change it; Unity's
        /// enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        // Set by the host that builds the scene (the engine's layout is not rebuilt).
        public Rect rect { get; set; }
        /// <summary>
        /// Unity's anchoredPosition is a Vector2 measured from the anchors; this stub returns
        /// localPosition's x and y with z zero and ignores anchors.
        /// </summary>
        public Vector3 anchoredPosition
        {
            get { return new Vector3(localPosition.x, localPosition.y, 0); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = WorldCorner(r.x, r.y);
            fourCornersArray[1] = WorldCorner(r.x, r.y + r.height);
            fourCornersArray[2] = WorldCorner(r.x + r.width, r.y + r.height);
            fourCornersArray[3] = WorldCorner(r.x + r.width, r.y);
        }
        Vector3 WorldCorner(float x, float y) { return position + rotation * Vector3.Scale(lossyScale, new Vector3(x, y, 0)); }
    }
}
