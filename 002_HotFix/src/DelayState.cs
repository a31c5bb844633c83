/// <summary>
/// Delay tweener as a state; Update returns Running until the tween's status is End, then Success,
/// never Failure.
/// </summary>
public class DelayState : DelayTweener, IStateCore
{
    public string Name { get; }

    public virtual void OnEnter()
    {
    }

    public virtual Result Update(float deltaTime)
    {
        Update();
        if (_status != UpdateStatus.End)
        {
            return Result.Running;
        }

        return Result.Success;
    }
}
