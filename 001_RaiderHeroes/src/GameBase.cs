using System.Collections;

/// <summary>
/// The game that __Game__ drives: the hot-fix assembly's Game derives from it.
/// </summary>
public abstract class GameBase
{
    public abstract void Update();

    public abstract void CoroutineUpdate();

    public abstract void OnApplicationFocus(bool hasFocus);

    /// <summary>
    /// One frame of the game's coroutine work: CoroutineUpdate, then a wait for the next frame.
    /// __Game__ runs it again each time it ends, so CoroutineUpdate runs every frame.
    /// </summary>
    public IEnumerator Coroutine()
    {
        CoroutineUpdate();
        yield return null;
    }
}
