using System;

/// <summary>
/// Calls from the 3D scenes to the UI.
/// </summary>
public class HisegApi
{
    private static readonly HisegApi Instance = new HisegApi();

    public static HisegApi Get()
    {
        return Instance;
    }

    /// <summary>
    /// Set by the UI: opens the planet's UI by its code.
    /// </summary>
    public Action<int> OnToPlanetUI;

    public void ToPlanetUI(int code)
    {
        if (OnToPlanetUI != null)
        {
            OnToPlanetUI(code);
        }
    }
}
