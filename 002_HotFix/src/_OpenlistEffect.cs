/*
 * Plays a staggered horizontal grow-in on the active children of a transform. `StartEff` finishes
 * any running sequence and collapses those children to x-scale 0. On the next frame, `ShowEffect`
 * builds one DOTween sequence that scales each child back to 1 over 0.3 s. Each child starts
 * `_intervalTime` after the previous one, so three active children with 0.04 start at 0, 0.04 and
 * 0.08 s and all finish by 0.38 s.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// 这个类是用来控制列表/按钮出现时动画效果的
/// </summary>
public class _OpenlistEffect : BindTransform
{
    private Sequence _openEffect;
    private float _intervalTime;

    public _OpenlistEffect(Transform trans, float intervalTime = 0.04f) : base(trans)
    {
        _intervalTime = intervalTime;
    }

    public void StartEff()
    {
        // Completing the running sequence snaps its tweens to their end, so the reset below starts
        // from a settled state.
        if (_openEffect != null && _openEffect.IsPlaying())
        {
            _openEffect.Complete();
        }

        ResetState();
        // The grow-in is built one frame later. The children are already collapsed by `ResetState`
        // in the meantime.
        _Scheduler.Instance.PerformInNextFrame(ShowEffect);

    }

    void ResetState()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.localScale = new Vector3(0, 1, 1);
            }
        }
    }

    void ShowEffect()
    {
        // Returns without building a second sequence while one is still playing, which keeps two
        // sequences off the same children.
        if (_openEffect != null && _openEffect.IsPlaying())
        {
            return;
        }

        _openEffect = DOTween.Sequence();

        float delay = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            // Inactive children are skipped and take no delay slot, so the stagger stays even
            // across gaps.
            if (child.gameObject.activeSelf)
            {
                child.localScale = new Vector3(0, 1, 1);
                var scale = child.DOScaleX(1, 0.3f);
                _openEffect.Insert(delay, scale);
                delay += _intervalTime;
            }
        }
    }
}
