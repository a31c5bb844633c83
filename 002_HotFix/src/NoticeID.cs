/// <summary>
/// Ids of the "don't ask again today" prompts of PromptInfo.Notice that are named.
/// </summary>
public enum NoticeID
{
    RemainDraw = 71, // 消耗氪晶探索遗迹
}
