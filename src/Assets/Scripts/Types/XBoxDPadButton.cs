namespace Assets.Scripts.Types
{
    /// <summary>
    /// Virtual buttons built from the DPadX and DPadY axes.
    /// </summary>
    public enum XBoxDPadButton
    {
        // Four directions of the DPad on the left of the front of the Controller
        Left,
        Right,
        Up,
        Down
    }
}
