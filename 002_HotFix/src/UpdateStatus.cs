public enum UpdateStatus
{
    /// <summary>
    /// The values follow playback order, from 0 to 3.
    /// </summary>
    BeforeStart = 0, //动画未开始
    Playing = 1, //动画播放中
    Pause = 2, //动画暂停中
    End = 3, //动画结束
}
