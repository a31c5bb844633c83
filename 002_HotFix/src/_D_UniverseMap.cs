/*
 * Shows a horizontally draggable map of up to 25 area buttons and lets the player pick one area to
 * enter. Update turns mouse input into drags and taps. A drag pans the root, and once 20 pixels of
 * movement have built up it sets _freezeClick so that releasing does not enter. A tap on a button
 * records _clickAreaIndex, and the release calls DoEnterArea, which plays a short tween, invokes
 * the callback given to OnShow and closes. OnShow resets state, asks the server for area states
 * through "getViewMapPos" and paints locks and markers from the reply. The area at
 * Cfg.Activity2108.WorldPos is shown only while its activity runs, and its countdown is refreshed
 * from TimeManager's TimePassSecond event.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_UniverseMap : Dialog
{
    /// <summary>
    /// Because this is true, OnShow only highlights the initial area and does not select it, so
    /// nothing is entered until the player taps.
    /// </summary>
    public static readonly bool SingleClick = true;
    /// <summary>
    /// Keyed by button index 0 to 24, holding only indices whose "_btnArea_i" object exists;
    /// indexer lookups by a server id or WorldPos throw if that key is absent.
    /// </summary>
    private Dictionary<int, _AreaItem> _areaList;
    /// <summary>
    /// Flat integers parsed from the server reply and read as (areaId, status) pairs.
    /// </summary>
    private List<int> dataList = new List<int>();
    /// <summary>
    /// Status per area id from the last reply; an id that appears twice in one reply makes Add
    /// throw.
    /// </summary>
    private Dictionary<int, int> areaStates = new Dictionary<int, int>();
    //星图的点击回调
    private Action<int> _enterAreaCallback;
    private Transform _universeRoot;
    //星图初始化时的默认位置
    private Vector3 _universeRootDefaultPos;
    /// <summary>
    /// Scratch copy of the root position, reused by SetRootPosX.
    /// </summary>
    private Vector3 _universeRootPos;
    //虫洞入口图标
    private GameObject _wormHoleObj;
    //缓存的点击对象
    private int _clickAreaIndex;
    //移动距离
    public bool _inTouch;
    /// <summary>
    /// Per-axis sum of absolute mouse movement since the press, so back-and-forth motion still adds
    /// up.
    /// </summary>
    private Vector2 moveDistance;
    //位置缓冲值
    private Vector3 lastTouchPos;
    /// <summary>
    /// Set during a drag and cleared on release; it blocks ClickArea and the deny message.
    /// </summary>
    private bool _freezeClick = false;
    /// <summary>
    /// When true, a release invokes the callback at once with no tween and no Close.
    /// </summary>
    private bool _isWormHole = false;
    /// <summary>
    /// Public switch that makes Update ignore all mouse input; it is set after a wormhole selection
    /// and reset in OnClose.
    /// </summary>
    public bool FreezeMouseClick = false;

    protected override void InitRef()
    {
        _universeRoot = cuh.Get<Transform>("_universeRoot");
        _universeRootDefaultPos = _universeRoot.localPosition;
        _areaList = new Dictionary<int, _AreaItem>();
        _wormHoleObj = transform.Find("WormHole").gameObject;
        // Probes fixed indices 0 to 24 and skips missing buttons, so the dictionary can have gaps.
        for (int i = 0; i < 25; i++)
        {
            if (cuh.Get<Transform>("_btnArea_" + i))
            {
                var index = i;
                // The deny callback shows the item's message unless a drag is in progress.
                _areaList.Add(index, new _AreaItem(cuh.Get<ObjectGroup>("_btnArea_" + i), index, ClickArea, (string desc) =>
                {
                    if (!_freezeClick)
                    {
                        MessageManager.Show(desc);
                    }
                }));
            }
        }
    }

    public override void Update()
    {
        // Press, release and held movement are exclusive branches, so the press frame records the
        // start point without also moving the map.
        if (Input.GetMouseButtonDown(0) && !FreezeMouseClick)
        {
            _inTouch = true;
            OnTouchDown();
        }
        else if (Input.GetMouseButtonUp(0) && !FreezeMouseClick)
        {
            _inTouch = false;
            OnTouchUp();
        }
        else if (_inTouch && !FreezeMouseClick)
        {
            OnTouchMove();
        }
    }

    private void OnTouchUp()
    {
        // The drag freeze is cleared before entering, so a release that ends a drag does not block
        // the next tap.
        _freezeClick = false;
        //虫洞入口特殊处理
        if (_isWormHole && _clickAreaIndex > 0)
        {
            FreezeMouseClick = true;
            _enterAreaCallback?.Invoke(_clickAreaIndex);
            _clickAreaIndex = -1;
            return;
        }
        DoEnterArea();
    }
    private void OnTouchDown()
    {
        lastTouchPos = Input.mousePosition;
        moveDistance.Set(0, 0);
    }

    private void OnTouchMove()
    {
        // The signed delta moves the map; the absolute delta feeds the tap threshold. Only x is
        // applied, so the map pans horizontally only.
        Vector2 distance = new Vector2(Input.mousePosition.x - lastTouchPos.x, Input.mousePosition.y - lastTouchPos.y);
        Vector2 d = new Vector2(Mathf.Abs(lastTouchPos.x - Input.mousePosition.x), Mathf.Abs(lastTouchPos.y - Input.mousePosition.y));
        moveDistance += d;
        lastTouchPos = Input.mousePosition;
        SetRootPosX(_universeRoot.localPosition.x + distance.x);
        // Example: dragging 15 px right and then 10 px left gives moveDistance.x = 25, which is
        // above 20 and freezes taps even though the net motion is only 5.
        if (System.Math.Max(moveDistance.x, moveDistance.y) > 20) //滑动距离大于 20，禁止点击星区
            _freezeClick = true;
    }

    public override bool IsFullScreen() 
    {
        return true;
    }

    protected override void OnCreate()
    {
        helpType = HelpType.StarMap;
    }

    private void SetRootPosX(float x)
    {
        // Only x changes and is clamped to [-200, 200]; for example, x = 250 becomes 200 and y and
        // z keep their values.
        _universeRootPos = _universeRoot.localPosition;
        _universeRootPos.x = Mathf.Max(-200, System.Math.Min(200, x));
        _universeRoot.localPosition = _universeRootPos;
    }

    /// <summary>
    /// Entry does not happen here; the tap only highlights and remembers the area, and the mouse
    /// release in OnTouchUp enters it.
    /// </summary>
    public void ClickArea(int areaIndex)
    {
        if (_freezeClick)
        {
            return;
        }
        ShowHighLight(areaIndex);
        _clickAreaIndex = areaIndex;
    }

    private void ShowHighLight(int areaIndex)
    {
        // Lights the chosen item and shuts all the others; ShutDown leaves alone any item that has
        // a time text.
        SetItem(areaIndex, item => item.LigthOn(), item => item.ShutDown());
    }

    /// <summary>
    /// Does nothing when no area is selected. Otherwise the 0.2 s DOScaleX tween acts as a short
    /// delay before the callback and Close. DOKill before and after the tween stops an earlier
    /// tween from also completing.
    /// </summary>
    public void DoEnterArea()
    {
        if (_clickAreaIndex > 0)
        {
            //特殊针对2108回调处理 
            if (_clickAreaIndex == Cfg.Activity2108.WorldPos)
            {
                // If the activity has no instance, the selection is cleared so a later release
                // will not retry it.
                if (ActInfo_2108.Instance == null)
                {
                    _clickAreaIndex = -1;
                    Alert.Ok(Lang.Get("活动尚未开启"));
                    return;
                }

                if (ActInfo_2108.Instance.HaveCreatedCopyBase()) //已经建造过
                {
                    cuh.transform.DOKill();
                    cuh.transform.DOScaleX(1, 0.2f).OnComplete(() =>
                    {
                        cuh.transform.DOKill();
                        if (_enterAreaCallback != null)
                        {
                            _enterAreaCallback.Invoke(_clickAreaIndex);
                            _clickAreaIndex = -1;
                        }
                        Close();
                    });
                    return;
                }
                else
                {
                    //判断是否有联盟  
                    if (!Singleton<LeagueInfo>.Instance.IsInLeague())
                    {
                        Alert.Ok(Lang.Get("加入联盟后才能参与环形废墟争夺战"));
                        _clickAreaIndex = -1;
                        return;
                    }

                    //弹窗选择编制化舰队
                    var casheIndex = _clickAreaIndex;
                    _clickAreaIndex = -1;
                    var dialog = DialogManager.Show<_D_Act2108SelectCopyFleet>();
                    dialog.OnShow(() =>
                    {
                        cuh.transform.DOKill();
                        cuh.transform.DOScaleX(1, 0.2f).OnComplete(() =>
                        {
                            cuh.transform.DOKill();
                            _enterAreaCallback?.Invoke(casheIndex);

                            Close();
                        });
                    });
                }
                return;
            }
            // _clickAreaIndex is read when the tween completes, not now. There is no null check on
            // the callback here.
            cuh.transform.DOKill();
            cuh.transform.DOScaleX(1, 0.2f).OnComplete(() =>
            {
                cuh.transform.DOKill();
                _enterAreaCallback.Invoke(_clickAreaIndex);
                Close();
            });
        }
    }

    /// <summary>
    /// Applies doAction to the item whose key equals index and the optional doOthers to the rest.
    /// Index -1 matches no key, which OnShow uses to apply SetClose to every item.
    /// </summary>
    private void SetItem(int index, Action<_AreaItem> doAction, Action<_AreaItem> doOthers)
    {
        foreach (var item in _areaList)
        {
            if (item.Key == index)
            {
                doAction.Invoke(item.Value);
            }
            else
            {
                if (doOthers != null)
                {
                    doOthers.Invoke(item.Value);
                }
            }
        }
    }

    /// <summary>
    /// Same as the overload above, but membership is tested with List.Contains.
    /// </summary>
    private void SetItem(List<int> index, Action<_AreaItem> doAction, Action<_AreaItem> doOthers)
    {
        foreach (var item in _areaList)
        {
            if (index.Contains(item.Key))
            {
                doAction.Invoke(item.Value);
            }
            else
            {
                if (doOthers != null)
                {
                    doOthers.Invoke(item.Value);
                }
            }
        }
    }

    /// <summary>
    /// Order: reset state, close every item, pan to and highlight areaIndex if it exists, send the
    /// state request and then handle the activity area. The reply handler runs whenever the reply
    /// arrives and repaints items it covers.
    /// </summary>
    public void OnShow(Action<int> areaEnterCallback, int areaIndex, bool wormHole = false)
    {
        _wormHoleObj.SetActive(wormHole);
        this._isWormHole = wormHole;
        _clickAreaIndex = -1;
        _universeRoot.localPosition = _universeRootDefaultPos;
        _enterAreaCallback = areaEnterCallback;
        SetItem(-1, item => { }, item => item.SetClose());
        if (_areaList.ContainsKey(areaIndex))
        {
            // The negated x brings the area toward the centre; an area at x = 150 puts the root at
            // -150, within the clamp.
            SetRootPosX(- _areaList[areaIndex].gameObject.transform.localPosition.x);
            if (SingleClick)
            {
                ShowHighLight(areaIndex);
            }
            else
            {
                ClickArea(areaIndex);
            }
        }

        // The reply is comma-separated integers. For example, "3,1,7,2" makes area 3 active and
        // locked and area 7 active and unlocked. Other statuses leave an item closed. A
        // non-numeric piece makes int.Parse throw, and an odd trailing value is skipped by Count /
        // 2.
        Rpc.Send<string>("getViewMapPos", null, data =>
        {
            dataList.Clear();
            areaStates.Clear();
            foreach (string areaInfo in data.Split(','))
            {
                dataList.Add(int.Parse(areaInfo));
            }

            JDDebug.Dump(dataList, "getViewMapPos");
            for (int i = 0; i < dataList.Count / 2; i++)
            {
                int areaId = dataList[i * 2];
                int status = dataList[i * 2 + 1];
                areaStates.Add(areaId, status);
                switch (status)
                {
                    case 1:
                        {
                            _areaList[areaId].SetActive();
                            _areaList[areaId].SetLock(true);
                        }
                        break;
                    case 2:
                        {
                            _areaList[areaId].SetActive();
                            _areaList[areaId].SetLock(false);
                        }
                        break;

                }
            }
            // Maps each area to the base types in it: the main base at the player's area plus
            // every moon whose position is above 0. Two types in one area make SetPoint show both
            // icons.
            int playerPosIndex = WorldPosition.GetPlayerAreaIndex();
            Dictionary<int, List<BaseType>> closeIndex = new Dictionary<int, List<BaseType>>();
            closeIndex.Add(playerPosIndex, new List<BaseType>() { BaseType.MainBase });
            foreach (var item in Uinfo.Instance.Moon.MoonList)
            {
                if (item.Value > 0)
                {
                    int index = WorldPositionCul.GetAreaIndex(item.Value);
                    if (!closeIndex.ContainsKey(index))
                    {
                        closeIndex.Add(index, new List<BaseType>());
                    }
                    closeIndex[index].Add(item.Key);
                }
            }
            foreach (KeyValuePair<int, _AreaItem> dict in _areaList)
            {
                if (closeIndex.ContainsKey(dict.Key))
                {
                    dict.Value.SetPoint(closeIndex[dict.Key]);
                }
                else if (dict.Key == Cfg.Activity2108.WorldPos)
                {
                    dict.Value.SetPoint(new List<BaseType>() { BaseType.CopyBase });
                }
                else
                {
                    dict.Value.SetPoint();
                }

                // The wormhole marker is set or cleared for every item on each reply.
                if (Singleton<WormHoleInfo>.Instance.CheckExistWormHoleThisArea(dict.Key, 2))
                {
                    dict.Value.SetWormHolePoint(true);
                }
                else
                {
                    dict.Value.SetWormHolePoint(false);
                }
            }
        }, null);

        //2108激活战区
        var isCurr2108Activity = Deal2108Area();
        if (!_isWormHole && isCurr2108Activity)
        {
            // casheIndex takes _clickAreaIndex as it is now; with SingleClick true, OnShow only
            // highlighted, so it still holds the -1 set above.
            if (Singleton<LeagueInfo>.Instance.IsInLeague() && ActInfo_2108.Instance.SelectTeamIds.Count == 0) //判断是否有联盟 且 编制化组合为0
            {
                //弹窗选择编制化舰队
                var casheIndex = _clickAreaIndex;
                _clickAreaIndex = -1;
                var dialog = DialogManager.Show<_D_Act2108SelectCopyFleet>();
                dialog.OnShow(() =>
                {
                    cuh.transform.DOKill();
                    cuh.transform.DOScaleX(1, 0.2f).OnComplete(() =>
                    {
                        cuh.transform.DOKill();
                        _enterAreaCallback?.Invoke(casheIndex);

                        Close();
                    });
                });
            }
        }
    }

    /// <summary>
    /// 2108中心区域点亮
    /// </summary>
    /// <returns></returns>
    bool Deal2108Area()
    {
        // Returns true while the activity runs. The handler is removed first so that repeated
        // OnShow calls never subscribe it twice, and it is added back only in the running branch.
        int area2108PosIndex = Cfg.Activity2108.WorldPos;
        //先删除倒计时监听
        TimeManager.Instance.TimePassSecond -= Refresh2108AreaText;
        ActInfo_2108 activityIn = ActInfo_2108.Instance;
        if (activityIn != null && activityIn.IsDuration()) //活动开启中
        {
            _areaList[area2108PosIndex].gameObject.SetActive(true);
            _areaList[area2108PosIndex].SetActive();
            _areaList[area2108PosIndex].SetLock(false);
            Refresh2108AreaText(0);  //更新中心区域剩余时间
            //中心区域增加虫洞显示 
            _areaList[area2108PosIndex].SetWormHolePoint(Singleton<WormHoleInfo>.Instance.CheckExistWormHoleThisArea(area2108PosIndex, 2));
            TimeManager.Instance.TimePassSecond += Refresh2108AreaText; //注册监听倒计时
            return true;
        }
        else
        {
            //隐藏中心区域
            _areaList[area2108PosIndex].gameObject.SetActive(false);
            return false;
        }
    }

    void Refresh2108AreaText(long currentTime)
    {
        if (ActInfo_2108.Instance == null)
        {
            return;
        }

        long timeLeft = ActInfo_2108.Instance.LeftTime;
        // The text stops updating once the time runs out or the dialog object is inactive; the
        // last text stays.
        if (timeLeft <= 0 || !gameObject.activeSelf)
        {
            return;
        }

        // LeftTime is cast to int seconds. Example: 90061 gives 1 day, 1 hour, 1 minute and 1
        // second.
        var leftTimeSpan = new TimeSpan(0, 0, (int)(timeLeft));
        if (leftTimeSpan.Days >= 0)
        {
            string timeText = Lang.Get("{0}天{1}时{2}分{3}秒后关闭", leftTimeSpan.Days, leftTimeSpan.Hours, leftTimeSpan.Minutes, leftTimeSpan.Seconds);
            _areaList[Cfg.Activity2108.WorldPos].RefreshAreaTimeText(timeText);
        }
    }

    protected override void OnClose()
    {
        // Clears the callback and flags so the next OnShow starts fresh; the countdown handler
        // stays subscribed until Deal2108Area runs again.
        base.OnClose();
        _enterAreaCallback = null;
        this._isWormHole = false;
        this.FreezeMouseClick = false;
    }

    #region AreaItem
    /// <summary>
    /// Wraps one area button's child widgets and switches them between the closed ("unknown area")
    /// state and the active state, plus the highlight, lock and marker states.
    /// </summary>
    private class _AreaItem
    {
        private Transform transform;
        private Image _highLight;
        /// <summary>
        /// Highlight colour for the activity area, used instead of white.
        /// </summary>
        private readonly Color _act2108AreaColor = new Color(0.263f, 0.09f, 0.494f, 0.3f);
        private Text _name;
        private Button _button;
        private Image _star;
        private Image _line;
        private int _index;
        private Image _point;
        private Image _point2;
        private Image _point3WormHole;
        private Image _lock;
        private Text _txtNull;
        private Image _extraLight;
        /// <summary>
        /// 活动2108区域对应区域的显示文本
        /// </summary>
        private Text _timeText;

        /// <summary>
        /// Transparent white hides the highlight image without disabling it.
        /// </summary>
        private Color _shutDownColor = new Color(1, 1, 1, 0);
        public GameObject gameObject => transform == null ? null : transform.gameObject;

        public void SetLock(bool x)
        {
            _lock.gameObject.SetActive(x);
        }

        /// <summary>
        /// Null hides both markers. Two types show both markers with their own icons. Otherwise
        /// only the first element counts: _point2 shows unless it is None, and _point shows only
        /// for MainBase, both with the same icon. For example, [Moon1] shows only _point2. An empty
        /// list throws on type[0].
        /// </summary>
        public void SetPoint(List<BaseType> type = null)
        {
            if (type == null)
            {
                _point.gameObject.SetActive(false);
                _point2.gameObject.SetActive(false);
                return;
            }

            if (type.Count == 2)
            {
                _point.gameObject.SetActive(true);
                _point2.gameObject.SetActive(true);
                _point.sprite = JDResources.Load<Sprite>(GetBaseIcon_str(type[0]));
                _point2.sprite = JDResources.Load<Sprite>(GetBaseIcon_str(type[1]));
                return;
            }

            _point2.gameObject.SetActive(type[0] != BaseType.None);
            _point.gameObject.SetActive(type[0] == BaseType.MainBase);
            _point.sprite = JDResources.Load<Sprite>(GetBaseIcon_str(type[0]));
            _point2.sprite = JDResources.Load<Sprite>(GetBaseIcon_str(type[0]));
        }

        private static string GetBaseIcon_str(BaseType type)
        {
            // MainBase, None and any unlisted type fall to the default icon.
            switch (type)
            {
                case BaseType.Moon1:
                    return "World/icon_340";
                case BaseType.Moon2:
                    return "World/icon_339";
                case BaseType.DeadStar:
                    return "World/icon_338";
                case BaseType.CopyBase:
                    return "World/icon_340";
                default:
                    return "World/icon_337";
            }
        }

        /// <summary>
        /// Finds the child widgets by name, sizes the three marker images to 48×48 and starts
        /// unlocked, with _point hidden and the closed label hidden. The activity area starts lit
        /// and the rest start shut.
        /// </summary>
        public _AreaItem(ObjectGroup tsm, int index, Action<int> callback, Action<string> callbackDeny)
        {
            this._index = index;
            transform = tsm.transform;
            _button = transform.GetComponent<Button>();
            _highLight = transform.GetComponent<Image>();
            _name = tsm.Get<Text>("name");
            _point = tsm.Get<Image>("Point");
            _point.rectTransform.sizeDelta = new Vector2(48, 48);
            _point2 = tsm.Get<Image>("Point2");
            _point2.rectTransform.sizeDelta = new Vector2(48, 48);
            _point3WormHole = tsm.Get<Image>("Point3WormHole");
            _point3WormHole.rectTransform.sizeDelta = new Vector2(48, 48);
            _lock = tsm.Get<Image>("Lock");
            _txtNull = tsm.Get<Text>("_nameNull");
            _extraLight = tsm.Get<Image>("_extraLight");
            _star = tsm.Get<Image>("StarSystem");
            _line = tsm.Get<Image>("Line");
            _timeText = tsm.Get<Text>("time");
            _txtNull.gameObject.SetActive(false);
            _txtNull.text = Lang.Get("未知区域");
            if (_extraLight != null)
            {
                _extraLight.gameObject.SetActive(false);
            }
            _point.gameObject.SetActive(false);
            _lock.gameObject.SetActive(false);
            _name.text = Cfg.CastleName.GetAreaName(index);
            _button.onClick.AddListener(() =>
            {
                // A visible closed label marks a closed area, and clicks on it are ignored.
                if (_txtNull.gameObject.activeSelf)
                {
                    return;
                }
                //处理活动环形废墟争夺战
                if (Cfg.Activity2108.WorldPos == index)
                {
                    var activity2108 = ActInfo_2108.Instance;
                    if (activity2108 == null || activity2108.IsDuration() == false)
                    {
                        MessageManager.Show(Lang.Get("环形废墟争夺战活动未开启"));
                        return;
                    }
                }

                callback(index);
            });

            if (index == Cfg.Activity2108.WorldPos)
            {
                LigthOn();
            }
            else
            {
                ShutDown();
            }
        }

        /// <summary>
        /// Activity area is tinted; others go full white.
        /// </summary>
        public void LigthOn()
        {
            //2108区域特殊处理
            if (Cfg.Activity2108.WorldPos == _index)
            {
                _highLight.color = _act2108AreaColor;
            }
            else
            {
                _highLight.color = Color.white;
            }
            if (_extraLight != null)
                _extraLight.gameObject.SetActive(true);
        }

        public void ShutDown()
        {
            // Uses Unity's object truth test: any item that has a "time" child never loses its
            // highlight.
            if (_timeText)  //环形废墟
            {
                return;
            }
            _highLight.color = _shutDownColor;
            if (_extraLight != null)
                _extraLight.gameObject.SetActive(false);
        }

        /// <summary>
        /// Items with a time text keep their highlight when closed; the others are shut down.
        /// </summary>
        public void SetClose()
        {
            _txtNull.gameObject.SetActive(true);
            _star.gameObject.SetActive(false);
            _name.gameObject.SetActive(false);
            _lock.gameObject.SetActive(false);
            if (_line != null)
                _line.gameObject.SetActive(false);
            if (_timeText != null)
                _timeText.gameObject.SetActive(false);
            else
                this.ShutDown();
        }

        /// <summary>
        /// Leaves the lock and highlight untouched; callers set the lock separately.
        /// </summary>
        public void SetActive()
        {
            _txtNull.gameObject.SetActive(false);
            _star.gameObject.SetActive(true);
            _name.gameObject.SetActive(true);
            if (_line != null)
                _line.gameObject.SetActive(true);
            if (_timeText != null)
                _timeText.gameObject.SetActive(true);
        }

        public void SetWormHolePoint(bool showOrHide)
        {
            _point3WormHole.gameObject.SetActive(showOrHide);
            if (!showOrHide)
            {
                return;
            }
            _point3WormHole.sprite = JDResources.Load<Sprite>("World/icon_340");
        }

        /// <summary>
        /// 刷新区域显示文本
        /// </summary>
        /// <param name="timeText"></param>
        public void RefreshAreaTimeText(string timeText)
        {
            if (_timeText == null) return;
            _timeText.text = timeText;
        }
    }
    #endregion 
}
