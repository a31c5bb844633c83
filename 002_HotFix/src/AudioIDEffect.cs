/// <summary>
/// Effect sound ids (the clip's asset name is the number).
/// </summary>
public static class AudioIDEffect
{
    public const int Click = 9;
    public const int ShipReform = 130;
}
