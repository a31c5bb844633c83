/// <summary>
/// 按钮底图, the index into SpriteConfig's button sprites (Gray is btn_162, the disabled look).
/// </summary>
public enum BtnType
{
    Green,
    Yellow,
    Red,
    Gray,
    Purple,
}
