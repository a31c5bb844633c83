/// <summary>
/// 邮件类型
/// </summary>
public static class MailClass
{
    // 系统
    public const int Sys = 1;
    // 普通
    public const int Normal = 2;    
}
