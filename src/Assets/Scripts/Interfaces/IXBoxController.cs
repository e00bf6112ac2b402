/*
 * Describes one input source: its player id, its InputSource and short prefix string, a flag for
 * input received, and down and up events for buttons and D-pad directions.
 */
using Assets.Scripts.Events;
using Assets.Scripts.Types;
using System;

namespace Assets.Scripts.Interfaces
{
    public interface IXBoxController
    {
        bool HasReceivedInput { get; set; }
        Guid PlayerId { get;  set; }
        InputSource SourceOfInput { get;  set; }
        string SourceOfInputShortString { get; }

        XBoxButtonEvent XBoxButtonDown { get; set; }
        XBoxButtonEvent XBoxButtonUp { get; set; }
        XBoxDPadButtonEvent XBoxDPadButtonDown { get; set; }
        XBoxDPadButtonEvent XBoxDPadButtonUp { get; set; }
    }
}
