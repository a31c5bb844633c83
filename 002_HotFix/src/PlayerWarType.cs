/// <summary>
/// 战场类型
/// </summary>
public enum PlayerWarType
{
    /// <summary>
    /// Undefine is -1, so a default field of zero matches no war type.
    /// </summary>
    Undefine = -1,
    Blitz = 1,	        // 闪击战 
    Assault = 2, 	    // 突击战
    Crusade = 3,        // 迎击战
    /// <summary>
    /// Shares its meaning with Blitz but has its own number.
    /// </summary>
    NewBlitz = 4,		// 闪击战，客户端过度准备修改为4
}
