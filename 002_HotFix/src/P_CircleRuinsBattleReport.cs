/*
 * Battle report row with losses, state, names, team ids, win flag, castle and slot positions for
 * both sides. The two name properties turn a team id into display text.
 */
using LitJson;

public class P_CircleRuinsBattleReport
{
    /// <summary>
    /// 攻防损失
    /// </summary>
    public int atk_loss;

    public int def_loss;

    public int atk_state;

    public int def_state;

    public string atk_name;

    public string def_name;

    public int atk_team_id;

    public int def_team_id;

    public int is_win;

    /// <summary>
    /// 战斗所发生的位置
    /// </summary>
    public int castle_id;

	public int atk_pos;
	public int atk_seq;
	public int def_pos;
	public int def_seq;

    /// <summary>
    /// Returns the raw team id as text when pos and seq are both 0. Otherwise it asks
    /// GameText.GetFleetCustomDefaultName and falls back to the id text if that is null or empty;
    /// for example, pos 0, seq 0 and team 3 give "3". def_team_name mirrors this.
    /// </summary>
    public string atk_team_name
    {
        get
        {
            if (atk_pos == 0 && atk_seq == 0)
            {
                return atk_team_id.ToString();
            }
            string fleetCustomDefaultName = GameText.GetFleetCustomDefaultName(atk_team_id);
            if (!string.IsNullOrEmpty(fleetCustomDefaultName))
            {
                return fleetCustomDefaultName;
            }
            return atk_team_id.ToString();
        }
    }

    public string def_team_name
    {
        get
        {
            if (def_pos == 0 && def_seq == 0)
            {
                return def_team_id.ToString();
            }
            string fleetCustomDefaultName = GameText.GetFleetCustomDefaultName(def_team_id);
            if (!string.IsNullOrEmpty(fleetCustomDefaultName))
            {
                return fleetCustomDefaultName;
            }
            return def_team_id.ToString();
        }
    }
}
