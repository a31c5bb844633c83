/// <summary>
/// Pairs an equip type with an unlock_lv value.
/// </summary>
public class ShipEquipSlotData
{
    public EquipType type { get; set; }
    public int unlock_lv { get; set; }
}
