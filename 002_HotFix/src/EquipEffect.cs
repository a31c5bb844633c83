/*
 * Pulses a transform between full scale and 0.8 on x and y. OnEnable resets the scale to one and
 * starts Shrink, and each 0.75-second tween's completion starts the other. OnDisable clears _start
 * and completes the running tweens, so the completion callbacks start no new tween and the loop
 * stops.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 伸缩效果特效
/// </summary>
public class EquipEffect
{
    private bool _start;
    private readonly Transform transform;

    private Tween _tween1;
    private Tween _tween2;
    
    public EquipEffect(Transform t)
    {
        transform = t;
    }

    public void OnEnable()
    {
        transform.localScale = Vector3.one;
        // The flag keeps a second OnEnable, called without an OnDisable between, from starting a
        // second loop on the same transform.
        if (!_start)
        {
            _start = true;
            Shrink();
        }
    }

    public void OnDisable()
    {
        // Cleared before Complete, because Complete fires OnComplete, and Extend or Shrink would
        // otherwise queue another tween.
        _start = false;
        
        if (_tween1 != null)
            _tween1.Complete();
        if (_tween2 != null)
            _tween2.Complete();
    }

    private void Extend()
    {
        if (_start)
            _tween1 = transform.DOScale(new Vector3(1, 1, 1), 0.75f).OnComplete(Shrink);
    }

    private void Shrink()
    {
        if (_start)
            _tween2 = transform.DOScale(new Vector3(0.8f, 0.8f, 1), 0.75f).OnComplete(Extend);
    }
}
