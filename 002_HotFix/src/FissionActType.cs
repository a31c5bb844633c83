/// <summary>
/// 裂变战活动类型
/// </summary>
public static class FissionActType
{
    /// <summary>
    /// 增加裂变气
    /// </summary>
    public const int AddFissionPar = 1;

    /// <summary>
    /// 改变阵营
    /// </summary>
    public const int FunChange = 2;

    /// <summary>
    /// 修理工厂变化
    /// </summary>
    public const int RefreshInstallRoom = 3;

    /// <summary>
    /// 太空币变化
    /// </summary>
    public const int AddSpaceCoin = 4;

    /// <summary>
    /// 安装后刷新界面
    /// </summary>
    public const int InstallEquip = 5;

    /// <summary>
    /// 开始
    /// </summary>
    public const int Start = 6;

    /// <summary>
    /// Value 7 is not used by any constant here, so Other jumps from Start at 6 to 8.
    /// </summary>
    public const int Other = 8;

    /// <summary>
    /// 拆卸
    /// </summary>
    public const int TearDown = 9;

    /// <summary>
    /// 查看副本或商店时，增加子项信息的变化
    /// </summary>
    public const int ActivateAction = 10;
}
