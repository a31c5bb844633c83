/// <summary>
/// Plain reply data for harvesting items and collecting tax, with no logic.
/// </summary>
public class P_Harvest
{
    public string get_items;
    public int guid;
}

public class P_HarvestTax
{
    public P_Tax u_tax;
    public string get_res;
    public P_TalentInfo talent_info;
}
