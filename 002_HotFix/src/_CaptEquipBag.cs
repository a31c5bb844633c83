/*
 * Builds a grid of captain equipment for the selected tab. Tab 0 lists every piece from
 * CaptEquipInfo, and any other tab lists the pieces whose slot type equals the tab index. Tab
 * clicks and OnShow rebuild the grid with the opening animation, while the CaptEquipRefresh event
 * rebuilds the current tab without it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class _CaptEquipBag : TabViewBase
{
    private Sprite _busy;
    private Sprite _free;
    private _TabTextBtns _btns;
    private ListView _list;
    private _OpenlistEffect _eff;

    public override void OnCreate()
    {
        base.OnCreate();

        _busy = transform.Find<Image>("Img_busy").sprite;
        _free = transform.Find<Image>("Img_free").sprite;
        _btns = new _TabTextBtns(transform.Find("Btn_tabs"), _busy, _free, index =>
        {
            Refresh(index);
        });
        _list = ListView.Create<_CaptEquipHoldItem>(transform.Find("Scroll"));
        _eff = new _OpenlistEffect(transform.Find<Transform>("Scroll/Viewport/Content"), 0.04f);

        // _btns._index is read when the event fires, so the refresh targets whichever tab is
        // current at that moment.
        EventCenter.Instance.CaptEquipRefresh.AddListener(() => Refresh(_btns._index, false));
    }

    public override void OnShow()
    {
        base.OnShow();
        Refresh(_btns._index);
    }

    public void Refresh(int index, bool effect = true)
    {
        _list.Clear();
        _list.ScrollRect.verticalNormalizedPosition = 1;
        List<P_CaptEquip> info;
        if (index == 0)
        {
            info = Singleton<CaptEquipInfo>.Instance.GetCaptEquipList();
        }
        else
        {
            info = Uinfo.Instance.CaptEquip.GetCaptEquipsBySlot(IndexToType(index));
        }
        // Pieces with index 0 go after all others, nonzero indexes ascend, and ties fall back to
        // id; e.g. indexes 0, 3, 1 sort to 1, 3, 0.
        info.Sort((a, b) =>
        {
            if (a.index == 0 && b.index != 0) return 1;
            if (a.index != 0 && b.index == 0) return -1;
            if (a.index != b.index) return a.index - b.index;
            return a.id - b.id;
        });
        int del;
        // del rounds the count up to a multiple of 4, with a minimum of 4: 0 items give 4, 5 give
        // 8, and 8 stay 8. The second loop fills the gap with empty items.
        if (info.Count % 4 == 0) del = Mathf.Max(4, info.Count);
        else
        {
            del = (info.Count / 4 + 1) * 4;
        }
        int i;
        for (i = 0; i < info.Count; i++)
        {
            _list.AddItem<_CaptEquipHoldItem>().Refresh(info[i]);
        }
        for (; i < del; i++)
        {
            _list.AddItem<_CaptEquipHoldItem>().Refresh();
        }

        if (effect)
        {
            _eff.StartEff();
        }
    }

    private CaptEquipType IndexToType(int index)
    {
        return (CaptEquipType) index;
    }
}

public class _TabTextBtns : _TabBtns
{
    private Text[] _texts;

    public _TabTextBtns(Transform root, Sprite busy, Sprite free, Action<int> ac) : base(root, busy, free, ac)
    {
        _texts = new Text[root.childCount];
        for (int i = 0; i < root.childCount; i++)
        {
            _texts[i] = root.GetChild(i).Find<Text>("Text");
        }
    }

    public override void ClickTab(int i)
    {
        // _index is read before base.ClickTab runs, so the tab that was selected gets the (0, 0.8,
        // 1) color and the clicked tab turns white.
        _texts[_index].color = new Color(0f, 0.8f, 1f, 1f);
        _texts[i].color = new Color(1f, 1f, 1f, 1f);
        base.ClickTab(i);
    }
}
