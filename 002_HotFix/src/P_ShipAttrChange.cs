/// <summary>
/// 舰船属性改变
/// </summary>
public struct P_ShipAttrChange
{
    // 舰船ID
    public int ship_id;
   	// 激光 
    public int laser;
    // 导弹 
    public int aircraft;
    // 护盾 
    public int shield;
    // 对空 
    public int anti_aircraft;
	// 血量		
	public int hp_change;		
}
