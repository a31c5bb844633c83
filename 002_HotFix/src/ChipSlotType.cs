/// <summary>
/// Slots of fleet chips (cfg slot); the tool slot's chips are listed first.
/// </summary>
public enum ChipSlotType
{
    TOOL = 1,
}
