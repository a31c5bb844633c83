/// <summary>
/// Produce tab with no behavior of its own beyond ProduceTab's OnShow.
/// </summary>
public class _WorkshopTab3 : ProduceTab
{
    public override void OnShow(int buildingPos, bool isCancel = false)
    {
        base.OnShow(buildingPos,isCancel);
    }
}
