/*
 * Move tweener as a state and base of the flying-effect steps; Update returns Running until the
 * tween status is End, then Success.
 */
using UnityEngine;

public class MoveState : MoveTweener, IStateCore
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
