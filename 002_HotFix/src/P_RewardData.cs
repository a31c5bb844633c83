/// <summary>
/// A ranking reward tier: ranks min_rank to max_rank get reward. state is the button's: 0 to take, 2 taken,
/// 4 not reached (see _D_Top_ParticleRank.GetBtnState).
/// </summary>
public class P_RewardData
{
    public int id;
    public int min_rank;
    public int max_rank;
    public string reward;
    public int state;
}
