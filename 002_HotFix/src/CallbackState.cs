/// <summary>
/// Callback tweener as a state: Update ticks the tween, ignoring deltaTime, and returns Running
/// until its status is End, then Success.
/// </summary>
public class CallbackState : CallbackTweener, IStateCore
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
