/// <summary>
/// Data record for one fleet: team id, position, soldier count, a b_status code, rescue_time and a
/// retreat_ts timestamp. The nested STATUS and DO_TYPE classes give names to integer codes.
/// </summary>
public class P_BHB_Fleet
{
    public static class STATUS
    {
        public const int BIRTH = 0;
        public const int BATTLE = 1;
        public const int RETREAT = 2;
        public const int ASSAULT = 3;
        public const int BATTLE_AGAIN = 4;
    }

    public static class DO_TYPE
    {
        public const int ATTEND = 1;
        public const int PROCEED = 2;
        public const int ATTACK = 3;
        public const int DEFEND = 4;
        public const int SNEAK = 5;
        public const int ASSAULT = 6;
        public const int RESCUE = 7;
    }
    public int team_id;
    public int pos;
    public int soldier;
    public int b_status;
    public int rescue_time;
    public long retreat_ts;
}
