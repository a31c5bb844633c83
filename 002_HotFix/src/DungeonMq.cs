/*
 * Plain data for dungeon state, a dungeon result and an advance result; none of the types has
 * logic.
 */
using System;

[Serializable]
public class P_Dungeon
{
    public int umid;
    public int explore_count;
}

public class P_DungeonResult
{
    public int tili_cost;
    public int win;
    public string prize;
}

public class P_DungeonAdvResult
{
    public string unlock_ship;
}
