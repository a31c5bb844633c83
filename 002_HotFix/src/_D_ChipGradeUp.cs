/*
 * Runs the full-screen chip upgrade dialog. The player picks a target chip from a paged, sortable
 * and filterable list, fills up to six material slots by hand or with one click, and sees the
 * upgrade preview in the experience bars. The data comes from the FleetChipInfo singleton and the
 * Cfg.FleetChip tables. InitRef binds the UI and sets up the loop list, and OnCreate wires the
 * buttons and events. OnShow chooses the target and calls Refresh, which rebuilds the filtered
 * list, the visible pages, the slots and the info panel in that order. FleetChipUpdate events
 * re-fetch the target, and FleetChipGradeUp events play a level-by-level bar animation, which the
 * info panel leaves alone while it runs.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public  class _D_ChipGradeUp : Dialog  
{
    //芯片图标
    Image _iconChip;
    //底框颜色
    Image _iconQua;
    //芯片名称
    JDText _textChipName;
    //适用旗舰
    JDText _textNeedCaptain;
    //属性说明
    JDText _textChipAttri;

    //经验值
    Slider _sliderChipExp;
    //经验值数字
    JDText _textChipExp;
    //消耗经验Bar
    Slider _sliderChipExpReview;
    //起始等级
    JDText _textChipLvBegin;
    //目标等级
    JDText _textChipLvEnd;
    //强化按钮
    Button _btnGradeUp;

    //类型排序按钮
    Button _btnSort;
    /// <summary>
    /// Label shows the current sort mode: type sort when _sortMode is 0, level sort otherwise.
    /// </summary>
    JDText _textSort;
    //筛选按钮
    JDText _textScreenType;
    /// <summary>
    /// Opens the filter picker; the tag it returns becomes _screenTag.
    /// </summary>
    Button _btnScreen;

    //快速选择协片
    Button _btnOneClickSelectDogFood;
    //选择强化芯片列表
    LoopListView _loopList;
    /// <summary>
    /// Six fixed material slots, bound in InitRef. Their order decides the slot order in
    /// DogFoodToString and in the one-click fill.
    /// </summary>
    List<_CostChipItem> _costChipList;

    //当前选中的可强化芯片
    P_FleetChipInfo _selectChipInfo;
    //强化前芯片信息
    P_FleetChipInfo _oldChipInfo;

    /// <summary>
    /// Chips that pass the upgrade check and the tag filter, in the current sort order. The loop
    /// list pages are sliced out of this list.
    /// </summary>
    List<P_FleetChipInfo> _chipList;
    /// <summary>
    /// Empty means no filter; otherwise only chips whose name tag equals this string are listed.
    /// </summary>
    private string _screenTag = string.Empty;
    /// <summary>
    /// Seconds for the bar to fill from 0 to 1, so a partial move of 0.5 takes 0.4 seconds.
    /// </summary>
    private readonly float _tweenTimePerLv = 0.8f;
    /// <summary>
    /// 0 sorts by suit, 1 sorts by level; the sort button toggles between the two.
    /// </summary>
    private int _sortMode;

    //芯片改造
    Button _btnChipChange;
    Button _btnChipBreak;

    /// <summary>
    /// Items per page. With 4 pages the loop list holds at most 160 items at once.
    /// </summary>
    readonly int _pageItemCount = 40;
    readonly int _maxPageCount = 4;
    /// <summary>
    /// Vertical gap between rows. It is added to each row height when the scroll offset is worked
    /// out.
    /// </summary>
    readonly float _itemSpacing = 28f;
    /// <summary>
    /// Inclusive first and last page currently loaded in the loop list, for example {0,1} after a
    /// refresh.
    /// </summary>
    int[] _pageArea = new int[2];

    /// <summary>
    /// The running bar tween. It is killed before a new one starts, when materials change and on
    /// close, so RefreshChipInfoUi can write the bars again.
    /// </summary>
    DG.Tweening.Tween _sliderTween;

    public override bool IsFullScreen() { return true; }

    protected override void InitRef()
    {
        _iconQua = transform.Find<Image>("Inf1/MainInf/Icon/Img_qua");
        _iconChip = transform.Find<Image>("Inf1/MainInf/Icon/Img_icon");
        _textChipName = transform.Find<JDText>("Inf1/MainInf/Text_name");
        _textNeedCaptain = transform.Find<JDText>("Inf1/MainInf/Text_Tips");
        _textChipAttri = transform.Find<JDText>("Inf1/MainInf/Scroll View/Viewport/text");
        _sliderChipExp = transform.Find<Slider>("Inf1/EXP/Exp");
        _textChipExp = transform.Find<JDText>("Inf1/EXP/Exp/Text");
        _sliderChipExpReview = transform.Find<Slider>("Inf1/EXP/ExpReview");
        _textChipLvBegin = transform.Find<JDText>("Inf1/EXP/TextLvStart");
        _textChipLvEnd = transform.Find<JDText>("Inf1/EXP/TextLvEnd");
        _btnGradeUp = transform.Find<Button>("Inf1/Btn_reform");

        _btnSort = transform.Find<Button>("Bag1/ButtonSort/Btn");
        _textSort = transform.Find<JDText>("Bag1/ButtonSort/Btn/Text");
        _textScreenType = transform.Find<JDText>("Bag1/ButtonSort/BtnScreen/Text");
        _btnScreen = transform.Find<Button>("Bag1/ButtonSort/BtnScreen");

        _btnOneClickSelectDogFood = transform.Find<Button>("Inf1/Item1/BtnOneClickSelect");
        _costChipList = new List<_CostChipItem>
        {
            transform.Find<GameObject>("Inf1/Item1/Scroll View/Viewport/Content/ListItemModel1").AddBehaviour<_CostChipItem>(),
            transform.Find<GameObject>("Inf1/Item1/Scroll View/Viewport/Content/ListItemModel2").AddBehaviour<_CostChipItem>(),
            transform.Find<GameObject>("Inf1/Item1/Scroll View/Viewport/Content/ListItemModel3").AddBehaviour<_CostChipItem>(),
            transform.Find<GameObject>("Inf1/Item1/Scroll View/Viewport/Content/ListItemModel4").AddBehaviour<_CostChipItem>(),
            transform.Find<GameObject>("Inf1/Item1/Scroll View/Viewport/Content/ListItemModel5").AddBehaviour<_CostChipItem>(),
            transform.Find<GameObject>("Inf1/Item1/Scroll View/Viewport/Content/ListItemModel6").AddBehaviour<_CostChipItem>(),
        };

        _btnChipChange = transform.Find<Button>("CloseBtn/ButtonChange");
        _btnChipBreak = transform.Find<Button>("CloseBtn/ButtonBreak");
        _loopList = new LoopListView(this);
        // The cap equals the four-page window; OnTop and OnBottom shift that window when the list
        // asks for more.
        _loopList.MaxAddedListNum = _pageItemCount * _maxPageCount;
        _loopList.AddPrevious = OnTop;
        _loopList.AddAfter = OnBottom;
        _loopList.ListViewStart<_SelectGradeUpChipItem>(transform.Find("Bag1/Scroll View"));
    }

    protected override void OnCreate()
    {
        helpType = HelpType.FleetChip;
        // After chip data changes, the previous target is kept in _oldChipInfo so the attribute
        // text shows a comparison. The target is then looked up again by id, and the dialog closes
        // if the chip no longer exists.
        EventCenter.Instance.FleetChipUpdate.AddListener(() =>
        {
            if (IsShowing && _selectChipInfo != null)
            {
                _oldChipInfo = _selectChipInfo;
                _selectChipInfo = Singleton<FleetChipInfo>.Instance.FindChipInfo(_selectChipInfo.id);
                if (_selectChipInfo == null)
                {
                    Close();
                    return;
                }
                Refresh();
            }
        });
        // Animates the main bar from the experience before the upgrade to the new chip's
        // experience, using the new chip's quality for the level thresholds.
        EventCenter.Instance.FleetChipGradeUp.AddListener((oldExp, newChpInfo)=>{
            if (IsShowing)
            {
                DOGradeUpTween(oldExp, newChpInfo.exp, Cfg.FleetChip.GetQuality(newChpInfo.chip_id));
            }
        });

       // Asks for confirmation when any slot holds a quality 5 or higher chip that is not flagged
       // as dog food. Otherwise it sends the request at once. After a successful request the slots
       // are cleared through the callback.
       _btnGradeUp.onClick.AddListener(() => {
            bool highQua = false;
            for (int i = 0; i < _costChipList.Count; i++)
            {
                P_FleetChipInfo chipInfo = _costChipList[i].ChipInfo;
                if (chipInfo != null && !chipInfo.isDogFood && chipInfo.qua >= 5)
                {
                    highQua = true;
                    break;
                }
            }
            if (highQua)
            {
                var alert = Alert.YesNo(Lang.Get("当前选择的素材存在高品质芯片，是否改进"), null);
                alert.SetYesButonText(Lang.Get("是"));
                alert.SetNoButonText(Lang.Get("否"));
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    Singleton<FleetChipInfo>.Instance.UpGradeShipTeamChip(_selectChipInfo.id, _selectChipInfo.chip_id,
                    DogFoodToString(), () => {
                        for (int i = 0; i < _costChipList.Count; i++)
                        {
                            _costChipList[i].Clear();
                        }
                    });
                });
                return;
            }
            Singleton<FleetChipInfo>.Instance.UpGradeShipTeamChip(_selectChipInfo.id, _selectChipInfo.chip_id,
                DogFoodToString(), () => {
                    for (int i = 0; i < _costChipList.Count; i++)
                    {
                        _costChipList[i].Clear();
                    }
                });
        });

        // Toggles the sort mode, re-sorts and re-filters, and jumps back to the first two pages.
        _btnSort.onClick.AddListener(() =>
        {
            if (_sortMode == 0)
            {
                _sortMode = 1;
            }
            else
            {
                _sortMode = 0;
            }
            UpdateChipList();
            RefreshSelectChipList(0,1);
        });

        // One-click fill. Chips with a higher is_dog_food value come first. Among dog-food chips
        // the higher quality comes first; among the others the lower quality comes first. Ties go
        // to the lower level. The chip list held by the singleton is sorted in place.
        _btnOneClickSelectDogFood.onClick.AddListener(() =>
        {
            List<P_FleetChipInfo> chipInfos = Singleton<FleetChipInfo>.Instance.ChipInfoList;
            chipInfos.Sort((a, b) =>
            {
                cfg_team_chip aCof = Cfg.FleetChip.GetChipData(a.chip_id);
                cfg_team_chip bCof = Cfg.FleetChip.GetChipData(b.chip_id);
                if (aCof.is_dog_food != bCof.is_dog_food)
                {
                    return bCof.is_dog_food.CompareTo(aCof.is_dog_food);
                }
                if (aCof.is_dog_food > 0 && aCof.quality != bCof.quality)
                {
                    return bCof.quality.CompareTo(aCof.quality);
                }
                if (aCof.is_dog_food <= 0 && aCof.quality != bCof.quality)
                {
                    return aCof.quality.CompareTo(bCof.quality);
                }
                return a.lv.CompareTo(b.lv);
            });
            int count = 0;
            // Skips the current target and chips with a nonzero team_id. A chip with num 0 takes
            // one slot, and a stacked chip takes one slot per unit until all six slots are full.
            for (int i = 0; i < chipInfos.Count; i++)
            {
                var info = chipInfos[i];
                if (info == _selectChipInfo || info.team_id != 0)
                {
                    continue;
                }
                if (info.num == 0)
                {
                    _costChipList[count].ChipInfo = info;
                    count++;
                }
                else
                {
                    for (int j = 0; j < info.num; j++)
                    {
                        _costChipList[count].ChipInfo = info;
                        count++;
                        if (count >= _costChipList.Count)
                        {
                            break;
                        }
                    }
                }
                if (count >= _costChipList.Count)
                {
                    break;
                }
            }
            // Empties every slot the fill did not reach, so old picks do not remain.
            for (int i = count; i < _costChipList.Count; i++)
            {
                _costChipList[i].ChipInfo = null;
            }
            RefreshDogFoodList();
            RefreshChipInfoUi();
        });

        // The filter dialog receives the current tag. Its callback stores the new tag and reloads
        // pages 0 to 1.
        _btnScreen.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_ScreenChip>().OnShow(_screenTag, (tag) =>
            {
                _screenTag = tag;
                UpdateChipList();
                RefreshSelectChipList(0, 1);
            });
        });

        //打开芯片改造
        _btnChipChange.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ChipRefactor>().OnShow();
        });

        //打开芯片拆分
        _btnChipBreak.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_ChipBreak>().OnShow();
        });
    }

    /// <summary>
    /// 打开强化
    /// </summary>
    public void OnShow(P_FleetChipInfo chipInfo = null)
    {
        _selectChipInfo = chipInfo;
        if (_selectChipInfo == null)
        {
            // With no argument the singleton's default upgradable chip is used. If there is none,
            // the dialog closes and shows a notice.
            _selectChipInfo = Singleton<FleetChipInfo>.Instance.GetDefaultGradeUpChip();
        }

        if (_selectChipInfo == null)
        {
            Close();
            Alert.Ok(Lang.Get("当前没有可强化芯片"), null);
            return;
        }
        // Clearing _oldChipInfo makes the attribute text show the plain attributes rather than a
        // before/after comparison.
        _oldChipInfo = null;
        for (int i = 0; i < _costChipList.Count; i++)
        {
            _costChipList[i].Clear();
        }
        Refresh();
        //清除强化标识
        if (Singleton<PlayerFlagsInfo>.Instance.GetFlagInt("GET_NEW_CHIP_TAG", 0) > 0)
        {
            // Resets the new-chip flag to "0". Once that is saved, the fleet frame's chip notice
            // is refreshed if that dialog exists.
            Singleton<PlayerFlagsInfo>.Instance.AddOrUpdateKey("GET_NEW_CHIP_TAG", "0",delegate {
                _D_FleetFrame dialog = DialogManager.GetInstanceOfDialog<_D_FleetFrame>();
                if (dialog != null) {
                    dialog.RefreshChipNotice();
                }
            });
        }
    }

    /// <summary>
    /// Order matters: the filtered list must be rebuilt before the pages are sliced from it, and
    /// the slots are checked before the bars read their experience.
    /// </summary>
    void Refresh()
    {
        UpdateChipList();
        RefreshSelectChipList(0, 1);
        RefreshDogFoodList();
        RefreshChipInfoUi();
    }

    //刷新芯片信息
    void RefreshChipInfoUi()
    {
        if (_selectChipInfo != null)
        {
            _iconChip.sprite = Cfg.FleetChip.GetChipIcon(_selectChipInfo.chip_id);
            _textChipName.text = Cfg.FleetChip.GetChipName(_selectChipInfo.chip_id,_selectChipInfo.lv);
            int qua = Cfg.FleetChip.GetQuality(_selectChipInfo.chip_id);
            _iconQua.color =_ColorConfig.GetQuaColorHSV(qua);
            _textChipName.color = _ColorConfig.GetQuaColor(qua);
            _textChipAttri.text = _oldChipInfo == null ? Singleton<FleetChipInfo>.Instance.GetChipAttriText(_selectChipInfo) : Singleton<FleetChipInfo>.Instance.GetNewChipAttriText(_selectChipInfo, _oldChipInfo);
            _textNeedCaptain.text = Cfg.FleetChip.GetNeedCaptainDesc(_selectChipInfo.captain_id);

            // Experience inside the current level. For example, exp 130 with a level threshold of
            // 100 and a level cap of 80 gives 30, and 40 material experience gives bars of 0.375
            // and 0.875 with the text "70/80".
            int curLvExp = _selectChipInfo.exp - Cfg.FleetChip.GetTotalExpToLv(_selectChipInfo.lv,qua);
            int curLvMaxExp = Cfg.FleetChip.GetGradeUpMaxExp(_selectChipInfo.lv, qua);
            int costExp = GetCostExp();
            // A level cap of 0 or less disables the upgrade button and keeps the bars at 0.
            _btnGradeUp.interactable = curLvMaxExp > 0;
            // While the upgrade animation runs, the bars and level texts are left alone so the
            // animation is not overwritten.
            if (_sliderTween == null || !_sliderTween.IsPlaying())
            {
                _sliderChipExp.value = curLvMaxExp > 0 ? (float)curLvExp / curLvMaxExp : 0f;
                _sliderChipExpReview.value = curLvMaxExp > 0 ? (float)(curLvExp + costExp) / curLvMaxExp : 0f;
                _textChipExp.text = string.Format("{0}/{1}", curLvExp + costExp, curLvMaxExp);
                _textChipLvBegin.text = string.Format("+{0}", _selectChipInfo.lv);
                // The end level comes from the total experience after adding the materials, so the
                // preview can span several levels.
                int endLv = Cfg.FleetChip.GetLvByExp(_selectChipInfo.chip_id, _selectChipInfo.exp + costExp);
                _textChipLvEnd.text = string.Format("+{0}", endLv);
            }
        }
        else
        {
            _iconChip.sprite = null;
            _textChipName.text = string.Empty;
            _iconQua.color = _ColorConfig.GetQuaColorHSV(0);
            _textChipName.color = _ColorConfig.GetQuaColor(0);
            _textChipAttri.text = string.Empty;
            _sliderChipExp.value = 0;
            _sliderChipExpReview.value = 0;
            _textChipExp.text = string.Empty;
            _textChipLvBegin.text = "--";
            _textChipLvEnd.text = "--";
            _btnGradeUp.interactable = false;
        }
    }
    //刷新材料列表
    void RefreshDogFoodList()
    {
        // Empties slots that now hold the target chip or a chip with a nonzero team_id. Every slot
        // then refreshes from live data and gets OnSelectDogFood as its click handler.
        for (int i = 0; i < _costChipList.Count; i++)
        {
            P_FleetChipInfo info = _costChipList[i].ChipInfo;
            if (info != null)
            {
                if (info == _selectChipInfo)
                {
                    _costChipList[i].ChipInfo = null;
                }
                else if (info.team_id != 0)
                {
                    _costChipList[i].ChipInfo = null;
                }
            }
            _costChipList[i].Refresh(OnSelectDogFood);
        }
    }
    //获取消耗经验
    int GetCostExp()
    {
        int costExp = 0;
        for (int i = 0; i < _costChipList.Count; i++)
        {
            costExp += _costChipList[i].GetExp();
        }
        return costExp;
    }
    //强化材料
    string DogFoodToString()
    {
        // For each filled slot, appends the id, a pipe and the chip_id. A comma follows whenever
        // that slot is not the last of the six.
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < _costChipList.Count; i++)
        {
            P_FleetChipInfo info = _costChipList[i].ChipInfo;
            if (info != null)
            {
                str.Append(info.id);
                str.Append("|");
                str.Append(info.chip_id);
                if (i < _costChipList.Count - 1)
                {
                    str.Append(",");
                }
            }
        }
        return str.ToString();
    }

    void OnSelectChip(P_FleetChipInfo info)
    {
        // Moves the highlight to the new target. All slots are emptied, because materials chosen
        // for the previous target no longer apply.
        _selectChipInfo = info;
        for (int i = 0; i < _loopList.childCount; i++)
        {
            ((_SelectGradeUpChipItem)_loopList.ListView._listItems[i]).OnSelect(info);
        }
        for (int i = 0; i < _costChipList.Count; i++)
        {
            _costChipList[i].ChipInfo = null;
        }
        RefreshDogFoodList();
        RefreshChipInfoUi();
    }

    /// <summary>
    /// Any slot click opens the material picker for the whole set, not only the clicked slot.
    /// </summary>
    void OnSelectDogFood(_CostChipItem item)
    {
        //打开芯片选择框进行芯片选择
        //获取材料芯片列表
        List<P_FleetChipInfo> dogFoodList = new List<P_FleetChipInfo>();
        //获取选择挂材料芯片列表
        List<P_FleetChipInfo> allSelectList = new List<P_FleetChipInfo>();
        List<P_FleetChipInfo> chipInfoList = Singleton<FleetChipInfo>.Instance.ChipInfoList;
        for (int i = 0; i < chipInfoList.Count; i++)
        {
            P_FleetChipInfo chipInfo = chipInfoList[i];
            if (chipInfo == _selectChipInfo || chipInfo.team_id != 0)
            {
                continue;
            }
            // The picker works on copies. allSelectList gets one copy for each slot holding the
            // same id, so a stacked chip used in three slots appears three times.
            P_FleetChipInfo chipCopy = chipInfo.FullCopy();
            dogFoodList.Add(chipCopy);
            for (int c = 0; c < _costChipList.Count; c++)
            {
                if (_costChipList[c].ChipInfo != null && _costChipList[c].ChipInfo.id == chipCopy.id)
                {
                    allSelectList.Add(chipCopy);
                }
            }
        }
        DialogManager.Show<_D_Top_SelectChip>().OnShowDogFood(dogFoodList, allSelectList, (List<P_FleetChipInfo> selectList)=> {
            // Stops the bar animation so the new preview can be drawn right away.
            if (_sliderTween != null && _sliderTween.IsPlaying())
            {
                _sliderTween.Kill();
                _sliderTween = null;
            }
            // Slots are filled in the order of the picker's result and the rest are emptied.
            // RefreshDogFoodList then swaps the copies for live chips found by id.
            for (int i = 0; i < _costChipList.Count; i++)
            {
                if (i < selectList.Count)
                {
                    _costChipList[i].ChipInfo = selectList[i];
                }
                else
                {
                    _costChipList[i].ChipInfo = null;
                }
            }
            RefreshDogFoodList();
            RefreshChipInfoUi();
        });
    }

    /// <summary>
    /// Animates one level at a time. For example, 30 of 100 in level 2 rising into level 3 fills to
    /// 1 in 0.56 seconds. On completion it calls itself again from the threshold of level 3, so the
    /// next pass starts at 0. When the start and end levels match, it finishes at the exact value.
    /// </summary>
    void DOGradeUpTween(int startExp, int endExp,int qua)
    {
        if (_sliderTween != null)
        {
            _sliderTween.Kill();
        }
        int startLv = Cfg.FleetChip.GetCurLv(startExp, qua);
        int endLv = Cfg.FleetChip.GetCurLv(endExp, qua);
        int addExp = endExp - startExp;
        int curExp = startExp - Cfg.FleetChip.GetTotalExpToLv(startLv, qua);
        int curLvMaxExp = Cfg.FleetChip.GetGradeUpMaxExp(startLv, qua);
        _textChipLvBegin.text = string.Format("+{0}", startLv);
        _textChipLvEnd.text = string.Format("+{0}", endLv);
        _sliderChipExp.value = curLvMaxExp >  0 ? (float)curExp / curLvMaxExp : 0f;
        _sliderChipExpReview.value = curLvMaxExp >  0 ? (float)(curExp + addExp) / curLvMaxExp : 0f;
        // While the level changes, the bar runs to full; on the last level it stops at the final
        // share.
        float targetValue = endLv > startLv ? 1f : curLvMaxExp > 0 ? (float)(curExp + addExp) / curLvMaxExp : 0f;
        float tweenTime = (targetValue - _sliderChipExp.value) * _tweenTimePerLv;
        _sliderTween = _sliderChipExp.DOValue(targetValue, tweenTime).OnUpdate(()=> {
            // The number follows the bar during the tween and is derived from the bar value, not
            // from the exact experience.
            _textChipExp.text = string.Format("{0}/{1}", (int)(curLvMaxExp * _sliderChipExp.value), curLvMaxExp);
        }).OnComplete(()=> {
            if (startLv == endLv)
            {
                _sliderChipExp.value = curLvMaxExp > 0 ? (float)(curExp + addExp) / curLvMaxExp : 0f;
                _textChipExp.text = string.Format("{0}/{1}", curExp + addExp, curLvMaxExp);
                _sliderTween.Kill();
                _sliderTween = null;
            }
            else
            {
                DOGradeUpTween(Cfg.FleetChip.GetTotalExpToLv(startLv + 1, qua), endExp, qua);
            }
        });
    }

    //获取芯片列表
    void UpdateChipList()
    {
        _textSort.text = _sortMode == 0 ? Lang.Get("类型排序") : Lang.Get("等级排序");
        List<P_FleetChipInfo> chipInfos = Singleton<FleetChipInfo>.Instance.ChipInfoList;
        // Sorts the singleton's shared list in place. Mode 0 orders by suit_id descending and mode
        // 1 by level descending; ties in both modes fall back to quality descending.
        chipInfos.Sort((a,b)=> {
            cfg_team_chip aCof = Cfg.FleetChip.GetChipData(a.chip_id);
            cfg_team_chip bCof = Cfg.FleetChip.GetChipData(b.chip_id);
            if (_sortMode == 0)
            {
                if (aCof.suit_id != bCof.suit_id)
                {
                    return bCof.suit_id.CompareTo(aCof.suit_id);
                }
            }
            else
            {
                if (a.lv != b.lv)
                {
                    return b.lv.CompareTo(a.lv);
                }
            }
            return bCof.quality.CompareTo(aCof.quality);
        });

        _textScreenType.text = string.IsNullOrEmpty(_screenTag) ? Lang.Get("筛选") : _screenTag;
        _chipList = new List<P_FleetChipInfo>();
        for (int i = 0; i < chipInfos.Count; i++)
        {
            P_FleetChipInfo info = chipInfos[i];
            if (!Cfg.FleetChip.CheckGradeUp(info.chip_id, info.lv))
            {
                continue;
            }
            // An empty tag lets every upgradable chip through.
            if (!string.IsNullOrEmpty(_screenTag) && Cfg.FleetChip.GetNameTag(info.chip_id) != _screenTag)
            {
                continue;
            }
            _chipList.Add(info);
        }
    }

    //上翻页
    void OnTop()
    {
        // Moves the window up one page. If it then spans more than four pages, the bottom page is
        // dropped: {3,6} becomes {2,5}.
        int tempStartPage = _pageArea[0];
        int tempEndPage = _pageArea[1];
        if (tempStartPage == 0)
        {
            return;
        }
        tempStartPage--;
        if ((tempEndPage - tempStartPage) >= _maxPageCount)
        {
            tempEndPage = tempStartPage + _maxPageCount - 1;
        }
        RefreshSelectChipList(tempStartPage, tempEndPage);
    }

    //下翻页
    void OnBottom()
    {
        int tempStartPage = _pageArea[0];
        int tempEndPage = _pageArea[1];
        // Stops when no page exists past the current end. With 200 chips, {0,3} becomes {1,4}, and
        // a second call stops at {1,4} because 5×40 reaches 200.
        if ((tempEndPage + 1) * _pageItemCount >= _chipList.Count)
        {
            return;
        }
        tempEndPage++;
        if ((tempEndPage - tempStartPage) >= _maxPageCount)
        {
            tempStartPage = tempEndPage - _maxPageCount + 1;
        }
        RefreshSelectChipList(tempStartPage, tempEndPage);
    }
    /// <summary>
    /// 更新指定页数范围的芯片数据
    /// </summary>
    void RefreshSelectChipList(int startPage, int endPage)
    {
        // Inclusive item range, for example pages 1 to 4 give items 40 to 199.
        int startIndex = startPage * _pageItemCount;
        int endIndex = (endPage + 1) * _pageItemCount - 1;
        Camera camera = DialogManager.GetDialogCamera();
        // Screen positions are divided by this ratio to turn pixels into reference-resolution
        // units, matching the content offset.
        float heightRatio = Screen.height / transform.GetComponent<JDCanvasScaler>().referenceResolution.y;
        float offsetY = camera.WorldToScreenPoint(_loopList.ListView.ScrollRect.viewport.position).y / heightRatio;
        //先记录当前显示item区域
        P_FleetChipInfo oldSelectInfo = null;
        // The anchor is the first item of the first old page that is still inside the new range.
        // If no page overlaps, the scroll position is not restored.
        for (int i = _pageArea[0]; i <= _pageArea[1]; i++)
        {
            if (i >= startPage && i <= endPage)
            {
                int chipInfoIndex = i * _pageItemCount;
                if (chipInfoIndex < _chipList.Count)
                {
                    oldSelectInfo = _chipList[chipInfoIndex];
                }
                break;
            }
        }
        // Stays 0 when the anchor is not on screen; 0 also serves as "not found" further down.
        float viewTargetOffsetY = 0;
        if (oldSelectInfo != null)
        {
            for (int i = 0; i < _loopList.ListView.ItemCount; i++)
            {
                _SelectGradeUpChipItem item = (_SelectGradeUpChipItem)_loopList.ListView._listItems[i];
                if (item.ChipInfo == oldSelectInfo)
                {
                    viewTargetOffsetY = camera.WorldToScreenPoint(item.transform.position).y / heightRatio;
                    break;
                }
            }
        }

        _pageArea[0] = startPage;
        _pageArea[1] = endPage;
        float lastMoveDis = 0;
        // The page window is stored before the list is rebuilt, so OnTop and OnBottom read the new
        // range.
        _loopList.Clear();
        for (int i = startIndex; i <= endIndex; i++)
        {
            if (i >= _chipList.Count)
            {
                break;
            }
            P_FleetChipInfo chipInfo = _chipList[i];
            _SelectGradeUpChipItem item = _loopList.AddNewLine<_SelectGradeUpChipItem>();
            item.Refresh(chipInfo, OnSelectChip);
            item.OnSelect(_selectChipInfo);
            if (item.ChipInfo == oldSelectInfo && viewTargetOffsetY != 0)
            {
                // Shifts the content so the anchor stays at the screen height it had before the
                // rebuild; negative offsets are clamped to 0.
                float targetY = lastMoveDis + viewTargetOffsetY - offsetY;
                _loopList.SetContentOffset(Math.Max(targetY, 0f));
            }
            // Rows hold four items, so lastMoveDis grows by one row height plus spacing after
            // every fourth item. When the anchor, which starts a page and therefore a row, is
            // added, it holds the height of the rows above it.
            if (_loopList.childCount % 4== 0)
            {
                lastMoveDis = lastMoveDis + item.RectTransform.sizeDelta.y + _itemSpacing;
            }
        }
        // Pads the last row with blanks once the list end is loaded: 43 items leave a remainder of
        // 3, so 1 blank is added.
        if (endIndex >= (_chipList.Count - 1) && _loopList.childCount % 4 > 0)
        {
            int addNum = 4 - _loopList.childCount % 4;
            for (int i = 0; i < addNum; i++)
            {
                _loopList.AddNewLine<_SelectGradeUpChipItem>().RefreshBlank();
            }
        }
        _loopList.AddDeleteLineEnd();
    }

    protected override void OnClose()
    {
        // Stopping the tween keeps its callbacks from touching the bars after the dialog closes.
        if (_sliderTween != null && _sliderTween.IsPlaying())
        {
            _sliderTween.Kill();
            _sliderTween = null;
        }
        // The filter is reset, so the next opening lists every upgradable chip.
        _screenTag = string.Empty;
    }
}

//投入到芯片强化框的芯片Item
public class _CostChipItem : JDBehaviour
{
    Image _imgIcon;
    Image _imgQua;
    JDText _textLv;
    Button _btnSelect1;
    Button _btnSelect2;
    GameObject _objBusy;
    GameObject _objFree;

    /// <summary>
    /// Set by the dialog and read back for experience and request building. It may temporarily hold
    /// a picker copy until Refresh looks the chip up again.
    /// </summary>
    public P_FleetChipInfo ChipInfo;
    Action<_CostChipItem> _selectCallback;

    public override void Awake()
    {
        _imgIcon = transform.Find<Image>("Busy/ImageIcon");
        _imgQua = transform.Find<Image>("Busy/ImageQua");
        _textLv = transform.Find<JDText>("Busy/TextLv");
        _btnSelect1 = transform.Find<Button>("Busy/ImageIcon");
        _btnSelect2 = transform.Find<Button>("Free");
        _objBusy = transform.Find("Busy").gameObject;
        _objFree = transform.Find("Free").gameObject;

        // The chip icon and the empty frame both report this slot to the callback. Before the
        // first Refresh or Init no callback is set, so clicks do nothing.
        _btnSelect1.onClick.AddListener(OnSelect);
        _btnSelect2.onClick.AddListener(OnSelect);
    }

    void OnSelect()
    {
        _selectCallback?.Invoke(this);
    }

    /// <summary>
    /// Looks the chip up again by id so the slot shows current data. If the lookup gives null, the
    /// slot shows as empty.
    /// </summary>
    public void Refresh(Action<_CostChipItem> callback)
    {
        if (ChipInfo != null)
        {
            ChipInfo = Singleton<FleetChipInfo>.Instance.FindChipInfo(ChipInfo.id);
        }
        Init(ChipInfo, callback);
    }

    public void Clear()
    {
        ChipInfo = null;
        // Keeps the existing click handler, so a cleared slot can still open the picker.
        Init(ChipInfo, _selectCallback);
    }

    void Init(P_FleetChipInfo chipInfo, Action<_CostChipItem> callback)
    {
        ChipInfo = chipInfo;
        _selectCallback = callback;
        // An empty slot shows only the Free frame, and its icon and level are not updated.
        if (ChipInfo == null)
        {
            _objBusy.SetActive(false);
            _objFree.SetActive(true);
            return;
        }
        _objBusy.SetActive(true);
        _objFree.SetActive(false);
        _imgIcon.sprite = Cfg.FleetChip.GetChipIcon(chipInfo.chip_id);
        int quality = Cfg.FleetChip.GetQuality(chipInfo.chip_id);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(quality);
        // Level 0 shows no level text; higher levels show as "+n".
        _textLv.text = chipInfo.lv > 0 ? string.Format("+{0}", chipInfo.lv) : string.Empty;
    }

    //养成材料经验
    public int GetExp()
    {
        // Empty slots add nothing to the preview total built by GetCostExp.
        if (ChipInfo == null)
        {
            return 0;
        }
        return Cfg.FleetChip.GetCostExp(ChipInfo.chip_id, ChipInfo.lv);
    }
}
