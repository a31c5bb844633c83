using UnityEngine; 



 
/// <summary>
/// 涉及建筑缩放效果
/// </summary>
internal interface IEffectScaleBuilding
{

    /// <summary>
    /// Returns the scale as a Vector3.
    /// </summary>
    Vector3 OnScale();


}
