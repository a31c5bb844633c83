/// <summary>
/// Shared numbers: the network loading entries, world coordinates and frame config names.
/// </summary>
public static class Constant
{
    public const int NetworkLoadingIndex_Reconnect = 1;
    public const int NetworkLoadingIndex_HotUpdate = 2;
    public const int NetworkLoadingIndex_PackageUpdrade = 3;

    /// <summary>
    /// Ships start here and fly 500 units forward to the planet at z 0.
    /// </summary>
    public const float CoordStartZ = -500f;

    /// <summary>
    /// Screen units per map unit.
    /// </summary>
    public const float TransformToMap = 100f;

    public const string FrameConfig_LightSpot = "lightspot";
}
