/*
 * Unity component that polls Unity's Input every frame for one controller's eight buttons and
 * D-pad and turns changes in their held state into down and up events. Each Input name is a prefix
 * chosen by SourceOfInput plus a fixed suffix, so one class serves every joystick and keyboard
 * source. Start seeds two dictionaries of previous states, and Update then compares the current
 * state against them for every button and D-pad direction. Each change sets HasReceivedInput,
 * stores the new state and invokes the matching event with this controller, its source and the
 * button. The two D-pad axes become four virtual buttons through Settings.DPadButtonTolerance.
 */
using Assets.Scripts;
using Assets.Scripts.Events;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Types;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
    public class XBoxController : MonoBehaviour, IXBoxController
    {
        /// <summary>
        /// Backing store for PlayerId; the class itself never reads it, so it only carries whatever
        /// id the owner assigns.
        /// </summary>
        public Guid _PlayerId;
        /// <summary>
        /// Chooses the prefix for every button and axis name this controller queries, so changing
        /// it at run time switches which device is polled on the next frame.
        /// </summary>
        public InputSource _SourceOfInput;

        /// <summary>
        /// Turns true on the first detected press or release and is never cleared by this class;
        /// only the setter can reset it.
        /// </summary>
        private bool _HasReceivedInput;

        /// <summary>
        /// The events are created when the component is constructed, so Invoke has an instance to
        /// call even when nobody has subscribed.
        /// </summary>
        public XBoxButtonEvent _XBoxButtonDown = new XBoxButtonEvent();
        public XBoxButtonEvent _XBoxButtonUp = new XBoxButtonEvent();

        public XBoxDPadButtonEvent _XBoxDPadButtonDown = new XBoxDPadButtonEvent();
        public XBoxDPadButtonEvent _XBoxDPadButtonUp = new XBoxDPadButtonEvent();

        /// <summary>
        /// Last seen held state of each button. Every key that Update reads must already be
        /// present, because the dictionary indexer throws KeyNotFoundException for a missing key;
        /// Start adds all eight.
        /// </summary>
        protected Dictionary<XBoxButton, bool> _PreviousButtonUpDownState = new Dictionary<XBoxButton, bool>();
        /// <summary>
        /// Last seen pressed state of each D-pad direction, seeded for all four directions in Start
        /// under the same rule.
        /// </summary>
        protected Dictionary<XBoxDPadButton, bool> _PreviousDPadButtonUpDownState = new Dictionary<XBoxDPadButton, bool>();

        #region IXBoxController
        public bool HasReceivedInput
        {
            get
            {
                return this._HasReceivedInput;
            }
            set
            {
                this._HasReceivedInput = value;
            }
        }

        public Guid PlayerId
        {
            get
            {
                return this._PlayerId;
            }
            set
            {
                this._PlayerId = value;
            }
        }

        public InputSource SourceOfInput
        {
            get
            {
                return this._SourceOfInput;
            }
            set
            {
                this._SourceOfInput = value;
            }
        }

        /// <summary>
        /// Recomputed from _SourceOfInput on every read, e.g. Joystick2 gives "J2_"; it returns
        /// null while the source is Unknown.
        /// </summary>
        public string SourceOfInputShortString
        {
            get
            {
                return GetXBoxJoystickPrefix();
            }
        }

        /// <summary>
        /// Invoked with this controller, its SourceOfInput and the button on a press. Assigning a
        /// new instance through the setter drops every listener attached to the old one.
        /// </summary>
        public XBoxButtonEvent XBoxButtonDown
        {
            get
            {
                return this._XBoxButtonDown;
            }
            set
            {
                this._XBoxButtonDown = value;
            }
        }

        /// <summary>
        /// Invoked with the same three arguments when a tracked button goes from held to released.
        /// </summary>
        public XBoxButtonEvent XBoxButtonUp
        {
            get
            {
                return this._XBoxButtonUp;
            }
            set
            {
                this._XBoxButtonUp = value;
            }
        }

        /// <summary>
        /// Invoked on the frame a D-pad direction crosses the tolerance; the event is raised
        /// through the backing field, which is the same instance this property returns.
        /// </summary>
        public XBoxDPadButtonEvent XBoxDPadButtonDown
        {
            get
            {
                return this._XBoxDPadButtonDown;
            }
            set
            {
                this._XBoxDPadButtonDown = value;
            }
        }

        /// <summary>
        /// Invoked when a D-pad direction falls back inside the tolerance.
        /// </summary>
        public XBoxDPadButtonEvent XBoxDPadButtonUp
        {
            get
            {
                return this._XBoxDPadButtonUp;
            }
            set
            {
                this._XBoxDPadButtonUp = value;
            }
        }

        /// <summary>
        /// Despite its name this reports the held level, not the press edge;
        /// FireXBoxButtonUpDownEventsIfNeeded builds the edges by comparing levels across frames.
        /// </summary>
        public bool GetButtonDown(XBoxButton xboxButton)
        {
            // Input.GetButton stays true while the button is held, so the tracked state turns
            // false only on release.
            return Input.GetButton(GetXBoxButtonName(xboxButton));
        }

        /// <summary>
        /// Unity's Input.GetButtonUp is true only in the frame of release; the per-frame polling in
        /// Update does not use this method.
        /// </summary>
        public bool GetButtonUp(XBoxButton xboxButton)
        {
            return Input.GetButtonUp(GetXBoxButtonName(xboxButton));
        }

        /// <summary>
        /// Builds the Input Manager axis name from the prefix and a fixed suffix, e.g. Joystick1
        /// with DPadX gives "J1_DPAD_X". Input.GetAxis raises an error for a name the project's
        /// Input Manager does not define, so these suffixes must match the configured axes for
        /// every prefix.
        /// </summary>
        public string GetXBoxAxisName(XBoxAxis xBoxAxis)
        {
            string prefix = GetXBoxJoystickPrefix();

            switch (xBoxAxis)
            {
                case XBoxAxis.DPadX:
                    return prefix + "DPAD_X";

                case XBoxAxis.DPadY:
                    return prefix + "DPAD_Y";

                case XBoxAxis.LeftStickX:
                    return prefix + "LEFTSTICK_X";

                case XBoxAxis.LeftStickY:
                    return prefix + "LEFTSTICK_Y";

                case XBoxAxis.RightStickX:
                    return prefix + "RIGHTSTICK_X";

                case XBoxAxis.RightStickY:
                    return prefix + "RIGHTSTICK_Y";

                case XBoxAxis.LeftTrigger:
                    return prefix + "LEFTTRIGGER";

                case XBoxAxis.RightTrigger:
                    return prefix + "RIGHTTRIGER";

                // Reached only for a value outside the declared enum members.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the button name the same way, e.g. Keyboard1 with Start gives "K1_BUTTON_START".
        /// With an Unknown source the prefix is null, and C# concatenation treats null as empty,
        /// giving just "BUTTON_START".
        /// </summary>
        public string GetXBoxButtonName(XBoxButton xBoxButton)
        {
            string prefix = GetXBoxJoystickPrefix();

            switch (xBoxButton)
            {
                case XBoxButton.A:
                    return prefix + "BUTTON_A";

                case XBoxButton.B:
                    return prefix + "BUTTON_B";

                case XBoxButton.Back:
                    return prefix + "BUTTON_BACK";

                case XBoxButton.LB:
                    return prefix + "BUTTON_LB";

                case XBoxButton.RB:
                    return prefix + "BUTTON_RB";

                case XBoxButton.Start:
                    return prefix + "BUTTON_START";

                case XBoxButton.X:
                    return prefix + "BUTTON_X";

                case XBoxButton.Y:
                    return prefix + "BUTTON_Y";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Edge detector for one button: it fires only when the held level differs from the stored
        /// one, so a press held over many frames gives exactly one Down and one Up. For levels
        /// false, true, true, false over four frames, Down fires in frame 2 and Up in frame 4.
        /// </summary>
        protected void FireXBoxButtonUpDownEventsIfNeeded(XBoxButton xboxButton)
        {
            bool currentDownState = GetButtonDown(xboxButton);

            // If the button's been pressed/released
            if (_PreviousButtonUpDownState[xboxButton] != currentDownState)
            {
                // Set before the event is raised, so listeners already see HasReceivedInput as
                // true.
                this._HasReceivedInput = true;
                // Stored before invoking, so the next frame compares against this value even if a
                // listener throws.
                _PreviousButtonUpDownState[xboxButton] = currentDownState;

                // Fire a Pressed event
                if (currentDownState)
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Down! SourceOfInput {0}, XBoxButton {1}, NameOfInput {2}.",
                            this.SourceOfInput,
                            xboxButton,
                            this.GetXBoxButtonName(xboxButton)
                            ));
                    }
                    // The controller passes itself, so one handler can serve several controllers
                    // and tell them apart by the sender or the source.
                    this.XBoxButtonDown.Invoke(this, this.SourceOfInput, xboxButton);
                }
                else  // Fire a Released event
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Up! SourceOfInput {0}, XBoxButton {1}, NameOfInput {2}.",
                            this.SourceOfInput,
                            xboxButton,
                            this.GetXBoxButtonName(xboxButton)
                            ));
                    }
                    this.XBoxButtonUp.Invoke(this, this.SourceOfInput, xboxButton);
                }
            }
        }

        /// <summary>
        /// Reads both D-pad axes once per call, turns them into four pressed flags, and runs the
        /// same change-detect-store-invoke sequence for each direction. The two directions of one
        /// axis can never both be pressed, but a diagonal can press one horizontal and one vertical
        /// direction together, giving two Down events in the same frame.
        /// </summary>
        protected void FireXBoxDPadButtonUpDownEventsIfNeeded()
        {
            float dpadLeftRight = Input.GetAxis(GetXBoxAxisName(XBoxAxis.DPadX));
            float dpadUpDown = Input.GetAxis(GetXBoxAxisName(XBoxAxis.DPadY));

            // A DPad direction counts as pressed once its axis passes the tolerance, otherwise released
            bool leftButtonState = dpadLeftRight < -Settings.DPadButtonTolerance;
            // The comparisons are strict. With the default tolerance of 0.25, DPadX at -0.6
            // presses Left, 0.1 presses nothing, and exactly 0.25 still counts as released.
            bool rightButtonState = dpadLeftRight > Settings.DPadButtonTolerance;
            bool upButtonState = dpadUpDown > Settings.DPadButtonTolerance;
            bool downButtonState = dpadUpDown < -Settings.DPadButtonTolerance;

            // Left
            if (_PreviousDPadButtonUpDownState[XBoxDPadButton.Left] != leftButtonState)
            {
                // The four direction blocks repeat the same steps, so a change to event order or
                // logging has to be made in all of them.
                this._HasReceivedInput = true;
                _PreviousDPadButtonUpDownState[XBoxDPadButton.Left] = leftButtonState;

                // Fire a Pressed event
                if (leftButtonState)
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Down! SourceOfInput {0}, XBoxDPadButton {1}, NameOfAxis {2}, Value {3}.",
                            this.SourceOfInput,
                            XBoxDPadButton.Left,
                            this.GetXBoxAxisName(XBoxAxis.DPadX),
                            dpadLeftRight
                            ));
                    }
                    // The event carries the virtual direction, not the raw axis value, which
                    // appears only in the verbose log.
                    _XBoxDPadButtonDown.Invoke(this, this.SourceOfInput, XBoxDPadButton.Left);
                }
                else  // Fire a Released event
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Up! SourceOfInput {0}, XBoxDPadButton {1}, NameOfAxis {2}, Value {3}.",
                            this.SourceOfInput,
                            XBoxDPadButton.Left,
                            this.GetXBoxAxisName(XBoxAxis.DPadX),
                            dpadLeftRight
                            ));
                    }
                    _XBoxDPadButtonUp.Invoke(this, this.SourceOfInput, XBoxDPadButton.Left);
                }
            }

            // Right
            if (_PreviousDPadButtonUpDownState[XBoxDPadButton.Right] != rightButtonState)
            {
                // Same handling as Left, driven by the positive side of the horizontal axis.
                this._HasReceivedInput = true;
                _PreviousDPadButtonUpDownState[XBoxDPadButton.Right] = rightButtonState;

                // Fire a Pressed event
                if (rightButtonState)
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Down! SourceOfInput {0}, XBoxDPadButton {1}, NameOfAxis {2}, Value {3}.",
                            this.SourceOfInput,
                            XBoxDPadButton.Right,
                            this.GetXBoxAxisName(XBoxAxis.DPadX),
                            dpadLeftRight
                            ));
                    }
                    _XBoxDPadButtonDown.Invoke(this, this.SourceOfInput, XBoxDPadButton.Right);
                }
                else  // Fire a Released event
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Up! SourceOfInput {0}, XBoxDPadButton {1}, NameOfAxis {2}, Value {3}.",
                            this.SourceOfInput,
                            XBoxDPadButton.Right,
                            this.GetXBoxAxisName(XBoxAxis.DPadX),
                            dpadLeftRight
                            ));
                    }
                    _XBoxDPadButtonUp.Invoke(this, this.SourceOfInput, XBoxDPadButton.Right);
                }
            }

            
            // Up
            if (_PreviousDPadButtonUpDownState[XBoxDPadButton.Up] != upButtonState)
            {
                // Up uses the positive side of DPadY and Down the negative side; the sign
                // convention comes from the configured axis.
                this._HasReceivedInput = true;
                _PreviousDPadButtonUpDownState[XBoxDPadButton.Up] = upButtonState;

                // Fire a Pressed event
                if (upButtonState)
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Down! SourceOfInput {0}, XBoxDPadButton {1}, NameOfAxis {2}, Value {3}.",
                            this.SourceOfInput,
                            XBoxDPadButton.Up,
                            this.GetXBoxAxisName(XBoxAxis.DPadY),
                            dpadUpDown
                            ));
                    }
                    _XBoxDPadButtonDown.Invoke(this, this.SourceOfInput, XBoxDPadButton.Up);
                }
                else  // Fire a Released event
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Up! SourceOfInput {0}, XBoxDPadButton {1}, NameOfAxis {2}, Value {3}.",
                            this.SourceOfInput,
                            XBoxDPadButton.Up,
                            this.GetXBoxAxisName(XBoxAxis.DPadY),
                            dpadUpDown
                            ));
                    }
                    _XBoxDPadButtonUp.Invoke(this, this.SourceOfInput, XBoxDPadButton.Up);
                }
            }

            // Down
            if (_PreviousDPadButtonUpDownState[XBoxDPadButton.Down] != downButtonState)
            {
                // Same handling as Up, driven by the negative side of the vertical axis.
                this._HasReceivedInput = true;
                _PreviousDPadButtonUpDownState[XBoxDPadButton.Down] = downButtonState;

                // Fire a Pressed event
                if (downButtonState)
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Down! SourceOfInput {0}, XBoxDPadButton {1}, NameOfAxis {2}, Value {3}.",
                            this.SourceOfInput,
                            XBoxDPadButton.Down,
                            this.GetXBoxAxisName(XBoxAxis.DPadY),
                            dpadUpDown
                            ));
                    }
                    _XBoxDPadButtonDown.Invoke(this, this.SourceOfInput, XBoxDPadButton.Down);
                }
                else  // Fire a Released event
                {
                    if (Settings.VerboseXBoxContollerLogging)
                    {
                        Debug.Log(string.Format("Up! SourceOfInput {0}, XBoxDPadButton {1}, NameOfAxis {2}, Value {3}.",
                            this.SourceOfInput,
                            XBoxDPadButton.Down,
                            this.GetXBoxAxisName(XBoxAxis.DPadY),
                            dpadUpDown
                            ));
                    }
                    _XBoxDPadButtonUp.Invoke(this, this.SourceOfInput, XBoxDPadButton.Down);
                }
            }
        }
        #endregion


        /// <summary>
        /// Maps the input source to the name prefix shared by all of this controller's buttons and
        /// axes. It is virtual, so a subclass can change how sources map to names. Unknown and any
        /// undeclared value give null.
        /// </summary>
        protected virtual string GetXBoxJoystickPrefix()
        {
            string xBoxJoystickPrefix = string.Empty;

            switch (_SourceOfInput)
            {
                case InputSource.Joystick1:
                    xBoxJoystickPrefix = "J1_";
                    break;
                case InputSource.Joystick2:
                    xBoxJoystickPrefix = "J2_";
                    break;
                case InputSource.Joystick3:
                    xBoxJoystickPrefix = "J3_";
                    break;
                case InputSource.Joystick4:
                    xBoxJoystickPrefix = "J4_";
                    break;
                case InputSource.Keyboard1:
                    xBoxJoystickPrefix = "K1_";
                    break;
                case InputSource.Keyboard2:
                    xBoxJoystickPrefix = "K2_";
                    break;
                default:
                    xBoxJoystickPrefix = null;
                    break;
            }
            return xBoxJoystickPrefix;
        }

        /// <summary>
        /// Polls every button and then the D-pad once per frame. Because the loop walks
        /// Enum.GetValues, a new XBoxButton member also needs a seed in Start and a case in
        /// GetXBoxButtonName.
        /// </summary>
        protected virtual void Update()
        {
            // Handle state changes to buttons and DPad
            foreach (XBoxButton xboxButton in Enum.GetValues(typeof(XBoxButton)))
            {
                FireXBoxButtonUpDownEventsIfNeeded(xboxButton);
            }
            FireXBoxDPadButtonUpDownEventsIfNeeded();
        }

        /// <summary>
        /// Every button and direction starts as released, so one already held when the component
        /// starts fires a Down event on the first Update.
        /// </summary>
        void Start()
        {
            this._PreviousButtonUpDownState.Add(XBoxButton.A, false);
            this._PreviousButtonUpDownState.Add(XBoxButton.B, false);
            this._PreviousButtonUpDownState.Add(XBoxButton.Back, false);
            this._PreviousButtonUpDownState.Add(XBoxButton.LB, false);
            this._PreviousButtonUpDownState.Add(XBoxButton.RB, false);
            this._PreviousButtonUpDownState.Add(XBoxButton.Start, false);
            this._PreviousButtonUpDownState.Add(XBoxButton.X, false);
            this._PreviousButtonUpDownState.Add(XBoxButton.Y, false);

            this._PreviousDPadButtonUpDownState.Add(XBoxDPadButton.Up, false);
            this._PreviousDPadButtonUpDownState.Add(XBoxDPadButton.Down, false);
            this._PreviousDPadButtonUpDownState.Add(XBoxDPadButton.Left, false);
            this._PreviousDPadButtonUpDownState.Add(XBoxDPadButton.Right, false);
        }

    }
}
