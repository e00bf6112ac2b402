// A stand-in of Unity's engine for running the game's scripts here: the object registry, Instantiate
// and Destroy, message calls by reflection, and the plain player loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it makes prefabs, runs frames and prints the scene.
    /// </summary>
    public static class Engine
    {
        const BindingFlags k_Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static double s_FixedTimeLeft;

        internal static bool InFrame { get; private set; }

        /// <summary>
        /// A GameObject kept out of the scene: never started, updated, found or drawn, only cloned.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.m_Prefab = true;
            return prefab;
        }

        public static IEnumerable<GameObject> LiveObjects()
        {
            return s_Objects.Where(o => o.IsLive).ToList();
        }

        internal static void Register(GameObject gameObject)
        {
            s_Objects.Add(gameObject);
        }

        /// <summary>
        /// Runs one frame: pending Starts, the fixed steps that the accumulated time allows (each
        /// after pending Starts, followed by the physics step), Update, then pending destroys and a
        /// pending scene load.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            InFrame = true;
            Time.deltaTime = deltaTime;
            StartPending();
            s_FixedTimeLeft += deltaTime;
            // Unlike Unity, which caps the time counted per frame with Time.maximumDeltaTime, this
            // loop runs every fixed step the accumulated time allows, so a 0.2 s frame with
            // fixedDeltaTime 0.02 runs about ten FixedUpdates.
            while (s_FixedTimeLeft >= Time.fixedDeltaTime)
            {
                s_FixedTimeLeft -= Time.fixedDeltaTime;
                StartPending();
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                foreach (var body in Live<Rigidbody>())
                {
                    body.Step();
                }
            }
            Time.deltaTime = deltaTime;
            Broadcast("Update");
            // In Unity dspTime follows the audio hardware; here it moves only by each frame's
            // delta, after Update, so a clip scheduled during Update can already start in that
            // frame.
            AudioSource.Advance(deltaTime);
            InFrame = false;
            Input.EndFrame();
            foreach (var obj in s_PendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            s_PendingDestroy.Clear();
            SceneManager.LoadPending();
        }

        /// <summary>
        /// Empties the engine: every object, prefab, scene, input and clock starts anew.
        /// </summary>
        public static void Reset()
        {
            foreach (var gameObject in s_Objects.ToArray())
            {
                DestroyNow(gameObject);
            }
            s_PendingDestroy.Clear();
            s_FixedTimeLeft = 0;
            Time.fixedDeltaTime = 0.02f;
            Input.Reset();
            AudioSource.Reset();
            SceneManager.Reset();
        }

        /// <summary>
        /// The screen stand-in: one line per live GameObject, then the gizmo rays that each
        /// behaviour's OnDrawGizmos draws.
        /// </summary>
        public static void PrintScene(TextWriter writer)
        {
            writer.WriteLine("-- scene {0} --", SceneManager.GetActiveScene().buildIndex);
            foreach (var gameObject in LiveObjects())
            {
                var transform = gameObject.transform;
                var shows = gameObject.m_Components.Select(c => c.Describe()).Where(s => s != null);
                writer.WriteLine("{0} at {1} rot {2} scale {3} {4}", gameObject.name, Format(transform.position),
                    Format(transform.rotation.eulerAngles.z), Format(transform.localScale), string.Join(" ", shows));
            }
            Gizmos.s_Rays.Clear();
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                Call(behaviour, "OnDrawGizmos", new object[0]);
            }
            foreach (var ray in Gizmos.s_Rays)
            {
                writer.WriteLine("gizmo {0}", ray);
            }
        }

        internal static string Format(float value)
        {
            return Math.Round(value, 3).ToString(CultureInfo.InvariantCulture);
        }

        internal static string Format(Vector3 value)
        {
            return string.Format("({0}, {1}, {2})", Format(value.x), Format(value.y), Format(value.z));
        }

        internal static string Format(Color value)
        {
            return string.Format("rgba({0}, {1}, {2}, {3})", Format(value.r), Format(value.g), Format(value.b), Format(value.a));
        }

        /// <summary>
        /// Every component of type T on a live GameObject.
        /// </summary>
        public static List<T> Live<T>()
        {
            return LiveObjects().SelectMany(o => o.m_Components.OfType<T>()).ToList();
        }

        static void StartPending()
        {
            List<MonoBehaviour> pending;
            while ((pending = Live<MonoBehaviour>().Where(b => b.enabled && !b.m_Started).ToList()).Count > 0)
            {
                foreach (var behaviour in pending)
                {
                    behaviour.m_Started = true;
                    Call(behaviour, "Start", new object[0]);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                if (behaviour.m_Started && behaviour.enabled)
                {
                    Call(behaviour, message, new object[0]);
                }
            }
        }

        internal static void SendMessage(GameObject gameObject, string methodName, object[] args, SendMessageOptions options)
        {
            var received = false;
            foreach (var behaviour in gameObject.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                received |= Call(behaviour, methodName, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                // Unity reports this through its error log; this stub writes the line to standard
                // error.
                Console.Error.WriteLine("SendMessage {0} has no receiver!", methodName);
            }
        }

        /// <summary>
        /// Calls the method of that name whose parameters fit the arguments, found at any access level
        /// up the class chain; false when there is none.
        /// </summary>
        static bool Call(MonoBehaviour behaviour, string name, object[] args)
        {
            var key = behaviour.GetType().FullName + "." + name + "(" + (args.Length == 0 ? "" : args[0] == null ? "null" : args[0].GetType().FullName) + ")";
            MethodInfo method;
            if (!s_Methods.TryGetValue(key, out method))
            {
                for (var type = behaviour.GetType(); method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethods(k_Methods).FirstOrDefault(m => m.Name == name && Fits(m.GetParameters(), args));
                }
                s_Methods[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        static bool Fits(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
            {
                return false;
            }
            var type = args.Length == 0 ? null : parameters[0].ParameterType;
            return args.Length == 0 || (args[0] == null ? !type.IsValueType : type.IsInstanceOfType(args[0]));
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            // Unity always delays Object.Destroy until after the current frame's update loop; this
            // stub delays it only inside Frame and destroys at once otherwise.
            if (InFrame)
            {
                s_PendingDestroy.Add(obj);
            }
            else
            {
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            obj.m_Destroyed = true;
            var gameObject = obj as GameObject;
            if (!ReferenceEquals(gameObject, null))
            {
                foreach (var child in gameObject.transform.m_Children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var component in gameObject.m_Components)
                {
                    component.m_Destroyed = true;
                }
                gameObject.transform.parent = null;
                s_Objects.Remove(gameObject);
            }
            else if (obj is Component)
            {
                ((Component)obj).gameObject.m_Components.Remove((Component)obj);
            }
        }

        /// <summary>
        /// At a scene load: destroys every live root object that was not passed to DontDestroyOnLoad.
        /// </summary>
        internal static void DestroySceneObjects()
        {
            foreach (var gameObject in LiveObjects().Where(o => ReferenceEquals(o.transform.parent, null) && !o.m_DontDestroyOnLoad))
            {
                DestroyNow(gameObject);
            }
        }

        /// <summary>
        /// Clones the whole GameObject hierarchy of the original: the engine's components keep their
        /// state, scripts are new instances whose public serializable fields are copied, and references
        /// into the cloned hierarchy point to their clones.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var component = original as Component;
            var root = component != null ? component.gameObject : (GameObject)original;
            var clones = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CloneHierarchy(root, null, clones);
            copy.name = root.name + "(Clone)";
            foreach (var pair in clones.Where(p => p.Key is MonoBehaviour).ToList())
            {
                for (var type = pair.Key.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    // Only public fields are copied. Unity's Instantiate also copies private
                    // fields marked SerializeField and deep-copies serializable class fields,
                    // which here keep the new instance's own initial values.
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (Serialized(field.FieldType))
                        {
                            field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), clones));
                        }
                    }
                }
                ((MonoBehaviour)pair.Value).enabled = ((MonoBehaviour)pair.Key).enabled;
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            return clones[original];
        }

        static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> clones)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            clones[source] = copy;
            clones[source.transform] = copy.transform;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.parent = parent;
            foreach (var component in source.m_Components.Skip(1))
            {
                var clone = component is MonoBehaviour ? (Component)Activator.CreateInstance(component.GetType(), true) : component.CloneState();
                copy.Attach(clone);
                clones[component] = clone;
            }
            foreach (var child in source.transform.m_Children)
            {
                CloneHierarchy(child.gameObject, copy.transform, clones);
            }
            return copy;
        }

        static bool Serialized(Type type)
        {
            if (type.IsArray)
            {
                return Serialized(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serialized(type.GetGenericArguments()[0]);
            }
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
        }

        static object CopyValue(object value, Dictionary<Object, Object> clones)
        {
            Object clone;
            if (value is Object && clones.TryGetValue((Object)value, out clone))
            {
                return clone;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), clones), i);
                }
                return copy;
            }
            var list = value as IList;
            if (list != null)
            {
                var copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, clones));
                }
                return copy;
            }
            return value;
        }
    }
}
