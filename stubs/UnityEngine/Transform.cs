// Stand-in for the Unity engine: Transform, a parent/child hierarchy of local position, rotation
// and scale. Scale is taken axis by axis (no skew), as the stand-in's boxes are axis-aligned.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Only position and rotation are carried across, so the world scale can change; Unity's
        /// SetParent(Transform) also adjusts localScale to keep the world scale where it can.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 position = this.position;
            Quaternion rotation = this.rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                if (newParent.gameObject.isPrefab) World.MarkPrefab(gameObject);
            }
            this.position = position;
            this.rotation = rotation;
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string name)
        {
            Transform found = this;
            foreach (string part in name.Split('/'))
            {
                found = found.children.Find(c => c.name == part && !c.destroyed);
                if (found == null) return null;
            }
            return found;
        }

        public Transform FindChild(string name) { return Find(name); }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        /// <summary>Setting it turns the object by the shortest arc from world up to the value.</summary>
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set
            {
                Vector3 to = value.normalized, axis = Vector3.Cross(Vector3.up, to);
                float angle = (float)(System.Math.Acos(Mathf.Clamp(Vector3.Dot(Vector3.up, to), -1, 1)) * 180 / System.Math.PI);
                float half = angle * Mathf.PI / 360, s = Mathf.Sin(half);
                Vector3 a = axis.magnitude > 1e-5f ? axis.normalized : Vector3.right;
                rotation = new Quaternion(a.x * s, a.y * s, a.z * s, Mathf.Cos(half));
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(scale.x == 0 ? 0 : local.x / scale.x, scale.y == 0 ? 0 : local.y / scale.y, scale.z == 0 ? 0 : local.z / scale.z);
        }
    }
}
