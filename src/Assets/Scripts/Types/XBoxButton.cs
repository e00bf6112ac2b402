namespace Assets.Scripts.Types
{
    /// <summary>
    /// Every value is polled each frame and needs a Start entry and a name case.
    /// </summary>
    public enum XBoxButton
    {
        // Four main buttons on the front right of the Controller
        A,
        B,
        X,
        Y,

        // Bumper buttons on the top back of the Controller
        LB,
        RB,

        // Back and Start buttons on the front center of the Controller
        Back,
        Start,
    }
}
