/// <summary>
/// Cost and new room that DropAct2110BossByGold appends to room_list.
/// </summary>
internal class P_2110ForceDrop
{
    public string cost_item;
    public P_2110Room room_info;
}
