namespace HotFix.UI
{
    /// <summary>
    /// The stages have no explicit values and number 0 to 4 in declaration order, so reordering
    /// them changes what stored numbers mean.
    /// </summary>
    public enum StepType
    {
        //正午前等待 小于等于11点59分 阶段1
        WaitMid,

        //正午进行中 大于等于12点，小于18点0分 阶段2
        InMidday,

        //晚上前等待  大于等于18点0分，小于18点59分 阶段3
        WaitEvening,

        //晚上进行中 小于等于0点 阶段3
        InEvening,

        //晚上结束后等待 大于0点0分 小于11点59分 阶段4
        WaitMidAtNight
    }
}
