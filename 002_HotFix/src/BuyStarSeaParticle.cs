/// <summary>
/// The particle purchase cost is an item string that is handed to ItemHelper.
/// </summary>
public class BuyStarSeaParticle
{
    public string cost;
    public int particle_num;
}
