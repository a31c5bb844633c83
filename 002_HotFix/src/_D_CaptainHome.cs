/*
 * Builds and maintains the full-screen captain roster screen. OnCreate wires the three buttons and
 * subscribes to captain, item and unlock events, and each event refreshes only while this dialog
 * is shown. OnShow rebuilds the train counter, the roster list and the button states. It then
 * fixes the scroll content height one frame later and may open one captain's detail dialog
 * straight away. RefreshCaptainList fills the list in the order that GetCaptainData's comparator
 * produces. GetLeftCaptainId and GetRightCaptainId read that same built list, so they only see
 * what the last refresh added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class _D_CaptainHome : Dialog
{
    private ListView _captainList;
    private UnityEngine.UI.Button _btnFemaleCaptain;
    private GameObject _objFemaleCaptainRedPoint;

    private ContentSizeFitter _heightFitter;
    private RectTransform _rectContent;
    /// <summary>
    /// Extra pixels added to the content height after the fitter has sized it, which leaves blank
    /// space below the last item.
    /// </summary>
    private readonly int _blankHeight = 50;
    private Text _textTrainCount;
    private GameObject _effTrainCountText;

    private Button _btnFreeCaptain;
    private GameObject _objFreeCaptainRedPoint;
    private Button _captainGroupBtn;
    private GameObject _tipGo;

    /// <summary>
    /// Every path here is looked up under this dialog's transform, and both red points are children
    /// of their buttons. A path that does not match the prefab fails here, before OnCreate wires
    /// any listener.
    /// </summary>
    protected override void InitRef()
    {
        _captainList = ListView.Create<_CommanderItem>(transform.Find("Scroll View"));
         
        _btnFemaleCaptain = transform.Find<Button>("BtnToNvCaptain");
        _objFemaleCaptainRedPoint = _btnFemaleCaptain.transform.Find("RedPoint").gameObject;
        _heightFitter = transform.Find<ContentSizeFitter>("Scroll View/ContentAll/Content");
        _rectContent = _heightFitter.transform.GetComponent<RectTransform>();
        _textTrainCount = transform.Find<Text>("Text_leftTrainTime");
        _effTrainCountText = transform.Find("Text_leftTrainTime/PFB_re_mission_fin").gameObject;
        _captainGroupBtn = transform.Find<Button>("Banner/Button");
        _tipGo = transform.Find<GameObject>("Banner/Button/Icon");
        _btnFreeCaptain = transform.Find<Button>("BtnFreeCaptain");
        _objFreeCaptainRedPoint = _btnFreeCaptain.transform.Find("RedPoint").gameObject;
    }

    public override bool IsFullScreen() { return true; }


    protected override void OnCreate()
    {
        helpType = HelpType.CaptainHome;

        // The level gate uses the IconOpen user_lv for this icon tag, which is a separate
        // threshold from the FuncAttr one that SetFemaleCaptainOpen uses to show the button.
        _btnFemaleCaptain.onClick.AddListener(() => {
            int needLv = Cfg.IconOpen.GetData(IconTag.ButtonNvCaptain).user_lv;
            if (Singleton<PlayerInfo>.Instance.Info.ulevel < needLv)
            {
                MessageManager.Show(Lang.Get("指挥官等级{0}级开启AI女舰长", needLv));
                return;
            }
            DialogManager.Show<_D_FemaleCaptGet>().OnShow(false);
        });

        _captainGroupBtn.onClick.AddListener(() => {
            DialogManager.Show<_D_CaptainGroup>().OnShow();
        });

        _btnFreeCaptain.onClick.AddListener(() => {
            DialogManager.Show<_D_CaptainRecruit>().OnShow(0);
        });

        AddEvent(EventCenter.Instance.UpgradeCaptainQua, (int cid) =>
        {
            if (DialogManager.IsDialogShown<_D_CaptainHome>())
            {
                RefreshCaptainList();
            }
        });

        // Item counts decide list membership, because a captain that is not owned is still listed
        // when its patch item count is above zero. An item change can therefore add or remove
        // rows.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, () =>
        {
            if (DialogManager.IsDialogShown<_D_CaptainHome>())
            {
                RefreshCaptainList();
            }
        });

        // Unlocking a captain runs the whole OnShow rather than only the list refresh. The scroll
        // is reset to the top and the training-mark check runs again.
        AddEvent(EventCenter.Instance.UnlockCaptain, (int cid) =>
        {
            if (DialogManager.IsDialogShown<_D_CaptainHome>())
            {
                OnShow();
            }
        });

        AddEvent(EventCenter.Instance.CaptCatchedStatusChange, () =>
        {
            if (DialogManager.IsDialogShown<_D_CaptainHome>())
                RefreshCaptainList();
        });

        AddEvent(EventCenter.Instance.CaptainTrainCountRefresh, () =>
        {
            if (DialogManager.IsDialogShown<_D_CaptainHome>())
                RefreshTrainCount();
        });

        AddEvent(EventCenter.Instance.CaptatinLvUp, (int cid, int lv) =>
        {
            if (DialogManager.IsDialogShown<_D_CaptainHome>())
                RefreshCaptainList();
        });

        AddEvent(EventCenter.Instance.CaptatinMatchChange, () =>
        {
            if (DialogManager.IsDialogShown<_D_CaptainHome>())
            {
                RefreshCaptainList();
            }
        });

        AddEvent(EventCenter.Instance.FemaleCaptUpdate, RefreshFemaleCaptainBtnRedPoint);
        AddEvent(EventCenter.Instance.CaptainGroupUpdate, SetCaptainGroup);

        AddEvent(EventCenter.Instance.OnIconUnlock, (int unlockId) => {
            if (unlockId == IconTag.ButtonCaptain)
            {
                RefreshFreeCaptainBtn();
            }
        });
    }

    /// <summary>
    /// The order matters here. The fitter is enabled before the list is rebuilt so that it can size
    /// the content to the new rows during this frame.
    /// </summary>
    public void OnShow()
    {
        RefreshTrainCount();
        _heightFitter.enabled = true;
        RefreshCaptainList();
        SetFemaleCaptainOpen();
        SetCaptainGroup();
        RefreshFreeCaptainBtn();
        // One frame later the fitter is turned off, so it cannot overwrite the manual height, and
        // 50 is added to it. For example, a fitted height of 800 becomes 850, and the view then
        // scrolls to the top.
        _Scheduler.Instance.PerformInNextFrame(() =>
        {
            _heightFitter.enabled = false;
            _rectContent.sizeDelta = new Vector2(_rectContent.sizeDelta.x, _rectContent.sizeDelta.y + _blankHeight);
            _captainList.ScrollRect.verticalNormalizedPosition = 1;
        });


        // When a training mark exists, the first listed captain that the mark accepts has its
        // detail dialog opened, exactly as if it were clicked. With no mark, nothing more happens.
        var mark = SingletonMark<M_TrainCaptain>.TryGetMark();
        if (mark == null) return;
        var items = _captainList._listItems;
        for (int i = 0, cnt = items.Count; i < cnt; i++)
        {
            var item = (_CommanderItem)items[i];
            if (mark.CheckItem(item.Cid))
            {
                OnCaptainItemClick(item);
                break;
            }
        }
    }

    void SetCaptainGroup()
    {
        _tipGo.SetActive(Singleton<CaptainGroupInfo>.Instance.IsAcailable());
    }

    /// <summary>
    /// On reshow only the blank padding is added again, one frame later. The fitter is not
    /// re-enabled and the list is not rebuilt first.
    /// </summary>
    public override void Reshow()
    {
        _Scheduler.Instance.PerformInNextFrame(() =>
        {
            _heightFitter.enabled = false;
            _rectContent.sizeDelta = new Vector2(_rectContent.sizeDelta.x, _rectContent.sizeDelta.y + _blankHeight);
        });
    }

    /// <summary>
    /// Rows are added in sorted config order for every captain that is owned or has at least one
    /// patch item. An owned captain gets its P_Captain record and an unowned one gets null.
    /// </summary>
    private void RefreshCaptainList()
    {
        _captainList.Clear();
        Dictionary<int, P_Captain> haveCaptainMap = MainContext.GetModule<CaptainInfo>().CaptainDic;

        var captainData = GetCaptainData();
        for(int i = 0, cnt = captainData.Count; i < cnt; ++i)
        {
            int cid = captainData[i].id;
            if(haveCaptainMap.ContainsKey(cid)
                || Uinfo.Instance.Bag.GetItemCount(Cfg.Captain.GetCaptainPatchId(cid)) > 0)
            {
                _captainList.AddItem<_CommanderItem>().Refresh(cid, haveCaptainMap.ContainsKey(cid) ? haveCaptainMap[cid] : null, OnCaptainItemClick);
            }
        }
    }

    void OnCaptainItemClick(_CommanderItem item)
    {
        DialogManager.Show<_D_Captain>().OnShow(item.Cid);
    }

    /// <summary>
    /// Returns every configured captain, sorted. Owned captains come first, and among those,
    /// captains whose ship is found come before captains whose ship is not. Captains on two found
    /// ships are ordered by a slot rank, then by capture status, then by quality from high to low.
    /// Captain id breaks any remaining tie in ascending order, and it is the only key used for a
    /// pair that includes an unowned captain.
    /// </summary>
    private List<cfg_captain> GetCaptainData()
    {
        var captainDic = MainContext.GetModule<CaptainInfo>().CaptainDic;
        List<cfg_captain> data = Cfg.Captain.GetAllCaptain().Values.ToList();
        // Used as the offset for the normal team position and as the base of the mine and shield
        // ranks on the t2 side, where 3*2+1=7 and 3*2+2=8. These equal the literals 7 and 8 on the
        // t1 side, so both sides rank the same way.
        int maxFleetCountInBase = 3;
        data.Sort((t1, t2) =>
        {
            bool t1_have = captainDic.ContainsKey(t1.id);
            bool t2_have = captainDic.ContainsKey(t2.id);
            if (t1_have && !t2_have)
                return -1;

            if (!t1_have && t2_have)
                return 1;

            if (captainDic.ContainsKey(t1.id) && captainDic.ContainsKey(t2.id))
            {
                int t1_shipId = captainDic[t1.id].ship_id;
                int t2_shipId = captainDic[t2.id].ship_id;

                P_ShipInfo info1 = ShipYardInfo.Instance.FindShip(t1_shipId);
                P_ShipInfo info2 = ShipYardInfo.Instance.FindShip(t2_shipId);

                if (info1 != null && info2 == null)
                    return -1;

                if (info1 == null && info2 != null)
                    return 1;

                bool have_t1 = info1 != null;
                bool have_t2 = info2 != null;

                if (have_t1 && have_t2)
                {
                    // A lower rank sorts first. Idle gets 4000, mine gets 7 and shield gets 8. A
                    // LockPosition team ranks by its seq, a NormalTeamPos team by seq+3 (seq 2
                    // gives 5), and any other pos by seq+pos.
                    int value_t1 = info1.team_id;
                    int value_t2 = info2.team_id;
                    if (info1.IsIdle)
                    {
                        value_t1 = 4000;
                    }
                    else if (info1.IsMine)
                    {
                        value_t1 = 7;
                    }
                    else if (info1.IsShield)
                    {
                        value_t1 = 8;
                    }
                    else
                    {
                        P_ShipTeamInfo t1_team = ShipYardInfo.Instance.GetTeamInfoByTeamId(info1.team_id);
                        switch (t1_team.pos)
                        {
                            case (int)EnumTeamPosition.LockPosition:
                                value_t1 = t1_team.team_seq;
                                break;
                            case (int)EnumTeamPosition.NormalTeamPos:
                                value_t1 = t1_team.team_seq + maxFleetCountInBase;
                                break;
                            default:
                                value_t1 = t1_team.team_seq + t1_team.pos;
                                break;
                        }
                    }

                    if (info2.IsIdle)
                    {
                        value_t2 = 4000;
                    }
                    else if (info2.IsMine)
                    {
                        value_t2 = maxFleetCountInBase * 2 + 1;
                    }
                    else if (info2.IsShield)
                    {
                        value_t2 = maxFleetCountInBase * 2 + 2;
                    }
                    else
                    {
                        P_ShipTeamInfo t2_team = ShipYardInfo.Instance.GetTeamInfoByTeamId(info2.team_id);
                        switch (t2_team.pos)
                        {
                            case (int)EnumTeamPosition.LockPosition:
                                value_t2 = t2_team.team_seq;
                                break;
                            case (int)EnumTeamPosition.NormalTeamPos:
                                value_t2 = t2_team.team_seq + maxFleetCountInBase;
                                break;
                            default:
                                value_t2 = t2_team.team_seq + t2_team.pos;
                                break;
                        }
                    }

                    if(value_t1 != value_t2)
                    {
                        return value_t1 < value_t2 ? -1 : 1;
                    }
                }

                // The capture status only decides the order when both ships were found, the
                // statuses differ and one of them is 0. The captain with the nonzero status comes
                // first. Two different nonzero statuses fall through to quality.
                int captureStatus_t1 = captainDic[t1.id].capture_info.status;
                int captureStatus_t2 = captainDic[t2.id].capture_info.status;

                if (info1 != null && info2 != null)
                {
                    if (captureStatus_t1 != captureStatus_t2)
                    {
                        if (captureStatus_t1 == 0 || captureStatus_t2 == 0)
                        {
                            return captureStatus_t1 > 0 ? -1 : 1;
                        }
                    }
                }

                int qua_t1 = captainDic[t1.id].qua;
                int qua_t2 = captainDic[t2.id].qua;
                if(qua_t1 != qua_t2)
                {
                    return qua_t1 > qua_t2 ? -1 : 1;
                }
            }
            return t1.id < t2.id ? -1 : (t1.id > t2.id ? 1 : 0);
        });

        return data;
    }

    private void SetFemaleCaptainOpen()
    {
        // The button shows only when the female captain function is open and the player level is
        // at least the configured value. Its red point is refreshed only while the button is
        // active.
        int unlockLv = Cfg.FuncAttr.GetIntAttrByName("female_capt_btnlv");
        int lv = Singleton<PlayerInfo>.Instance.Info.ulevel;

        //开启功能，等级达标
        if (Singleton<FemaleCaptainInfo>.Instance.OpenFunc() && lv >= unlockLv)
        {
            _btnFemaleCaptain.gameObject.SetActive(true);
        }
        else
        {
            _btnFemaleCaptain.gameObject.SetActive(false);
        }

        if (_btnFemaleCaptain.gameObject.activeSelf)
            RefreshFemaleCaptainBtnRedPoint();
    }


    private void RefreshTrainCount()
    {
        int curCount = Singleton<CaptainInfo>.Instance.TrainInfo.sync_training.count;
        int maxCount = Singleton<CaptainInfo>.Instance.MaxFreeSyncTraningCount;
        _textTrainCount.text = Lang.Get("同步训练免费次数：{0}/{1}", curCount, maxCount);
        // The finish effect appears once the count reaches or passes the maximum, for example at
        // 3/3.
        _effTrainCountText.SetActive(curCount >= maxCount);
    }


    /// <summary>
    /// Finds cid in the current rows and returns the previous row's Cid, wrapping from the first
    /// row to the last. A single row returns its own Cid, and a cid that is not in the list, or an
    /// empty list, gives 0.
    /// </summary>
    public int GetLeftCaptainId(int cid)
    {
        for (int i = 0, cnt = _captainList._listItems.Count; i < cnt; ++i)
        {
            var item = _captainList._listItems[i];
            if (((_CommanderItem)item).Cid == cid)
            {
                if (i == 0)
                    return ((_CommanderItem)_captainList._listItems[cnt - 1]).Cid;
                return ((_CommanderItem)_captainList._listItems[i - 1]).Cid;
            }
        }
        return 0;
    }

    /// <summary>
    /// Mirrors GetLeftCaptainId, going forward and wrapping from the last row to the first. It
    /// returns 0 when cid is not listed.
    /// </summary>
    public int GetRightCaptainId(int cid)
    {
        for (int i = 0, cnt = _captainList._listItems.Count; i < cnt; ++i)
        {
            var item = _captainList._listItems[i];
            if (((_CommanderItem)item).Cid == cid)
            {
                if (i == cnt - 1)
                    return ((_CommanderItem)_captainList._listItems[0]).Cid;
                return ((_CommanderItem)_captainList._listItems[i + 1]).Cid;
            }
        }
        return 0;
    }

    public void RefreshFemaleCaptainBtnRedPoint()
    {
        _objFemaleCaptainRedPoint.SetActive(Singleton<FemaleCaptainInfo>.Instance.CanFreeCharge());
    }
    /// <summary>
    /// When a free captain can be claimed, the button and its red point are both shown. Otherwise
    /// the red point is hidden, and the button is hidden only once every free captain has been got.
    /// In other cases the button keeps whatever visibility it already had.
    /// </summary>
    private void RefreshFreeCaptainBtn()
    {
        if (CaptainInfo.Instance.HaveFreeCaptainToGet() > 0)
        {
            _btnFreeCaptain.gameObject.SetActive(true);
            _objFreeCaptainRedPoint.SetActive(true);
        }
        else
        {
            _objFreeCaptainRedPoint.SetActive(false);
            if (CaptainInfo.Instance.IsAllFreeCaptainGot())
            {
                _btnFreeCaptain.gameObject.SetActive(false);
            }
        }
    }
}
