using System.Collections.Generic;

/// <summary>
/// 节点运行状态
/// </summary>
public enum InvokeResult
{
    /// <summary> 空闲 </summary>
    Idle,

    /// <summary> 运行中 </summary>
    Running,

    /// <summary> 成功 </summary>
    Success,

    /// <summary> 失败 </summary>
    Failure
}

/// <summary>
/// 行为树节点基类
/// </summary>
public abstract class BehaviorNode
{
    protected BehaviorNode m_parent;                    // 父节点
    protected List<BehaviorNode> m_children;            // 子节点
    protected InvokeResult m_internalResult;            // 节点执行状态

    public abstract InvokeResult Invoke();

    protected abstract InvokeResult InternalInvoke();

    /// <summary>
    /// Null-safe: a node with no children reports 0.
    /// </summary>
    public int GetChildrenCount()
    {
        return m_children?.Count ?? 0;
    }

    public BehaviorNode GetChild(int index)
    {
        // A negative index is not guarded and throws.
        if (m_children != null && index < m_children.Count)
        {
            return m_children[index];
        }
        return null;
    }

    public void AddChild(BehaviorNode pChild)
    {
        // Reparenting does not remove the child from a previous parent's list.
        pChild.m_parent = this;     // 为子节点指定父节点
        if (m_children == null)
        {
            m_children = new List<BehaviorNode>();
        }
        m_children.Add(pChild);
    }

    /// <summary>
    /// 当本节点结束时，释放资源 -- 回收利用
    /// </summary>
    protected virtual void OnComplete()
    {
    }

    /// <summary>
    /// 销毁节点对象 --- 外部通过此方法销毁
    /// </summary>
    public virtual void OnKill()
    {
        
    }
}
