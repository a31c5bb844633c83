/// <summary>
/// How CaptainSpineRes keeps a loaded captain: locked for good, or released when no one uses it.
/// </summary>
public enum CaptainSpineCacheType
{
    Lock,
    RefCount,
}
