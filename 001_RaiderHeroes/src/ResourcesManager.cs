using System.Collections;

/// <summary>
/// Drives JDResources: its asynchronous bundle loads advance once a frame.
/// </summary>
public static class ResourcesManager
{
    public static void Init()
    {
        _Scheduler.Instance.StartCoroutine(UpdateLoop());
    }

    private static IEnumerator UpdateLoop()
    {
        while (true)
        {
            JDResources.Update();
            yield return null;
        }
    }
}
