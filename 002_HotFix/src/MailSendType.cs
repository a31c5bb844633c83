/// <summary>
/// Who sent a mail (send_type): official mail shows the official mark (value chosen).
/// </summary>
public enum MailSendType
{
    official = 1,
}
