/*
 * A serializable chapter reward whose GetShipId reads the first '|' field (0 when empty), plus the
 * parsed ship reward record.
 */
using System;

[Serializable]
public class NextChapterReward
{
    public int chapter_index; // 章节索引 对应星际一到星际六
    public string reward_info; // 奖励信息 shipId|count|price

    public int GetShipId()
    {
        if (!string.IsNullOrEmpty(reward_info))
        {
            string[] shipinfo = reward_info.Split('|');
            return int.Parse(shipinfo[0]);
        }
        return 0;
    }
}

public class P_RebelShipReward
{
    public int id;
    public int price;
    public int count;
}
