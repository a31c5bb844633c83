using System.Collections.Generic;

/// <summary>
/// 获取分权牌可授权名单
/// </summary>
public class P_GrantEnableList
{
    public List<P_GrantEnableItem> enable_list;
    public List<P_GrantEnableItem> general_list;
}

/// <summary>
/// 可授权名单数据结构
/// </summary>
public class P_GrantEnableItem
{
    public string uname;  //用户名
    public int upower;    //用户战力
    public int ulevel;    //用户等级
    public int uid;       //玩家ID
    public int uchief;    //用户当前军职
    
    public void setEnabled()
    {
        // Chief rank 3 marks a member as granted and 0 clears it.
        uchief = 3;
    }

    public void setDisabled()
    {
        uchief = 0;
    }
}
