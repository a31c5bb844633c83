/// <summary>
/// Action types of fission devices, as DataFissionShop.GetDeviceActionType ranks them (2, 3, 5, 1, else 0).
/// </summary>
public static class FissionActionType
{
    public const int General = 0;
    public const int Quality = 1;
    public const int Booster = 2;
    public const int Excitation = 3;
    public const int Particle = 5;
}
