namespace Assets.Scripts.Types
{
    /// <summary>
    /// The order here is not used; names come from GetXBoxAxisName.
    /// </summary>
    public enum XBoxAxis
    {
        // Left Stick of the Controller
        LeftStickX,
        LeftStickY,

        // Right Stick of the Controller 
        RightStickX,
        RightStickY,

        // DPAD is on the left of the Controller
        DPadX,
        DPadY,

        // Triggers are on the back handles of the Controller
        LeftTrigger,
        RightTrigger,
    }
}
