/// <summary>
/// Reply to harvesting unstable particles.
/// </summary>
public class P_HarvestUnstableParticle {

    public string get_reward;//领取的奖励 二维数组，参见rpc方法


}
