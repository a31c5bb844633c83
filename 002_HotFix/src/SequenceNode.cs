/*
 * Sequence node that runs its children one after another. Unlike SeqFailExitNode, it moves past a
 * child on Failure as well as Success, so one failing child never stops the rest. A Running child
 * pauses the walk and is resumed first on the next tick. After the last child the node succeeds
 * and runs OnComplete; Reset restarts it from the first child.
 */
using System;

// 顺序节点,管理多个子节点.
public class SequenceNode : BehaviorNode
{
    // 当前执行的子节点下标，由上而下执行所有子节点。
    protected int m_curIndex = 0;
    protected Action m_onComplete;
    // 是否是一次性的，bool是代表执行完之后是否销毁。
    protected bool m_autoKill;

    // 顺序类型的节点作为新手节点的时候依次执行所有孩子节点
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
        if (m_curIndex < m_children.Count)
        {
            // Example with children A, B and C: A returns Failure and B returns Success in the
            // same tick, then C returns Running, so m_curIndex ends at 2 and the node reports
            // Running.
            InvokeResult result = m_children[m_curIndex].Invoke();
            switch (result)
            {
                case InvokeResult.Success: // 如果下层执行成功，就立即处理下一个，如果处理完了就成功执行完了
                    m_curIndex++;
                    return InternalInvoke();
                case InvokeResult.Failure: // 失败也继续处理下一个节点。
                    m_curIndex++;
                    return InternalInvoke();
                default:
                    return InvokeResult.Running;
            }
        }

        // 所有孩子节点都执行完，成功执行。
        return InvokeResult.Success;
    }

    public void SetAutoKill(bool auto)
    {
        if (m_internalResult == InvokeResult.Idle)
        {
            // Only takes effect while the node is still Idle, before Invoke has stored a result.
            m_autoKill = auto;
        }
    }

    public void SetOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
    }

    public void Reset()
    {
        // Children are not reset here. After an auto-kill they have been cleared, so Invoke then
        // fails on the empty check.
        m_curIndex = 0;
        m_internalResult = InvokeResult.Idle;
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
