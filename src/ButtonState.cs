/// <summary>
/// Three button states, Idle, Pressed and Disabled, with Idle as the zero default.
/// </summary>
public enum ButtonState
{
    Idle,
    Pressed,
    Disabled,
}
