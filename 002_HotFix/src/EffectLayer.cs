/// <summary>
/// 按钮特效的 id (EffectManager finds an effect by its transform and id); after EffectID's.
/// </summary>
public static class EffectLayer
{
    public const int rectBtnHarvest = 29; //收获按钮
}
