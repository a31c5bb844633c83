public static class PlatformConfig
{
    /// <summary>
    /// The ACS platform's region.
    /// </summary>
    public static string privoden_acs = "";
}
