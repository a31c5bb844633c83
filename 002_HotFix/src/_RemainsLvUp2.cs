/*
 * Lists the relics of the current draw display for level-up, in three passes. First come owned
 * relics from the draw pool, then owned relics in neither the draw pool nor the shop pool, then
 * unowned relics from the draw pool. ArtifactPositionMtid is skipped in every pass. Rows reuse the
 * full-level and level-up row types from the shop view. The list is rebuilt on show and on
 * level-up, parts and exp-item events, with an optional scroll to one mtid a frame after showing.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class _RemainsLvUp2 : TabViewBase
{
    /// <summary>
    /// This mtid never gets a row in any of the three passes.
    /// </summary>
    private const int ArtifactPositionMtid = 30057;

    ListView _list;
    private ScrollRect _scroll;
    private RectTransform _content;
    private int _index;
    private int _jumpMtid;

    public override void OnCreate()
    {
        _scroll = transform.Find<ScrollRect>("Scroll View");
        _list = ListView.Create<_RemainsLockItem>(_scroll.transform);
        _content = _scroll.transform.Find<RectTransform>("Viewport/Content");
        _list.AddItemModel<_RemainsLvUpItem>(_content.Find("LvUpItem").gameObject);
        _list.AddItemModel<_RemainsFullLvItem>(_content.Find("FullLvItem").gameObject);
        base.OnCreate();
    }


    public override void InitEventListener()
    {
        base.InitEventListener();
        EventCenter.Instance.RemainLvUp.AddListener(Refresh);
        EventCenter.Instance.RemainPartsUpdate.AddListener(Refresh);
        EventCenter.Instance.RemainExpItemUpdate.AddListener(Refresh);
    }

    public override void ClearEventListener()
    {
        base.ClearEventListener();
        EventCenter.Instance.RemainLvUp.RemoveListener(Refresh);
        EventCenter.Instance.RemainPartsUpdate.RemoveListener(Refresh);
        EventCenter.Instance.RemainExpItemUpdate.RemoveListener(Refresh);
    }

    public override void OnShow()
    {
        _scroll.verticalNormalizedPosition = 1;
        Refresh();
        PerformInNextFrame(() => { ScrollToIndex(_index); });
    }

    private void ScrollToIndex(int index)
    {
        if (index == -1)
        {
            return;
        }

        if (index >= _list._listItems.Count)
        {
            return;
        }

        // Centers the row the same way as the shop view: clamped to the range 0 to content height
        // minus viewport height, and held at 0 when the content is shorter than the viewport.
        RectTransform viewportRect = _content.parent.GetComponent<RectTransform>();
        Vector3 viewportCenterWorld = viewportRect.TransformPoint(viewportRect.rect.center);
        Vector3 toPosition = _list._listItems[index].transform.position;
        Vector3 offsetFromViewport = viewportCenterWorld - toPosition;
        float targetY = viewportRect.InverseTransformPoint(_content.position + offsetFromViewport).y;
        targetY = Mathf.Clamp(targetY, 0, _content.rect.height - viewportRect.rect.height);
        targetY = Mathf.Max(targetY, 0);
        _content.DOLocalMoveY(targetY, 0.5f);
        _jumpMtid = -1;
        _index = -1;
    }
    
    public void SetJumpMtid(int mtid)
    {
        _jumpMtid = mtid;
    }
        
    /// <summary>
    /// Matches the events' int payload; the id is ignored.
    /// </summary>
    private void Refresh(int mtid)
    {
        Refresh();
    }

    private void Refresh()
    {
        _index = -1;
        // Uses the draw info's display id, where the shop view uses the shop info's type; every
        // row, including second-pass rows, receives this display's id as drawId.
        var info = Singleton<RemainShopInfo>.Instance.GetDrawInfo();
        var data = Cfg.Remains.GetDisplayDataById(info.display_id);
        _list.Clear();
        // Pool order is used as configured; this view does not sort.
        List<int> mtids = data.mtidsPool;
        for (int i = 0; i < mtids.Count; i++)
        {
            int mtid = mtids[i];
            if (mtid == ArtifactPositionMtid)
            {
                continue;
            }
            P_Remain remain = Singleton<RemainsInfo>.Instance.GetRemainByMtid(mtid, true);
            if (remain != null)
            {
                if (_index == -1 && _jumpMtid == mtid)
                {
                    _index = _list._listItems.Count;
                }
                if (remain.lv == 10)
                {
                    _list.AddItem<_RemainsFullLvItem>().Refresh(mtid, data.id);
                }
                else
                {
                    _list.AddItem<_RemainsLvUpItem>().Refresh(mtid, data.id);
                }
            }
        }

        // Second pass: owned relics in the order GetAllRemains returns them. For example, draw
        // pool [A, B, C] with only B owned, plus an owned X outside both pools, gives the rows B,
        // X, A, C.
        var list = Singleton<RemainsInfo>.Instance.GetAllRemains();
        for (int i = 0; i < list.Count; i++)
        {
            P_Remain remain = list[i];
            if (remain.mtid == ArtifactPositionMtid)
            {
                continue;
            }

            // The jump index is set in whichever pass adds the relic's row.
            
            var shopInfo = Singleton<RemainShopInfo>.Instance.GetShopInfo();
            var shopData = Cfg.Remains.GetDisplayDataById(shopInfo.type);
            // Skipping draw-pool mtids avoids duplicating first-pass rows; relics of the shop pool
            // are left out of this view.
            if (!shopData.mtidsPool.Contains(remain.mtid) && !mtids.Contains(remain.mtid))
            {
                if (_index == -1 && _jumpMtid == remain.mtid)
                {
                    _index = _list._listItems.Count;
                }
                if (remain.lv == 10)
                {
                    _list.AddItem<_RemainsFullLvItem>().Refresh(remain.mtid, data.id);
                }
                else
                {
                    _list.AddItem<_RemainsLvUpItem>().Refresh(remain.mtid, data.id);
                }
            }
        }

        for (int i = 0; i < mtids.Count; i++)
        {
            int mtid = mtids[i];
            if (mtid == ArtifactPositionMtid)
            {
                continue;
            }
            // Third pass: unowned pool relics always get a level-up row, which shows its not-owned
            // overlay; lock rows are never added here.
            if (!Singleton<RemainsInfo>.Instance.HasRemain(mtid))
            {
                if (_index == -1 && _jumpMtid == mtid)
                {
                    _index = _list._listItems.Count;
                }
                _list.AddItem<_RemainsLvUpItem>().Refresh(mtid, data.id); 
            }
        }
    }
}
