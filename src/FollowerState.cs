/// <summary>
/// Internal follower states: approaching, an idle in, loop and out sequence, and waiting.
/// </summary>
internal enum FollowerState
{
    Approaching,
    IdleIn,
    IdleLoop,
    IdleOut,
    WaitingForTarget
}
