// A stand-in of Unity's engine for running the game's scripts here: GameObjects and their components.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    /// <summary>
    /// A named, tagged holder of components, always with a Transform first. A new one is live in the
    /// active scene unless it is a prefab or sits under one.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Prefab;
        internal bool m_DontDestroyOnLoad;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        internal bool IsLive
        {
            get { return !m_Destroyed && !transform.Root().gameObject.m_Prefab; }
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Looks at this object first, then its children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(m_Components.OfType<T>());
            foreach (var child in transform.m_Children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.SendMessage(this, methodName, new object[0], options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.SendMessage(this, methodName, new[] { value }, options);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.LiveObjects().FirstOrDefault(o => o.tag == tag);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObject.SendMessage(methodName, value, options);
        }

        /// <summary>
        /// The engine's own components keep their state in a clone; scripts are made afresh instead.
        /// </summary>
        internal virtual Component CloneState()
        {
            return (Component)MemberwiseClone();
        }

        /// <summary>
        /// What the component shows on the screen stand-in's scene print, or null.
        /// </summary>
        internal virtual string Describe()
        {
            return null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// The base of every script. The engine calls its messages (Start, FixedUpdate, Update,
    /// OnDrawGizmos) by reflection, at any access level.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
    }
}
