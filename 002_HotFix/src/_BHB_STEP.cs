/// <summary>
/// Black hole battle steps (_BHB_STATUS.GetStep) after the contest of step 1.
/// </summary>
public enum _BHB_STEP
{
    BOSS战结束到夺取宝藏可能bug修复 = 2,
}
