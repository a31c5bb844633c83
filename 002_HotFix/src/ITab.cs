/// <summary>
/// Both SpId and Index are settable, so a tab's identity can change after creation.
/// </summary>
public interface ITab
{
    /// <summary>
    /// 获取标签的系统Id
    /// </summary>
    int SpId { get; set; }

    /// <summary>
    /// 获取标签的索引
    /// </summary>
    int Index { get; set; }

    /// <summary>
    /// 选择标签，一般用于隐藏按钮
    /// </summary>
    void Select();

    /// <summary>
    /// 取消选择，一般用于还原按钮显示
    /// </summary>
    void Unselect();

    /// <summary>
    /// 单击标签，用于显示标签绑定的视图
    /// </summary>
    void Click();

    /// <summary>
    /// 判断是否可以选中
    /// </summary>
    /// <returns>True - 是，False - 不可选择</returns>
    bool CanBeSelect();
}
