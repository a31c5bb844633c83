/*
 * Runs a group of states side by side as one state. Each Update ticks every child that has not
 * ended and reports Running while any child is still running, then Success once none is. OnLeave
 * leaves children that started but did not end, then drops the list; Kill kills every unended
 * child before doing the same. The group's own status moves from BeforeStart to Playing only in
 * OnEnter, and to End only in OnLeave.
 */
using System.Collections.Generic;

public class ParallelAnimeState : IStateCore
{
    private List<IStateCore> _list   = new List<IStateCore>();
    private UpdateStatus     _status = UpdateStatus.BeforeStart;

    /// <summary>
    /// Never assigned, so always null.
    /// </summary>
    public string Name { get; }

    public UpdateStatus GetStatus()
    {
        return _status;
    }

    public void OnEnter()
    {
        if (_status == UpdateStatus.BeforeStart)
        {
            _status = UpdateStatus.Playing;
        }
    }

    public ParallelAnimeState AddState(IStateCore state)
    {
        if (state != null)
        {
            _list.Add(state);
        }

        // Returns itself so additions can be chained; null states are ignored.
        return this;
    }

    public Result Update(float deltaTime)
    {
        if (_list == null)
        {
            return Result.Success;
        }

        // Starts at Success, so an empty group, or a tick where no child is still running, ends
        // the group; for example, A Running and B Success gives Running, and B is left.
        Result result = Result.Success;
        // Children that have not started are entered lazily on their first tick; ended ones are
        // skipped, so each child is left once, on the tick it finishes.
        for (int i = 0, size = _list.Count; i < size; i++)
        {
            IStateCore state = _list[i];
            if (state.GetStatus() == UpdateStatus.End)
            {
                continue;
            }

            if (state.GetStatus() == UpdateStatus.BeforeStart)
            {
                state.OnEnter();
            }

            Result stateResult = state.Update(deltaTime);
            if (stateResult == Result.Running)
            {
                result = Result.Running;
            }
            else if (stateResult == Result.Success || stateResult == Result.Failure)
            {
                state.OnLeave();
            }
        }

        return result;
    }

    public void OnLeave()
    {
        _status = UpdateStatus.End;
        if (_list == null)
        {
            return;
        }

        for (int i = 0, size = _list.Count; i < size; i++)
        {
            IStateCore state     = _list[i];
            var        stateType = state.GetStatus();
            if (stateType != UpdateStatus.End && stateType != UpdateStatus.BeforeStart)
            {
                state.OnLeave();
            }
        }

        _list.Clear();
        _list = null;
    }

    public IUpdateTweener Kill(bool isComplete)
    {
        if (_list == null)
        {
            OnLeave();
            return null;
        }

        for (int i = 0, size = _list.Count; i < size; i++)
        {
            IStateCore state = _list[i];
            if (state.GetStatus() != UpdateStatus.End)
            {
                state.Kill(isComplete);
            }
        }

        OnLeave();
        return null;
    }
}
