/// <summary>
/// Values that go to and come from the server as numbers.
/// </summary>
public static class TrOneConst
{
    public enum TrueFalse
    {
        False = 0,
        True = 1,
    }
}
