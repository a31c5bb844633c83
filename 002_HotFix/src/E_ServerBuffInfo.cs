/// <summary>
/// Server buff types of the fund and month cards; they follow the player buff types 1001 to 1003 (values chosen).
/// </summary>
public enum E_ServerBuffInfo
{
    gratitude_card = 1004,
    resource_card = 1005,
    vip_month_card = 1006,
}
