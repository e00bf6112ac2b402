// A stand-in of Unity's engine for running the game's scripts here: events with listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEvent<T0, T1, T2>
    {
        readonly List<UnityAction<T0, T1, T2>> m_Listeners = new List<UnityAction<T0, T1, T2>>();

        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            m_Listeners.Add(call);
        }

        /// <summary>
        /// Calls each listener once, in the order they were added.
        /// </summary>
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (var listener in m_Listeners.ToArray())
            {
                listener(arg0, arg1, arg2);
            }
        }
    }
}
