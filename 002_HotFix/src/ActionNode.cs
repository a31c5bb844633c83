/*
 * Wraps a delegate as a behaviour-tree leaf. Nodes built with Update call the user delegate on
 * every Invoke. Nodes built with InternalUpdate run their delegate until it finishes, keep that
 * outcome in m_internalResult, and answer Failure from then on.
 */
using System;
using UnityEngine;

/// <summary>
/// 行为节点 ---- Action节点
/// </summary>
public class ActionNode : BehaviorNode
{
    private Func<InvokeResult> m_update;        // 用户自定义的Update委托
    private Func<InvokeResult> m_internalUpdate;        // 内部自定义的Update委托

    private ActionNode() {}
    public static ActionNode Update(Func<InvokeResult> func)
    {
        return new ActionNode() {m_update = func};
    }

    public static ActionNode InternalUpdate(Func<InvokeResult> func)
    {
        return new ActionNode() {m_internalUpdate = func};
    }

    public override InvokeResult Invoke()
    {
        if (m_update != null)
        {
            return m_update.Invoke();
        }

        // Once finished, the node is spent: every later tick returns Failure, and neither this
        // type nor its base has a reset.
        if (m_internalResult == InvokeResult.Success || m_internalResult == InvokeResult.Failure)
        {
            return InvokeResult.Failure;
        }
        m_internalResult = InternalInvoke();
        // A Failure from the delegate is stored but reported as Running on this tick; only the
        // next call turns it into Failure.
        if (m_internalResult == InvokeResult.Success)
        {
            OnComplete();
            return InvokeResult.Success;
        }
        return InvokeResult.Running;
    }

    protected override InvokeResult InternalInvoke()
    {
        if (m_internalUpdate == null)
        {
            return InvokeResult.Success;
        }
        return m_internalUpdate.Invoke();
    }
}
