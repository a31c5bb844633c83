/*
 * Behaviour-tree node that walks its children in order, with one current child at a time. It moves
 * past a child on either Success or Failure, so every child gets run in turn. A Running child
 * stops the walk and is resumed first on the next tick. The node succeeds once the index passes
 * the last child and then runs OnComplete; it has no Reset, so afterwards Invoke only returns
 * Failure.
 */
using System;

// 选择节点管理多个子节点
// 新手节点有一个孩子就执行行为。
public class SelectorNode : BehaviorNode
{
    // 当前执行的子节点下标，由上而下执行所有子节点。
    protected int m_curIndex = 0;
    protected Action m_onComplete;
    // 是否是一次性的，bool是代表执行完之后是否销毁。
    protected bool m_autoKill;

    // 选择类型节点作为新手节点时，有一个子节点就执行行为
    public override InvokeResult Invoke()
    {
        if (GetChildrenCount() == 0 || m_internalResult == InvokeResult.Success || m_internalResult == InvokeResult.Failure)
        {
            // 没有子节点。
            // 直接返回。
            return InvokeResult.Failure;
        }

        m_internalResult = InternalInvoke();

        // 信息返回。
        if (m_internalResult == InvokeResult.Success)
        {
            OnComplete();
            return InvokeResult.Success;
        }

        return InvokeResult.Running;
    }

    // 调用当前的孩子。
    protected override InvokeResult InternalInvoke()
    {
        // Recurses once for each child that finishes within the same tick. Example: children
        // returning Success, Failure and Running leave m_curIndex at 2 and return Running, so the
        // next tick starts with the third child.
        if (m_curIndex < m_children.Count)
        {
            InvokeResult result = m_children[m_curIndex].Invoke();
            switch (result)
            {
                case InvokeResult.Success: // 成功也执行下一个节点。
                    m_curIndex++;
                    return InternalInvoke();
                case InvokeResult.Failure: // 这里写成failure 表示继续下一个节点。
                    m_curIndex++;
                    return InternalInvoke();
                default:
                    // 由Running 表示这个节点还在执行。
                    return InvokeResult.Running;
            }
        }

        // 所有孩子节点都执行完，成功执行。
        return InvokeResult.Success;
    }

    public void SetAutoKill(bool auto)
    {
        // Ignored once Invoke has stored a result, so it must be set before the first tick.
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
