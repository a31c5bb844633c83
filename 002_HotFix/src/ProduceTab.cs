/*
 * Tab listing the production queue rows of one building, drawn with soldier rows or material rows
 * in two list views under the same scroll view. OnCreate builds those lists, finds the counters
 * and increase button, and subscribes to production events. OnShow builds the rows through DoShow,
 * which for position 28 waits until the material data has refreshed. Event handlers check
 * NeedHandle, then find rows by team id to redraw, remove or replace them. MoveToCenter and
 * GetEndPos compute a scroll offset from the row counts and a fixed card height.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

public class ProduceTab : TabViewBase
{
    /// <summary>
    /// Row height in pixels used by the scroll offset math in MoveToCenter and GetEndPos.
    /// </summary>
    private int _cardHeight = 180;
    private ListView _listViewSolider;
    private ListView _listViewMat;
    [Tooltip("空闲队列数量")]
    private Text _textFreeTeamNum;
    [Tooltip("生产中队列数量")]
    private Text _textBusyTeamNum;
    [Tooltip("增加新队列")]
    protected Button _buttonIncreaseTeam;

    protected ProduceTeamInfo _produce;
    protected int _buildingPos;
    private RectTransform _content;
    private RectTransform _view;

    /// <summary>
    /// Added in Awake, so Awake must run before OnCreate looks up the counters and button through
    /// it.
    /// </summary>
    protected ObjectGroup UI;

    public override void Awake()
    {
        UI = ObjectGroup.AddOrGet(gameObject);
    }

    public override void OnCreate()
    {
        gameObject.SetActive(true);
        Transform parent = transform.Find("Scroll View");
        _listViewSolider = ListView.Create<_soldierProduceListItem>(parent);
        _listViewMat = ListView.Create<_MatProduceItem>(parent);
        _textFreeTeamNum = UI.Text("__TextFreeTeam");
        _textBusyTeamNum = UI.Text("__TextBusyTeam");
        _buttonIncreaseTeam = UI.Button("__BtnIncreaseTeam");
        _content = transform.Find<RectTransform>("Scroll View/Viewport/Content");
        _view = transform.Find<RectTransform>("Scroll View/Viewport");
        InitButtons();
        InitEvents();
    }

    /// <summary>
    /// Position 28 refreshes the material team data first and builds rows in its callback; other
    /// positions build at once.
    /// </summary>
    public virtual void OnShow(int buildingPos, bool isCancel = false)
    {
        if (buildingPos == 28)
        {
            Uinfo.Instance.Produce.Mat.Refresh(() =>
            {
                DoShow(buildingPos);
            });
            return;
        }
        DoShow(buildingPos);
    }

    /// <summary>
    /// Only tab 3 does anything: it refreshes the material data and then calls the callback. Rows
    /// are not rebuilt here, and for other tabs the callback is never called.
    /// </summary>
    public virtual void OnShow(int buildingPos, int tab, Action callback)
    {
        if (tab == 3)
        {
            Uinfo.Instance.Produce.Mat.Refresh(delegate
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    /// <summary>
    /// Rebuilds every row from the team data. Example: 5 total queues and 2 active slots give
    /// freeNum 3, so 2 busy rows, 1 Use row and 2 Free rows, then an Extend row while more queues
    /// can be bought. Positions that are neither a robot factory nor 28 only clear the lists and
    /// refresh the counters.
    /// </summary>
    private void DoShow(int buildingPos)
    {
        _produce = Singleton<ProduceManager>.Instance.GetProduceTeam(buildingPos);
        _buildingPos = buildingPos;
        _listViewSolider.Clear();
        _listViewMat.Clear();
        RefreshTeamNum();

        int produceListNuM = _produce.Infos.Count;
        int freeNum = _produce.GetTotalTeamNum() - _produce.Infos.Count;
        List<P_ProduceItem> items = _produce.Infos;
        if (Cfg.Building.IsRobotFactory(buildingPos))
        {
            for (int i = 0; i < produceListNuM; i++)
            {
                AddBusyTeam(items[i]);
            }
            if (freeNum > 0)
            {
                AddUseTeam(buildingPos);
            }
            // One free queue is already shown as the Use row, hence freeNum - 1; when nothing is
            // free the loop adds no rows.
            for (int j = 0; j < freeNum - 1; j++)
            {
                AddFreeTeam(_buildingPos);
            }
            if (_produce.AddedProduceListNum < _produce.MaxIncreasedTeamNum)
            {
                AddExtendTeam(_buildingPos);
            }
            int lv = Cfg.RobotFactory.GetNextQueueLv(Singleton<BuildingInfo>.Instance.GetBuildingLv(_buildingPos),
                _buildingPos);
            // Only robot factories get a Tip row, and only when a higher building level unlocks
            // another queue.
            if (lv > 0)
            {
                AddTipTeam(_buildingPos);
                return;
            }
        }
        else if (buildingPos == 28)
        {
            for (int k = 0; k < produceListNuM; k++)
            {
                AddBusyTeam(items[k]);
            }
            if (freeNum > 0)
            {
                AddUseTeam(buildingPos);
            }
            for (int l = 0; l < freeNum - 1; l++)
            {
                AddFreeTeam(buildingPos);
            }
            if (_produce.AddedProduceListNum < _produce.MaxWorkShopIncreasedTeamNum)
            {
                AddExtendTeam(_buildingPos);
            }
        }
    }

    private void AddBusyTeam(P_ProduceItem info)
    {
        if (Cfg.Building.IsRobotFactory(info.building_pos))
        {
            _listViewSolider.AddItem<_soldierProduceListItem>().Refresh(_produce, info);
            return;
        }
        _listViewMat.AddItem<_MatProduceItem>().Refresh(_produce, info);
    }

    private void AddFreeTeam(int pos)
    {
        if (Cfg.Building.IsRobotFactory(pos))
        {
            _listViewSolider.AddItem<_soldierProduceListItem>().Refresh(_produce, CreateFreeProduceItem(pos));
            return;
        }
        _listViewMat.AddItem<_MatProduceItem>().Refresh(_produce, CreateFreeProduceItem(pos));
    }

    private void AddExtendTeam(int pos)
    {
        if (Cfg.Building.IsRobotFactory(pos))
        {
            _listViewSolider.AddItem<_soldierProduceListItem>().Refresh(_produce, CreateExtendProduceItem(pos));
            return;
        }
        _listViewMat.AddItem<_MatProduceItem>().Refresh(_produce, CreateExtendProduceItem(pos));
    }

    private void AddUseTeam(int pos)
    {
        if (Cfg.Building.IsRobotFactory(pos))
        {
            _listViewSolider.AddItem<_soldierProduceListItem>().Refresh(_produce, CreateUseProduceItem(pos));
            return;
        }
        _listViewMat.AddItem<_MatProduceItem>().Refresh(_produce, CreateUseProduceItem(pos));
    }

    private void AddTipTeam(int pos)
    {
        _listViewSolider.AddItem<_soldierProduceListItem>().Refresh(_produce, CreateTipProduceItem(pos));
    }

    /// <summary>
    /// Subclasses can turn the counters off by returning false from CanIncreaseProduceTeam; a tab
    /// without the free-count text also skips this.
    /// </summary>
    private void RefreshTeamNum()
    {
        if (!CanIncreaseProduceTeam() || _textFreeTeamNum == null)
        {
            return;
        }
        int busyNum = _produce.GetBusyTeamNum();
        int freeNum = _produce.GetFreeTeamNum();
        _textBusyTeamNum.text = busyNum + "";
        _textFreeTeamNum.text = freeNum + "";
    }

    /// <summary>
    /// An event is handled only while the tab is active, has a team loaded and the type matches;
    /// building position 0 counts as any building.
    /// </summary>
    private bool NeedHandle(ProduceType type, int buildingPos)
    {
        return this.gameObject.activeSelf && this._produce != null &&
               type == this._produce.Type && (buildingPos == 0 || buildingPos == this._buildingPos);
    }

    private void InitEvents()
    {
        EventCenter.Instance.ProduceStart.AddListener(delegate(ProduceType type, P_ProduceItem data)
        {
            if (this.NeedHandle(type, data.building_pos))
            {
                this.RefreshTeamNum();
                this.OnProduceStart(data);
            }
        });
        // Time updates only redraw a row that already exists and add no new ones.
        EventCenter.Instance.ProduceTimeUpdate.AddListener(delegate(ProduceType type, P_ProduceItem data)
        {
            if (this.NeedHandle(type, data.building_pos))
            {
                this.RefreshTeamNum();
                ProduceListItem produceListItem = this.FindItem(data);
                if (produceListItem != null)
                {
                    produceListItem.Refresh(this._produce, data);
                }
            }
        });
        EventCenter.Instance.ProduceFinish.AddListener(delegate(ProduceType type, P_ProduceItem data)
        {
            if (this.NeedHandle(type, data.building_pos))
            {
                this.OnProduceFinish(data);
            }
        });
        EventCenter.Instance.Harvest.AddListener(delegate(ProduceType type, P_ProduceItem data)
        {
            if (this.NeedHandle(type, data.building_pos))
            {
                this.OnHarvest(data);
            }
        });
        EventCenter.Instance.ProduceCancel.AddListener(delegate(ProduceType type, P_ProduceItem data)
        {
            if (this.NeedHandle(type, data.building_pos))
            {
                this.OnCancel(data);
            }
        });
        // A slot that disappears is handled the same way as a cancelled one.
        EventCenter.Instance.ProduceDisappear.AddListener(delegate(ProduceType type, P_ProduceItem data)
        {
            if (this.NeedHandle(type, data.building_pos))
            {
                this.OnCancel(data);
            }
        });
        // Energy labels are refreshed only on robot factory tabs, and only on rows that are
        // soldier rows.
        EventCenter.Instance.UpdateResInfo.AddListener(delegate
        {
            if (Cfg.Building.IsRobotFactory(this._buildingPos))
            {
                List<ListItem> listItems = this._listViewSolider._listItems;
                for (int i = 0; i < listItems.Count; i++)
                {
                    _soldierProduceListItem soldierProduceListItem = listItems[i] as _soldierProduceListItem;
                    if (soldierProduceListItem != null)
                    {
                        soldierProduceListItem.RefreshEnergy();
                    }
                }
            }
        });
    }

    protected virtual void OnProduceFinish(P_ProduceItem data)
    {
        ProduceListItem produceListItem = FindItem(data);
        if (produceListItem != null)
        {
            produceListItem.Refresh(_produce, data);
        }
    }

    /// <summary>
    /// A row already showing this slot is left alone unless it is waiting. Otherwise the slot goes
    /// into its Wait row, else the first free row, else the Use row, and the method throws if none
    /// exists.
    /// </summary>
    protected virtual void OnProduceStart(P_ProduceItem data)
    {
        ProduceListItem produceListItem = FindItem(data);
        if (produceListItem != null && produceListItem.GetProduceState() != ProduceState.Wait)
        {
            return;
        }
        if (produceListItem == null)
        {
            produceListItem = FindFirstFreeItem(data);
        }
        if (produceListItem == null)
        {
            produceListItem = FindUseItem(data);
        }
        if (produceListItem == null)
        {
            throw new Exception(string.Format("Can't find the produceItem, type={0}, id={1}", _produce.Type, data.id));
        }
        produceListItem.Refresh(_produce, data);
    }

    protected void RemoveExtentItem()
    {
    }

    /// <summary>
    /// The removal is followed by DoShow, which clears and rebuilds both lists from the team data
    /// anyway.
    /// </summary>
    protected virtual void OnHarvest(P_ProduceItem data)
    {
        ProduceListItem produceListItem = FindItem(data);
        if (_buildingPos == 28)
        {
            _listViewMat.RemoveItem(produceListItem, true);
        }
        else
        {
            _listViewSolider.RemoveItem(produceListItem, true);
        }
        RefreshTeamNum();
        DoShow(_buildingPos);
    }

    /// <summary>
    /// Unlike FindItem, the list is chosen from the event's position with no fallback for 0. A free
    /// placeholder row is added in place of the removed one.
    /// </summary>
    protected virtual void OnCancel(P_ProduceItem data)
    {
        RefreshTeamNum();
        ProduceListItem producenItem = FindItem(data);
        if (data.building_pos == 28)
        {
            _listViewMat.RemoveItem(producenItem, true);
        }
        else
        {
            _listViewSolider.RemoveItem(producenItem, true);
        }
        AddFreeTeam(data.building_pos);
    }

    /// <summary>
    /// Placeholder slots carry only a state and a building position; the row's DoRefresh reads the
    /// state to pick its panel.
    /// </summary>
    private P_ProduceItem CreateFreeProduceItem(int pos)
    {
        P_ProduceItem produceItem = new P_ProduceItem();
        produceItem.used = ProduceState.Free;
        produceItem.building_pos = pos;
        return produceItem;
    }

    private P_ProduceItem CreateExtendProduceItem(int pos)
    {
        P_ProduceItem produceItem = new P_ProduceItem();
        produceItem.used = ProduceState.Extend;
        produceItem.building_pos = pos;
        return produceItem;
    }

    private P_ProduceItem CreateUseProduceItem(int pos)
    {
        P_ProduceItem produceItem = new P_ProduceItem();
        produceItem.used = ProduceState.Use;
        produceItem.building_pos = pos;
        return produceItem;
    }

    private P_ProduceItem CreateTipProduceItem(int pos)
    {
        P_ProduceItem produceItem = new P_ProduceItem();
        produceItem.used = ProduceState.Tip;
        produceItem.building_pos = pos;
        return produceItem;
    }

    /// <summary>
    /// The tab works without the increase button; then no handler is wired.
    /// </summary>
    private void InitButtons()
    {
        if (_buttonIncreaseTeam == null)
        {
            return;
        }
        _buttonIncreaseTeam.onClick.AddListener(() =>
        {
            // The limit on bought queues depends on the position: position 28 uses the workshop
            // limit, every other position the general one.
            if (_produce.AddedProduceListNum >= (_buildingPos == 28 ? _produce.MaxWorkShopIncreasedTeamNum : _produce.MaxIncreasedTeamNum))
            {
                MessageManager.Show(Lang.Get("当前没有空闲队列"));
                return;
            }
            var content = string.Format(Lang.Get("是否花费{0}氪晶购买一个生产队列?"), _produce.GetIncreaseTeamPrice());
            string teamTipStr = Lang.Get("生产队列+1");

            if (Cfg.Building.IsRobotFactory(_buildingPos))
            {
                content = string.Format(Lang.Get("是否花费{0}氪晶购买一个征兵队列?"), _produce.GetIncreaseTeamPrice());
                teamTipStr = Lang.Get("征兵队列+1");
            }
            _AlertYesNo mAlert = Alert.YesNo(content);
            mAlert.SetYesCallback(() =>
            {
                // The price is read again here, and the team only grows if the player holds enough
                // of item 10; on success a free row is added and a message is shown.
                if (ItemHelper.IsCountEnough(10, _produce.GetIncreaseTeamPrice()))
                {
                    mAlert.Close();
                    _produce.IncreaseTeam(() =>
                    {
                        OnTeamIncreased();
                        MessageManager.Show(teamTipStr);
                    });
                }
                else
                {
                    mAlert.Close();
                }
            });
        });
    }

    /// <summary>
    /// Position 0 on the event falls back to this tab's position when choosing a list. Rows are
    /// matched by team id, giving null when none matches; a list entry that is not a
    /// ProduceListItem makes Cast throw.
    /// </summary>
    protected virtual ProduceListItem FindItem(P_ProduceItem data)
    {
        List<ListItem> _itemList;
        if ((data.building_pos == 0 ? _buildingPos : data.building_pos) == 28)
        {
            _itemList = _listViewMat._listItems;
        }
        else
        {
            _itemList = _listViewSolider._listItems;
        }

        return _itemList
            .Cast<ProduceListItem>()
            .FirstOrDefault(info => info.GetTeamId() == data.id);
    }

    protected virtual ProduceListItem FindFirstFreeItem(P_ProduceItem data)
    {
        List<ListItem> _itemList;
        if (data.building_pos == 28)
        {
            _itemList = _listViewMat._listItems;
        }
        else
        {
            _itemList = _listViewSolider._listItems;
        }

        for (int i = 0; i < _itemList.Count; i++)
        {
            var info = ((ProduceListItem)_itemList[i]);
            if (info.IsFree())
            {
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// The found Use row is turned back into a Free placeholder and redrawn before it is returned,
    /// so OnProduceStart can then fill it with the new slot.
    /// </summary>
    protected virtual ProduceListItem FindUseItem(P_ProduceItem data)
    {
        List<ListItem> _itemList;
        if (data.building_pos == 28)
        {
            _itemList = _listViewMat._listItems;
        }
        else
        {
            _itemList = _listViewSolider._listItems;
        }

        for (int i = 0; i < _itemList.Count; i++)
        {
            var info = ((ProduceListItem)_itemList[i]);
            if (info.IsUse())
            {
                info._info.used = ProduceState.Free;
                info.DoRefresh();
                return info;
            }
        }

        return null;
    }

    protected virtual bool CanIncreaseProduceTeam()
    {
        return true;
    }

    /// <summary>
    /// Scrolls so the relevant rows are in view; nothing moves on a cancel. Example with 4 active
    /// slots, 1 free, 1 buyable queue and no next free queue: the extras sum to 2, giving (4 + 2 -
    /// 5) * 180 = 180, capped at GetEndPos. Fewer than 3 active slots leave the destination at 0.
    /// </summary>
    protected void MoveToCenter(int buildingPos, bool isCancel = false)
    {
        if (isCancel)
        {
            return;
        }
        // When soldiers cannot be hired here, the material list scrolls to its top instead.
        if (!Uinfo.Instance.Soldier.CanEmploySoilder(buildingPos))
        {
            _listViewMat.ScrollRect.verticalNormalizedPosition = 1f;
            return;
        }
        if (_produce.HasFinishedTeam())
        {
            StartCoroutine(DoMove(0f, 0.1f));
            return;
        }
        float destination = 0f;
        _listViewSolider.ScrollRect.StopMovement();
        int produceListNuM = _produce.Infos.Count;
        int freeNum = _produce.GetFreeTeamNum();
        int increaseNum = (_produce.AddedProduceListNum < _produce.MaxIncreasedTeamNum) ? 1 : 0;
        int nextJianNum = _produce.HasNextFreeQueue() ? 1 : 0;
        if (produceListNuM >= 3)
        {
            if (freeNum == 0)
            {
                StartCoroutine(DoMove(0f, 0.3f));
                return;
            }
            if (freeNum + increaseNum + nextJianNum > 2)
            {
                destination = (produceListNuM - 2) * _cardHeight;
                if (destination > GetEndPos())
                {
                    destination = GetEndPos();
                }
            }
            else if (freeNum + increaseNum + nextJianNum > 0)
            {
                destination = (produceListNuM + freeNum + increaseNum + nextJianNum - 5) * _cardHeight;
                if (destination > GetEndPos())
                {
                    destination = GetEndPos();
                }
            }
        }
        StartCoroutine(DoMove(destination, 0.3f));
    }

    /// <summary>
    /// Waits 0.1 seconds, then tweens the content's local Y to the target over the given time.
    /// </summary>
    private IEnumerator DoMove(float move, float time)
    {
        yield return new WaitForSeconds(0.1f);
        _content.DOLocalMoveY(move, time);
    }

    public virtual void OnTeamIncreased()
    {
        RefreshTeamNum();
        AddFreeTeam(_buildingPos);
    }

    /// <summary>
    /// Counts the same rows as MoveToCenter: active, free, one buyable queue and one next free
    /// queue.
    /// </summary>
    private float GetEndPos()
    {
        int produceListNuM = _produce.Infos.Count;
        int freeNum = _produce.GetFreeTeamNum();
        int increaseNum = (_produce.AddedProduceListNum < _produce.MaxIncreasedTeamNum) ? 1 : 0;
        int nextQueueNum = _produce.HasNextFreeQueue() ? 1 : 0;
        int cardCount = produceListNuM + freeNum + increaseNum + nextQueueNum;
        float pivotY = _content.pivot.y;
        int distance = 20;
        // Card spacing is 20 and the extra 10 is padding. The pivot term counts only when the
        // pivot is below 1; at pivot 1 the height is cardCount*180 - view height + 10.
        float height = cardCount * (_cardHeight + distance) * (pivotY - 1f) + cardCount * _cardHeight - _view.rect.height + 10f;

        // Lists shorter than the view give a negative height, which is clamped so they never
        // scroll. Example at pivot 1 with 6 cards and a 700-pixel view: 6 * 180 - 700 + 10 = 390.
        if (height < 0f)
        {
            height = 0f;
        }

        return height;
    }
}
