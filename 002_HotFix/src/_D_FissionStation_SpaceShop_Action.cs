/*
 * Three animation states that act on a card in the fission station room. MoveRingTrailState2 flies
 * a ring-trail effect from the card's type icon to the particle counter in 0.5 seconds.
 * FadeOutEffectState fades the card out over 0.5 seconds and then removes it. ShowTagEffect
 * triggers the card's effect and ends after a zero delay. The first two always use place 1, while
 * ShowTagEffect takes the place as a parameter. Each state ends immediately when its card is not
 * found.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using System;
using DG.Tweening;
using Random = UnityEngine.Random;

//  刷新安装建筑的动画，旋涡出来
public class MoveRingTrailState2 : MoveState
{
    private _FissionStationCardItem _itemTarget;
    private GameObject _aniGo;
    private int _fromId;

    public MoveRingTrailState2(int fromId)
    {
        _fromId = fromId;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _D_FissionStation dialog = _D_FissionStation.Instance;
        _itemTarget = dialog.Tab1.FindItem(_fromId, 1);
        // Nothing plays when the card is missing or its tempParticle is 0 or less; setting _status
        // to End finishes the state.
        if (_itemTarget == null || _itemTarget.Info.tempParticle <= 0)
        {
            _status = UpdateStatus.End;
            return;
        }
        GameObject vPrefab = JDResources.Load<GameObject>("PFB_UI_ring_Trail");
        _aniGo = Object.Instantiate(vPrefab, _D_FissionStation.Instance.Tab1.transform);
        _aniGo.AddComponent<EffectOrderUtil>();
        _aniGo.SetLayerToChildren(12);
        Vector3 vPos = _D_FissionStation.Instance.TxtFissionParticlePos;
        _aniGo.transform.localScale = Vector3.one;
        _aniGo.transform.position = _itemTarget.ImgType.transform.position;
        _aniGo.SetActive(true);
        _itemTarget.Cg.alpha = 1;
        this.Init(_aniGo.transform, vPos, 0.5f);
    }

    public override void OnLeave()
    {
        base.OnLeave();
        // The trail object is destroyed one second after the move ends, so it stays visible
        // briefly. The null check covers the object already being gone.
        _Scheduler.Instance.PerformWithDelay(1f, delegate
        {
            if (_aniGo != null)
            {
                Object.Destroy(_aniGo);
            }
        });
    }
}


// 图标淡出后销毁
public class FadeOutEffectState : FadeState
{
    private _FissionStationCardItem _itemTarget;
    private int _fromId;

    public FadeOutEffectState(int fromId)
    {
        _fromId = fromId;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _D_FissionStation dialog = _D_FissionStation.Instance;
        _itemTarget = dialog.Tab1.FindItem(_fromId, 1);
        if (_itemTarget == null)
        {
            _status = UpdateStatus.End;
            return;
        }
        _itemTarget.Cg.alpha = 1;
        _itemTarget.EffFadeOut.SetActive(true);
        _itemTarget.EffStart.SetActive(false);
        this.Init(_itemTarget.Cg, 0, 0.5f);
    }

    public override void OnLeave()
    {
        base.OnLeave();
        if (_itemTarget != null)
        {
            _itemTarget.EffFadeOut.SetActive(false);
        }
        _D_FissionStation dialog = _D_FissionStation.Instance;
        // The card's removal and the particle counter refresh happen only while the dialog is
        // showing. The fade-out effect is switched off first either way.
        if (!dialog.IsShowing)
        {
            return;
        }
        dialog.Tab1.DestroyItem(_fromId, 1);
        dialog.ShowFissionParticle();
    }
}


// 显示卡片特效
public class ShowTagEffect : DelayState
{
    private _FissionStationCardItem _itemTarget;
    private int _targetId;
    private int _place;

    public ShowTagEffect(int targetId, int place)
    {
        _targetId = targetId;
        _place = place;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _FissionStationCardItem vItem = _D_FissionStation.Instance.Tab1.FindItem(_targetId, _place);
        _itemTarget = vItem;
        if (_itemTarget == null)
        {
            _status = UpdateStatus.End;
            return;
        }
        _itemTarget.ShowEffect(null);
        // A zero delay lets the state finish right after ShowEffect fires.
        Init(0);
    }
}
