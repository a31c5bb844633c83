/// <summary>
/// Damage kinds of a battle hit as the action sends them (4 is the one-key explode); a miss shows "m",
/// a timed hit no hint (eMiss and eTime values chosen).
/// </summary>
public enum DmgType
{
    eMiss = 1,
    eTime = 2,
}
