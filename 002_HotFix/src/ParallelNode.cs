/*
 * Behaviour-tree node that runs all of its children on every tick and succeeds once none of them
 * reports Running. On success it runs OnComplete, which may kill and clear the children before
 * invoking the completion callback. After that, Invoke keeps returning Failure until Reset puts
 * the state back to Idle.
 */
using System;

public class ParallelNode : BehaviorNode
{
    protected Action m_onComplete;
    protected bool m_autoKill;

    // 行为节点的入口。
    public override InvokeResult Invoke()
    {
        // Also returns Failure once this node has finished, so a completed node is not run again.
        if (GetChildrenCount() == 0 || m_internalResult == InvokeResult.Success || m_internalResult == InvokeResult.Failure)
        {
            // 没有子节点。
            // 直接返回。
            return InvokeResult.Failure;
        }

        // 调用子节点。
        m_internalResult = InternalInvoke();
        if (m_internalResult == InvokeResult.Success)
        {
            OnComplete();
            return InvokeResult.Success;
        }

        return InvokeResult.Running;
    }

    // 调用 Parallel 的所有孩子，全部不再运行时成功。
    protected override InvokeResult InternalInvoke()
    {
        int count = 0;
        for (int i = 0; i < m_children.Count; ++i)
        {
            // Every child is invoked again on each tick, including children that already finished;
            // any result other than Running counts as done. Example: three children returning
            // Success, Failure and Running give a count of 2, so the node stays Running.
            if (m_children[i].Invoke() != InvokeResult.Running)
            {
                count++;
            }
        }

        if (count == GetChildrenCount())
        {
            return InvokeResult.Success;
        }

        return InvokeResult.Running;
    }

    public void Reset()
    {
        m_internalResult = InvokeResult.Idle;
    }

    public void SetAutoKill(bool auto)
    {
        // Ignored once Invoke has stored a result other than Idle.
        if (m_internalResult == InvokeResult.Idle)
        {
            m_autoKill = auto;
        }
    }

    public void SetOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
    }

    protected override void OnComplete()
    {
        if (m_autoKill)
        {
            OnKill();
        }

        if (m_onComplete != null)
        {
            m_onComplete();
        }
    }

    public override void OnKill()
    {
        if (m_children != null)
        {
            if (m_children.Count > 0)
            {
                for (int i = 0; i < m_children.Count; ++i)
                {
                    m_children[i].OnKill();
                }
                m_children.Clear();
            }
        }
    }
}
