/// <summary>
/// 竖直排布
/// </summary>
public enum VerticalLayout
{
    Top,
    Middle,
    Bottom,
}
