// A stand-in of Unity's engine for running the game's scripts here: the base of every engine object.
namespace UnityEngine
{
    /// <summary>
    /// An engine object. A destroyed one compares equal to null and converts to false, as in Unity.
    /// </summary>
    public class Object
    {
        internal bool m_Destroyed;

        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// Clones the original's whole GameObject with its children into the active scene; given a
        /// component, returns the clone's matching component. Start is not called here.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation);
        }

        /// <summary>
        /// Takes effect at the end of the current frame, or at once outside a frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var component = target as Component;
            var gameObject = component != null ? component.gameObject : (GameObject)target;
            gameObject.m_DontDestroyOnLoad = true;
        }

        static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            return IsNull(x) ? IsNull(y) : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public enum HideFlags
    {
        DontSave = 52
    }
}
