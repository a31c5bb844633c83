/*
 * Lays out cards stacked down a vertical list and, the first time for each user and card key,
 * slides a card up into place. Each card's Y comes from the heights of the active siblings above
 * it. When a subclass asks for the appear effect, the card starts far below its slot and tweens
 * up. It can also get a glow effect that appears when the slide ends and is destroyed two seconds
 * after the slide starts. Subclasses fill their content, then call SetPostion. They answer
 * NeedShowEff, NeedShiningEffect and TabName.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class ShipFactoryEle : JDBehaviour
{
    /// <summary>
    /// Slide-in tween, kept so that a second call while it plays is ignored.
    /// </summary>
    Tween _moveTween;

    protected abstract bool NeedShiningEffect();
    protected abstract bool NeedShowEff();
    protected abstract string TabName();

    /// <summary>
    /// Default glow effect id; subclasses may override it.
    /// </summary>
    protected virtual int EffectId()
    {
        return 1050;
    }


    protected virtual void SetPostion()
    {
        if (NeedShowEff())
        {
            ShowAppearEffect();
            
        }
        else
        {
            transform.localPosition = new Vector3(0,GetLayOutPosY(), 0);
        }
    }
    
    protected virtual void ShowAppearEffect()
    {
        // Restarting a running slide would snap the card back below its slot.
        if (_moveTween != null && _moveTween.IsPlaying())
        {
            return;
        }
        // Starts 1502 units under the layout slot and tweens up over 0.8 s; a slot at -310 starts
        // at -1812.
        float postY = GetLayOutPosY() - 1502f;

        transform.localPosition = new Vector3(0, postY, 0);
        _moveTween = transform.DOLocalMoveY(GetLayOutPosY(), 0.8f);

        if (NeedShiningEffect())
        {
            // Reuses a glow already on this transform; a new one is made only when the slide
            // completes.
            EffectEquipTab eff = EffectManager.FindEffect<EffectEquipTab>(transform,EffectId());
            var rect = this.GetComponent<RectTransform>();
            _moveTween.OnComplete(() =>
            {
                if (eff == null)
                {
                    eff = new EffectEquipTab(transform, EffectId(), new Vector3(2.8f,5.6f),new Vector3(0,-rect.rect.height/2,0));
                }
            });
            // Both lambdas capture the same local, so this one also sees a glow created in
            // OnComplete; it fires 2 s after start, about 1.2 s after the slide ends.
            _Scheduler.Instance.PerformWithDelay(2.0f, () =>
            {
                if(eff != null)
                {
                    eff.DestroyEffect();
                }
            });
        }
        // Written when the slide starts, so NeedShowEff overrides that read this key stop the
        // effect from then on.
        PlayerPrefs.SetInt(User.Uid.ToString() + TabName(), 1);

        
    }

    /// <summary>
    /// Sums the negated height plus 10 spacing of each active earlier sibling; siblings of 200 and
    /// 300 give -210-310 = -520. Returns 0 if this transform isn't found among the parent's
    /// children, and throws without a parent or if an active earlier sibling lacks a RectTransform.
    /// </summary>
    protected float GetLayOutPosY()
    {
        
        float height = 0f;
        Transform parent = transform.parent;
        if (parent == null)
        {
            throw new Exception("element should have parent transform");
        }
        int count = parent.childCount;
        for (int index = 0; index < count; index++)
        {
            var child = parent.GetChild(index);
            if (child == transform)
            {
                return height;
            }

            if (child.gameObject.activeSelf)
            {
                var childTrans = child.GetComponent<RectTransform>();
                if (childTrans == null)
                {
                    throw new Exception("element should have RectTransform component");
                }
                height -= childTrans.rect.height +10;
                
            }
        }
        return 0f;


    }
}
