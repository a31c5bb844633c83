/// <summary>
/// One rolled chip attribute; type 1 is rendered as the chip's headline attribute.
/// </summary>
public class P_FleetChipAttri
{
    public int type;
    public int attr_id;
    public int attr_lv;
}
