/// <summary>
/// Chat kinds run from 1 to 7. Text and voice for the same scope sit on adjacent values, for
/// example WorldText 6 and WorldVoice 7.
/// </summary>
public enum TalkType
{
    /// <summary>
    /// 本地文字
    /// </summary>
    StateText = 1,

    /// <summary>
    /// 本地语音
    /// </summary>
    StateVoice = 2,

    /// <summary>
    /// 广播文字
    /// </summary>
    BroadcastText = 3,

    /// <summary>
    /// 广播语音
    /// </summary>
    BroadcastVoice = 4,

    /// <summary>
    /// 私聊
    /// </summary>
    MailMsg = 5,

    /// <summary>
    /// 世界 文字
    /// </summary>
    WorldText = 6,

    /// <summary>
    /// 世界 语音
    /// </summary>
    WorldVoice = 7,

    /// <summary>
    /// 联盟 (value chosen: next free)
    /// </summary>
    ToLeague = 8,
}
