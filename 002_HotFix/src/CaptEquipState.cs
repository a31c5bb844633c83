/// <summary>
/// Whether the player has an equipment, a better one, or has it in production.
/// </summary>
public enum CaptEquipState
{
    NotHave,
    Have,
    HaveHigher,
    Producing,
    ProduceHigher,
}
