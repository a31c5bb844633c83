// A stand-in of the I2 Localization asset's manager, written from the project's callers (global, as
// they name it): it keeps the current language code that the game sets.
public static class LocalizationManager
{
    public static string CurrentLanguageCode { get; set; }
}
