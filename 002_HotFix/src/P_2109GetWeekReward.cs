/// <summary>
/// Reply for GetWeekReward: the granted items and the updated claimed-reward string.
/// </summary>
internal class P_2109GetWeekReward
{
    public string get_items;

    public string already_get_reward;
}
