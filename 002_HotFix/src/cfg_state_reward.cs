/// <summary>
/// Reward row holding an id, type, count and reward string.
/// </summary>
public class cfg_state_reward
{
    public int id { get; set; }

    public int type { get; set; }

    public int count { get; set; }

    public string reward { get; set; }
}
