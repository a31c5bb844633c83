/*
 * Runs its children in order, like a sequence, and restarts from the first child whenever all of
 * them succeed, so it keeps looping until a child fails. A failing child ends the loop: OnComplete
 * may kill the children and then runs the completion callback, the node resets, and that tick
 * reports Success.
 */
using System;
using UnityEngine;

/// <summary>
/// 经过包装的Sequence行为节点
/// </summary>
public class LoopNode : BehaviorNode
{
    protected int m_curIndex;
    protected Action m_onComplete;
    protected bool m_autoKill;

    /// <summary>
    /// 执行节点
    /// </summary>
    /// <returns></returns>
    public override InvokeResult Invoke()
    {
        // With no children it returns Failure. Both outcomes are reset to Idle before returning,
        // so Success or Failure is seen here mainly during the completion callback, where a nested
        // Invoke returns Failure.
        if (GetChildrenCount() == 0 || m_internalResult == InvokeResult.Success || m_internalResult == InvokeResult.Failure)
        {
            return InvokeResult.Failure;
        }

        m_internalResult = InternalInvoke();

        if (m_internalResult == InvokeResult.Failure)
        {
            OnComplete();
            Reset();
            return InvokeResult.Success;
        }
        else if (m_internalResult == InvokeResult.Success)
        {
            Reset();
            return InvokeResult.Running;
        }
        else
        {
            return InvokeResult.Running;
        }
    }

    protected override InvokeResult InternalInvoke()
    {
        // Resumes from m_curIndex, so a Running child is re-invoked on the next tick without
        // repeating earlier ones. Successful children advance the index and recurse in the same
        // tick: with children A and B, A succeeding and B running gives Running with the index at
        // 1.
        if (m_curIndex < m_children.Count)
        {
            var result = m_children[m_curIndex].Invoke();
            switch (result)
            {
                case InvokeResult.Success:
                    m_curIndex++;
                    return InternalInvoke();
                case InvokeResult.Failure:
                    return InvokeResult.Failure;
                default:
                    return InvokeResult.Running;
            }
        }
        return InvokeResult.Success;
    }

    public void Reset()
    {
        m_curIndex = 0;
        m_internalResult = InvokeResult.Idle;
    }

    /// <summary>
    /// Ignored while a pass is in progress (Running); between passes the node is always Idle.
    /// </summary>
    public void SetAutoKill(bool auto)
    {
        if (m_internalResult == InvokeResult.Idle)
        {
            m_autoKill = auto;
        }
    }

    public void SetOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
    }

    /// <summary>
    /// 本节点执行结束时回调
    /// </summary>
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

    /// <summary>
    /// Kills the children recursively and then clears the list, so later Invoke calls return
    /// Failure because the child count is 0.
    /// </summary>
    public override void OnKill()
    {
        if (m_children != null && m_children.Count > 0)
        {
            for (int i = 0; i < m_children.Count; i++)
            {
                m_children[i].OnKill();
            }
            m_children.Clear();
        }
    }
}
