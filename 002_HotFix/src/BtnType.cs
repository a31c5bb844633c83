/// <summary>
/// 按钮底图颜色，值即 SpriteConfig.GetBtnSprite 的下标
/// </summary>
public enum BtnType
{
    Yellow,
    Green,
    Red,
    Gray,
    Purple,
}
