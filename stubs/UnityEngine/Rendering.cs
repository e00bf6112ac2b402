// A stand-in of Unity's engine for running the game's scripts here: no renderer is rebuilt. These
// components hold what they would draw, and the scene print shows it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// A plain field in this stub: reading it returns the assigned material itself, whereas
        /// Unity's Renderer.material copies the shared material for this renderer on first access.
        /// </summary>
        public Material material;

        internal override string Describe()
        {
            return material == null ? null : material.Describe();
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;

        internal override string Describe()
        {
            return "sprite " + Engine.Format(color);
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        internal override Component CloneState()
        {
            var clone = (LineRenderer)base.CloneState();
            clone.m_Positions = (Vector3[])m_Positions.Clone();
            return clone;
        }

        internal override string Describe()
        {
            return "line " + string.Join(" to ", m_Positions.Select(p => Engine.Format(p)));
        }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;

        internal override string Describe()
        {
            return string.Format("text \"{0}\" {1}", text, Engine.Format(color));
        }
    }

    /// <summary>
    /// A blank placeholder shader asset that the host registers by name.
    /// </summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly List<string> s_PropertyNames = new List<string>();

        public static Shader Register(string name)
        {
            var shader = new Shader { name = name };
            s_Shaders[name] = shader;
            return shader;
        }

        /// <summary>
        /// A shader the host registered, or null.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            s_Shaders.TryGetValue(name, out shader);
            return shader;
        }

        /// <summary>
        /// One stable id per property name.
        /// </summary>
        public static int PropertyToID(string name)
        {
            if (!s_PropertyNames.Contains(name))
            {
                s_PropertyNames.Add(name);
            }
            // Here the ids are list indexes counted from 0 in the order names are first asked for;
            // Unity's ids are arbitrary numbers that can change between runs.
            return s_PropertyNames.IndexOf(name);
        }

        internal static string PropertyName(int id)
        {
            return s_PropertyNames[id];
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            name = shader.name;
        }

        public void SetFloat(int nameID, float value)
        {
            m_Floats[nameID] = value;
        }

        public float GetFloat(int nameID)
        {
            float value;
            m_Floats.TryGetValue(nameID, out value);
            return value;
        }

        internal string Describe()
        {
            return "material " + name + string.Concat(m_Floats.Select(p => " " + Shader.PropertyName(p.Key) + "=" + Engine.Format(p.Value)));
        }
    }

    /// <summary>
    /// Records each ray with its colour for the scene print.
    /// </summary>
    public static class Gizmos
    {
        internal static readonly List<string> s_Rays = new List<string>();

        public static Color color = Color.white;

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
            s_Rays.Add(string.Format("ray from {0} along {1} {2}", Engine.Format(from), Engine.Format(direction), Engine.Format(color)));
        }
    }
}
