/// <summary>
/// AI 基地类型 (ai_npc_type): 0 is a real player, 4 and 5 have their own prefabs.
/// </summary>
public enum NpcType
{
    Online = 1,
    Helper = 2, //援助
    CenterOfTheWildSpirits = 3,
}
