/// <summary>
/// 军职 (uchief): ranks 1, 2, 5, 3, 0 from highest to lowest (DataChiefRights); 1 leads the league.
/// </summary>
public enum OfficeType
{
    PRESIDENT = 1, //总统
    BUSINESS_MINISTER = 2, //商务部长
}
