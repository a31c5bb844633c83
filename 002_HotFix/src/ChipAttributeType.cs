/// <summary>
/// Attribute type ids; the hidden attribute uses 101, apart from the numbered ones 1 to 4.
/// </summary>
public class ChipAttributeType
{
    public const int Attr1 = 1;
    public const int Attr2 = 2;
    public const int Attr3 = 3;
    public const int Attr4 = 4;
    public const int AttrHide = 101; //隐藏属性
    public const int INFECTED_ATTRIBUTE = 5; //感染属性
}
