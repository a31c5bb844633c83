/// <summary>
/// Single-method contract for broadcasting a time-limit event when asked.
/// </summary>
internal interface ILimitTsChangeEventChecker {
    void BroadcastTimeLimitEvent();
}
