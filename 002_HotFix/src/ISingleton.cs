/// <summary>
/// Singleton lifecycle hooks: Begin, End, and a callback after loading finishes.
/// </summary>
public interface ISingleton
{
    void Begin();
    void End();
    void OnLoadingFinish();
}
