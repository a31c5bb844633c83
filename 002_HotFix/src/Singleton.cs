/// <summary>
/// Gives each module type a static Instance that is fetched from MainContext, created there on
/// first use, cached here, and cleared again when End runs.
/// </summary>
public class Singleton<T> : ISingleton where T : class, ISingleton, new()
{
    static T _cachedInstance;

    public static T Instance
    {
        get
        {
            if (_cachedInstance == null)
            {
                _cachedInstance = MainContext.GetModule<T>();
            }

            return _cachedInstance;
        }
    }


    public virtual void Begin()
    {
    }

    public virtual void End()
    {
        _cachedInstance = null;
    }

    public virtual void OnLoadingFinish()
    {
    }
}
