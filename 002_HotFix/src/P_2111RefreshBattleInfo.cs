/*
 * Reply whose two fields RefreshBattleInfo copies into ActInfo_2111.
 */
using System.Collections.Generic;

public class P_2111RefreshBattleInfo
{
    public int last_check_ts;
    public List<P_2111BattleInfo> battle_info_list;
}
