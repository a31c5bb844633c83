/// <summary>
/// Named state with enter, an Update that takes deltaTime, leave, and a Kill that returns a
/// tweener.
/// </summary>
public interface IStateCore
{
    string Name { get; }

    void OnEnter();

    Result Update(float deltaTime);

    void OnLeave();

    IUpdateTweener Kill(bool isComplete);
    /// <summary>
    /// 获得状态
    /// </summary>
    /// <returns></returns>
    UpdateStatus GetStatus();
}
