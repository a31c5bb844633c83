/// <summary>
/// Battle outcome; win is 1 for a victory.
/// </summary>
public class P_AtkArmedBattleResult
{
    /**
	 * 战斗胜利 (1-胜利  0-失败) 
	 */
	public int win;

    /**
	 * 战斗buff 
	 */
	public string buff_id;

    /**
	 * 战报  
	 */
	public P_Battle battle_report;

    /**
	 * 战斗掉落 
	 */
	public string prize;
}
