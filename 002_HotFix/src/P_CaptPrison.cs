using System.Collections.Generic;

/// <summary>
/// 关押信息
/// </summary>
public class P_CaptPrison
{
    public int uid;
    public int owner_uid;
    public int captain_id;
    public int building_pos;
    public int status;
    public string owner_name;
    public int refresh_ts;
    public int execute_ts;
    public int capture_ts;
    public int owner_state;
    public int quality;

    /// <summary>
    /// qua is quality shifted up by one, so a stored quality of 0 reads as 1 and 4 reads as 5.
    /// </summary>
    public int qua
    {
        get
        {
            return quality + 1;
        }
    }
}

/// <summary>
/// 关押状态
/// </summary>
public class PrisonStatus
{
    /// <summary>
    /// Values 1 and 2 are not defined here; code that switches on status should not assume the
    /// numbering is dense.
    /// </summary>
    public const int Prison = 0; //被关押
    public const int Excuted = 3; //被处刑
    public const int Escape = 4; //逃跑
    public const int Saved = 5; //被解救
    public const int Released = 6; //释放
    public const int RemainReleased = 7; //遗留释放
    public const int BailSucess = 8; //赎身成功
}

/// <summary>
/// 赎身状态
/// </summary>
public class PrisonBailStatus
{
    public const int NotApply = 0; //无赎身申请
    public const int Applying = 1; //赎身中
    public const int Rejected = 2; //被拒绝
}

/// <summary>
/// 基本变化
/// </summary>
public class P_CaptPrisonChange
{
    /// <summary>
    /// 状态 添加1 改变2 删除3这条关押信息
    /// </summary>
    public int status;
    /// <summary>
    /// 关押信息
    /// </summary>
    public List<P_CaptPrison> list;
}
