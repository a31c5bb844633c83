/*
 * Each set kills this slider's running tween and tweens from the value now shown; the getter
 * returns the shown value, not the target, while a tween runs.
 */
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 赋值时在 0.3 秒内平滑移到新值的 Slider；JumpToValue 直接跳到该值
/// </summary>
public class ContinuousSlider : Slider
{
    public override float value
    {
        get { return base.value; }
        set
        {
            DOTween.Kill(this);
            DOTween.To(() => base.value, v => base.value = v, value, 0.3f).SetTarget(this);
        }
    }

    public void JumpToValue(float target)
    {
        DOTween.Kill(this);
        base.value = target;
    }
}
