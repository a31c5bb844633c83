/*
 * Shows one warning-tower report as a collapsible card: a header with the attacker's flag, name,
 * time and troop figure, plus a nested list of battle details loaded on demand. Refresh binds a
 * report and collapses the card; a click on the header toggles it, fetching details from the
 * server before expanding. Each expand or collapse recomputes CardHight and broadcasts
 * WarningTowerRefresh so the parent list can resize. A per-second timer updates the countdown of
 * an ongoing attack and, once it runs out, reloads the warning-tower dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class _TowerEmenyInfoItem : ListItem
{
    // 国家标志
    _StateFlag _union;
    // 敌方名称
    Text _txtName;
    // 发动的之间
    Text _txtTime;
    // 损失兵力
    Text _txtSolider;
    // 显示战报按钮
    Button _btnShow;
    // layoutSrollView
    ListView _listView;
    // content
    RectTransform _content;
    // srollView
    RectTransform _view;
    /// <summary>
    /// Header text colour while expanded; _colorFree is used while collapsed.
    /// </summary>
    Color _colorBuzy;
    Color _colorFree;
    // 信息
    P_TowerInfo _info;
    // 战报
    List<P_TowerItemInfo> _itemInfos;
    // 卡片的默认高度
    public float CardHight;
    // 卡片展开和隐藏的差
    private float _defaultHight;

    /// <summary>
    /// Tracks whether details are collapsed; starts true and is flipped only by the header click.
    /// </summary>
    private bool isHide;
    // 如果之前进攻过我们，再次打开时刷新
    private bool needRef;
    // 判断是否是历史记录
    private bool isHis;

    public override void OnCreate()
    {
        isHide = true;
        _itemInfos = new List<P_TowerItemInfo>();
        _defaultHight = 52f;
        _union = new _StateFlag(transform.Find("Info/ImageCountry"));
        _txtName = transform.Find<JDText>("Info/TextName", true);
        _txtTime = transform.Find<JDText>("Info/TextTime", true);
        _txtSolider = transform.Find<JDText>("Info/TextSolider", true);
        _btnShow = transform.Find<Button>("Info", true);
        _colorBuzy = new Color(1f,0.8f,0f);
        _colorFree = new Color(0, 0.8f, 1f);
        var item = transform.Find("ScrollView/Viewport/Content/ListItemModel").gameObject;
        RectTransform rect = item.GetComponent<RectTransform>();
        _listView = ListView.Create<_TowerInfoItem>(rect.parent.GetComponent<RectTransform>(), item);
        _content = transform.Find<RectTransform>("ScrollView/Viewport/Content", true);
        _view = transform.Find<RectTransform>("ScrollView/Viewport", true);
        // Every second the countdown is redrawn while end_ts is still ahead of server time. Once
        // it has passed, the dialog's current tab is reopened, only once per Refresh because
        // needRef is cleared, and never for history entries.
        TimeManager.Instance.TimePassSecond += ts => 
        {
            if (_info.end_ts - TimeManager.ServerTimestamp >= 0)
            {
                _txtTime.text = GLobal.TimeFormat(_info.end_ts - TimeManager.ServerTimestamp, false, true);
            }
            else
            {
                var d = DialogManager.GetInstanceOfDialog<_D_WarningTower>();
                if (d && needRef && !isHis)
                {
                    d.OnShow(d.GetCurrentTabIndex());
                    needRef = false;
                }
            }
        };
    }

    ///  刷新情报信息
    public void Refresh(P_TowerInfo info)
    {
        needRef = true;
        _info = info;
        _listView.Clear();
        _itemInfos.Clear();
        _union.SetState(_info.atk_state);
        _txtName.text = _info.atk_name;
        // is_win 2 marks an attack still under way and shows its countdown; 1 shows the defeat
        // text and any other value the victory text.
        if (_info.is_win == 2)
            _txtTime.text = GLobal.TimeFormat(_info.end_ts - TimeManager.ServerTimestamp, false, true);
        else
            _txtTime.text = _info.is_win == 1 ? Lang.Get("我方战败") : Lang.Get("我方取胜");

        // Finished battles show the troop figure as a loss, e.g. 300 becomes "-300".
        string soliderN = _info.is_win == 2 ? _info.soldier.ToString() : "-" + _info.soldier;
        _txtSolider.text = soliderN;
        // Only ongoing attacks count as not history; the timer and the detail rows both read this
        // flag.
        isHis = (_info.is_win != 2);
        SetButton();
        SetInfoShowOrHide(true);
    }

    ///  设置战报的显示按钮事件
    void SetButton()
    {
        _btnShow.onClick.SetListener(() => 
        {
            // Collapsing needs no data; expanding first refetches the details by report id and
            // expands only after the list has been rebuilt.
            if (!isHide)
            {
                SetInfoShowOrHide(true);
                isHide = true;
            }
            else
           {
                _itemInfos.Clear();
                Uinfo.Instance.TowerWaring.RefreshBattleInfoById(_info.tid, ()=>
                    {
                        AddList(() =>
                            {
                                SetInfoShowOrHide(false);
                                isHide = false;
                            });
                    });
            }

        });
    }
    ///  添加item到listView
    ///  @ca执行完后的回调
    void AddList(Action ca)
    {
        _listView.Clear();
        _itemInfos = Uinfo.Instance.TowerWaring.GetGetBattleInfoById(_info.tid);
        // Row 0 is a header row with no data; entries follow from row 1, so three entries give
        // four rows.
        _listView.AddItem<_TowerInfoItem>().Refresh(null, 0, isHis);
        for (int i = 0; i < _itemInfos.Count; i++)
        {
            P_TowerItemInfo cur = _itemInfos[i];
            _listView.AddItem<_TowerInfoItem>().Refresh(cur, i + 1, isHis);
        }
        if (ca != null)
            ca();
    }
    ///  设置显示详情还是隐藏详情
    public void SetInfoShowOrHide(bool hide)
    {
        _txtName.color = hide ? _colorFree : _colorBuzy;
        _txtTime.color = hide ? _colorFree : _colorBuzy;
        _txtSolider.color = hide ? _colorFree : _colorBuzy;
        // Detail rows are hidden while collapsed and shown while expanded.
        for (int i = 0; i < _listView._listItems.Count; i++)
        {
            _listView._listItems[i].SetVisible(!hide);
        }
        if (hide)
        {
            // 情报内容
            _content.sizeDelta = new Vector2(_content.sizeDelta.x, 0);
            // scroll界面，当显示的时候隐藏
            _view.sizeDelta = new Vector2(_view.sizeDelta.x, 0);
            // card的的高度
            CardHight = 0 + _defaultHight;
        }
        else
        {
            // The expanded height covers every row plus spacing and padding: 4 rows of 40 with
            // spacing 5 and padding 10 and 10 give 160 + 20 + 20 = 200.
            var count = _listView._listItems.Count;
            var group = _content.GetComponent<GridLayoutGroup>();
            // listview数量*（单个高度+间距）+ padding.top + padding.bottom
            float temp = count * group.cellSize.y + count * group.spacing.y + group.padding.top + group.padding.bottom;
            _content.sizeDelta = new Vector2(_content.sizeDelta.x, temp);
            _view.sizeDelta = new Vector2(_view.sizeDelta.x, temp);
            CardHight = temp + _defaultHight;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(_content);
        LayoutRebuilder.ForceRebuildLayoutImmediate(_view);
        // After the rebuild the card height is taken from the viewport as 52 plus its height, e.g.
        // 252 for the example above or 52 when collapsed.
        CardHight = _defaultHight + _view.sizeDelta.y;
        // Tells the parent list to resize the cards with the new heights.
        EventCenter.Instance.WarningTowerRefresh.Broadcast();
    }
}
