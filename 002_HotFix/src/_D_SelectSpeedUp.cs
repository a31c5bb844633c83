/*
 * Runs a speed-up dialog. One of the public OnShow methods records the ProduceType in _type, along
 * with the building team, production item, ship or repair team it concerns, swaps event listeners
 * through RemoveObserver and AddObserver, and fills the scroll list with RefreshSpeedupUi or one
 * of the resource refresh methods. For timed types, RefreshTimeAndPrice then sets the countdown,
 * slider, gold price and free-button state, and the time-update listeners call it again. The free
 * button runs FreeForAcceleration, which merges owned item ids with SortAllSpeedItems and searches
 * a plan with GetAcceleratorNum into _selectedAcceleratorList; the plan is shown in a twelve-slot
 * grid until ConfirmAcceleration sends it. The gold button runs PayForAcceleration with the stored
 * price, finish events close the dialog, and OnClose resets the panels and listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_SelectSpeedUp : Dialog
{
    /// <summary>
    /// Set in OnCreate to the dialog that was created.
    /// </summary>
    public static _D_SelectSpeedUp _instance;

    private Image _icon;
    private Text _titleText;
    private Text _nameText;
    private Text _timeText;
    private Text _textResourceCount;
    private Slider _sliderTime;
    private Button _freeOneClickAccelerationButton;
    private Text _freeOneClickAccelerationText;
    private Button _payForOneClickAccelerationButton;
    private Text _payForOneClickAccelerationText;
    /// <summary>
    /// Gold cost of finishing now. RefreshTimeAndPrice recomputes it and PayForAcceleration spends
    /// it, so a gold speed-up uses the amount last shown.
    /// </summary>
    private int price;
    private GameObject _list1;
    private GameObject _list2;
    private GameObject _list3;
    private Button _confirmButton;
    private Button _cancelButton;
    private Button _confirm;
    private Button _cancel;
    private ListView _itemList;
    /// <summary>
    /// Kind of target shown. It selects the branches in nearly every method, including which
    /// listeners AddObserver and RemoveObserver touch.
    /// </summary>
    private ProduceType _type;
    /// <summary>
    /// Building slot of the target. A value of 0 makes the produce listeners accept events from any
    /// building.
    /// </summary>
    private int _buildingPos;
    private P_ProduceItem _pdItem;
    private ProduceTeamInfo _teamInfo;
    private P_BuildingTeamInfo _buildingTeamInfo;
    private P_ShipInfo _shipInfo;
    private P_2112TeamInfo _repairSoldierTeamInfo; //士兵讨伐队

    private Action<int> _callback;
    /// <summary>
    /// Full duration of the shown timer, used as the slider denominator in RefreshTimeAndPrice.
    /// </summary>
    private int _totalTime;
    private SelectSpeedUpItem _completeItem;
    private SelectSpeedUpItem _freeSpeedUpItem;
    private Sprite[] _spriteSliderFill;
    /// <summary>
    /// Plan built by FreeForAcceleration: item ids with unit counts, longest first after sorting.
    /// ConfirmAcceleration sends it, and the grid tip buttons read it by slot index.
    /// </summary>
    private List<P_Item> _selectedAcceleratorList;
    /// <summary>
    /// Seconds the current plan covers in total, compared with the remaining time for the overshoot
    /// alert.
    /// </summary>
    private int _selectedAcceleratorTotalTime;
    /// <summary>
    /// True when the search found a plan that reaches the time, false when the plan is the
    /// all-owned fallback; ConfirmAcceleration passes it on for the team types.
    /// </summary>
    private bool _isEnough;
    private Button _closeBtn;
    private GameObject _objHelpCount;
    private Text _textHelpCount;

    /// <summary>
    /// Original local position of List2, captured in InitRef so ShowCompleteAndFreeButton can move
    /// List2 and put it back.
    /// </summary>
    private Vector3 _list2Position;
    private RectTransform _list2Rect;
    private RectTransform _list1Rect;

    /// <summary>
    /// Twelve grid slots built in InitRef, in row-major order, so slot k shows entry k of
    /// _selectedAcceleratorList.
    /// </summary>
    private List<SpeedUpItemIcon> SpeedUpItems;

    /// <summary>
    /// Owned amount of _itemId in the resource modes, compared with _needResourceCount to pick the
    /// counter color.
    /// </summary>
    private long _currentCount;
    private long _needResourceCount;
    private int _itemId;
    /// <summary>
    /// Item kind of the resource shown. AddObserver and RemoveObserver pick the Item-mode listeners
    /// by it.
    /// </summary>
    private ItemType _itemType;
    /// <summary>
    /// When set, RefreshItemCount adds the resource well's stock for ids up to 3.
    /// </summary>
    private bool _addResWell;

    public override bool IsFullScreen()
    {
        return false;
    }
    public override bool NeedBlurBackground()
    {
        return false;
    }

    /// <summary>
    /// Looks up all child UI by path and builds the plan grid. The path strings must match the
    /// prefab hierarchy, or Find returns null and the GetComponent call on it throws.
    /// </summary>
    protected override void InitRef()
    {
        _icon = this.transform.Find("Main/Banner/Icon").GetComponent<Image>();
        _titleText = this.transform.Find("Main/Text").GetComponent<Text>();
        _nameText = this.transform.Find("Main/Banner/NameText").GetComponent<Text>();
        _timeText = this.transform.Find("Main/Banner/Slider/TimeText").GetComponent<Text>();
        _textResourceCount = this.transform.Find("Main/Banner/CountText").GetComponent<Text>();
        _sliderTime = this.transform.Find("Main/Banner/Slider").GetComponent<Slider>();
        // Rows are added later with AddItem and removed with Clear or RemoveItem as each mode
        // rebuilds the list.
        _itemList = ListView.Create<SelectSpeedUpItem>(this.transform.Find("Main/List2/ScrollView"));
        _spriteSliderFill = new Sprite[] {
            cuh.Sprite("NormalFill"),
            cuh.Sprite("FreeFill")
        };
        _closeBtn = transform.Find("CloseButton").GetComponent<Button>();
        _objHelpCount = transform.Find("Main/HelpCount").gameObject;
        _textHelpCount = _objHelpCount.transform.Find("Text").GetComponent<Text>();

        _list1 = transform.Find("Main/List1").gameObject;
        _list2 = transform.Find("Main/List2").gameObject;
        _list3 = transform.Find("Main/Item").gameObject;
        _list2Rect = _list2.transform.GetComponent<RectTransform>();
        _list1Rect = _list1.transform.GetComponent<RectTransform>();
        // Read before any layout change so the stored value is the prefab's own position.
        _list2Position = _list2Rect.localPosition;

        _confirmButton = _list3.transform.Find("Button/ConfirmButton").GetComponent<Button>();
        _cancelButton = _list3.transform.Find("Button/CancelButton").GetComponent<Button>();

        _freeOneClickAccelerationButton = transform.Find("Main/List1/01/FreeButton").GetComponent<Button>();
        _freeOneClickAccelerationText = transform.Find("Main/List1/01/FreeButton/FreeText").GetComponent<Text>();
        _payForOneClickAccelerationButton = transform.Find("Main/List1/01/GoldButton").GetComponent<Button>();
        _payForOneClickAccelerationText = transform.Find("Main/List1/01/GoldButton/NumText").GetComponent<Text>();

        //所有物品列表赋值
        if (SpeedUpItems == null)
        {
            SpeedUpItems = new List<SpeedUpItemIcon>();
        }

        // The grid has 3 rows of 4 slots, found at ItemLineN/0M. For example, i = 2 and j = 3
        // reads ItemLine2/03 and gets index (2-1)*4 + (3-1) = 6.
        for (var i = 1; i <= 3; i++)
        {
            for (var j = 1; j <= 4; j++)
            {
                string tempItemname = "Main/Item/Item/ItemLine" + i + "/0" + j;
                GameObject tempItem = this.transform.Find(tempItemname).gameObject;

                Image tempIcon = tempItem.transform.Find("item").GetComponent<Image>();
                Button tempButton = tempItem.transform.Find("item").GetComponent<Button>();
                Image tempQua = tempItem.transform.Find("item/qua").GetComponent<Image>();
                Text tempNum = tempItem.transform.Find("_txtCount").GetComponent<Text>();
                int itemIndex = (i - 1) * 4 + (j - 1);
                // itemIndex is declared inside the loop, so each lambda keeps its own slot number.
                // The tip reads _selectedAcceleratorList at click time, so it shows the item the
                // last plan put in that slot. Hidden slots past the plan cannot be clicked.
                tempButton.onClick.AddListener(() =>
                {
                    var tip = DialogManager.Show<_D_ItemTip>();
                    tip.OnShow(Cfg.Item.GetItemName(_selectedAcceleratorList[itemIndex].id), Cfg.Item.GetItemQua(_selectedAcceleratorList[itemIndex].id), Cfg.Item.GetItemDesc(_selectedAcceleratorList[itemIndex].id), tempButton.transform.position);
                });

                SpeedUpItemIcon itemIcon = new SpeedUpItemIcon
                {
                    item = tempItem,
                    icon = tempIcon,
                    button = tempButton,
                    qua = tempQua,
                    num = tempNum,
                };
                SpeedUpItems.Add(itemIcon);
            }
        }
    }

    /// <summary>
    /// Wires the buttons once. The handlers read the current _type and targets when clicked, so
    /// they follow whichever OnShow method ran last.
    /// </summary>
    protected override void OnCreate()
    {
        _instance = this;
        _closeBtn.onClick.AddListener(Close);
        _payForOneClickAccelerationButton.onClick.AddListener(PayForAcceleration);
        // Free button. When time remains, it shows the plan panel with the searched item plan;
        // when none remains, it sends a free speed-up request for the types that have one.
        _freeOneClickAccelerationButton.onClick.AddListener(() =>
        {
            var leftTime = 0;
            // leftTime uses the same sources as FreeForAcceleration. Types not listed here, such
            // as RepairSoldier and the resource modes, keep 0 and end at the return below without
            // a request.
            switch (_type)
            {
                case ProduceType.Soldier:
                case ProduceType.CaptEquip:
                    leftTime = _pdItem.left_time;
                    break;
                case ProduceType.Tech:
                case ProduceType.TacticByBuild:
                case ProduceType.TacticByTech:
                    leftTime = _pdItem.GetCanFreeTalentSpeedUpLeftTime();
                    break;
                case ProduceType.Building:
                    leftTime = _buildingTeamInfo.GetCanFreeVipSpeedUpLeftTime();
                    break;
                case ProduceType.ShipReform:
                    leftTime = (int)_shipInfo.ShipReformLeftTime;
                    break;
                case ProduceType.TacticStudy:
                    leftTime = _pdItem.left_time;
                    break;
            }
            // With zero or less left, Tech, Building, TacticByBuild and TacticByTech send their
            // free request instead of planning items. Soldier, CaptEquip, ShipReform and
            // TacticStudy send nothing here.
            if (leftTime <= 0)
            {
                if (_type == ProduceType.Tech)
                {
                    Uinfo.Instance.Produce.TechSpeedUpTalentFree(_pdItem.id, (data) =>
                    {
                        // The Tech callback only copies the new left_time back into _pdItem. The
                        // other free requests play a sound and show a message, and none of them
                        // close the dialog here.
                        _pdItem.left_time = data.left_time;
                    });
                }
                else if (_type == ProduceType.Building)
                {
                    Uinfo.Instance.Building.BuildSpeedUpVipFree(_buildingTeamInfo, (data) =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        MessageManager.Show(Lang.Get("完成加速"));
                    });
                }
                else if (_type == ProduceType.TacticByBuild)
                {
                    Singleton<StateTacticInfo>.Instance.ProductTacticVipFreeAccByBuild(_pdItem, (list) =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        MessageManager.Show(Lang.Get("完成加速"));
                    });
                }
                else if (_type == ProduceType.TacticByTech)
                {
                    Singleton<StateTacticInfo>.Instance.ProductTacticTalentFreeByTech(_pdItem, (list) =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        MessageManager.Show(Lang.Get("完成加速"));
                    });
                }
                return;
            }
            // Switches to the plan panel. List3 holds the grid together with the confirm and
            // cancel buttons.
            _list1.SetActive(false);
            _list2.SetActive(false);
            _list3.SetActive(true);

            // Rebuilds _selectedAcceleratorList, _isEnough and _selectedAcceleratorTotalTime,
            // which the grid fill and the check below read.
            FreeForAcceleration();

            // Fills one slot per planned item, up to twelve. Slots past the plan are hidden by the
            // next loop.
            for (int i = 0; i < _selectedAcceleratorList.Count && i < SpeedUpItems.Count; i++)
            {
                SpeedUpItems[i].item.SetActive(true);
                SpeedUpItems[i].icon.sprite = Cfg.Item.GetItemIcon(_selectedAcceleratorList[i].id);
                SpeedUpItems[i].num.text = "X" + _selectedAcceleratorList[i].Num.ToString();
                SpeedUpItems[i].qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_selectedAcceleratorList[i].id));
            }
            for (int i = _selectedAcceleratorList.Count; i < SpeedUpItems.Count; i++)
            {
                SpeedUpItems[i].item.SetActive(false);
            }

            // Warns when the plan overshoots the remaining time by 600 or more. For example,
            // leftTime 3000 with one 3600s item gives 600 and shows the alert, while leftTime 3500
            // gives 100 and does not. The plan is kept either way.
            if (_selectedAcceleratorTotalTime - leftTime >= 600)
            {
                _AlertOk Ok = Alert.Ok(Lang.Get("当前方案超出加速时间较长，确认使用则超出的加速时间不予返还。"), null);
                string OkButtonText = Lang.Get("我知道了");
                Ok.SetButtonText(OkButtonText);
            }
        });
        _confirmButton.onClick.AddListener(() =>
        {
            ConfirmAcceleration();
        });
        // Cancel returns to the list view without clearing the plan; the next free click rebuilds
        // it.
        _cancelButton.onClick.AddListener(() =>
        {
            _list1.SetActive(true);
            _list2.SetActive(true);
            _list3.SetActive(false);
        });
    }
    /// <summary>
    /// 确定加速
    /// </summary>
    void ConfirmAcceleration()
    {
        // Sends the plan in _selectedAcceleratorList to the handler for _type. It relies on
        // FreeForAcceleration having filled the list, which the free button does before it shows
        // the confirm panel. Types without a case, such as RepairSoldier and the resource modes,
        // send nothing. Every success callback here plays the sound and closes the dialog.
        switch (_type)
        {
            case ProduceType.Soldier:
                {
                    // Soldier, Tech and CaptEquip go through the team info and also pass
                    // _isEnough, so the handler knows whether the plan covers the time or is the
                    // all-owned fallback.
                    _teamInfo.Accelerate(_type, _pdItem, _selectedAcceleratorList, _isEnough, () =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        this.Close();
                    });
                }
                break;
            case ProduceType.Tech:
                {
                    _teamInfo.Accelerate(_type, _pdItem, _selectedAcceleratorList, _isEnough, () =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        this.Close();
                    });
                }
                break;
            // Building is addressed by the team's team_id rather than the building position.
            case ProduceType.Building:
                Uinfo.Instance.BuildingTeam.Accelerate(_type, _buildingTeamInfo.team_id, _selectedAcceleratorList, () =>
                {
                    Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                    this.Close();
                });
                break;
            case ProduceType.CaptEquip:
                {
                    _teamInfo.Accelerate(_type, _pdItem, _selectedAcceleratorList, _isEnough, () =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        this.Close();
                    });
                }
                break;

            case ProduceType.ShipReform:
                {
                    // ShipReform serializes the plan with GlobalUtils.ToItemStr and sends mode 1.
                    // DoAccelerateShipReformByGold uses mode 2 for the gold path.
                    string itemStr = GlobalUtils.ToItemStr(_selectedAcceleratorList);
                    Singleton<ShipYardInfo>.Instance.AccelerateShipReform(_shipInfo.ship_id, 1, itemStr, () =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        this.Close();
                    });
                }
                break;
            case ProduceType.TacticByBuild:
                {
                    // The tactic production cases send _pdItem.team_id, while TacticStudy below
                    // sends _pdItem.id.
                    Singleton<StateTacticInfo>.Instance.ProductTacticItemAccByBuild(_pdItem.team_id, _selectedAcceleratorList, (list) =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        this.Close();
                    });
                }
                break;
            case ProduceType.TacticByTech:
                {
                    Singleton<StateTacticInfo>.Instance.ProductTacticItemAccByTech(_pdItem.team_id, _selectedAcceleratorList, (list) =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        this.Close();
                    });
                }
                break;
            case ProduceType.TacticStudy:
                {
                    Singleton<StateTacticInfo>.Instance.StudyTacticItemAcc(_pdItem.id, _selectedAcceleratorList, (list) =>
                    {
                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                        this.Close();
                    });
                }
                break;
        }
    }

    /// <summary>
    /// Builds the item plan for the free button. It picks a special list, a general list and the
    /// time to cover for _type, keeps only ids the bag holds, and searches either the merged list
    /// or the general list alone. It leaves _selectedAcceleratorList, _isEnough and
    /// _selectedAcceleratorTotalTime set for the grid, the overshoot check and ConfirmAcceleration.
    /// </summary>
    private void FreeForAcceleration()
    {
        List<int> specialSpeedUpList = null;
        var leftTime = 0;
        List<int> generalSpeedUpList;
        // The time to cover matches the free button handler: the free-adjusted time for Tech,
        // Building and the two tactic production types, and the raw left time for the rest.
        switch (_type)
        {
            case ProduceType.Soldier:
                specialSpeedUpList = null;
                leftTime = _pdItem.left_time;
                generalSpeedUpList = Cfg.Item.SoldierSpeedUpItemList;
                break;
            case ProduceType.Tech:
                specialSpeedUpList = Cfg.Item.TechSpeedUpItemList;
                generalSpeedUpList = Cfg.Item.GeneralSpeedUpItemList;
                leftTime = _pdItem.GetCanFreeTalentSpeedUpLeftTime();
                break;
            case ProduceType.Building:
                specialSpeedUpList = null;
                generalSpeedUpList = Cfg.Item.GeneralSpeedUpItemList;
                leftTime = _buildingTeamInfo.GetCanFreeVipSpeedUpLeftTime();
                break;
            case ProduceType.CaptEquip:
                specialSpeedUpList = Cfg.Item.AllGeneralSpeedUpItemList;
                generalSpeedUpList = Cfg.Item.EquipSpeedUpItemList;
                leftTime = _pdItem.left_time;
                break;
            case ProduceType.ShipReform:
                specialSpeedUpList = Cfg.Item.EquipSpeedUpItemList;
                generalSpeedUpList = Cfg.Item.AllGeneralSpeedUpItemList;
                leftTime = (int)_shipInfo.ShipReformLeftTime;
                break;
            case ProduceType.TacticByBuild:
                specialSpeedUpList = Cfg.Item.BuildSpeedUpItemList;
                generalSpeedUpList = Cfg.Item.GeneralSpeedUpItemList;
                leftTime = _pdItem.GetCanFreeTalentSpeedUpLeftTime();
                break;
            case ProduceType.TacticByTech:
                specialSpeedUpList = Cfg.Item.TechSpeedUpItemList;
                generalSpeedUpList = Cfg.Item.GeneralSpeedUpItemList;
                leftTime = _pdItem.GetCanFreeTalentSpeedUpLeftTime();
                break;
            case ProduceType.TacticStudy:
                specialSpeedUpList = Cfg.Item.TechSpeedUpItemList;
                generalSpeedUpList = Cfg.Item.GeneralSpeedUpItemList;
                leftTime = _pdItem.left_time;
                break;
            // Types outside this switch return before the list is reset, so any earlier plan stays
            // in _selectedAcceleratorList unchanged.
            default:
                return;
        }
        // The plan list is created on first use and reused afterwards, because GetAcceleratorNum
        // appends to it during the search.
        if (_selectedAcceleratorList == null)
        {
            _selectedAcceleratorList = new List<P_Item>();
        }
        else
        {
            _selectedAcceleratorList.Clear();
        }
        List<int> sortedSpeedUpList = new List<int>();
        List<int> _sortedItemList = new List<int>();
        // Only ids with a nonzero bag count enter the search. The config order is kept, and
        // SortAllSpeedItems and GetAcceleratorNum treat that order as ascending by seconds.
        foreach (int id in generalSpeedUpList)
        {
            if (Singleton<BagInfo>.Instance.GetItemCount(id) != 0)
            {
                _sortedItemList.Add(id);
            }
        }
        // With a special list, the owned special ids go into sortedSpeedUpList and are merged with
        // the owned general ids into _sortedSpecialItemList, and only the merged list is searched.
        // Soldier and Building pass null and use the general list alone.
        if (specialSpeedUpList != null && specialSpeedUpList.Count > 0)
        {
            List<int> _sortedSpecialItemList = new List<int>();
            foreach (int id in specialSpeedUpList)
            {
                if (Singleton<BagInfo>.Instance.GetItemCount(id) != 0)
                {
                    sortedSpeedUpList.Add(id);
                }
            }
            SortAllSpeedItems(sortedSpeedUpList, _sortedItemList, _sortedSpecialItemList);
            // Starting at Count - 1 begins the search at the longest item. An empty list gives
            // index -1, so the result is true only when the time is already 0 or less.
            _isEnough = GetAcceleratorNum(leftTime, _sortedSpecialItemList, _sortedSpecialItemList.Count - 1);
            if (!_isEnough)
            {
                // When no combination reaches the time, the partial plan is replaced by every
                // owned unit of every listed id.
                AddAllItemsToAcceleratorList(_sortedSpecialItemList);
            }
        }
        else
        {
            // Same search as above, on the owned general ids only.
            _isEnough = GetAcceleratorNum(leftTime, _sortedItemList, _sortedItemList.Count - 1);
            if (!_isEnough)
            {
                AddAllItemsToAcceleratorList(_sortedItemList);
            }
        }
        // Puts the longest item first for the grid. The search records longer items first, but the
        // fallback keeps ascending order; for example, [60s x10, 3600s x1] becomes [3600s x1, 60s
        // x10].
        if (_selectedAcceleratorList.Count > 1 && Cfg.Item.GetItemUseBaseNum(_selectedAcceleratorList[0].Id) < Cfg.Item.GetItemUseBaseNum(_selectedAcceleratorList[_selectedAcceleratorList.Count - 1].Id))
        {
            _selectedAcceleratorList.Reverse();
        }
        // Total seconds the plan covers. For example, 3600 x1 + 60 x10 = 4200, which the free
        // button compares with the remaining time for the overshoot alert.
        _selectedAcceleratorTotalTime = 0;
        foreach (P_Item p in _selectedAcceleratorList)
        {
            _selectedAcceleratorTotalTime += Cfg.Item.GetItemUseBaseNum(p.id) * p.Num;
        }
    }

    /// <summary>
    /// Replaces the plan with all owned units of each id in itemList, in the list's order.
    /// </summary>
    void AddAllItemsToAcceleratorList(List<int> itemList)
    {
        _selectedAcceleratorList.Clear();
        foreach (int item in itemList)
        {
            int count = (int)Singleton<BagInfo>.Instance.GetItemCount(item);
            _selectedAcceleratorList.Add(new P_Item(item, count));
        }
    }

    /// <summary>
    /// Merges two lists that are each already ascending by per-item seconds into result, which
    /// keeps that order. An item from specialItems goes first only when it is more than one second shorter
    /// than the head of generalItems. Example: 60 against 60 takes generalItems first, and 59 against 61 also
    /// takes generalItems, because 59+1 is not below 61.
    /// </summary>
    void SortAllSpeedItems(List<int> specialItems, List<int> generalItems, List<int> result)
    {
        // result is cleared first, so the caller can pass a new or reused list.
        int i = 0;
        int j = 0;
        result.Clear();
        while (i < specialItems.Count && j < generalItems.Count)
        {
            if (Cfg.Item.GetItemUseBaseNum(specialItems[i]) + 1 < Cfg.Item.GetItemUseBaseNum(generalItems[j]))
            {
                result.Add(specialItems[i]);
                i++;
            }
            else
            {
                result.Add(generalItems[j]);
                j++;
            }
        }
        // Once one side runs out, the rest of the other side is appended unchanged; at most one of
        // the two tail loops adds anything.
        while (i < specialItems.Count)
        {
            result.Add(specialItems[i]);
            i++;
        }
        while (j < generalItems.Count)
        {
            result.Add(generalItems[j]);
            j++;
        }
    }

    /// <summary>
    /// 计算所有加速道具能否满足加速目标,加速道具按序号从小到大排序
    /// </summary>
    private bool GetAcceleratorNum(int target, List<int> accelerators, int index)
    {
        // A target of zero or less is met. This includes the case where the units chosen so far
        // overshoot it.
        if (target <= 0)
        {
            return true;
        }
        // An index below 0 means every smaller item was tried without reaching the target.
        if (index >= accelerators.Count || index < 0)
        {
            return false;
        }

        // i is the most units that fit without passing the target, and the lines below cap it at
        // the bag count. For example, a target of 3500 with 60s items gives 58, capped to 10 when
        // 10 are owned.
        int i = target / Cfg.Item.GetItemUseBaseNum(accelerators[index]);
        long count = Singleton<BagInfo>.Instance.GetItemCount(accelerators[index]);
        if (count < i)
        {
            i = (int)count;
        }
        // index++ in the header undoes the --index in the recursive call, so every round of this loop
        // stays on the same item and the recursion always moves to the next smaller one. Example
        // with items of 60s (10 owned) and 3600s (1 owned) and target 3500: the 3600s item starts
        // at 0, and ten 60s items leave 2900 with nothing smaller to try, which fails. One 3600s
        // item leaves -100, which succeeds, so the result is [3600s x1].
        for (int j = i; j <= (int)count && index < accelerators.Count && index >= 0; index++, j++)
        {
            // The loop tries j from the fitting count upward. The first extra unit already passes
            // the target, so a plan can overshoot by less than one unit of this item.
            int skipTime = j * Cfg.Item.GetItemUseBaseNum(accelerators[index]);
            int remainTime = target - skipTime;
            P_Item plannedItem = new P_Item(accelerators[index], j);
            // Zero units are searched but not recorded, so the plan never holds empty entries.
            if (j != 0)
            {
                _selectedAcceleratorList.Add(plannedItem);
            }
            if (GetAcceleratorNum(remainTime, accelerators, --index))
            {
                return true;
            }
            // Takes back this round's entry when the smaller items cannot finish the rest, before
            // one more unit is tried.
            if (j != 0)
            {
                _selectedAcceleratorList.Remove(plannedItem);
            }
        }
        // No count of this item, from the fitting count up to all owned, led to a full plan, so
        // the caller moves on to its own next count.
        return false;
    }

    /// <summary>
    /// 显示一键加速按钮
    /// </summary>
    private void WhetherDisplayFreeButton(int leftTime)
    {
        // Collects the ids whose owned seconds count toward the free button for _type. The cases
        // that combine two config lists copy them into a new list so the Cfg lists stay unchanged.
        List<int> specialAcceleratorList;
        switch (_type)
        {
            case ProduceType.Soldier:
                specialAcceleratorList = Cfg.Item.SoldierSpeedUpItemList;
                break;
            case ProduceType.Tech:
            case ProduceType.TacticByTech:
            case ProduceType.TacticStudy:
                specialAcceleratorList = new List<int>();
                foreach (int i in Cfg.Item.TechSpeedUpItemList)
                {
                    specialAcceleratorList.Add(i);
                }
                foreach (int i in Cfg.Item.GeneralSpeedUpItemList)
                {
                    specialAcceleratorList.Add(i);
                }
                break;
            case ProduceType.Building:
            case ProduceType.TacticByBuild:
                specialAcceleratorList = Cfg.Item.GeneralSpeedUpItemList;
                break;
            case ProduceType.CaptEquip:
                specialAcceleratorList = new List<int>();
                foreach (int i in Cfg.Item.EquipSpeedUpItemList)
                {
                    specialAcceleratorList.Add(i);
                }
                foreach (int i in Cfg.Item.AllGeneralSpeedUpItemList)
                {
                    specialAcceleratorList.Add(i);
                }
                break;
            case ProduceType.ShipReform:
                specialAcceleratorList = new List<int>();
                foreach (int i in Cfg.Item.EquipSpeedUpItemList)
                {
                    specialAcceleratorList.Add(i);
                }
                foreach (int i in Cfg.Item.AllGeneralSpeedUpItemList)
                {
                    specialAcceleratorList.Add(i);
                }
                break;
            // RepairSoldier has no items, so its sum stays 0.
            case ProduceType.RepairSoldier:
                specialAcceleratorList = new List<int>();
                break;
            default:
                return;
        }
        
        // Sum of seconds over all owned units. For example, two 3600s items and five 60s items
        // give 7500.
        long sumBaseNum = 0;
        foreach (int item in specialAcceleratorList)
        {
            P_ItemInBag bagItem = Singleton<BagInfo>.Instance.GetItem(item);
            if (bagItem != null)
            {
                sumBaseNum += bagItem.count * Cfg.Item.GetItemUseBaseNum(item);
            }
            
        }
        // Owned items do not cover the time. The button stays usable only when some item is owned,
        // and the slider turns yellow.
        if (sumBaseNum < leftTime)
        {
            if (sumBaseNum == 0)
            {
                _freeOneClickAccelerationButton.interactable = false;
            }
            else
            {
                _freeOneClickAccelerationButton.interactable = true;                
            }
            _freeOneClickAccelerationText.text = Lang.Get("使用加速道具");
            _sliderTime.fillRect.GetComponent<Image>().color = _ColorConfig.SliderYellow;
        }
        else
        {
            // Owned items cover the time. Soldier and CaptEquip keep the yellow fill and the item
            // label; the other types turn green and switch to the free-ready label once the time
            // has reached 0.
            _freeOneClickAccelerationButton.interactable = true;
            if (_type != ProduceType.Soldier && _type != ProduceType.CaptEquip)
            {
                _sliderTime.fillRect.GetComponent<Image>().color = _ColorConfig.SliderGreen;
                _freeOneClickAccelerationText.text = leftTime <= 0 ? Lang.Get("免费加速已可用") : Lang.Get("使用加速道具");
            }
            else
            {
                _sliderTime.fillRect.GetComponent<Image>().color = _ColorConfig.SliderYellow;
                _freeOneClickAccelerationText.text = Lang.Get("使用加速道具");
            }
        }
    }

    /// <summary>
    /// Spends the gold price that RefreshTimeAndPrice last stored. Each case reads a prompt flag
    /// through Uinfo.Instance.Prompt. When the flag is false the request goes out at once;
    /// otherwise a confirm dialog with a prompt option appears first and saves the player's choice
    /// back with SetPrompt. Both paths check the balance with
    /// ItemHelper.IsCountEnoughWithFalseHandle before sending.
    /// </summary>
    private void PayForAcceleration()
    {
        switch (_type)
        {
            case ProduceType.Building:
                {
                    // Building and TacticByBuild read prompt flag 1 and the other cases read flag
                    // 2, so a choice saved in one dialog applies to every case sharing that flag.
                    var opcode = 1;
                    if (!Uinfo.Instance.Prompt.GetValue(opcode))
                    {
                        if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                        {
                            // The request is wrapped in DoAfterBuildEndEffect for this team. The
                            // dialog is not closed here; OnConstructingFinish closes it when the
                            // matching event arrives.
                            _BuildingManager.Instance.DoAfterBuildEndEffect(_buildingTeamInfo, delegate
                            {
                                Uinfo.Instance.BuildingTeam.SpeedUp(_buildingPos, () =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                                });
                            });
                        }
                    }
                    else
                    {
                        var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶立即完成加速{1}吗？"), price, Cfg.Building.GetBuildingName(Uinfo.Instance.Building.GetBuildingInfo(_buildingPos).building_type)), price, true);
                        d.SetYesCallbackWithPrompt(() =>
                        {
                            // The checkbox choice is saved before the balance check, so it
                            // persists even when the balance is short.
                            Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                            d.Close();
                            if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                            {
                                _BuildingManager.Instance.DoAfterBuildEndEffect(_buildingTeamInfo, delegate
                                {
                                    Uinfo.Instance.BuildingTeam.SpeedUp(_buildingPos, () =>
                                    {
                                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                                    });
                                });
                            }
                        });
                    }
                }
                break;
            case ProduceType.Soldier:
            case ProduceType.Tech:
            case ProduceType.CaptEquip:
            case ProduceType.ShipReform:
            case ProduceType.RepairSoldier:
                {
                    // ShipReform and RepairSoldier use neither _pdItem nor _teamInfo, so only
                    // Soldier, Tech and CaptEquip need both to be set.
                    if (_type != ProduceType.ShipReform && _type != ProduceType.RepairSoldier)
                    {
                        if (_pdItem == null || _teamInfo == null)
                        {
                            return;
                        }
                    }
                    var opcode = 2;
                    if (!Uinfo.Instance.Prompt.GetValue(opcode))
                    {
                        if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                        {
                            if (_type == ProduceType.ShipReform)
                            {
                                DoAccelerateShipReformByGold();
                            }
                            else
                            {
                                // RepairSoldier finishes through ActInfo_2112 and closes in its
                                // callback. The break leaves the switch, so the _teamInfo.Speedup
                                // call below is never reached for it.
                                if (_type == ProduceType.RepairSoldier) //士兵讨伐队伐队加速
                                {
                                    ActInfo_2112 act = ActInfo_2112.Instance;
                                    if (act == null || _repairSoldierTeamInfo == null)
                                    {
                                        return;
                                    }
                                    act.FinishTeamByGold(_repairSoldierTeamInfo.id, this.Close);
                                    break;
                                }

                                // Soldier, Tech and CaptEquip only play the sound on success.
                                // OnProduceFinish closes the dialog when the matching finish event
                                // arrives.
                                _teamInfo.Speedup(_pdItem.id, () =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                                });
                            }
                        }
                    }
                    else
                    {
                        var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶立即完成加速吗？"), price), price, true);
                        d.SetYesCallbackWithPrompt(() =>
                        {
                            Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                            d.Close();
                            if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                            {
                                if (_type == ProduceType.ShipReform)
                                {
                                    DoAccelerateShipReformByGold();
                                }
                                else
                                {
                                    if (_type == ProduceType.RepairSoldier)
                                    {
                                        ActInfo_2112 act = ActInfo_2112.Instance;
                                        if (act == null || _repairSoldierTeamInfo == null)
                                        {
                                            return;
                                        }
                                        act.FinishTeamByGold(_repairSoldierTeamInfo.id, this.Close);
                                        // Inside the lambda, return takes the place of the break
                                        // used on the direct path.
                                        return;
                                    }
                                    _teamInfo.Speedup(_pdItem.id, () =>
                                    {
                                        Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                                    });
                                }
                            }
                        });
                    }
                }
                break;
            case ProduceType.TacticByBuild:
                {
                    // The tactic and study cases need _pdItem both for the request and for the
                    // alert text.
                    if (_pdItem == null)
                    {
                        return;
                    }
                    var opcode = 1;
                    if (!Uinfo.Instance.Prompt.GetValue(opcode))
                    {
                        if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                        {
                            Singleton<StateTacticInfo>.Instance.ProductTacticGoldAccByBuild(_pdItem, (list) =>
                            {
                                Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                                // TacticByBuild closes on success, while TacticByTech and
                                // TacticStudy below leave closing to OnProduceFinish.
                                this.Close();
                            });
                        }
                    }
                    else
                    {
                        var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶立即完成加速{1}吗？"), price, Lang.Get("获取战术值"), price), 0f, true);
                        d.SetYesCallbackWithPrompt(() =>
                        {
                            Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                            d.Close();
                            if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                            {
                                Singleton<StateTacticInfo>.Instance.ProductTacticGoldAccByBuild(_pdItem, (list) =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                                    this.Close();
                                });
                            }
                        });
                    }
                }
                break;
            case ProduceType.TacticByTech:
                {
                    if (_pdItem == null)
                    {
                        return;
                    }
                    var opcode = 2;
                    if (!Uinfo.Instance.Prompt.GetValue(opcode))
                    {
                        if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                        {
                            Singleton<StateTacticInfo>.Instance.ProductTacticGoldAccByTech(_pdItem, (list) =>
                            {
                                Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                            });
                        }
                    }
                    else
                    {
                        var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶立即完成加速{1}吗？"), price, Lang.Get("获取战术值"), price), 0f, true);
                        d.SetYesCallbackWithPrompt(() =>
                        {
                            Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                            d.Close();
                            if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                            {
                                Singleton<StateTacticInfo>.Instance.ProductTacticGoldAccByTech(_pdItem, (list) =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                                });
                            }
                        });
                    }
                }
                break;
            case ProduceType.TacticStudy:
                {
                    if (_pdItem == null)
                    {
                        return;
                    }
                    var opcode = 2;
                    if (!Uinfo.Instance.Prompt.GetValue(opcode))
                    {
                        if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                        {
                            Singleton<StateTacticInfo>.Instance.StudyTacticGoldAcc(_pdItem, (list) =>
                            {
                                Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                            });
                        }
                    }
                    else
                    {
                        // The alert names the study through Cfg.StateTactic using _pdItem.nid.
                        var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶立即完成加速{1}吗？"), price, Cfg.StateTactic.GetStudyData(_pdItem.nid).name, price), 0f, true);
                        d.SetYesCallbackWithPrompt(() =>
                        {
                            Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                            d.Close();
                            if (ItemHelper.IsCountEnoughWithFalseHandle(10, price))
                            {
                                Singleton<StateTacticInfo>.Instance.StudyTacticGoldAcc(_pdItem, (list) =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
                                });
                            }
                        });
                    }
                }
                break;
        }

    }
    /// <summary>
    /// Gold path for ship reform. It sends mode 2 with 10 and price joined by '|' (for example,
    /// price 250 gives "10|250") and closes on success.
    /// </summary>
    private void DoAccelerateShipReformByGold()
    {
        string value = string.Format("{0}|{1}", 10, price);
        Singleton<ShipYardInfo>.Instance.AccelerateShipReform(_shipInfo.ship_id, 2, value, () =>
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SE_UI, 74);
            this.Close();
        });
    }
    public Sprite FindSprite(string iconName)
    {
        return cuh.Sprite(iconName);
    }
    /// <summary>
    /// Drops the per-show references and puts List1 and List2 back, hiding the plan panel, so the
    /// next show starts on the list view. RemoveObserver switches on _type, so it has to run while
    /// _type still names the type whose listeners were added.
    /// </summary>
    protected override void OnClose()
    {
        _callback = null;
        _completeItem = null;
        _freeSpeedUpItem = null;
        _buildingTeamInfo = null;
        _shipInfo = null;
        _list1.SetActive(true);
        _list2.SetActive(true);
        _list3.SetActive(false);
        RemoveObserver();
        _itemList.Clear();
    }
    /// <summary>
    /// Subscribes the handlers for the current _type, and for _itemType in Item mode. Every
    /// listener added here needs a matching removal under the same case in RemoveObserver;
    /// otherwise a handler stays subscribed after the dialog closes or changes type.
    /// </summary>
    private void AddObserver()
    {
        switch (_type)
        {
            case ProduceType.Tech:
                EventCenter.Instance.RefreshStateHelpMyInfo.AddListener(OnRefreshTechHelp);
                EventCenter.Instance.ProduceTimeUpdate.AddListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.AddListener(OnProduceFinish);
                EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshSpeedupUi);
                break;
            case ProduceType.Soldier:
            case ProduceType.CaptEquip:
                EventCenter.Instance.ProduceTimeUpdate.AddListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.AddListener(OnProduceFinish);
                break;
            case ProduceType.Building:
                EventCenter.Instance.RefreshStateHelpMyInfo.AddListener(OnRefreshBuildingHelp);
                EventCenter.Instance.ConstructingTimeUpdate.AddListener(OnConstructingTimeUpdate);
                EventCenter.Instance.ConstructingFinish.AddListener(OnConstructingFinish);
                EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshSpeedupUi);
                break;
            case ProduceType.ExpandModule:
                // ExpandModule, MachineArmour and EnergyCore share OnRefreshExpandModule, which
                // only recounts the resource and does not rebuild the fixed-amount rows.
                EventCenter.Instance.UpdatePlayerItem.AddListener(OnRefreshExpandModule);
                break;
            case ProduceType.MachineArmour:
                EventCenter.Instance.UpdatePlayerItem.AddListener(OnRefreshExpandModule);
                break;
            case ProduceType.EnergyCore:
                EventCenter.Instance.UpdatePlayerItem.AddListener(OnRefreshExpandModule);
                break;
            case ProduceType.Item:
                // Item mode depends on _itemType, which RefreshItemUi (or OnShowBuyTili directly)
                // sets before AddObserver runs. Changing _itemType while listening would make
                // RemoveObserver take a different case.
                switch (_itemType)
                {
                    case ItemType.ActionPoint:
                        EventCenter.Instance.UpdatePlayerTili.AddListener(OnActionUpdate);
                        break;
                    case ItemType.CrystalBag:
                    case ItemType.MetalBag:
                    case ItemType.EnergyBag:
                        EventCenter.Instance.UpdateResInfo.AddListener(OnResInfoUpdate);
                        EventCenter.Instance.BuyShopItem.AddListener(OnBuyResUseGold);
                        break;
                    case ItemType.GoldBag:
                        EventCenter.Instance.UpdateGold.AddListener(OnGoldUpdate);
                        break;
                    default:
                        break;
                }
                break;
            case ProduceType.ShipReform:
                EventCenter.Instance.ShipReformProgressUpdate.AddListener(OnShipReformProgressUpdate);
                EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshSpeedupUi);
                // ShipReform also listens to the per-second tick, so the countdown moves between
                // progress events.
                TimeManager.Instance.TimePassSecond += RefreshSliderShipReform;
                EventCenter.Instance.ShipReformDone.AddListener(OnShipReformDone);
                break;
            case ProduceType.TacticByBuild:
                EventCenter.Instance.RefreshStateHelpMyInfo.AddListener(OnRefreshTacticBuildHelp);
                EventCenter.Instance.ProduceTimeUpdate.AddListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.AddListener(OnProduceFinish);
                EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshSpeedupUi);
                break;
            case ProduceType.TacticByTech:
                EventCenter.Instance.RefreshStateHelpMyInfo.AddListener(OnRefreshTacticTechHelp);
                EventCenter.Instance.ProduceTimeUpdate.AddListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.AddListener(OnProduceFinish);
                EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshSpeedupUi);
                break;
            case ProduceType.TacticStudy:
                EventCenter.Instance.ProduceTimeUpdate.AddListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.AddListener(OnProduceFinish);
                EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshSpeedupUi);
                break;

            case ProduceType.RepairSoldier: //士兵讨伐队加速
                // The repair team has no time-update event here. The per-second tick drives the
                // countdown and, through RefreshTimeAndPrice, the close at zero.
                TimeManager.Instance.TimePassSecond += OnRepairTeamUpdate;
                EventCenter.Instance.Act2112TeamFinish.AddListener(OnRepairTeamFinish);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Closes while showing, whichever shipId is reported; the id is not compared with _shipInfo.
    /// </summary>
    private void OnShipReformDone(int shipId)
    {
        if (!this.IsShowing)
        {
            return;
        }
        this.Close();
    }

    private void OnShipReformProgressUpdate(int shipId)
    {
        if (!this.IsShowing)
        {
            return;
        }
        // Passes the same value as both times, because RefreshTimeAndPrice uses the second one for
        // ShipReform.
        int leftTime = (int)Singleton<ShipYardInfo>.Instance.FindShip(shipId).ShipReformLeftTime;
        RefreshTimeAndPrice(leftTime, leftTime);
    }


    /// <summary>
    /// Removes, case by case, the listeners AddObserver adds; see OnClose and the OnShow methods
    /// for the required call order.
    /// </summary>
    private void RemoveObserver()
    {
        switch (_type)
        {
            case ProduceType.Tech:
                EventCenter.Instance.RefreshStateHelpMyInfo.RemoveListener(OnRefreshTechHelp);
                EventCenter.Instance.ProduceTimeUpdate.RemoveListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.RemoveListener(OnProduceFinish);
                EventCenter.Instance.UpdatePlayerItem.RemoveListener(RefreshSpeedupUi);
                break;
            case ProduceType.Soldier:
            case ProduceType.CaptEquip:
                EventCenter.Instance.ProduceTimeUpdate.RemoveListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.RemoveListener(OnProduceFinish);
                break;
            case ProduceType.Building:
                EventCenter.Instance.RefreshStateHelpMyInfo.RemoveListener(OnRefreshBuildingHelp);
                EventCenter.Instance.ConstructingTimeUpdate.RemoveListener(OnConstructingTimeUpdate);
                EventCenter.Instance.ConstructingFinish.RemoveListener(OnConstructingFinish);
                EventCenter.Instance.UpdatePlayerItem.RemoveListener(RefreshSpeedupUi);
                break;
            case ProduceType.ExpandModule:
                EventCenter.Instance.UpdatePlayerItem.RemoveListener(OnRefreshExpandModule);
                break;
            case ProduceType.MachineArmour:
                EventCenter.Instance.UpdatePlayerItem.RemoveListener(OnRefreshExpandModule);
                break;
            case ProduceType.EnergyCore:
                EventCenter.Instance.UpdatePlayerItem.RemoveListener(OnRefreshExpandModule);
                break;
            case ProduceType.Item:
                switch (_itemType)
                {
                    case ItemType.ActionPoint:
                        EventCenter.Instance.UpdatePlayerTili.RemoveListener(OnActionUpdate);
                        break;
                    case ItemType.CrystalBag:
                    case ItemType.MetalBag:
                    case ItemType.EnergyBag:
                        EventCenter.Instance.UpdateResInfo.RemoveListener(OnResInfoUpdate);
                        EventCenter.Instance.BuyShopItem.RemoveListener(OnBuyResUseGold);
                        break;
                    case ItemType.GoldBag:
                        EventCenter.Instance.UpdateGold.RemoveListener(OnGoldUpdate);
                        break;
                    default:
                        break;
                }
                break;
            case ProduceType.ShipReform:
                EventCenter.Instance.ShipReformProgressUpdate.RemoveListener(OnShipReformProgressUpdate);
                EventCenter.Instance.UpdatePlayerItem.RemoveListener(RefreshSpeedupUi);
                // Uses -= with the same method group that AddObserver added, which detaches that
                // delegate.
                TimeManager.Instance.TimePassSecond -= RefreshSliderShipReform;
                EventCenter.Instance.ShipReformDone.RemoveListener(OnShipReformDone);
                break;
            case ProduceType.TacticByBuild:
                EventCenter.Instance.RefreshStateHelpMyInfo.RemoveListener(OnRefreshTacticBuildHelp);
                EventCenter.Instance.ProduceTimeUpdate.RemoveListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.RemoveListener(OnProduceFinish);
                EventCenter.Instance.UpdatePlayerItem.RemoveListener(RefreshSpeedupUi);
                break;
            case ProduceType.TacticByTech:
                EventCenter.Instance.RefreshStateHelpMyInfo.RemoveListener(OnRefreshTacticTechHelp);
                EventCenter.Instance.ProduceTimeUpdate.RemoveListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.RemoveListener(OnProduceFinish);
                EventCenter.Instance.UpdatePlayerItem.RemoveListener(RefreshSpeedupUi);
                break;
            case ProduceType.TacticStudy:
                EventCenter.Instance.ProduceTimeUpdate.RemoveListener(OnProduceTimeUpdate);
                EventCenter.Instance.ProduceFinish.RemoveListener(OnProduceFinish);
                EventCenter.Instance.UpdatePlayerItem.RemoveListener(RefreshSpeedupUi);
                break;

            case ProduceType.RepairSoldier: //士兵讨伐队加速
                TimeManager.Instance.TimePassSecond -= OnRepairTeamUpdate;
                EventCenter.Instance.Act2112TeamFinish.RemoveListener(OnRepairTeamFinish);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Per-second tick for ShipReform. It re-reads the ship through OnShipReformProgressUpdate
    /// using the stored ship id.
    /// </summary>
    private void RefreshSliderShipReform(long time)
    {
        if (!this.IsShowing)
        {
            return;
        }
        OnShipReformProgressUpdate(_shipInfo.ship_id);
    }

    /// <summary>
    /// Closes only for the building slot this dialog shows, and only while the dialog is open.
    /// </summary>
    private void OnConstructingFinish(P_BuildingTeamInfo data)
    {
        if (data.building_pos != this._buildingPos)
        {
            return;
        }
        if (!DialogManager.IsDialogShown<_D_SelectSpeedUp>())
        {
            return;
        }
        this.Close();
    }

    private void OnProduceFinish(ProduceType type, P_ProduceItem data)
    {
        // A _buildingPos of 0 accepts any building, as for the repair team; a set position must
        // match the event's item.
        if (type != this._type || (this._buildingPos != 0 && this._buildingPos != data.building_pos))
        {
            return;
        }
        this.Close();
    }

    /// <summary>
    /// Keeps the countdown in step with production updates for the shown type and building.
    /// </summary>
    private void OnProduceTimeUpdate(ProduceType type, P_ProduceItem data)
    {
        if (!this.IsShowing)
        {
            return;
        }
        if (type != this._type || (this._buildingPos != 0 && this._buildingPos != data.building_pos))
        {
            return;
        }
        // For the same item, or when no item is stored, only time and price change and the item
        // list stays as built.
        if (this._pdItem == null || this._pdItem == data)
        {
            RefreshTimeAndPrice(data.left_time, data.GetCanFreeTalentSpeedUpLeftTime());
            return;
        }
        // A different item of the same type and building replaces _pdItem, and the item list is
        // rebuilt for it before the time refresh.
        this._pdItem = data;
        RefreshSpeedupUi();
        RefreshTimeAndPrice(data.left_time, data.GetCanFreeTalentSpeedUpLeftTime());
    }

    private void OnConstructingTimeUpdate(P_BuildingTeamInfo info)
    {
        if (!this.IsShowing)
        {
            return;
        }
        if (this._buildingPos != info.building_pos)
        {
            return;
        }
        // For the same team info, or when none is stored, only time and price change.
        if (this._buildingTeamInfo == null || this._buildingTeamInfo == info)
        {
            RefreshTimeAndPrice(info.GetLeftTime(), info.GetCanFreeVipSpeedUpLeftTime());
            return;
        }
        // A new team info object for the same slot replaces the stored one, and the list is
        // rebuilt before the time refresh.
        this._buildingTeamInfo = info;
        this._buildingPos = info.building_pos;
        RefreshSpeedupUi();
        RefreshTimeAndPrice(info.GetLeftTime(), info.GetCanFreeVipSpeedUpLeftTime());
    }

    /// <summary>
    /// The resource-mode handlers check DialogManager rather than IsShowing, then rebuild the list
    /// so counts and rows match the bag.
    /// </summary>
    private void OnResInfoUpdate()
    {
        if (!DialogManager.IsDialogShown<_D_SelectSpeedUp>())
        {
            return;
        }
        this.RefreshItemUi();
    }

    private void OnBuyResUseGold()
    {
        if (!DialogManager.IsDialogShown<_D_SelectSpeedUp>())
        {
            return;
        }
        // After a gold purchase the shop data is refreshed first, and the list is rebuilt in its
        // callback.
        Uinfo.Instance.VipShop.Refresh(() =>
        {
            this.RefreshItemUi();
        });
    }

    private void OnGoldUpdate()
    {
        if (!DialogManager.IsDialogShown<_D_SelectSpeedUp>())
        {
            return;
        }
        this.RefreshItemUi();
    }

    /// <summary>
    /// Only the counter is refreshed; the fixed-amount rows stay as they are.
    /// </summary>
    private void OnRefreshExpandModule()
    {
        if (!DialogManager.IsDialogShown<_D_SelectSpeedUp>())
        {
            return;
        }
        this.RefreshItemCount();
    }

    /// <summary>
    /// Rebuilds the stamina rows, which may close the dialog when none remain.
    /// </summary>
    private void OnActionUpdate()
    {
        if (!DialogManager.IsDialogShown<_D_SelectSpeedUp>())
        {
            return;
        }
        this.RefreshTili();
    }

    /// <summary>
    /// Runs each tick for the repair team. It rebuilds the list, then refreshes the time, which
    /// also closes the dialog once LeftTime reaches 0.
    /// </summary>
    private void OnRepairTeamUpdate(long ts) //士兵讨伐队
    {
        if (!DialogManager.IsDialogShown<_D_SelectSpeedUp>())
        {
            return;
        }
        if (this._type != ProduceType.RepairSoldier || _repairSoldierTeamInfo == null)
        {
            return;
        }
        RefreshSpeedupUi();
        RefreshTimeAndPrice((int)_repairSoldierTeamInfo.LeftTime, (int)_repairSoldierTeamInfo.LeftTime);
    }

    /// <summary>
    /// Closes only when the finished team id matches the shown repair team.
    /// </summary>
    private void OnRepairTeamFinish(int id)
    {
        if (!DialogManager.IsDialogShown<_D_SelectSpeedUp>())
        {
            return;
        }
        if (this._type == ProduceType.RepairSoldier && _repairSoldierTeamInfo != null && _repairSoldierTeamInfo.id == id)
        {
            this.Close();
        }
    }

    /// <summary>
    /// Updates the countdown text, slider, gold price and button states from the two times passed
    /// in. Soldier, CaptEquip and TacticStudy show leftTime and the other types show freeTime; a
    /// negative value is clamped to 0.
    /// </summary>
    private void RefreshTimeAndPrice(int leftTime, int freeTime)
    {
        leftTime = Mathf.Max(0, (_type == ProduceType.Soldier || _type == ProduceType.CaptEquip || _type == ProduceType.TacticStudy) ? leftTime : freeTime);
        _timeText.text = GLobal.TimeFormat(leftTime, true);
        // Progress is the used share of _totalTime. For example, 900 left of 3600 gives 1 - 0.25 =
        // 0.75.
        _sliderTime.normalizedValue = 1f - ((float)leftTime / _totalTime);
        price = DataItem.GetGoldConsumeBuyTime(leftTime, _type);
        _payForOneClickAccelerationText.text = price.ToString();
        // A price of 0 disables the gold button.
        _payForOneClickAccelerationButton.interactable = price > 0;
        // The free button state is computed from the same clamped time.
        WhetherDisplayFreeButton(leftTime);
        if (_type == ProduceType.RepairSoldier && leftTime == 0 && _repairSoldierTeamInfo != null) //这里是为了确保结束倒计时后，界面能正确关闭
        {
            OnRepairTeamFinish(_repairSoldierTeamInfo.id);
            return;
        }
    }

    /// <summary>
    /// Sets the layout for the mode. Timed types show List1 with both speed-up buttons, and List2
    /// keeps a height of 512 at its stored position.
    /// </summary>
    private void ShowCompleteAndFreeButton(ProduceType type)
    {
        if (type == ProduceType.Building ||
            type == ProduceType.Soldier ||
            type == ProduceType.Tech ||
            type == ProduceType.CaptEquip ||
            type == ProduceType.ShipReform ||
            type == ProduceType.TacticByBuild ||
            type == ProduceType.TacticByTech ||
            type == ProduceType.TacticStudy ||
            type == ProduceType.RepairSoldier)
        {
            _list1.SetActive(true);
            _list2Rect.sizeDelta = new Vector2(_list2Rect.sizeDelta.x, 512);
            _list2Rect.localPosition = _list2Position;
            _payForOneClickAccelerationButton.gameObject.SetActive(true);
            _freeOneClickAccelerationButton.gameObject.SetActive(true);
        }
        else
        {
            // Resource modes hide List1 and stretch List2 to 696, moving it up by 60% of List1's
            // height; for example, a height of 300 moves it up by 180.
            _list1.SetActive(false);
            _list2Rect.sizeDelta = new Vector2(_list2Rect.sizeDelta.x, 696);
            _list2Rect.localPosition = _list2Position + new Vector3(0, _list1Rect.sizeDelta.y * 0.6f, 0);
            _payForOneClickAccelerationButton.gameObject.SetActive(false);
            _freeOneClickAccelerationButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every OnShow method follows the same order. RemoveObserver runs while _type still holds the
    /// previous type, then the new state is set, followed by the layout, the list reset with scroll
    /// to top, the list build, AddObserver for the new type, and for timed types a first
    /// RefreshTimeAndPrice. Reversing the observer calls around the _type change would leave the
    /// old type's listeners attached.
    /// </summary>
    public void OnShowBuilding(int buildingPos, Action<int> callback = null)
    {
        this.RemoveObserver();
        this._buildingPos = buildingPos;
        this._buildingTeamInfo = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
        this._type = ProduceType.Building;
        ShowCompleteAndFreeButton(_type);
        this._pdItem = null;
        this._teamInfo = null;
        this._callback = callback;
        // _totalTime is the slider's denominator and must be set before RefreshTimeAndPrice runs.
        this._totalTime = _buildingTeamInfo.total_time;
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshSpeedupUi();
        this.AddObserver();
        // Building passes the team's left time and its VIP-free time; RefreshTimeAndPrice shows
        // the second one for this type.
        this.RefreshTimeAndPrice(this._buildingTeamInfo.GetLeftTime(), _buildingTeamInfo.GetCanFreeVipSpeedUpLeftTime());
    }

    /// <summary>
    /// Soldier, Tech and CaptEquip share this setup and need teamInfo, which ConfirmAcceleration
    /// and PayForAcceleration use.
    /// </summary>
    public void OnShowSoldier(P_ProduceItem info, ProduceTeamInfo teamInfo)
    {
        this.RemoveObserver();
        this._buildingPos = info.building_pos;
        this._pdItem = info;
        this._teamInfo = teamInfo;
        this._buildingTeamInfo = null;
        this._type = ProduceType.Soldier;
        ShowCompleteAndFreeButton(_type);
        this._totalTime = info.total_time;
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshSpeedupUi();
        this.AddObserver();
        this.RefreshTimeAndPrice(this._pdItem.left_time, _pdItem.GetCanFreeTalentSpeedUpLeftTime());
    }

    /// <summary>
    /// Differs from the Soldier setup only in _type; RefreshTimeAndPrice shows the free-talent time
    /// for Tech.
    /// </summary>
    public void OnShowTech(P_ProduceItem info, ProduceTeamInfo teamInfo)
    {
        this.RemoveObserver();
        this._buildingPos = info.building_pos;
        this._pdItem = info;
        this._teamInfo = teamInfo;
        this._buildingTeamInfo = null;
        this._type = ProduceType.Tech;
        ShowCompleteAndFreeButton(_type);
        this._totalTime = info.total_time;
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshSpeedupUi();
        this.AddObserver();
        this.RefreshTimeAndPrice(this._pdItem.left_time, _pdItem.GetCanFreeTalentSpeedUpLeftTime());
    }

    public void OnShowShipReform(P_ShipInfo shipInfo)
    {
        this.RemoveObserver();
        this._type = ProduceType.ShipReform;
        this._shipInfo = shipInfo;
        this._buildingTeamInfo = null;
        this._teamInfo = null;
        this._pdItem = null;
        ShowCompleteAndFreeButton(_type);
        // _totalTime comes from the config entry for the next star level, the stage being
        // reformed.
        this._totalTime = Cfg.DataShipReform.GetData(shipInfo.ship_id, shipInfo.star_lv + 1, shipInfo.qua).stage_ts;
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshSpeedupUi();
        this.AddObserver();
        this.RefreshTimeAndPrice((int)shipInfo.ShipReformLeftTime, (int)shipInfo.ShipReformLeftTime);
    }

    /// <summary>
    /// Resource mode with no countdown. RefreshItemUi derives _itemType from itemid and AddObserver
    /// reads it afterwards, so the two calls must stay in this order.
    /// </summary>
    public void OnShowResource(int itemid, long needCount, bool addResWell = false, Action<int> callback = null)
    {
        this.RemoveObserver();
        this._type = ProduceType.Item;
        ShowCompleteAndFreeButton(_type);
        this._itemId = itemid;
        this._needResourceCount = needCount;
        this._addResWell = addResWell;
        this._callback = callback;
        this._titleText.text = Lang.Get("资源获取");
        this._icon.sprite = Cfg.Item.GetItemIcon(itemid);
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshItemUi();
        this.AddObserver();
    }

    /// <summary>
    /// The counter and icon come from the fixed _itemId, and RefreshMachineArmour lists fixed batch
    /// amounts.
    /// </summary>
    public void OnShowMachineArmour(long needCount, Action<int> callback = null)
    {
        this.RemoveObserver();
        this._type = ProduceType.MachineArmour;
        ShowCompleteAndFreeButton(_type);
        this._itemId = 34;
        this._needResourceCount = needCount;
        this._callback = callback;
        this._titleText.text = Lang.Get("资源获取");
        this._icon.sprite = Cfg.Item.GetItemIcon(this._itemId);
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshMachineArmour();
        this.AddObserver();
    }

    /// <summary>
    /// Same flow as the MachineArmour setup, with its own fixed id and row builder.
    /// </summary>
    public void OnShowExpandModule(long needCount, Action<int> callback = null)
    {
        this.RemoveObserver();
        this._type = ProduceType.ExpandModule;
        ShowCompleteAndFreeButton(_type);
        this._itemId = 14017;
        this._needResourceCount = needCount;
        this._callback = callback;
        this._titleText.text = Lang.Get("资源获取");
        this._icon.sprite = Cfg.Item.GetItemIcon(this._itemId);
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshExpandModule();
        this.AddObserver();
    }

    /// <summary>
    /// _itemType is set here because RefreshTili does not derive it, and AddObserver needs it to
    /// listen for UpdatePlayerTili.
    /// </summary>
    public void OnShowBuyTili(long needCount, Action<int> callback = null)
    {
        this.RemoveObserver();
        this._type = ProduceType.Item;
        ShowCompleteAndFreeButton(_type);
        this._needResourceCount = needCount;
        this._callback = callback;
        this._itemId = 13;
        this._itemType = ItemType.ActionPoint;
        this._titleText.text = Lang.Get("行动力获取");
        this._icon.sprite = Cfg.Item.GetItemIcon(this._itemId);
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshTili();
        this.AddObserver();
    }

    /// <summary>
    /// Same flow as the MachineArmour setup, with three batch rows instead of five.
    /// </summary>
    public void OnShowEnergyCore(long needCount, Action<int> callback = null)
    {
        this.RemoveObserver();
        this._type = ProduceType.EnergyCore;
        ShowCompleteAndFreeButton(_type);
        this._itemId = 50011;
        this._needResourceCount = needCount;
        this._callback = callback;
        this._titleText.text = Lang.Get("资源获取");
        this._icon.sprite = Cfg.Item.GetItemIcon(this._itemId);
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshEnergyCoreCount();
        this.AddObserver();
    }

    /// <summary>
    /// Shares Item mode with OnShowResource; RefreshItemUi derives _itemType from the fixed id.
    /// </summary>
    public void OnShowGoldItem(long needCount, Action<int> callback = null)
    {
        this.RemoveObserver();
        this._type = ProduceType.Item;
        ShowCompleteAndFreeButton(_type);
        this._itemId = 10;
        this._needResourceCount = needCount;
        this._callback = callback;
        this._titleText.text = Lang.Get("氪晶获取");
        this._icon.sprite = Cfg.Item.GetItemIcon(this._itemId);
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshItemUi();
        this.AddObserver();
    }

    /// <summary>
    /// Same flow as OnShowSoldier. RefreshSpeedupUi additionally offers the score-forge items for
    /// this type.
    /// </summary>
    public void OnShowCaptEquip(P_ProduceItem info, ProduceTeamInfo teamInfo)
    {
        this.RemoveObserver();
        this._buildingPos = info.building_pos;
        this._pdItem = info;
        this._teamInfo = teamInfo;
        this._buildingTeamInfo = null;
        this._type = ProduceType.CaptEquip;
        ShowCompleteAndFreeButton(_type);
        this._totalTime = info.total_time;
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshSpeedupUi();
        this.AddObserver();
        this.RefreshTimeAndPrice(this._pdItem.left_time, _pdItem.GetCanFreeTalentSpeedUpLeftTime());
    }

    /// <summary>
    /// The tactic and study setups leave _teamInfo null, because their requests go through
    /// StateTacticInfo using _pdItem alone.
    /// </summary>
    public void OnShowTacticByBuilding(P_ProduceItem info)
    {
        this.RemoveObserver();
        this._buildingPos = info.building_pos;
        this._pdItem = info;
        this._teamInfo = null;
        this._buildingTeamInfo = null;
        this._type = ProduceType.TacticByBuild;
        ShowCompleteAndFreeButton(_type);
        this._totalTime = info.total_time;
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshSpeedupUi();
        this.AddObserver();
        this.RefreshTimeAndPrice(this._pdItem.left_time, _pdItem.GetCanFreeTalentSpeedUpLeftTime());
    }

    public void OnShowTacticByTech(P_ProduceItem info)
    {
        this.RemoveObserver();
        this._buildingPos = info.building_pos;
        this._pdItem = info;
        this._teamInfo = null;
        this._buildingTeamInfo = null;
        this._type = ProduceType.TacticByTech;
        ShowCompleteAndFreeButton(_type);
        this._totalTime = info.total_time;
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshSpeedupUi();
        this.AddObserver();
        this.RefreshTimeAndPrice(this._pdItem.left_time, _pdItem.GetCanFreeTalentSpeedUpLeftTime());
    }

    public void OnShowStudyTactic(P_ProduceItem info)
    {
        this.RemoveObserver();
        this._buildingPos = info.building_pos;
        this._pdItem = info;
        this._teamInfo = null;
        this._buildingTeamInfo = null;
        this._type = ProduceType.TacticStudy;
        ShowCompleteAndFreeButton(_type);
        this._totalTime = info.total_time;
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshSpeedupUi();
        this.AddObserver();
        this.RefreshTimeAndPrice(this._pdItem.left_time, _pdItem.GetCanFreeTalentSpeedUpLeftTime());
    }

    /// <summary>
    /// A _buildingPos of 0 makes the produce filters accept any building. Both times come from the
    /// team's LeftTime, and the total from its TotalTime.
    /// </summary>
    public void OnShowSoldierRepair(P_2112TeamInfo actInfo) //士兵讨伐队     
    {
        this.RemoveObserver();
        this._buildingPos = 0;
        this._pdItem = null;
        this._teamInfo = null;
        this._buildingTeamInfo = null;
        this._repairSoldierTeamInfo = actInfo;
        this._type = ProduceType.RepairSoldier;
        ShowCompleteAndFreeButton(_type);
        this._totalTime = (int)_repairSoldierTeamInfo.TotalTime;
        this._itemList.Clear();
        this._itemList.ScrollRect.verticalNormalizedPosition = 1f;
        this.RefreshSpeedupUi();
        this.AddObserver();
        this.RefreshTimeAndPrice((int)_repairSoldierTeamInfo.LeftTime, (int)_repairSoldierTeamInfo.LeftTime);
    }

    /// <summary>
    /// Rebuilds the item rows for a timed type. Each case sets the title, name and icon and picks
    /// the config lists to search (speedIdList) plus a gold list, from which unowned ids may be
    /// kept. The method then finds the best-fitting owned duration, keeps ids up to it, drops
    /// unowned ones and adds extra rows.
    /// </summary>
    public void RefreshSpeedupUi()
    {
        _textResourceCount.gameObject.SetActive(false);
        _objHelpCount.SetActive(false);
        _nameText.gameObject.SetActive(true);
        _timeText.gameObject.SetActive(true);
        _sliderTime.gameObject.SetActive(true);

        // speedIdList holds config lists searched in turn, each treated as ascending by seconds.
        List<List<int>> speedIdList = new List<List<int>>();
        List<int> generalSpeedUpList;
        List<int> scoreForgeSpeedUpList = null;
        this.ExposeOneClickAcceleration();
        switch (this._type)
        {
            case ProduceType.Soldier:
                {
                    _titleText.text = Lang.Get("征兵加速");
                    this._nameText.text = string.Format(Lang.Get("{0}x{1}"), Lang.Get("士兵"), this._pdItem.count);
                    this._icon.sprite = this.cuh.Sprite("SoldierIcon");
                    generalSpeedUpList = Cfg.Item.GoldSoldierSpeedUpItemList;
                    speedIdList.Add(Cfg.Item.SoldierSpeedUpItemList);
                    // Soldier removes rows one by one from the end, keeping _completeItem. The
                    // other cases clear all rows.
                    if (_itemList._listItems.Count != 0)
                    {
                        for (int i = _itemList._listItems.Count - 1; i >= 0; i--)
                        {
                            ListItem listItem = _itemList._listItems[i];
                            if (listItem != this._completeItem)
                            {
                                _itemList.RemoveItem(listItem);
                            }
                        }
                    }
                }
                break;
            case ProduceType.Building:
                {
                    // Building reads its level and type from the building at _buildingPos and
                    // shows help counts with kind 1; Tech below uses kind 2.
                    P_BuildingInfo info = Uinfo.Instance.Building.GetBuildingInfo(this._buildingPos);
                    _objHelpCount.SetActive(true);
                    this.RefreshHelpCount(info.building_pos, 1);
                    _titleText.text = Lang.Get("建筑升级加速");
                    this._nameText.text = string.Format(Lang.Get("{0} Lv.{1} -> Lv.{2}"), Cfg.Building.GetBuildingName(info.building_type), info.building_level, info.building_level + 1);
                    var buildingType = Cfg.Building.GetBuildingTypeByPos(_buildingPos);
                    speedIdList.Add(Cfg.Item.BuildSpeedUpItemList);
                    speedIdList.Add(Cfg.Item.AllGeneralSpeedUpItemList);
                    generalSpeedUpList = Cfg.Item.GoldGeneralSpeedUpItemList;
                    _icon.sprite = Cfg.Building.GetBuildingIcon(buildingType);
                    if (_itemList._listItems.Count != 0)
                    {
                        _itemList.RemoveAllItems();
                    }
                }
                break;
            case ProduceType.Tech:
                {
                    var techId = this._pdItem.pid;
                    _titleText.text = Lang.Get("研究加速");
                    _objHelpCount.SetActive(true);
                    this.RefreshHelpCount(techId, 2);
                    this._nameText.text = Cfg.Tech.GetTechName(techId);
                    this._icon.sprite = Cfg.Tech.GetTechIcon(techId);
                    speedIdList.Add(Cfg.Item.TechSpeedUpItemList);
                    speedIdList.Add(Cfg.Item.AllGeneralSpeedUpItemList);
                    generalSpeedUpList = Cfg.Item.GoldTechSpeedUpItemList;
                    if (_itemList._listItems.Count != 0)
                    {
                        _itemList.RemoveAllItems();
                    }
                }
                break;
            case ProduceType.CaptEquip:
                {
                    var equipId = this._pdItem.pid;
                    _titleText.text = Lang.Get("指挥官装备生产加速");
                    this._nameText.text = Cfg.CaptEquip.GetEquipName(equipId);
                    this._icon.sprite = Cfg.CaptEquip.GetCaptEquipIcon(equipId);
                    speedIdList.Add(Cfg.Item.EquipSpeedUpItemList);
                    speedIdList.Add(Cfg.Item.AllGeneralSpeedUpItemList);
                    generalSpeedUpList = Cfg.Item.GoldGeneralSpeedUpItemList;
                    // Only CaptEquip sets scoreForgeSpeedUpList, which adds the score-priced rows
                    // near the end.
                    scoreForgeSpeedUpList = Cfg.Item.ScoreForgeSpeedUpItemList;
                    if (_itemList._listItems.Count != 0)
                    {
                        _itemList.RemoveAllItems();
                    }
                }
                break;
        
            case ProduceType.ShipReform:
                {
                    _titleText.text = Lang.Get("战舰改造加速");
                    this._nameText.text = string.Format("{0}+{1}->+{2}", Cfg.Ship.GetShipName(_shipInfo.ship_id), _shipInfo.star_lv, _shipInfo.star_lv + 1);
                    this._icon.sprite = Cfg.Ship.GetShipIcon(_shipInfo.ship_id);
                    speedIdList.Add(Cfg.Item.EquipSpeedUpItemList);
                    speedIdList.Add(Cfg.Item.AllGeneralSpeedUpItemList);
                    generalSpeedUpList = Cfg.Item.GoldTechSpeedUpItemList;
                    if (_itemList._listItems.Count != 0)
                    {
                        _itemList.RemoveAllItems();
                    }
                }
                break;
            case ProduceType.TacticByBuild:
                {
                    var buildPos = this._pdItem.building_pos;
                    _titleText.text = Lang.Get("战术值加速");
                    _objHelpCount.SetActive(true);
                    this.RefreshHelpCount(_pdItem.place, 1, _pdItem.team_id);
                    this._nameText.text = Lang.Get("获取战术值");
                    this._icon.sprite = Cfg.Item.GetItemIcon(ItemId.TacticPoint);
                    speedIdList.Add(Cfg.Item.BuildSpeedUpItemList);
                    speedIdList.Add(Cfg.Item.AllGeneralSpeedUpItemList);
                    generalSpeedUpList = Cfg.Item.GoldGeneralSpeedUpItemList;
                    if (_itemList._listItems.Count != 0)
                    {
                        _itemList.RemoveAllItems();
                    }
                }
                break;
            case ProduceType.TacticByTech:
                {
                    var buildPos = this._pdItem.building_pos;
                    _titleText.text = Lang.Get("战术值加速");
                    _objHelpCount.SetActive(true);
                    this.RefreshHelpCount(_pdItem.place, 2);
                    this._nameText.text = Lang.Get("获取战术值");
                    this._icon.sprite = Cfg.Item.GetItemIcon(ItemId.TacticPoint);
                    speedIdList.Add(Cfg.Item.TechSpeedUpItemList);
                    speedIdList.Add(Cfg.Item.AllGeneralSpeedUpItemList);
                    generalSpeedUpList = Cfg.Item.GoldTechSpeedUpItemList;
                    if (_itemList._listItems.Count != 0)
                    {
                        _itemList.RemoveAllItems();
                    }
                }
                break;
            case ProduceType.TacticStudy:
                {
                    _titleText.text = Lang.Get("战术研究加速");
                    _objHelpCount.SetActive(false);
                    this.RefreshHelpCount(0, 0);
                    this._nameText.text = Cfg.StateTactic.GetStudyData(this._pdItem.nid).name;
                    this._icon.sprite = Cfg.StateTactic.GetStudyIcon(_pdItem.nid);
                    speedIdList.Add(Cfg.Item.TechSpeedUpItemList);
                    speedIdList.Add(Cfg.Item.AllGeneralSpeedUpItemList);
                    generalSpeedUpList = Cfg.Item.GoldTechSpeedUpItemList;
                    if (_itemList._listItems.Count != 0)
                    {
                        _itemList.RemoveAllItems();
                    }
                }
                break;

            case ProduceType.RepairSoldier:
                _titleText.text = Lang.Get("伤兵修复");
                _objHelpCount.SetActive(true);
                this.RefreshHelpCount(0, 0);
                this._nameText.text = Lang.Get("士兵 {0}", GLobal.NumFormat(_repairSoldierTeamInfo.soldier));
                this._icon.sprite = Cfg.Item.GetItemIcon(301);
                // RepairSoldier searches no lists and has an empty gold list, so the rows below
                // stay empty apart from the time check.
                generalSpeedUpList = new List<int>();
                if (_itemList._listItems.Count != 0)
                {
                    _itemList.RemoveAllItems();
                }
                break;
            
            default:
                // Resource modes must not reach this method; their listeners call the resource
                // refresh methods instead.
                throw new Exception("cannot find the type: " + this._type);
        }
        // The time to fit comes from the first non-null of _pdItem, _buildingTeamInfo and
        // _shipInfo, checked in that order.
        int leftTime = 0;
        if (_pdItem != null)
        {
            leftTime = _pdItem.GetCanFreeTalentSpeedUpLeftTime();
            if (leftTime < 0) //如果隔夜免费加速时长 < 0，那么默认使用剩余生产时间
            {
                leftTime = this._pdItem.left_time;
            }
        }
        else if (_buildingTeamInfo != null)
        {
            leftTime = _buildingTeamInfo.GetCanFreeVipSpeedUpLeftTime();
            if (leftTime < 0)
            {
                leftTime = this._buildingTeamInfo.GetLeftTime();
            }
        }
        else if (_shipInfo != null)
        {
            leftTime = (int)_shipInfo.ShipReformLeftTime;
        }


        // With nothing left to speed up, the method returns with only the rows the case above
        // kept.
        if (leftTime == 0)
        {
            return;
        }

        List<int> itemIdList = new List<int>();
        int fitValue = 0;
        for (int i = 0, len = speedIdList.Count; i < len; i++)
        {
            List<int> ids = speedIdList[i];
            for (int j = 0, sz = ids.Count; j < sz; j++)
            {
                int id = ids[j];
                int value = Cfg.Item.GetItemUseBaseNum(id);
                if (Singleton<BagInfo>.Instance.GetItemCount(id) > 0L)
                {
                    // Chooses fitValue as the smallest owned duration that reaches leftTime, or
                    // the largest one below it when none does. With leftTime 1000 and 60, 300 and
                    // 3600 owned, fitValue moves 60, 300, 3600; with only 60 and 300 owned it ends
                    // at 300.
                    if (fitValue == 0 || (fitValue < value && value < leftTime) || (fitValue < leftTime && value >= leftTime) || fitValue > value && value >= leftTime)
                    { //如果当前最小值为0 或者 当前最小值小于加速时间 并且 value小于时间（贪婪算法），更新最小值 
                        fitValue = value;
                    }
                    // Because the lists are ascending, the first owned value reaching leftTime
                    // ends the scan of that list; the next list is still scanned.
                    if (value >= leftTime)
                    {
                        break;
                    }
                }
            }
        }
        // Walks each list from its end, so rows appear longest first.
        for (int i = 0, len = speedIdList.Count; i < len; i++)
        {
            List<int> ids = speedIdList[i];
            for (int j = ids.Count - 1; j >= 0; j--)
            {
                int id = ids[j];
                // Owned items longer than fitValue are skipped; with fitValue 3600, an owned
                // 28800s item is left out. Unowned ids of any length are kept for now and filtered
                // in the next loop.
                if (Cfg.Item.GetItemUseBaseNum(id) > fitValue && Singleton<BagInfo>.Instance.GetItemCount(id) > 0L)
                {
                    continue;
                }
                itemIdList.Add(id);
            }
        }

        // Building and Tech get a 0 entry, which the row loop turns into a gift row.
        if (_type == ProduceType.Building || _type == ProduceType.Tech)
        {
            itemIdList.Add(0);  //imme add gift item
        }

        var bag = Uinfo.Instance.Bag;
        var i2 = 0;
        // i2 indexes the current entry. Remove shifts later ids down, so i2 is pulled back by one
        // to read the id that slid in; the loop runs the original length of times.
        for (int i = 0, len = itemIdList.Count; i < len; i++)
        {
            var itemId = itemIdList[i2]; //这里其实作用是忽略为0的加速道具; 
            if (itemId == 0) //0不能delete
                continue;

            // Unowned ids are dropped, except that an id also in the type's gold list whose value
            // does not exceed leftTime is appended again at the end.
            if (bag.GetItemCount(itemId) == 0)
            {
                itemIdList.Remove(itemId);
                //尽量满足至少有一个可用道具
                if (generalSpeedUpList.Contains(itemId) && Cfg.Item.GetItemValue(itemId) <= leftTime)
                {
                    itemIdList.Add(itemId);
                }
                i2 -= 1;
            }
            i2 += 1;
        }

        //特殊需要考虑符文加速特殊道具
        if (scoreForgeSpeedUpList != null)
        {
            // Score-forge ids are added when not owned, when their value fits within leftTime, and
            // when the bag holds at least their positive score price.
            for (int i = 0, len = scoreForgeSpeedUpList.Count; i < len; i++)
            {
                var itemId = scoreForgeSpeedUpList[i];
                var scorePrice = Singleton<StateHelpStopInfo>.Instance.GetItemStateScorePrice(itemId);
                if (scorePrice > 0)
                {
                    var rune = Singleton<BagInfo>.Instance.GetItemCount(42/*符文值itemId*/);
                    var useOk = Singleton<BagInfo>.Instance.GetItemCount(itemId) == 0 && Cfg.Item.GetItemValue(itemId) <= leftTime;
                    useOk &= rune >= scorePrice; //符文值满足
                    if (useOk)
                    {
                        itemIdList.Add(itemId);
                    }
                }
            }
        }

        // Rows follow the order of itemIdList. The row at index 0 gets HasSpeedUpItem unless it is
        // the gift row.
        for (int i = 0; i < itemIdList.Count; i++)
        {
            var item = this._itemList.AddItem<SelectSpeedUpItem>();
            if (itemIdList[i] == 0)
            {
                item.InitGiftItem(this._type, null);
            }
            else
            {
                item.Init(this._type, this._pdItem, this._teamInfo, this._buildingPos, itemIdList[i], this._callback, this._shipInfo);
                if (i == 0)
                {
                    item.HasSpeedUpItem();
                }
            }
        }
    }

    /// <summary>
    /// Registers the free button and _confirmButton with ExposedUI, each wrapped with the current
    /// _type and building team. RefreshSpeedupUi calls this on every rebuild.
    /// </summary>
    public void ExposeOneClickAcceleration()
    {
        S_SpeedUpDirectBtn freeButton = new S_SpeedUpDirectBtn(_freeOneClickAccelerationButton, _type, _buildingTeamInfo);
        S_SpeedUpDirectBtn goldButton = new S_SpeedUpDirectBtn(_confirmButton, _type, _buildingTeamInfo);
        ExposedUI.Expose<S_SpeedUpDirectBtn>(freeButton);
        ExposedUI.Expose<S_SpeedUpDirectBtn>(goldButton);
    }
    /// <summary>
    /// Resource mode. Shows the owned amount against the need, then lists the owned special items
    /// for the resource's item kind.
    /// </summary>
    private void RefreshItemUi()
    {
        _objHelpCount.SetActive(false);
        _itemList.Clear();
        _textResourceCount.gameObject.SetActive(true);
        _nameText.gameObject.SetActive(false);
        _sliderTime.gameObject.SetActive(false);
        this._currentCount = Singleton<BagInfo>.Instance.GetItemCount(this._itemId);
        // The first color marks a met need and the second a shortfall; for example, 500 owned of
        // 800 needed shows the count in the second color.
        this._textResourceCount.text = string.Format("<color={2}>{0}</color>/{1}" ,GLobal.NumFormat(this._currentCount), GLobal.NumFormat(this._needResourceCount), this._currentCount >= _needResourceCount ? "#FFCC00FF" : "#FF0000");

        BagInfo bag = Uinfo.Instance.Bag;

        int giftItemId = 0;
        // _itemType is derived here and later read by AddObserver and RemoveObserver.
        _itemType = Cfg.Item.GetItemType(_itemId, true);

        // Ids 1, 2 and 3 each map to one gift item id; for any other id, no gift or self row is
        // added.
        switch (_itemId)
        {
            case 1:
                giftItemId = 10021;
                break;
            case 2:
                giftItemId = 10022;
                break;
            case 3:
                giftItemId = 10023;
                break;
            default:
                break;
        }
        // Throws when Cfg has no special list for the item kind, so every id shown in Item mode
        // needs an entry there.
        if (!Cfg.Item.SpecialItemList.ContainsKey(_itemType))
        {
            throw new ArgumentException(string.Format("can't use the special item, itemid = {0}, itemType = {1}", _itemId, _itemType));
        }
        var itemIdList = Cfg.Item.SpecialItemList[_itemType]; //特殊物品列表
        for (int i = 0, len = itemIdList.Count; i < len; i++)
        {
            var itemId = itemIdList[i];
            if (bag.GetItemCount(itemId) > 0)
            {
                _itemList.AddItem<SelectSpeedUpItem>().InitItem(_buildingPos, itemId, _needResourceCount, _callback);
            }
        }

        // For those three ids, the gift row appears only when owned, and a row for _itemId itself
        // is always added.
        if (giftItemId > 0)
        {
            if (bag.GetItemCount(giftItemId) > 0)
            {
                _itemList.AddItem<SelectSpeedUpItem>().InitItem(_buildingPos, giftItemId, _needResourceCount, _callback);
            }
            _itemList.AddItem<SelectSpeedUpItem>().InitItem(_buildingPos, _itemId, _needResourceCount, _callback);
        }
    }

    /// <summary>
    /// Lists the two fixed stamina items that are owned and closes the dialog when neither is.
    /// </summary>
    private void RefreshTili()
    {
        _objHelpCount.SetActive(false);
        _itemList.Clear();
        _textResourceCount.gameObject.SetActive(true);
        _nameText.gameObject.SetActive(false);
        _timeText.gameObject.SetActive(false);
        _sliderTime.gameObject.SetActive(false);

        // The counter shows the player's current stamina against the needed amount.
        this._textResourceCount.text = string.Format("<color={2}>{0}</color>/{1}" , Singleton<PlayerInfo>.Instance.Info.u_tili, this._needResourceCount, this._currentCount >= _needResourceCount ? "#FFCC00FF" : "#FF0000");
        if (Singleton<BagInfo>.Instance.GetItemCount(18001) > 0)
        {
            _itemList.AddItem<SelectSpeedUpItem>().InitUseTiliItem(18001, null);
        }
        if (Singleton<BagInfo>.Instance.GetItemCount(22106) > 0)
        {
            _itemList.AddItem<SelectSpeedUpItem>().InitUseTiliItem(22106, null);
        }

        if (_itemList._listItems.Count <= 0)
        {
            Close();
        }
    }

    /// <summary>
    /// MachineArmour, ExpandModule and EnergyCore all refresh the counter first, then rebuild their
    /// fixed-amount rows.
    /// </summary>
    private void RefreshMachineArmour()
    {
        RefreshItemCount();
        RefreshMachineArmourList();
    }

    private void RefreshExpandModule()
    {
        RefreshItemCount();
        RefreshExpandModuleList();
    }

    private void RefreshEnergyCoreCount()
    {
        RefreshItemCount();
        RefreshEnernyCoreList();
    }

    /// <summary>
    /// Counter only, with no list rebuild. It shows the counter and hides the name, slider and help
    /// count.
    /// </summary>
    private void RefreshItemCount()
    {
        _textResourceCount.gameObject.SetActive(true);
        _objHelpCount.SetActive(false);
        _nameText.gameObject.SetActive(false);
        _sliderTime.gameObject.SetActive(false);
        this._currentCount = Singleton<BagInfo>.Instance.GetItemCount(this._itemId);
        // Adds the resource well's stock when asked and the id is 3 or less, the range that is
        // cast to ResType.
        if (_addResWell && _itemId <= 3)
        {
            this._currentCount += Singleton<ResourceWellInfo>.Instance.GetResNum((ResType)this._itemId);
        }
        this._textResourceCount.text = string.Format("<color={2}>{0}</color>/{1}" , GLobal.NumFormat(this._currentCount), GLobal.NumFormat(this._needResourceCount), this._currentCount >= _needResourceCount ? "#FFCC00FF" : "#FF0000");
    }

    /// <summary>
    /// Five rows with batch sizes from 1 to 10000, each ten times the last.
    /// </summary>
    private void RefreshMachineArmourList()
    {
        this._itemList.Clear();
        this._itemList.AddItem<SelectSpeedUpItem>().InitMachineArmour(this._buildingPos, 1, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitMachineArmour(this._buildingPos, 10, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitMachineArmour(this._buildingPos, 100, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitMachineArmour(this._buildingPos, 1000, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitMachineArmour(this._buildingPos, 10000, null);
    }

    private void RefreshExpandModuleList()
    {
        this._itemList.Clear();
        this._itemList.AddItem<SelectSpeedUpItem>().InitExpandModule(this._buildingPos, 1, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitExpandModule(this._buildingPos, 10, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitExpandModule(this._buildingPos, 100, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitExpandModule(this._buildingPos, 1000, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitExpandModule(this._buildingPos, 10000, null);
    }

    /// <summary>
    /// Energy core offers three batch sizes: 1, 10 and 100.
    /// </summary>
    private void RefreshEnernyCoreList()
    {
        this._itemList.Clear();
        this._itemList.AddItem<SelectSpeedUpItem>().InitEnergyCore(this._buildingPos, 1, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitEnergyCore(this._buildingPos, 10, null);
        this._itemList.AddItem<SelectSpeedUpItem>().InitEnergyCore(this._buildingPos, 100, null);
    }

    /// <summary>
    /// Shows help_count/max_count for the given target and kind (for example, 3/10) and hides the
    /// counter when StateHelpInfo has no record.
    /// </summary>
    private void RefreshHelpCount(int pid, int type, int index = 0)
    {
        P_StateHelpInfo info = Singleton<StateHelpInfo>.Instance.GetMyHelpInfo(pid, type, index);

        if (info != null)
        {
            this._objHelpCount.SetActive(true);
            this._textHelpCount.text = string.Format("{0}/{1}", info.help_count, info.max_count);
        }
        else
        {
            this._objHelpCount.SetActive(false);
        }
    }

    /// <summary>
    /// The help refresh handlers skip when their target reference is null, as after OnClose or when
    /// a type without that target is shown.
    /// </summary>
    private void OnRefreshBuildingHelp()
    {
        if (this._buildingTeamInfo == null)
        {
            return;
        }
        this.RefreshHelpCount(_buildingTeamInfo.building_pos, 1);
    }

    private void OnRefreshTechHelp()
    {
        if (this._pdItem == null)
        {
            return;
        }
        this.RefreshHelpCount(_pdItem.pid, 2);
    }

    private void OnRefreshTacticBuildHelp()
    {
        if (this._pdItem == null)
        {
            return;
        }
        this.RefreshHelpCount(_pdItem.pid, 1);
    }

    private void OnRefreshTacticTechHelp()
    {
        if (this._pdItem == null)
        {
            return;
        }
        this.RefreshHelpCount(_pdItem.pid, 2);
    }

    /// <summary>
    /// One slot of the plan grid built in InitRef. The free button fills its icon, quality color
    /// and count text from _selectedAcceleratorList.
    /// </summary>
    struct SpeedUpItemIcon
    {
        public GameObject item;
        public Image icon;
        public Button button;
        public Image qua;
        public Text num;
    }
}
