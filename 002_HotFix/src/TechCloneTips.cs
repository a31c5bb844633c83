/*
 * Shows a stack of at most three toast tips, each announcing progress on a ship tech clone.
 * _HintShipTechCloneTips.Show trims the incoming ids so the active tips never exceed three, and
 * pushes existing tips up by the number of new ones. It takes each new tip from a pool, or clones
 * the ItemModel template under Root, then fills it, places it in its slot, fades it in and
 * schedules Hide after 3 seconds. _HintShipTechCloneTip owns the DOTween animations for one tip,
 * and when its fade-out finishes it calls OnRemoveItem, which moves the tip from the active list
 * to the pool. Awake must run before Show, because it resolves the Root and ItemModel transforms.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class _HintShipTechCloneTips : JDBehaviour
{
    /// <summary>
    /// Tips currently on screen; Show keeps this at three or fewer.
    /// </summary>
    private readonly List<_HintShipTechCloneTip> _tipList = new List<_HintShipTechCloneTip>();
    /// <summary>
    /// Hidden tips waiting for reuse, filled only by OnRemoveItem once a fade-out completes.
    /// </summary>
    private readonly List<_HintShipTechCloneTip> _poolTips = new List<_HintShipTechCloneTip>();
    private Transform _itemRoot;
    private Transform _itemModel;

    public override void Awake()
    {
        _itemRoot = transform.Find("Root");
        _itemModel = transform.Find("ItemModel");
        _tipList.Clear();
    }

    public void Show(List<string> techCloneIdList)
    {
        // With three tips already visible, the new ids are dropped, not queued.
        if (_tipList.Count >= 3)
        {
            return;
        }
        // Example: with 1 active tip and 4 new ids, GetRange(0, 2) keeps the first two, so the
        // total becomes 3.
        if (_tipList.Count + techCloneIdList.Count > 3)
        {
            techCloneIdList = techCloneIdList.GetRange(0, 3 - _tipList.Count);
        }
        if (_tipList.Count > 0)
        {
            // Each existing tip tweens up by the count of new tips times 120 units, which frees
            // the bottom slots for the new ones.
            for (int i = 0; i < _tipList.Count; i++)
            {
                _tipList[i].MoveUp(techCloneIdList.Count);
            }
        }
        for (int i = 0, count = techCloneIdList.Count; i < count; ++i)
        {
            var tech_clone = Cfg.ShipTechClone.GetShipTechClone(techCloneIdList[i]);
            var hintShipTechCloneTipUi = GetTipItem();
            hintShipTechCloneTipUi.Refresh(tech_clone);
            // GetTipItem reset the position to zero, so new tip i jumps straight to y = i * 120.
            // Example: two new tips land at 0 and 120, while an older tip at 0 tweens to 240.
            hintShipTechCloneTipUi.MoveUp(i, true);
            hintShipTechCloneTipUi.Show();
            // The lambda captures this iteration's tip, so each tip hides itself 3 seconds later.
            // If a click already hid it, the IsShowing guard in Hide makes this call do nothing.
            _Scheduler.Instance.PerformWithDelay(3, () =>
             {
                        RemoveTipItem(hintShipTechCloneTipUi);                         
             });
        }

    }

    private _HintShipTechCloneTip GetTipItem()
    {
        if (_poolTips.Count > 0)
        {
            var item = _poolTips[0];
            _poolTips.Remove(item);
            if (!_poolTips.Contains(item))
            {
                _tipList.Add(item);
            }
            // Resetting to zero lets the immediate MoveUp in Show offset from the bottom slot
            // rather than from the tip's old position.
            item.transform.localPosition = Vector3.zero;
            return item;
        }
        else
        {
            // OnRemoveItem is passed as the remove callback, so a finished fade-out returns this
            // tip to the pool.
            var item = new _HintShipTechCloneTip(Object.Instantiate(_itemModel.gameObject, _itemRoot).transform, OnRemoveItem);
            _tipList.Add(item);
            item.transform.localPosition = Vector3.zero;
            return item;
        }
    }

    /// <summary>
    /// Only starts the fade-out; the list bookkeeping happens later in OnRemoveItem, when the tween
    /// completes.
    /// </summary>
    private void RemoveTipItem(_HintShipTechCloneTip item)
    {
        item.Hide();
    }

    /// <summary>
    /// The Contains guard keeps a tip from entering the pool twice.
    /// </summary>
    private void OnRemoveItem(_HintShipTechCloneTip item)
    {
        _tipList.Remove(item);
        if (!_poolTips.Contains(item))
        {
            _poolTips.Add(item);
        }
    }


}

/// <summary>
/// One tip instance: finds its text, unlock marker, button and CanvasGroup under the given
/// transform, and runs the fade, slide and stack-move tweens.
/// </summary>
public class _HintShipTechCloneTip
{
    public Transform transform;
    private readonly JDText _textDesc;
    private readonly Image _btnActive;
    private readonly Button _btnRect;
    private readonly CanvasGroup _group;
   
    private const float FadeTime = 0.5f;
    private const float MoveYTime = 0.5f;
    /// <summary>
    /// Horizontal slide distance for showing and hiding, and the height of one stack slot.
    /// </summary>
    private const int MoveX = 30;
    private const int MoveY = 120;

    private Tween _tweenFade;
    private Tween _tweenMoveX;
    private Tween _tweenMoveY;

    private cfg_ship_tech_clone _data;
    private readonly Action<_HintShipTechCloneTip> _removeCallback;

    /// <summary>
    /// Guards Hide, so the 3-second timer and a click cannot both run the fade-out and the remove
    /// callback.
    /// </summary>
    private bool IsShowing = false;

    public _HintShipTechCloneTip(Transform trans, Action<_HintShipTechCloneTip> removeCallback)
    {
        transform = trans;
        _removeCallback = removeCallback;
        _textDesc = transform.Find<JDText>("Image/TextDesc");
        _btnActive = transform.Find<Image>("Image/BtnActive");
        _btnRect = transform.GetComponent<Button>();
        _group = transform.GetComponent<CanvasGroup>();
        // Uses the _data set by Refresh. An unlocked clone opens the tech clone dialog for its
        // ship before hiding; in any other state the click only hides the tip.
        _btnRect.onClick.AddListener(() =>
        {
            if(Singleton<ShipYardInfo>.Instance.GetTechCloneState(_data.id)==TechCloneStateType.Unlock)
            {
                DialogManager.Show<_D_Top_TechClone>().OnShow(_data.ship_id);
                Hide();
            }
            else
            {
                Hide();
            }
        });
    }

    /// <summary>
    /// Fills the text with the ship name coloured by its quality, the clone name and
    /// finished/needed progress. needNum falls back to 0 when the clone id has no condition entry.
    /// Alpha is set to 0 so nothing appears until Show fades in.
    /// </summary>
    public void Refresh(cfg_ship_tech_clone data)
    {
        _data = data;
        var finishedNum = Singleton<ShipYardInfo>.Instance.GetTechCloneFinishState(data.id);
        var conditions = Cfg.ShipTechClone.TechCloneConditions;
        var maxNum = conditions.ContainsKey(data.id) ? conditions[data.id].needNum : 0;
        _textDesc.text = Lang.Get("<Color={0}>[{1}]</Color>的技术复刻<Color={2}>[{3}]</Color>进度已更新<Color={4}>({5}/{6})</Color>",
            _ColorConfig.GetQuaColorText(Singleton<ShipYardInfo>.Instance.GetShipQua(data.ship_id)),
            Cfg.Ship.GetShipName(data.ship_id),
            "#00ffffff",
            data.name,
            "#00ff33ff", finishedNum, maxNum);
        // The active marker appears only in the Unlock state, the same state in which a click
        // opens the dialog.
        if (Singleton<ShipYardInfo>.Instance.GetTechCloneState(data.id) == TechCloneStateType.Unlock)
        {
            _btnActive.gameObject.SetActive(true);
        }
        else
        {
            _btnActive.gameObject.SetActive(false);
        }
        _group.alpha = 0;
    }

    /// <summary>
    /// Kill(true) completes any pending fade, running its OnComplete, before the new fade starts.
    /// The tip then fades from 0 to 1 and slides from x = 30 to 0 over 0.5 seconds.
    /// </summary>
    public void Show()
    {
        IsShowing = true;

        if (_tweenFade != null)
        {
            _tweenFade.Kill(true);
            _tweenFade = null;
        }

        if (_tweenMoveX != null)
        {
            _tweenMoveX.Kill();
            _tweenMoveX = null;
        }

        transform.gameObject.SetActive(true);
        _group.alpha = 0;
        // Keeps the stack-slot y and sets x to MoveX; for example (0,120,0) becomes (30,120,0).
        transform.localPosition = transform.localPosition.y * Vector3.up + Vector3.right * MoveX;
        _tweenFade = _group.DOFade(1f, FadeTime).OnComplete(() =>
        {
            _group.alpha = 1f;
        });
        _tweenMoveX = transform.DOLocalMoveX(0f, FadeTime);
    }

    /// <summary>
    /// Does nothing unless the tip is showing. A fade-in still running is completed first, then the
    /// tip fades to 0 and slides to x = -30. Only when that finishes is it deactivated, the remove
    /// callback run and then the optional callback.
    /// </summary>
    public void Hide(Action callback = null)
    {
        if (!IsShowing)
            return;

        IsShowing = false;

        if (_tweenFade != null)
        {
            _tweenFade.Kill(true);
            _tweenFade = null;
        }

        if (_tweenMoveX != null)
        {
            _tweenMoveX.Kill();
            _tweenMoveX = null;
        }

        // The object must stay active while it fades out; it is switched off in the completion
        // handler.
        transform.gameObject.SetActive(true);
        _tweenFade = _group.DOFade(0, FadeTime).OnComplete(() =>
        {
            _group.alpha = 0;
            transform.gameObject.SetActive(false);
            if (_removeCallback != null)
                _removeCallback(this);
            if (callback != null)
                callback();
        });
        _tweenMoveX = transform.DOLocalMoveX(-MoveX, FadeTime);
    }

    /// <summary>
    /// index is the number of slots to move by, not a target slot. Any previous vertical tween is
    /// completed first, so its end point becomes the base. Example: at y = 120 with index 2, it
    /// tweens to 360 over 0.5 seconds and the completion handler snaps to the exact end position.
    /// </summary>
    public void MoveUp(int index, bool immediately = false)
    {
        if (_tweenMoveY != null)
        {
            _tweenMoveY.Kill(true);
            _tweenMoveY = null;
        }

        if (immediately)
        {
            transform.localPosition += Vector3.up * index * MoveY;
        }
        else
        {
            var localPos = transform.localPosition;
            _tweenMoveY = transform.DOLocalMoveY(localPos.y + index * MoveY, MoveYTime).OnComplete(() =>
            {
                transform.localPosition = localPos + Vector3.up * index * MoveY;
            });
        }
    }
}
