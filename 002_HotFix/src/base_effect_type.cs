/// <summary>
/// Remain buff types (RemainsEffInfo.IsBuffTypeActive).
/// </summary>
public enum base_effect_type
{
    FatigueDurationSumOn = 30, // no code fixes it: the next after 29, the highest type read by number
}
