using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 让同一节点上的 Slider 在 0.3 秒内平滑移到新值；JumpToValue 直接跳到该值
/// </summary>
public class ContinuousSlider : MonoBehaviour
{
    public float value
    {
        get { return GetComponent<Slider>().value; }
        set { GetComponent<Slider>().DOValue(value, 0.3f); }
    }

    public void JumpToValue(float target)
    {
        var slider = GetComponent<Slider>();
        slider.DOKill();
        slider.value = target;
    }
}
