// A stand-in of Unity's engine for running the game's scripts here: position, rotation, scale and the
// parent-child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Positions are world positions. Moving a transform moves its children by the same amount; a
    /// child given a parent keeps its own position.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        Transform m_Parent;
        Vector3 m_Position;

        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get
            {
                return m_Position;
            }
            set
            {
                var delta = value - m_Position;
                m_Position = value;
                foreach (var child in m_Children)
                {
                    child.position += delta;
                }
            }
        }

        public Transform parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                if (!ReferenceEquals(m_Parent, null))
                {
                    m_Parent.m_Children.Remove(this);
                }
                m_Parent = value;
                if (!ReferenceEquals(value, null))
                {
                    value.m_Children.Add(this);
                }
            }
        }

        internal Transform Root()
        {
            return ReferenceEquals(m_Parent, null) ? this : m_Parent.Root();
        }
    }
}
