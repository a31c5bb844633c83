/// <summary>
/// 竖直方向的对齐
/// </summary>
public enum VerticalLayout
{
    Top,
    Middle,
    Bottom,
}
