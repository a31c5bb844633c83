/*
 * Runs queued IStateCore animation states one at a time through a single StateNode. AddState only
 * enqueues. Each Update advances the current state; when it reports Success or Failure, or there
 * is none, the next queued state is entered in the same frame. When the queue is empty, the node
 * is cleared and IsRunning becomes false. KillAllState and InternalDestroy kill the current state
 * and every queued one.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 引导用通用状态流转管理
/// </summary>
public class TileStateComponent
{
    //链式驱动
    private readonly StateNode _animateNode = new StateNode(string.Empty);
    /// <summary>
    /// Pending states in FIFO order; none starts until Update dequeues it.
    /// </summary>
    private readonly Queue<IStateCore> _list = new Queue<IStateCore>();

    //渲染节点状态
    public StateNode AnimateNode
    {
        get
        {
            return _animateNode;
        }
    }

    public IStateCore StateCore
    {
        get
        {
            return _animateNode.StateCore;
        }
    }

    /// <summary>
    /// 确定当前状态
    /// </summary>
    /// <param name="core"></param>
    public void ChangeState(IStateCore core)
    {
        // The outgoing core gets OnLeave before the new one is set and entered, so a finished
        // state's cleanup runs exactly when its successor starts.
        _animateNode.OnLeave();
        _animateNode.SetupCore(core);
        _animateNode.OnEnter();

        IsRunning = core != null;
    }

    /// <summary>
    /// 清理当前状态
    /// </summary>
    public void KillAllState()
    {
        // The current state is killed first, then each queued one in order, all with isComplete
        // true. The current core is then dropped without an OnLeave call.
        _animateNode.Kill(true);
        while (_list.Count > 0)
        {
            _list.Dequeue().Kill(true);
        }
        _animateNode.SetupCore(null);
        _list.Clear();
        IsRunning = false;
    }

    /// <summary>
    /// 更新当前状态
    /// </summary>
    /// <param name="deltaTime"></param>
    public void Update(float deltaTime)
    {
        Result vResult = _animateNode.Update(deltaTime);
        // Any other result keeps the current state. Example: with queue [A, B] and an empty node,
        // the first Update enters and updates A. Once A returns Success, that same Update leaves
        // A, then enters and updates B.
        if (vResult == Result.Failure || vResult == Result.Success || _animateNode.StateCore == null)
        {
            if (_list.Count > 0)
            {
                ChangeState(_list.Dequeue());
                //跨帧更新：开始动画后需要再次触碰Update才会被加入更新列表
                _animateNode.Update(deltaTime);
            }
            else
            {
                ChangeState(null);
            }
        }
    }

    public bool IsRunning { get; private set; }


    /// <summary>
    /// 销毁自身的状态列表
    /// </summary>
    public void InternalDestroy()
    {
        KillAllState();
        _list.Clear();
    }

    public void AddState(IStateCore state)
    {
        _list.Enqueue(state);
    }
} 
