/// <summary>
/// prop_type of a buff keyword, by the number in each name: 0 shows a rise as up, 2 as down.
/// </summary>
public enum Buff_prop_type
{
    buffprop0 = 0,
    buffprop2 = 2,
}
