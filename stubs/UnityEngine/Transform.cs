// Stand-in for the Unity engine: the Transform hierarchy. Each transform keeps its local pose; world
// poses are worked out through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => m_parent; set => SetParent(value); }
        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>With worldPositionStays the world pose is kept, else the local pose.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            if (m_parent != parent)
            {
                m_parent?.m_children.Remove(this);
                m_parent = parent;
                parent?.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent is null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            Engine.AwakeTree(gameObject);
        }

        public Transform root => m_parent is null ? this : m_parent.root;
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];

        public Vector3 position
        {
            get => m_parent is null ? localPosition : m_parent.TransformPoint(localPosition);
            set => localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent is null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        /// <summary>
        /// Read-only here; Unity's Transform also lets localEulerAngles be set.
        /// </summary>
        public Vector3 localEulerAngles => localRotation.eulerAngles;

        internal Vector3 lossyScale => m_parent is null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        /// <summary>Turns about the object's own axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return m_parent is null ? p : m_parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_parent is null ? point : m_parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }
}
