using System.Collections.Generic;

public static class _AlertManager
{
    /// <summary>
    /// The alerts showing now under the given name.
    /// </summary>
    public static List<_AlertBase> CheckShowing(string alertName)
    {
        return _AlertBase.Showing.FindAll(alert => alert.name == alertName);
    }
}
