/*
 * Lists warning-tower reports of enemy forces for the building position held in
 * _D_WarningTower._curBuildingPos. Data is fetched on show and whenever the server pushes the
 * tower-refresh code; each fetch rebuilds the list with one _TowerEmenyInfoItem per entry. When an
 * item expands or collapses it broadcasts WarningTowerRefresh, and SetHign then resizes the cards
 * and the content.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class _TowerEmenyInfo : TabViewBase
{
    Text _txtCount;
    RectTransform _content;
    ListView _listView;
    List<P_TowerInfo> _info;
    public override void Awake()
    {
        base.Awake();
        _info = new List<P_TowerInfo>();
        _txtCount = transform.Find<JDText>("Text/Text", true);
        _content = transform.Find<RectTransform>("ScrollView_Main/Viewport/Content", true);
        var trans = transform.Find<Transform>("ScrollView_Main", true);
        _listView = ListView.Create<_TowerEmenyInfoItem>(trans);
        InitEvent();
    }

    void InitEvent()
    {
//        推送GlobalData.PUSHCODE_Tower_BIW的Id为2085
        EventCenter.Instance.Push.AddListener((code, data) =>
            {
                if (code == OpcodePush.WARNING_TOWER_REFRESH)
                {
                    // 同一个警戒塔并推送一次
                    Uinfo.Instance.TowerWaring.Refresh(_D_WarningTower._curBuildingPos,delegate
                        {                        
                            _info = Uinfo.Instance.TowerWaring.GetBattleInfos();
                            RefreshInfo();
                        });
                }
            });

        EventCenter.Instance.WarningTowerRefresh.AddListener(SetHign);
    }

    public override void OnShow()
    {
        Uinfo.Instance.TowerWaring.Refresh(_D_WarningTower._curBuildingPos,delegate
            {                        
                _info = Uinfo.Instance.TowerWaring.GetBattleInfos();
                RefreshInfo();
            });
    }

    private void RefreshInfo()
    {
        _listView.Clear();
        // The header text depends on whether any entries came back.
        _txtCount.text = _info.Count > 0 ? Lang.Get("当基地受到攻击时，警戒塔会给予警示") : Lang.Get("警戒塔暂未探测到集结的敌军舰队");
        foreach (P_TowerInfo item in _info)
        {
            _listView.AddItem<_TowerEmenyInfoItem>().Refresh(item);
        }
        // Scrolls back to the top after each rebuild.
        _listView.ScrollRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Each card is set to width 684 and the height it last reported in CardHight; the content
    /// height is set to the top plus bottom padding, and the layout is rebuilt at once so positions
    /// update in the same frame.
    /// </summary>
    void SetHign()
    {
        float hight = 0;
        // 距离顶部
        var group = _content.GetComponent<VerticalLayoutGroup>();
        hight += group.padding.top;
        
        foreach (var item in _listView._listItems)
        {
            var i = item as _TowerEmenyInfoItem;
            if (i != null)
            {
                i.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(684, i.CardHight);
            }
        }
        // 距离底部
        hight += group.padding.bottom;
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, hight);
        LayoutRebuilder.ForceRebuildLayoutImmediate(_content);
    }
}
