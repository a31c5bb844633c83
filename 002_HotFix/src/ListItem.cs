using System;

/// <summary>
/// ListView 中的一行。由 ListView 创建与回收：创建后调用 OnCreate，
/// 每次加入列表调用 OnAddToList，移出列表(回收到池中)时调用 OnRemoveFromList
/// </summary>
public abstract class ListItem : JDBehaviour, IComparable
{
    /// <summary>
    /// 所属列表，由 ListView 设置
    /// </summary>
    public ListView ListView { get; set; }

    public virtual void OnCreate()
    {
    }

    public virtual void OnAddToList()
    {
    }

    public virtual void OnRemoveFromList()
    {
    }

    /// <summary>
    /// 从所属列表中移除自己
    /// </summary>
    public void RemoveFromList()
    {
        ListView.RemoveItem(this);
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public virtual int CompareTo(object obj)
    {
        return 0;
    }
}
