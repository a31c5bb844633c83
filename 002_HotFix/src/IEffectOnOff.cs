using UnityEngine; 


/// <summary>
/// 涉及开关效果
/// </summary>
internal interface IEffectOnOff {

     

    /// <summary>
    /// 显示特效
    /// </summary>
    void ShowEffect();

    /// <summary>
    /// 隐藏特效
    /// </summary>
    void HideEffect();
}
