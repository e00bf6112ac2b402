/*
 * A serializable UnityEvent that carries the controller, its input source and the D-pad direction
 * pressed.
 */
using System;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Types;
using UnityEngine.Events;

namespace Assets.Scripts.Events
{
    [Serializable]
    public class XBoxDPadButtonEvent : UnityEvent<IXBoxController, InputSource, XBoxDPadButton>
    {
    }
}
