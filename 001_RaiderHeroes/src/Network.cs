public static class Network
{
    /// <summary>
    /// True to list the test servers instead of the live ones.
    /// </summary>
    public static bool UseTestServer;
}
