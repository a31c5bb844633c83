/// <summary>
/// 贡献的计算方式: the value is the hours DataNpcCastleOutput.GetAddContribution counts, occupation
/// its hourly rate.
/// </summary>
public enum ContributionType
{
    occupation = 1, //占领(每小时)
}
