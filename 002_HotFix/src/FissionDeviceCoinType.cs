/// <summary>
/// Item ids for the fission-device currencies; they are matched against item ids from the server.
/// </summary>
public class FissionDeviceCoinType {
    public const int GN = 816;   // 聚能核心
    public const int SN = 817;    // 裂解核心
    public const int TN = 818;    // 反物质核心
    public const int General = 819;    // 通用基站币
}
