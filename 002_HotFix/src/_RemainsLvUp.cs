/*
 * Builds the scrollable list of relic rows for the shop's current display pool and keeps each row
 * in step with ownership, level and unlock level. _RemainsLvUp rebuilds the whole list on show and
 * whenever a level-up or parts event fires. It picks one of three row types for each mtid. A frame
 * after showing, it can scroll to one requested mtid. _RemainsLockItem, _RemainsLvUpItem and
 * _RemainsFullLvItem each store an mtid and display id in Refresh; on click they open the reform
 * dialog for an owned relic, otherwise they show a hint message. SetJumpMtid must be called before
 * OnShow for the scroll to happen.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _RemainsLvUp : TabViewBase
{
    /// <summary>
    /// Rows come from three templates: _RemainsLockItem is the model passed to Create, and the
    /// other two are registered in OnCreate from children of the content.
    /// </summary>
    ListView _list;
    private ScrollRect _scroll;
    private RectTransform _content;
    /// <summary>
    /// Row index of the jump target found by the last Refresh, or -1; ScrollToIndex consumes it and
    /// resets it.
    /// </summary>
    private int _index;
    /// <summary>
    /// The mtid to scroll to on the next show; it is set back to -1 after a scroll is started.
    /// </summary>
    private int _jumpMtid;

    public override void OnCreate()
    {
        _scroll = transform.Find <ScrollRect>("Scroll View");
        _list = ListView.Create <_RemainsLockItem>(_scroll.transform);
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
    }

    public override void ClearEventListener()
    {
        base.ClearEventListener();
        EventCenter.Instance.RemainLvUp.RemoveListener(Refresh);
        EventCenter.Instance.RemainPartsUpdate.RemoveListener(Refresh);
    }

    public override void OnShow()
    {
        // The list is reset to the top first so an old scroll position does not carry over.
        // ScrollToIndex runs one frame later so the rebuilt rows have been laid out and their
        // positions can be read.
        _scroll.verticalNormalizedPosition = 1;
        Refresh();
        PerformInNextFrame(() => { ScrollToIndex(_index); });
    }

    /// <summary>
    /// This overload takes an int so it can be registered on the events; the id is ignored and the
    /// whole list is rebuilt.
    /// </summary>
    private void Refresh(int mtid)
    {
        Refresh();
    }

    private void ScrollToIndex(int index)
    {
        // -1 means the last Refresh found no row for _jumpMtid; the count check covers an index
        // that no longer fits the list.
        if (index == -1)
        {
            return;
        }

        if (index >= _list._listItems.Count)
        {
            return;
        }

        // Moves the content so the target row sits at the viewport center. The world offset from
        // the row to the viewport center is added to the content position, and the result is
        // converted to the viewport's local y.
        RectTransform viewportRect = _content.parent.GetComponent<RectTransform>();
        Vector3 viewportCenterWorld = viewportRect.TransformPoint(viewportRect.rect.center);
        Vector3 toPosition = _list._listItems[index].transform.position;
        Vector3 offsetFromViewport = viewportCenterWorld - toPosition;
        float targetY = viewportRect.InverseTransformPoint(_content.position + offsetFromViewport).y;
        // Mathf.Clamp tests the lower bound first, so when the content is shorter than the
        // viewport the upper bound is negative and wins. For example, content 800 and viewport
        // 1000 give -200; Max then raises that to 0, keeping the list at the top.
        targetY = Mathf.Clamp(targetY, 0, _content.rect.height - viewportRect.rect.height);
        targetY = Mathf.Max(targetY, 0);
        // The move is tweened over 0.5 s, and both jump fields are cleared, so each SetJumpMtid
        // causes at most one scroll.
        _content.DOLocalMoveY(targetY, 0.5f);
        _jumpMtid = -1;
        _index = -1;
    }

    public void SetJumpMtid(int mtid)
    {
        _jumpMtid = mtid;
    }

    private void Refresh()
    {
        // The list is rebuilt from scratch each time, using the display config chosen by the
        // shop's current type.
        _index = -1;
        var info = Singleton<RemainShopInfo>.Instance.GetShopInfo();
        var data = Cfg.Remains.GetDisplayDataById(info.type);
        _list.Clear();
        // mtidsPool is sorted in place, so the new order also stays on that config's list.
        List<int> mtids = data.mtidsPool;
        //从小到大排序，有的在上，没有在下，排好后优先拥有的，再没有的
        mtids.Sort((a, b) =>
        {
            // Sort order: owned (1) before not owned (2), then lower unlock shop level first, then
            // lower mtid. For example, owned a with unlock level 5 and unowned b with level 1 give
            // 1 - 2 = -1, so a comes first despite its higher unlock level.
            int aPriority = GetPriority(a);
            int bPriority = GetPriority(b);
            if (aPriority != bPriority)
            {
                return aPriority - bPriority;
            }

            aPriority = Cfg.Remains.GetUnlockShopLvById(data.id, a);
            bPriority = Cfg.Remains.GetUnlockShopLvById(data.id, b);
            if (aPriority != bPriority)
            {
                return aPriority - bPriority;
            }

            return a - b;
        });
        for (int i = 0; i < mtids.Count; i++)
        {
            int mtid = mtids[i];
            // The list count before AddItem is the index the new row will get; only the first
            // match is kept.
            if (_index == -1 && _jumpMtid == mtid)
            {
                _index = _list._listItems.Count;
            }

            P_Remain remain = Singleton<RemainsInfo>.Instance.GetRemainByMtid(mtid, true);
            // Row type: a relic still locked at the current shop level gets a lock row, an owned
            // relic at level 10 a full-level row, and anything else (owned below 10, or unlocked
            // but not owned) a level-up row.
            if (Cfg.Remains.GetUnlockShopLvById(data.id, mtid) > info.shop_level)
            {
                _list.AddItem<_RemainsLockItem>().Refresh(mtid, data.id);
            }
            else if (remain != null && remain.lv == 10)
            {
                _list.AddItem<_RemainsFullLvItem>().Refresh(mtid, data.id);
            }
            else
            {
                _list.AddItem<_RemainsLvUpItem>().Refresh(mtids[i], data.id);
            }
        }
    }

    /// <summary>
    /// Used only by the sort: owned relics sort as 1, unowned as 2.
    /// </summary>
    private int GetPriority(int mtid)
    {
        if (Singleton<RemainsInfo>.Instance.HasRemain(mtid))
        {
            return 1;
        }

        return 2;
    }
}


/// <summary>
/// Row for a relic whose unlock shop level is above the current shop level; it shows icon, quality
/// colors, name and the required level.
/// </summary>
public class _RemainsLockItem : ListItem
{
    private Image _img;
    private Image _qua;
    private Text _name;
    private Text _needLv;
    private Button _detail;
    private int _mtid;
    private int _drawId;


    public override void OnCreate()
    {
        _img = transform.Find <Image>("Img_icon");
        _qua = transform.Find <Image>("Img_qua");
        _name = transform.Find <Text>("Text_name");
        _needLv = transform.Find <Text>("Text_note");
        _detail = transform.Find <Button>("bg_01");
        // On click, an owned relic opens the reform dialog. Otherwise display type 1 shows a
        // message with the pool name and required level, and any other type shows a message naming
        // the pool.
        _detail.onClick.AddListener(() =>
        {
            if (Singleton<RemainsInfo>.Instance.HasRemain(_mtid))
            {
                var remain = Singleton<RemainsInfo>.Instance.GetRemainByMtid(_mtid, false);
                DialogManager.Show<_D_RemainsReform>().OnShow(remain);
            }
            else
            {
                var data = Cfg.Remains.GetDisplayDataById(_drawId);
                if (data.type == 1)
                {
                    int needLv = Cfg.Remains.GetUnlockShopLvById(_drawId, _mtid);
                    var cfg = Cfg.Remains.GetDisplayDataById(_drawId);
                    MessageManager.Show(string.Format(Lang.Get("{0}探索等级{1}解锁"), cfg.name, needLv));
                }
                else
                {
                    MessageManager.Show(string.Format(Lang.Get("请前往{0}获取"), data.name));
                }
            }
        });
    }

    /// <summary>
    /// Both ids are stored because the click handler reads them later; OnCreate must have run so
    /// the UI fields exist.
    /// </summary>
    public void Refresh(int mtid, int drawId)
    {
        _mtid = mtid;
        _drawId = drawId;
        var itemForShow = ItemForShow.Create(600, _mtid);
        _img.sprite = itemForShow.GetIcon();
        _name.text = itemForShow.GetName();
        _name.color = _ColorConfig.GetQuaColor(itemForShow.GetQua());
        _qua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
        int needLv = Cfg.Remains.GetUnlockShopLvById(_drawId, _mtid);
        _needLv.text = string.Format(Lang.Get("探索等级{0}"), needLv);
    }
}


/// <summary>
/// Row for an unlocked relic below level 10. Owned relics show a level bar and a pulsing marker
/// when they can be upgraded; unowned relics show a not-owned overlay and a note instead.
/// </summary>
public class _RemainsLvUpItem : ListItem
{
    private Image _img;
    private Image _qua;
    private Text _name;
    private Text _note;
    private Button _detail;
    private int _mtid;

    private GameObject _notHave;
    private GameObject _noteObj;
    private Text _nowLv;
    private Slider _slider;
    private Image _canLvUp;
    /// <summary>
    /// Looping scale tween on the upgrade marker; null when no pulse has been started since the
    /// last Refresh.
    /// </summary>
    private Tween _loopScale;

    private int _drawId;
    public override void OnCreate()
    {
        _img = transform.Find<Image>("Img_icon");
        _qua = transform.Find<Image>("Img_qua");
        _name = transform.Find<Text>("Text_name");
        _note = transform.Find<Text>("Text_note");
        _notHave = transform.Find("Obj_notHave").gameObject;
        _noteObj = transform.Find("Text_note").gameObject;
        _detail = transform.Find <Button>("bg_01");
        _nowLv = transform.Find<Text>("bg_01/Slider/Text_lv");
        _slider = transform.Find<Slider>("bg_01/Slider");
        _canLvUp = transform.Find<Image>("Img_lvUp");
        // Same branching as the lock row's click; unowned relics get a hint message chosen by
        // display type.
        _detail.onClick.AddListener(() =>
        {
            if (Singleton<RemainsInfo>.Instance.HasRemain(_mtid))
            {
                var remain = Singleton<RemainsInfo>.Instance.GetRemainByMtid(_mtid, false);
                DialogManager.Show<_D_RemainsReform>().OnShow(remain);
            }
            else
            {
                var data = Cfg.Remains.GetDisplayDataById(_drawId);
                if (data.type == 1)
                {
                    MessageManager.Show(Lang.Get("前往遗迹商店购买后即可升级"));
                }
                else
                {
                    MessageManager.Show(Lang.Get("前往{0}探索后即可升级"), data.name);
                }
                
            }
        });
    }


    public void Refresh(int mtid, int drawId)
    {
        _drawId = drawId;
        _mtid = mtid;
        // Refresh can run again on the same row, so a running pulse is killed first rather than a
        // second tween being stacked on the marker.
        if (_loopScale != null)
        {
            _loopScale.Kill();
            _loopScale = null;
        }
        var itemForShow = ItemForShow.Create(600, _mtid);
        _img.sprite = itemForShow.GetIcon();
        _name.text = itemForShow.GetName();
        _name.color = _ColorConfig.GetQuaColor(itemForShow.GetQua());
        _qua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
        P_Remain remain = Singleton<RemainsInfo>.Instance.GetRemainByMtid(mtid, true);
        if (remain == null)
        {
            _notHave.SetActive(true);
            _noteObj.SetActive(true);
            _slider.gameObject.SetActive(false);
            _canLvUp.gameObject.SetActive(false);
        }
        else
        {
            _notHave.SetActive(false);
            _noteObj.SetActive(false);
            _slider.gameObject.SetActive(true);
            // Level maps linearly onto the bar: level 4 gives 0.4 and the text 4/10.
            _slider.value = remain.lv / 10f;
            _nowLv.text = string.Format(Lang.Get("{0}/{1}"), remain.lv, 10);
            if (Singleton<RemainsInfo>.Instance.CanRemainLvUp(remain))
            {
                _canLvUp.gameObject.SetActive(true);
                if (_loopScale == null)
                {
                    _canLvUp.transform.localScale = Vector3.one;
                    // The marker pulses between scale 1 and 1.3 every 0.8 s without end (Yoyo).
                    // After each half-cycle, CloseAnim checks whether the owning dialog has
                    // closed.
                    _loopScale = _canLvUp.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.8f)
                        .SetLoops(-1, LoopType.Yoyo).OnStepComplete(CloseAnim);
                }
            }
            else
            {
                _canLvUp.gameObject.SetActive(false);
            }
        }

        // The note text depends only on display type; the note is visible only for unowned relics,
        // because its object is hidden otherwise.
        if (Cfg.Remains.GetDisplayDataById(drawId).type == 1)
        {
            _note.text = string.Format(Lang.Get("探索获得"));
        }
        else
        {
            _note.text = string.Format(Lang.Get("未获得"));
        }
    }

    /// <summary>
    /// Kills the pulse once the shop dialog (display type 1) or the draw dialog (other types)
    /// exists but is not showing; while the dialog has never been created, the tween keeps looping.
    /// </summary>
    private void CloseAnim() //遗迹商店界面 遗迹抽取界面关闭需要关掉闪烁动画
    {
        if (Cfg.Remains.GetDisplayDataById(_drawId).type == 1)
        {
            var dialog = DialogManager.GetInstanceOfDialog<_D_RemainsShop>();
            if (dialog != null && !dialog.IsShowing)
            {
                _loopScale.Kill();
            }
        }
        else
        {
            var dialog = DialogManager.GetInstanceOfDialog<_D_RemainsDraw>();
            if (dialog != null && !dialog.IsShowing)
            {
                _loopScale.Kill();
            }
        }
    }
}

/// <summary>
/// Row for an owned relic at level 10, showing icon, quality colors and name only, with the same
/// click behaviour as the level-up row.
/// </summary>
public class _RemainsFullLvItem : ListItem
{
    private Image _img;
    private Image _qua;
    private Text _name;
    private Button _detail;
    private int _mtid;
    private int _drawId;
    public override void OnCreate()
    {
        _img = transform.Find <Image>("Img_icon");
        _qua = transform.Find <Image>("Img_qua");
        _name = transform.Find <Text>("Text_name");
        _detail = transform.Find <Button>("bg_01");
        _detail.onClick.AddListener(() =>
        {
            if (Singleton<RemainsInfo>.Instance.HasRemain(_mtid))
            {
                var remain = Singleton<RemainsInfo>.Instance.GetRemainByMtid(_mtid, false);
                DialogManager.Show<_D_RemainsReform>().OnShow(remain);
            }
            else
            {
                var data = Cfg.Remains.GetDisplayDataById(_drawId);
                if (data.type == 1)
                {
                    MessageManager.Show(Lang.Get("前往遗迹商店购买后即可升级"));
                }
                else
                {
                    MessageManager.Show(Lang.Get("前往{0}探索后即可升级"), data.name);
                }
                
            }
        });
    }

    public void Refresh(int mtid, int drawId)
    {
        _drawId = drawId;
        _mtid = mtid;
        var itemForShow = ItemForShow.Create(600, _mtid);
        _img.sprite = itemForShow.GetIcon();
        _name.text = itemForShow.GetName();
        _name.color = _ColorConfig.GetQuaColor(itemForShow.GetQua());
        _qua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
    }
}
