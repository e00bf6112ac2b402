/*
 * A serializable UnityEvent that carries the controller, its input source and the button pressed.
 */
using System;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Types;
using UnityEngine.Events;

namespace Assets.Scripts.Events
{
    [Serializable]
    public class XBoxButtonEvent : UnityEvent<IXBoxController, InputSource, XBoxButton>
    {
    }
}
