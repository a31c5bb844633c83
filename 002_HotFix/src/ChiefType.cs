/// <summary>
/// 军团长类型
/// </summary>
public static class ChiefType
{    
    //没有军团长
    public const int NONE= 0;
    //司令
    public const int COMMANDER= 1;
    //副司令
    public const int VICE_COMMANDER= 2;
    //上将
    public const int GENERAL= 3;
    //中校
    public const int COLONEL= 4;
    //军团长
    public const int ARMY_GOD= 5;
}
