/// <summary>
/// 画布
/// </summary>
internal interface IEffectCanvas
{
    /// <summary>
    /// 加入画布中
    /// </summary>
    void OnCanvas();
}
