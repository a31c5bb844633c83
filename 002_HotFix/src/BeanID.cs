/// <summary>
/// Ids of the pseudo items that stand for parts (the relic reform list makes P_Item(600, mtid)).
/// </summary>
public enum BeanID
{
    Remain = 600,
}
