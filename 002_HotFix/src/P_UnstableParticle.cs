/// <summary>
/// Server state of unstable particles waiting to be settled.
/// </summary>
public class P_UnstableParticle {

    public int settle_ts;//结算时间
    public int count;// 粒子数量
    public int is_settle;// 结算否？
}
