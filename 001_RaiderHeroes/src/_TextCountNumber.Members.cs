public partial class _TextCountNumber
{
    /// <summary>
    /// The total the count rolls up to; raising it starts a roll from the current count.
    /// </summary>
    public int TargetNum
    {
        get { return totalNum; }
        set { totalNum = value; }
    }

    /// <summary>
    /// Shows num at once, then rolls up by addNum.
    /// </summary>
    public void Input(int num, int addNum)
    {
        Reset(num);
        AddNum(addNum);
    }
}
