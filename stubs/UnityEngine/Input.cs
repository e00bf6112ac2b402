// A stand-in of Unity's engine for running the game's scripts here: the input devices. The host feeds
// buttons, keys and axes by their virtual names, standing in for the input settings and the devices.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        UpArrow,
        DownArrow
    }

    public static class Input
    {
        static readonly HashSet<string> s_Held = new HashSet<string>();
        static readonly HashSet<string> s_Released = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        /// <summary>
        /// True while the button is held.
        /// </summary>
        public static bool GetButton(string buttonName)
        {
            return s_Held.Contains(buttonName);
        }

        /// <summary>
        /// True only in the frame the button was released.
        /// </summary>
        public static bool GetButtonUp(string buttonName)
        {
            return s_Released.Contains(buttonName);
        }

        /// <summary>
        /// The value the host holds for that axis, 0 when never set.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            s_Axes.TryGetValue(axisName, out value);
            return value;
        }

        /// <summary>
        /// True while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key.ToString());
        }

        /// <summary>
        /// The host presses (down) or releases a button, or a key by its KeyCode name, before a frame.
        /// </summary>
        public static void SetButton(string name, bool down)
        {
            if (down)
            {
                s_Held.Add(name);
            }
            else if (s_Held.Remove(name))
            {
                s_Released.Add(name);
            }
        }

        public static void SetAxis(string name, float value)
        {
            s_Axes[name] = value;
        }

        internal static void EndFrame()
        {
            s_Released.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear();
            s_Axes.Clear();
        }
    }
}
