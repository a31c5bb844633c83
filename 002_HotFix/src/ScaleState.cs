/*
 * Scale tweener as a state, base of the count text steps; Update returns Running until the tween
 * status is End, then Success.
 */
using UnityEngine;

public class ScaleState : ScaleTweener, IStateCore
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
