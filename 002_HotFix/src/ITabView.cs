/// <summary>
/// Id and index are both kept on the view and both settable.
/// </summary>
public interface ITabView
{
    /// <summary>
    /// 获取或设置标签系统Id
    /// </summary>
    int TabId { get; set; }

    /// <summary>
    /// 获取或设置标签索引
    /// </summary>
    int TabIndex { get; set; }

    /// <summary>
    /// 创建标签时调用
    /// </summary>
    void OnCreate();

    /// <summary>
    /// 显示标签时调用
    /// </summary>
    void OnShow();

    /// <summary>
    /// 关闭时调用
    /// </summary>
    void OnClose();
}
