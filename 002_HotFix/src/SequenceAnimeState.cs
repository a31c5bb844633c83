/*
 * Runs states one after another as one state, in the order they were added. _index points at the
 * current child, which is entered on its first tick; when it returns Success or Failure it is left
 * and _index moves on, so a failed child does not stop the sequence. OnLeave leaves a child that
 * started but did not end, then drops the list; Kill kills unended children first.
 */
using System.Collections.Generic;

public class SequenceAnimeState : IStateCore
{
    private int              _index  = 0;
    private List<IStateCore> _list   = new List<IStateCore>();
    private UpdateStatus     _status = UpdateStatus.BeforeStart;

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

    /// <summary>
    /// Unlike the parallel group, this returns nothing, so calls cannot be chained; null is
    /// ignored.
    /// </summary>
    public void AddState(IStateCore state)
    {
        if (state != null)
        {
            _list.Add(state);
        }
    }

    public Result Update(float deltaTime)
    {
        if (_list == null)
        {
            return Result.Success;
        }

        if (_list.Count <= _index)
        {
            return Result.Success;
        }

        IStateCore state = _list[_index];
        if (state.GetStatus() == UpdateStatus.BeforeStart)
        {
            state.OnEnter();
        }

        Result result = state.Update(deltaTime);
        if (result == Result.Success || result == Result.Failure)
        {
            state.OnLeave();
            _index++;
            // With three children, finishing the third sets _index to 3 and returns Success;
            // otherwise it returns Running, and the next child is entered on the following tick.
            if (_index < _list.Count)
            {
                return Result.Running;
            }
            return Result.Success;
        }

        return Result.Running;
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
