/// <summary>
/// AI 基地状态 (npc_status): 0 idle; 1 is compared raw by the enemy panel.
/// </summary>
public enum NpcStatus
{
    Idle = 0,
    EmptyStar = 2, //空星
    AbandonStar = 3, //废弃星
}
