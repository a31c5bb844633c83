/// <summary>
/// Opcodes of the captains' server pushes; the numbers are those the server sends.
/// </summary>
public enum OpType
{
    CaptArrested = 2005, // 舰长被俘状态变化
    CaptainTrainCount = 2006, // 免费培养次数刷新
    CaptainExpUpdate = 2007, // 舰长经验更新
    RefreshCaptainInfo = 2008, // 刷新舰长
}
