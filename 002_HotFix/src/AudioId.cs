/// <summary>
/// Sound ids named after their clips (Se000088 is clip 88).
/// </summary>
public static class AudioId
{
    public const int Se000088_zhengbing2 = 88; // 征兵2
    public const int Se000089_zhengbing1 = 89; // 征兵1
}
