/*
 * Input devices; XBoxController maps each non-Unknown value to a name prefix.
 */
namespace Assets.Scripts.Types
{
    public enum InputSource
    {
        Unknown = 0,
        Joystick1,
        Joystick2,
        Joystick3,
        Joystick4,
        Keyboard1,
        Keyboard2
    }
}
