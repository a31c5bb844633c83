/// <summary>
/// Per-mid record of wins, best stars and first-clear claim; SetDefault resets, SetDefaultWin
/// records one win and one star with the reward claimed, and SetInfo copies four fields, leaving
/// hp_percentage and power_up untouched.
/// </summary>
public class P_Rebel_state
{
    public int mid;           // 副本id
    public int win_count;     // 战斗胜利次数
    public int star;          // 历史最大星数
    public int get_first;     // 是否已领取首通奖励，0代表未领取，1代表已领取
    public int hp_percentage; // 漏怪环节英雄存活率
    public int power_up;      // 漏怪环节加成比例，根据活动参数及玩家参与情况计算得到

    public void SetDefault(int _mid)
    {
        mid = _mid;
        win_count = 0;
        star = 0;
    }

    public void SetDefaultWin(int _mid)
    {
        mid = _mid;
        win_count = 1;
        star = 1;
        get_first = 1;
    }

    public void SetInfo(P_Rebel_state state)
    {
        mid = state.mid;
        win_count = state.win_count;
        star = state.star;
        get_first = state.get_first;
    }
}
