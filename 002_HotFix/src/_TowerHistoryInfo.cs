/*
 * Lists the warning tower's attack history. OnShow writes the retention limits for the tower's
 * current level. It then asks TowerWaring to refresh for the current building position and
 * rebuilds the list in the callback. A WarningTowerRefresh event, subscribed in Awake, resizes
 * each card.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class _TowerHistoryInfo : TabViewBase
{
    private Text _txtCount;
    private RectTransform _content;
    private ListView _listView;
    List<P_TowerInfo> _info;
    public override void Awake()
    {
        base.Awake();
        _info = new List<P_TowerInfo>();
        _txtCount = transform.Find<Text>("Text/Text", true);
        _content = transform.Find<RectTransform>("ScrollView_Main/Viewport/Content", true);
        Transform listViewTrans = transform.Find<Transform>("ScrollView_Main", true);
        _listView = ListView.Create<_TowerEmenyInfoItem>(listViewTrans);
        InitEvent();
    }
    void InitEvent()
    {
        EventCenter.Instance.WarningTowerRefresh.AddListener(SetHign);
    }
    public override void OnShow()
    {
        // The tower config row is chosen by the building's current level, and its day and num fill
        // the retention message.
        cfg_lv_warning_tower lvdata = Cfg.WarningTower.GetData(Uinfo.Instance.Building.GetBuildingLv((int)BuildingType.BUILDING_WARNING_TOWER));
        _txtCount.text = string.Format(Lang.Get("当前记录能保留{0}天内的{1}条最新信息"),lvdata.day,lvdata.num);
        Uinfo.Instance.TowerWaring.Refresh(_D_WarningTower._curBuildingPos, () =>
        {
            _info = Uinfo.Instance.TowerWaring.GetHistoryInfos();
            RefreshInfo();
        });
    }
    void RefreshInfo()
    {
        _listView.Clear();
        foreach (var item in _info)
        {
            var listItem = _listView.AddItem<_TowerEmenyInfoItem>();
            listItem.Refresh(item);
        }
        // A normalized position of 1 is the top, so the list starts scrolled to its first entry.
        _listView.ScrollRect.verticalNormalizedPosition = 1;
    }
    void SetHign()
    {
        float h = 0;
        var layout = _content.GetComponent<VerticalLayoutGroup>();
        h += layout.padding.top;
        foreach (var item in _listView._listItems)
        {
            var itemview = item as _TowerEmenyInfoItem;
            if (itemview != null)
            {
                // Entries that are not _TowerEmenyInfoItem are skipped; each card gets a fixed
                // width of 684 and its own CardHight as height.
                itemview.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(684f, itemview.CardHight);
            }
        }
        h += layout.padding.bottom;
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, h);
        // Forcing an immediate rebuild lets the VerticalLayoutGroup reposition the resized cards
        // this frame instead of on the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_content);
    }
}
