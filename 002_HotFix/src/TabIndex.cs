/// <summary>
/// 仓库界面的页签，值为 RegisterTab 的顺序
/// </summary>
public enum TabIndex
{
    WareHouse,
    ResourceWell,
}
