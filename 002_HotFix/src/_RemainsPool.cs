/*
 * Fills the relic pool tab with up to four fixed cards: the shop card, either the draw card or the
 * draw progress card, and an optional preview card. _RemainsPool attaches a behaviour to each card
 * in OnCreate and refreshes them all on show and on shop-change events. Every second it updates
 * the draw card's countdown while the draw is open. Each card reads the passed shop or draw info
 * plus config, and the shop, draw and progress cards open their dialogs on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class _RemainsPool : TabViewBase
{
    _RemainShopItem _remainItem;
    _RemainProgressItem _progressItem;
    _RemainDrawItem _drawItem;
    _RemainPreviewItem _previewItem;
    ScrollRect _scroll;

    /// <summary>
    /// Cards are found by name under Viewport/Content, and base.OnCreate runs after they are
    /// attached.
    /// </summary>
    public override void OnCreate()
    {
        var parent = transform.Find("Viewport/Content");
        _remainItem = parent.Find("_RemainShopItem").gameObject.AddBehaviour<_RemainShopItem>();
        _progressItem = parent.Find("_RemainProgressItem").gameObject.AddBehaviour<_RemainProgressItem>();
        _drawItem = parent.Find("_RemainDrawItem").gameObject.AddBehaviour<_RemainDrawItem>();
        _previewItem = parent.Find("_RemainPreviewItem").gameObject.AddBehaviour<_RemainPreviewItem>();
        _scroll = transform.GetComponent<ScrollRect>();
        base.OnCreate();
    }

    public override void InitEventListener()
    {
        base.InitEventListener();
        EventCenter.Instance.RemainsShopChange.AddListener(Refresh);
        // The per-second tick updates only the countdown; the full Refresh runs on show and on
        // shop change.
        TimeManager.Instance.TimePassSecond += RefreshPreviewTab;
    }

    private void RefreshPreviewTab(long ts)
    {
        // open == 1 is the same test Refresh uses to show the draw card, so the countdown is
        // updated only while that card is active.
        if (Singleton<RemainShopInfo>.Instance.GetDrawInfo().open == 1 && _drawItem != null)
        {
            _drawItem.RefreshTs(ts);
        }
    }
    
    public override void ClearEventListener()
    {
        base.ClearEventListener();
        EventCenter.Instance.RemainsShopChange.RemoveListener(Refresh);
        TimeManager.Instance.TimePassSecond -= RefreshPreviewTab;
    }
    
    public override void OnShow()
    {
        base.OnShow();
        _scroll.verticalNormalizedPosition = 1;
        Refresh();
    }

    private void Refresh()
    {
        var info = Singleton<RemainShopInfo>.Instance.GetShopInfo();
        _remainItem.Refresh(info);

        var drawInfo = Singleton<RemainShopInfo>.Instance.GetDrawInfo();
        // Only one of the draw card and the progress card is shown: an open draw shows its card,
        // otherwise the progress card is shown.
        if (drawInfo.open == 1)
        {
            _drawItem.gameObject.SetActive(true);
            _progressItem.gameObject.SetActive(false);
            _drawItem.Refresh(drawInfo);
        }
        else
        {
            _drawItem.gameObject.SetActive(false);
            _progressItem.gameObject.SetActive(true);
            _progressItem.Refresh(drawInfo);
        }

        int _previewId = Singleton<RemainShopInfo>.Instance.GetPreviewId();
        // -1 means there is nothing to preview, so the card is hidden.
        if (_previewId != -1)
        {
            _previewItem.gameObject.SetActive(true);
            _previewItem.Refresh(info, _previewId);
        }
        else
        {
            _previewItem.gameObject.SetActive(false);
        }
    }
    
}

/// <summary>
/// Shop card: pool name in its quality color, a tip about the exploration level, and a red point
/// when the shop has a free item; both the card and its button open the shop dialog.
/// </summary>
public class _RemainShopItem : JDBehaviour
{
    private Text _title;
    private GameObject _redPoint;
    private Button _enter;
    private Button _enter2;
    private Text _tip;
    public override void Awake()
    {
        base.Awake();
        _title = transform.Find<Text>("Text");
        _tip = transform.Find<Text>("Text_tip");
        _redPoint = transform.Find("RedPoint").gameObject;
        _enter = transform.GetComponent<Button>();
        _enter2 = transform.Find<Button>("Button");
        _enter.onClick.AddListener(() => { DialogManager.Show<_D_RemainsShop>().OnShow(); });
        _enter2.onClick.AddListener(() => { DialogManager.Show<_D_RemainsShop>().OnShow(); });
    }

    public void Refresh(P_RemainShop info)
    {
        var data = Cfg.Remains.GetDisplayDataById(info.type);
        _title.text = data.name;
        _title.color = _ColorConfig.GetQuaColor(data.qua);
        int maxLv = Cfg.RemainShop.GetPoolMaxLv(data.id);
        // At the pool's max level the tip shows the cap; otherwise it looks up the relic unlocked
        // at the next level.
        if (info.shop_level == maxLv)
        {
            _tip.text = string.Format(Lang.Get("已抵达最高探索等级{0}"), maxLv);   
        }
        else
        {
            int unlockId = Cfg.Remains.GetUnlockIdByLv(data.id, info.shop_level + 1);
            // -1 means nothing unlocks at the next level, so only the current level is shown.
            if (unlockId == -1)
            {
                _tip.text = string.Format(Lang.Get("当前探索等级 Lv.{0}"), info.shop_level);
            }
            else
            {
                // The next relic's name comes from its level-1 data and is colored by the
                // tactic_init_qua of its type.
                var clz = Cfg.Remains.GetTypeByMtid(unlockId);
                int qua = Cfg.Remains.GetDataByType(clz).tactic_init_qua;
                _tip.text = string.Format(Lang.Get("当前探索等级 Lv.{0}\n<Color=#00ccffff>下一级解锁遗迹</Color><Color={1}>{2}</Color>"), info.shop_level,
                    _ColorConfig.GetQuaColorText(qua), Cfg.Remains.GetData(unlockId, 1).name);
            }
        }
        _redPoint.SetActive(Singleton<RemainShopInfo>.Instance.ShopHasFreeItem());
    }
}

/// <summary>
/// Progress card, shown while the draw is closed; clicking it still opens the draw dialog.
/// </summary>
public class _RemainProgressItem : JDBehaviour
{
    private Text _title;
    private Slider _slider;
    private Text _progress;
    private Button _btn;
    public override void Awake()
    {
        base.Awake();
        _title = transform.Find<Text>("Text");
        _slider = transform.Find<Slider>("Slider");
        _progress = transform.Find<Text>("Slider/Text_pro");
        _btn = transform.GetComponent<Button>();
        _btn.onClick.AddListener(() => { DialogManager.Show<_D_RemainsDraw>().OnShow(); });
    }

    public void Refresh(P_RemainDraw info)
    {
        var data = Cfg.Remains.GetDisplayDataById(info.display_id);
        _title.text = data.name;
        _title.color = _ColorConfig.GetQuaColor(data.qua);
        int maxProgress = Cfg.FuncAttr.GetIntAttrByName("remain_shop_process_limit");
        // Percent and bar use the same ratio, e.g. process 250 of limit 1000 gives 25.00% and a
        // slider value of 0.25. The float multiply and cast avoid integer division, which would
        // give 0 for any process below the limit.
        float progress = info.process * 100f / maxProgress;
        _slider.value = (float)info.process / maxProgress;
        _progress.text = string.Format("{0:F2}%", progress);
    }
}

/// <summary>
/// Draw card with a red point when the draw is free and a countdown to the draw's end.
/// </summary>
public class _RemainDrawItem : JDBehaviour
{
    private Text _title;
    private Button _enter;
    private Button _enter2;
    private GameObject _redPoint;
    private Text _tip;
    /// <summary>
    /// Set by Refresh and null until then; RefreshTs uses this to skip ticks that arrive before the
    /// first Refresh.
    /// </summary>
    private cfg_remain_display _data;

    public override void Awake()
    {
        base.Awake();
        _title = transform.Find<Text>("Text");
        _tip = transform.Find<Text>("Text_tip");
        _redPoint = transform.Find("RedPoint").gameObject;
        _enter = transform.GetComponent<Button>();
        _enter2 = transform.Find<Button>("Button");
        _enter.onClick.AddListener(() => { DialogManager.Show<_D_RemainsDraw>().OnShow(); });
        _enter2.onClick.AddListener(() => { DialogManager.Show<_D_RemainsDraw>().OnShow(); });
    }

    public void Refresh(P_RemainDraw info)
    {
        _data = Cfg.Remains.GetDisplayDataById(info.display_id);
        _title.text = _data.name;
        _title.color = _ColorConfig.GetQuaColor(_data.qua);
        _redPoint.SetActive(Singleton<RemainShopInfo>.Instance.IsDrawFree());
        // Fills the countdown at once instead of waiting for the next tick.
        RefreshTs(TimeManager.ServerTimestamp);
    }

    public void RefreshTs(long nowTs)
    {
        if (_data == null)
        {
            return;
        }

        // end_ts is read from the current draw info, not from the info passed to Refresh, and a
        // negative remaining time is shown as 0.
        var diff = Singleton<RemainShopInfo>.Instance.GetDrawInfo().end_ts - nowTs;
        _tip.text = string.Format(Lang.Get("{0}后关闭遗迹"), GLobal.TimeFormat(Mathf.Max(0f,(float) diff), false, true));
    }
}

/// <summary>
/// Preview card naming the display the pool will change to and its exploration level, with the
/// current and upcoming pool names in their quality colors.
/// </summary>
public class _RemainPreviewItem : JDBehaviour
{
    private Text _title;
    private Text _tip;

    public override void Awake()
    {
        base.Awake();
        _title = transform.Find<Text>("Text");
        _tip = transform.Find<Text>("Text_tip");
    }

    public void Refresh(P_RemainShop info, int displayId)
    {
        var show = Cfg.Remains.GetDisplayDataById(displayId);
        var current = Cfg.Remains.GetDisplayDataById(info.type);
        _title.text = show.name;
        _title.color = _ColorConfig.GetQuaColor(show.qua);

        _tip.text = string.Format(Lang.Get("探索等级 Lv.{0}\n<Color={1}>{2}</Color>将升级为<Color={3}>{4}</Color>"), show.shop_lv, _ColorConfig.GetQuaColorText(current.qua),
            current.name, _ColorConfig.GetQuaColorText(show.qua), show.name);
    }
}
