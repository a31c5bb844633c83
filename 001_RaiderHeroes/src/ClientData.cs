/// <summary>
/// The city's data on the client.
/// </summary>
public static class ClientData
{
    public static bool IsInit;
    public static int PlanetCount;
}
