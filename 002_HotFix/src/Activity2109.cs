/// <summary>
/// Activity 2109 constants: the key pools in the order they are used (ActInfo_2109.GetCurrentPoolType).
/// </summary>
public static class Activity2109
{
    public static class KeyPoolType
    {
        public const int FreePool = 1;
        public const int PersonalPool = 2;
    }
}
