/// <summary>
/// UI sound ids (AudioManager.PlaySound with AudioType.UI).
/// </summary>
public static class UISounds
{
    public const int bigbutton_se = 28; // the sound the unlock/buy buttons play (9 is a normal button)
}
