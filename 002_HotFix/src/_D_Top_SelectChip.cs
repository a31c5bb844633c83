/*
 * Shows a pageable list of fleet chips, lets the player pick some, and hands the picks to a
 * callback supplied by the caller. Each public entry point sets the title, the choice limit and
 * the team, then filters the chips for install, break down or improvement materials. All of them
 * end in the private OnShow, which sorts _listChips, copies the chips of the current tab type into
 * _listShowChips and shows page 0. Rows are built in pages of 10, with at most 3 pages alive at
 * once, and OnTop and OnBottom move that window through RefreshList. OnSelect toggles chips in
 * _selectList, splitting one unit off a stack, and OnSelectOk passes the list on and closes the
 * dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_SelectChip : Dialog
{
    private JDText _textTitle;
    private JDText _textDesc;
    private Button _btnOk;
    private Button _btnSort;
    private JDText _textSort;
    private Button _btnShowSectChips; //第一个标签按钮，舰队芯片
    private Button _btnShowDogFood;   //第二个标签按钮,狗粮芯片
    private GameObject _objTopButton;
    private LoopListView _loopList;

    /// <summary>
    /// Every OnShow call stores this callback. OnSelectOk invokes it with _selectList itself rather
    /// than a copy, so the receiver holds the list that OnClose later clears.
    /// </summary>
    private System.Action<List<P_FleetChipInfo>> _selectCallback;
    private List<P_FleetChipInfo> _selectList = new List<P_FleetChipInfo>();
    /// <summary>
    /// Together with _maxPageCount this caps the loop list at 10 * 3 = 30 rows. Page p covers
    /// _listShowChips indices p*10 to p*10+9.
    /// </summary>
    private readonly int _pageItemCount = 10; //一页的item数量
    private readonly int _maxPageCount = 3;   //最大页数
    /// <summary>
    /// Each mode entry sets this: 1 for install, 6 for break down and for materials. Once
    /// _selectList reaches it, OnSelect refuses further additions.
    /// </summary>
    private int _maxChoice;                   //最大选择数量
    private readonly float _itemSpacing = 10f;//间距

    /// <summary>
    /// 0 sorts by suit id and 1 sorts by level. The sort button flips it, and OnClose does not
    /// reset it.
    /// </summary>
    private int _sortType;
    /// <summary>
    /// This is compared directly with a chip config's is_dog_food. A value of 0 shows chips whose
    /// is_dog_food is 0, and 1 shows chips whose is_dog_food is 1.
    /// </summary>
    private int _showType;
    private int _teamId;                      //队伍的Id,用于区分是别人已装备的还是本队伍已装备的芯片
    private List<P_FleetChipInfo> _listChips; //所有显示的芯片数据（包括所有类型）的芯片
    private List<P_FleetChipInfo> _listShowChips; //某一类型要显示的芯片数据
    /// <summary>
    /// Holds the inclusive first and last page of the rows currently built. The span stays within
    /// _maxPageCount pages.
    /// </summary>
    private int[] _pageArea = new int[2];     //当前显示的页数范围

    public override bool IsFullScreen() => false;

    protected override void InitRef()
    {
        _btnOk = Find<Button>(transform, "Main/Btn_ok");
        _textTitle = Find<JDText>(transform, "Main/Bg/Text_Title");
        _textDesc = Find<JDText>(transform, "Main/Bg/Text");
        _btnShowSectChips = Find<Button>(transform, "Main/Main/TopButton/ButtonSectChips");
        _btnShowDogFood = Find<Button>(transform, "Main/Main/TopButton/ButtonDogFood");
        _btnSort = Find<Button>(transform, "Main/Choose/BtnSort");
        _textSort = Find<JDText>(transform, "Main/Choose/Text");

        _objTopButton = Find<GameObject>(transform, "Main/Main/TopButton");
        _loopList = new LoopListView(this);
        _loopList.MaxAddedListNum = _pageItemCount * _maxPageCount;
        // OnTop and OnBottom are given to the loop list as its add-previous and add-after hooks.
        _loopList.AddPrevious = OnTop;
        _loopList.AddAfter = OnBottom;
        _loopList.ListViewStart<_SelectChipItem>(transform.Find("Main/Main/ScrollView"));
    }


    protected override void OnCreate()
    {
        //确定按钮
        _btnOk.onClick.AddListener(OnSelectOk);
        //第一类型的芯片标签
        _btnShowSectChips.onClick.AddListener(() =>
         {
             // Only a real tab change reloads. OnShow then re-sorts the same _listChips and
             // restarts at page 0, while _selectList is kept.
             if (_showType != 0)
             {
                 _showType = 0;
                 RefreshTopButton();
                 OnShow(_listChips,_selectCallback);
             }
         });
        //第二类型的芯片标签
        _btnShowDogFood.onClick.AddListener(() =>
         {
             if (_showType != 1)
             {
                 _showType = 1;
                 RefreshTopButton();
                 OnShow(_listChips, _selectCallback);
             }
         });
        //选择列表的排序按类型或者等级
        _btnSort.onClick.AddListener(() =>
        {
            _sortType = _sortType == 0 ? 1 : 0;
            OnShow(_listChips, _selectCallback);
        });
    }
    
    /// <summary>
    /// Uses the whole chip list and leaves _maxChoice, _teamId, _showType and the title texts at
    /// whatever values they already hold.
    /// </summary>
    public void OnShow(System.Action<List<P_FleetChipInfo>> callback)//无指定类型和限制，默认显示芯片列表类型
    {
        // The shared ChipInfoList itself is passed. The sort in OnShow therefore reorders it in
        // place, and any copy that OnSelect splits off is appended to it.
        List<P_FleetChipInfo> chipList = FleetChipInfo.Instance.ChipInfoList;
        OnShow(chipList, callback);
    }

    public void OnShowToInstall(int slot,int teamId, System.Action<List<P_FleetChipInfo>> callback)  //安装芯片的显示
    {
        //参数的赋值
        _maxChoice = 1;
        _teamId = teamId;
        _showType = 0;
        //界面显示
        _textTitle.text = Lang.Get("选择芯片");
        _textDesc.text = Lang.Get("请从以下列表中选择想要安装的芯片");
        List<P_FleetChipInfo> list = FleetChipInfo.Instance.ChipInfoList;
        List<P_FleetChipInfo> newList = new List<P_FleetChipInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            P_FleetChipInfo info = list[i];
            cfg_team_chip config = Cfg.FleetChip.GetChipData(info.chip_id);
            // Keeps only chips whose config slot equals the requested slot. For example, for slot
            // 2, a chip configured for slot 3 is left out.
            if (config.slot == slot)  //只显示可安装的芯片,其他的不显示
            {
                newList.Add(info);
            }
        }
        // Install mode hides the two type tabs. Because _showType is forced to 0 above, only chips
        // whose is_dog_food is 0 can appear.
        _objTopButton.SetActive(false);  //安装界面,这里的两个标签按钮是不显示的
        OnShow(newList, callback);
    }

    public void OnShowToBreak(List<int> ids, System.Action<List<P_FleetChipInfo>> callback)//分解界面的显示
    {
        //参数的赋值
        _maxChoice = 6;
        _showType = 0;
        //界面显示
        _textTitle.text = Lang.Get("选择芯片");
        _textDesc.text = Lang.Get("请从以下列表中选择想要分解的芯片");
        List<P_FleetChipInfo> list = FleetChipInfo.Instance.ChipInfoList;
        List<P_FleetChipInfo> newList = new List<P_FleetChipInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            P_FleetChipInfo info = list[i];
            // A chip is kept only if all of these hold: it is not flagged isDogFood, its config id
            // is not in ids, its quality is at least 5 and its team_id is 0. A quality-4 chip, for
            // example, is dropped.
            cfg_team_chip config = Cfg.FleetChip.GetChipData(info.chip_id);
            //可被分解的芯片需要各种条件的限制
            if (info.isDogFood == false && !ids.Contains(config.id) && config.quality >= 5 && info.team_id == 0)
            {
                newList.Add(info);
            }
                
        }
        _objTopButton.SetActive(false);
        OnShow(newList, callback);
    }

    public void OnShowDogFood(List<P_FleetChipInfo> chipList, List<P_FleetChipInfo> selectedList, System.Action<List<P_FleetChipInfo>> callback)
    {
        //参数的赋值
        _maxChoice = 6;
        _teamId = 0;
        //界面显示
        _textTitle.text = Lang.Get("改进素材");
        _textDesc.text = Lang.Get("请从以下列表中选择改进素材");
        _objTopButton.SetActive(true); //改进界面,两个标签是需要显示的
        //按品质、芯片id、数量和id排序
        chipList.Sort((P_FleetChipInfo a, P_FleetChipInfo b) =>
        {
            // Orders by qua ascending, then chip_id descending, then by num when ids match,
            // otherwise by id. OnShow re-sorts right after with its own comparer, so this order
            // only bears on chips that comparer ranks equal, and List.Sort is not stable.
            if (a.qua != b.qua)
            {
                return a.qua.CompareTo(b.qua);
            }

            if (a.chip_id != b.chip_id)
            {
                return b.chip_id.CompareTo(a.chip_id);
            }

            if (a.id == b.id && a.num != b.num)
            {
                return a.num.CompareTo(b.num);
            }
            return a.id.CompareTo(b.id);
        });
        //刷新标签
        RefreshTopButton();
        OnShow(chipList, callback);
        //将素材界面已选中的芯片显示到选择界面中
        for (int i = 0; i < selectedList.Count; i++)
        {
            // Replays the caller's earlier picks after the rows exist, so they count toward the
            // limit of 6 and show as selected. OnSelect toggles, so a chip already in _selectList
            // would be removed instead.
            OnSelect(selectedList[i]);
        }
    }

    /// <summary>
    /// Shared by every mode. It resets the rows and the page window but keeps _selectList.
    /// </summary>
    private void OnShow(List<P_FleetChipInfo> chipList, System.Action<List<P_FleetChipInfo>> callback)//界面显示
    {
        _selectCallback = callback;  //确保按钮的回调
        _loopList.Clear();           //先清空列表项
        _listChips = chipList;       //芯片列表赋值
        _textSort.text = _sortType == 0 ? Lang.Get("类型排序") : Lang.Get("等级排序");  //排序按钮文本切换
        //按类型或等级排序
        _listChips.Sort((P_FleetChipInfo a, P_FleetChipInfo b) =>
        {
            cfg_team_chip aConfig = Cfg.FleetChip.GetChipData(a.chip_id);
            cfg_team_chip bConfig = Cfg.FleetChip.GetChipData(b.chip_id);

            // With sort type 0, chips order by suit_id descending; with sort type 1, by lv
            // descending. Ties fall to quality descending, then num descending. For example, under
            // level sort, two level-10 chips of quality 5 and 4 put the quality-5 chip first.
            if (_sortType == 0)
            {
                if (aConfig.suit_id != bConfig.suit_id)
                {
                    return bConfig.suit_id.CompareTo(aConfig.suit_id);
                }
            }
            else if (_sortType == 1)
            {
                if (a.lv != b.lv)
                {
                    return b.lv.CompareTo(a.lv);
                }
            }

            if (aConfig.quality != bConfig.quality)
            {
                return bConfig.quality.CompareTo(aConfig.quality);
            }

            if (a.num != b.num)
            {
                return b.num.CompareTo(a.num);
            }
            return 0;
        });

        if (_listShowChips == null)
        {
            _listShowChips = new List<P_FleetChipInfo>();
        }

        _listShowChips.Clear();
        for (int i = 0; i < _listChips.Count; i++) //添加属于当前显示的芯片类型的芯片数据到新的列表中
        {
            P_FleetChipInfo info2 = _listChips[i];
            // Only chips whose config is_dog_food equals _showType go into _listShowChips, which
            // is the list that paging reads.
            if (Cfg.FleetChip.GetChipData(info2.chip_id).is_dog_food == _showType)
            {
                _listShowChips.Add(info2);
            }
        }


        // Restarts at page 0 alone, so RefreshList builds indices 0 to 9.
        _pageArea[0] = 0;
        _pageArea[1] = 0;
        RefreshList(_pageArea[0], _pageArea[1]);
    }

    /// <summary>
    /// Passed to each row as its callback. It toggles one chip in _selectList and then patches the
    /// visible rows in place instead of rebuilding them.
    /// </summary>
    private void OnSelect(P_FleetChipInfo info)//当选择某个芯片项时候
    {
        P_FleetChipInfo chipInfo;
        bool isNewChip = false;    //判断芯片是否为新拆分出来的芯片，和满选判断有关
        bool isCancelDogFood = false;  //判断芯片是否为取消选择的狗粮芯片 ，和满选判断有关 
        cfg_team_chip config = Cfg.FleetChip.GetChipData(info.chip_id); //芯片数据
        // A stack with num above 1 is split. A copy goes into _listChips only, not _listShowChips,
        // and the source loses one unit, so a stack of 3 drops to 2 and the copy is what gets
        // selected.
        if (info.num <= 1)  //只剩一个芯片时直接使用本身
        {
            chipInfo = info;
        }
        else
        {
            isNewChip = true;   //拆分出一个新的芯片数据
            chipInfo = info.Copy();
            _listChips.Add(chipInfo);
            info.num--;
        }

        if (_selectList.Contains(chipInfo))  //芯片数据在已选择的列表中
        {
            bool isIn = false;
            //遍历已选择的数据列表
            for (int i = 0; i < _selectList.Count; i++)
            {
                // On deselect, a selected entry with the same id and num above 0 is removed in
                // place of chipInfo. Only when none matches is chipInfo itself removed and flagged
                // as a cancelled material for the row pass.
                if (_selectList[i].id == chipInfo.id && _selectList[i].num > 0)  //找到相同id且数量大于0的已选芯片
                {
                    isIn = true;
                    _selectList.Remove(_selectList[i]);  //将之前的芯片从选择列表中移除
                    break;
                }
            }
            if (!isIn)
            {
                _selectList.Remove(chipInfo);  //否则直接将芯片移除
                isCancelDogFood = true;
            }
        }
        else    //芯片数据不在已选择的列表中
        {
            // For a single-choice dialog the selection is emptied first, so the count check below
            // passes and the new chip replaces the old one.
            if (_maxChoice == 1)   //如果设定为只能选择一个(安装是只能安装一个)
            {
                _selectList.Clear();   //选择列表只含一个芯片数据
            }

            // When the limit is reached the method returns before refreshing rows. A copy split
            // above is taken back out of _listChips, and the source count is restored.
            if (_selectList.Count < _maxChoice)  //满足最大选择数量
            {
                _selectList.Add(chipInfo);  
            }
            else
            {
                if (isNewChip)
                {
                    _listChips.Remove(chipInfo);
                    info.num++;
                }
                Alert.Ok(Lang.Get("已达最大选择数"));   //超出最大选择数量后就提示已达到最大选择数量
                return;
            }
        }
        //刷新显示列表
        _SelectChipItem lastItem = null;  //暂存将被移除的芯片项
        // needRemoveLastItem is set only when a unit is handed back to another row.
        bool needRemoveLastItem = false;  //是否需要移除该芯片项
        for (int i = 0; i < _loopList.childCount; i++)  //遍历跟芯片项数据相同的项(有可能是狗粮芯片)
        {
            // Every visited row gets OnSelectChip with the current selection, except the row set
            // aside as lastItem.
            _SelectChipItem item = (_SelectChipItem)_loopList.ListView._listItems[i];

            // After a split, a row for the copy is inserted right after its source row, and the
            // source row redraws with its reduced count.
            if (isNewChip && item.ChipInfo != null && item.ChipInfo.id == info.id && item.ChipInfo.num > 0) //拆分出新芯片时，在其后插入新项
            {
                _loopList.AddNewLineAtIndex<_SelectChipItem>(i + 1).Refresh(chipInfo, null, _teamId, OnSelect);
                item.RefreshUi(item.ChipInfo);
            }
            else if (isCancelDogFood && config.is_dog_food == 1)  //取消选择且为狗粮芯片，需要处理狗粮芯片插入的多条信息
            {
                // When a material chip (is_dog_food 1) is deselected, the first row holding
                // chipInfo with num 0 is set aside for possible removal.
                if (item.ChipInfo != null && item.ChipInfo == chipInfo && chipInfo.num == 0 && lastItem == null)
                {
                    lastItem = item;  //缓存快要被移除的芯片项
                    continue;  //执行下次循环
                }
                // Handles other rows with the same id and num above 0. An unselected one gets a
                // unit back and marks the set-aside row for removal; a selected one is taken out
                // of _selectList.
                if (item.ChipInfo != null && item.ChipInfo.id == chipInfo.id && item.ChipInfo.num > 0)
                {
                    if (item.ChipInfo != chipInfo)
                    {
                        if (!_selectList.Contains(item.ChipInfo))
                        {
                            needRemoveLastItem = true;
                            item.ChipInfo.num += 1;  //数量+1,这个数量指的是还有的数量
                        }
                        else
                        {
                            _selectList.Remove(item.ChipInfo);
                        }   
                    }
                    item.RefreshUi(item.ChipInfo);
                }
            }

            //用来做选择状态的变化
            item.OnSelectChip(_selectList);
        }

        if (needRemoveLastItem && lastItem!=null)
        {
            _loopList.RemoveLine(lastItem, true);  //移除缓存的item
        }

        //刷新删除量
        _loopList.AddDeleteLineEnd();
    }

    private void OnSelectOk()  //确定按钮的回调
    {
        if (_selectList.Count <= 0)  //什么芯片数据都没选择就提示，要选择芯片
        {
            Alert.Ok(Lang.Get("请选择一个芯片"));
            return;
        }

        if (_selectCallback != null)  //选择芯片成功后回调界面数据
        {
            _selectCallback(_selectList);
        }

        Close();
    }

    private void RefreshTopButton()
    {
        //状态刷新
        _btnShowSectChips.image.sprite = _showType == 0 ? cuh.Sprite("BtnSelect") : cuh.Sprite("BtnNormal");
        _btnShowDogFood.image.sprite = _showType == 1 ? cuh.Sprite("BtnSelect") : cuh.Sprite("BtnNormal");
    }


    /// <summary>
    /// Steps the window one page back and trims the end to stay within 3 pages; for example, [2,4]
    /// becomes [1,3]. At page 0 nothing changes.
    /// </summary>
    private void OnTop() //往上滑动列表的时候,也是页数向前的过程——》加载前面的数据
    {
        int startPage = _pageArea[0];    //当前显示的页数范围
        int endPage = _pageArea[1];
        if (startPage == 0)  //第一页已经在，不需要刷新
        {
            return;
        }

        startPage--;  //前面一页
        if (endPage - startPage >= _maxPageCount)
        {
            endPage = startPage + _maxPageCount - 1; //前移页数
        }

        RefreshList(startPage, endPage);
    }

    /// <summary>
    /// Returns when the last page already reaches the end: with 25 chips and window [0,2], (2+1)*10
    /// = 30 &gt;= 25. With 45 chips, [0,2] becomes [1,3].
    /// </summary>
    private void OnBottom() //往下滑动列表的时候,也是页数向后的过程——》加载后面的数据
    {
        int startPage = _pageArea[0];
        int endPage = _pageArea[1];
        if ((endPage + 1) * _pageItemCount >= _listShowChips.Count)  //最后一页已经在了,不需要刷新  
        {
            return;
        }

        endPage++;  //后面一页
        if (endPage - startPage >= _maxPageCount) //后移页数
        {
            startPage = endPage - _maxPageCount + 1;
        }

        RefreshList(startPage, endPage);
    }

    /// <summary>
    /// Rebuilds rows for the page range while keeping the first still-visible chip at the same
    /// screen height. For example, pages [1,3] cover indices 10 to 39.
    /// </summary>
    private void RefreshList(int startPage, int endPage)  //刷新列表
    {
        int startIndex = startPage * _pageItemCount;  //最开始的芯片项的索引
        int endIndex = (endPage + 1) * _pageItemCount - 1; //末尾的芯片项的索引


        //记录屏幕上显示的index卡片（currentItem）
        Camera cameraRender = DialogManager.GetDialogCamera(); //获取摄像机
        // Screen positions are divided by this ratio so they share units with the canvas reference
        // height and the row heights.
        float ratio = (float)Screen.height / transform.GetComponent<JDCanvasScaler>().referenceResolution.y; ; //获取屏幕高度比例
        float viewportPos = cameraRender.WorldToScreenPoint(_loopList.ListView.ScrollRect.viewport.position).y / ratio;  //滚动视窗的位置,转换为屏幕坐标
        P_FleetChipInfo currentItemInfo = null; //当前在屏幕上显示的index卡片
        // The anchor is the first item of the earliest page that lies in both the old and the new
        // window. Old [0,2] and new [1,3] give index 10.
        for (int i = _pageArea[0]; i <= _pageArea[1]; i++)
        {
            //currentItem检测为ListView中的currentItem
            if (i >= startPage && i <= endPage)   //它的目的是为了找到当前ListView中显示的第一个item中芯片的数据
            {
                int checkIndex = i * _pageItemCount;
                if (_listShowChips.Count <= checkIndex)
                {
                    break;
                }
                currentItemInfo = _listShowChips[checkIndex];  //找到当前ListView中显示的第一个item中芯片的数据
                break;
            }
        }

        //获取item在屏幕上的坐标
        float currentOffset = 0f;      //当前坐标的偏移量  
        if (currentItemInfo != null)
        {
            for (int i = 0; i < _loopList.ListView.ItemCount; i++) //ItemCount  item有多少个
            {
                _SelectChipItem item = (_SelectChipItem)_loopList.ListView._listItems[i];  //_listItems每个物体中的每个item
                if (item.ChipInfo == currentItemInfo)
                {
                    currentOffset = cameraRender.WorldToScreenPoint(item.transform.position).y / ratio; //item的位置,转换为屏幕坐标
                    break;
                }
            }
        }

        //刷新新列表
        _pageArea[0] = startPage;
        _pageArea[1] = endPage;

        // 添加新列表项
        float totalHeight = 0f;

        _loopList.Clear();

        for (int i = startIndex; i <= endIndex; i++)
        {
            _SelectChipItem item = AddItemByIndex(i);  //根据索引添加新item

            //currentItem与增加前的坐标一致
            if (item != null)
            {
                // When the anchor is re-added, the content is offset by the rows above it plus its
                // old height minus the viewport's, floored at 0, so the anchor stays in place. An
                // anchor height of exactly 0 counts as no anchor.
                if (item.ChipInfo == currentItemInfo && currentOffset!=0) //第一个相等的item与增加前的坐标一致
                {
                    float contentOffset = totalHeight + currentOffset - viewportPos; //正增量偏移量
                    _loopList.SetContentOffset(System.Math.Max(contentOffset, 0f));
                }
                // Adds the row's height plus the 10-unit spacing to the running height above the
                // next row.
                totalHeight += item.RectTransform.sizeDelta.y + _itemSpacing;  //计算总高度
            }
        }

        // 刷新删除量
        _loopList.AddDeleteLineEnd();
    }

    private _SelectChipItem AddItemByIndex(int i)  //按索引添加芯片项
    {
        // Returns null past the end of _listShowChips or on a type mismatch, and RefreshList skips
        // nulls.
        if (i >= _listShowChips.Count)  //判断i的范围防止越界
        {
            return null;
        }

        P_FleetChipInfo info = _listShowChips[i];
        if (Cfg.FleetChip.GetChipData(info.chip_id).is_dog_food != _showType) //类型不一样就不添加
        {
            return null;
        }

        _SelectChipItem item = _loopList.AddNewLine<_SelectChipItem>();  
        item.Refresh(info, _selectList, _teamId, OnSelect);

        return item;
    }

    protected override void OnClose()
    {
        // Only the selection and the rows reset here. _sortType, _showType, _teamId and _maxChoice
        // carry over to the next OnShow.
        _selectList.Clear();
        _loopList.Clear();
    }
}
