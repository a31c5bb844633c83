/// <summary>
/// 组件推荐接口
/// </summary>
public interface IComponent
{
    /// <summary>
    /// 创建
    /// </summary>
    void OnAdded();
    /// <summary>
    /// 销毁
    /// </summary>
    void OnRemoved();
}
