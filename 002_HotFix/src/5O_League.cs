/*
 * Builds the tabs of the league official window: an approval tab for join applications, a member
 * tab with kick buttons, and an official-posts tab that fills fixed slots by chief rank. Each tab
 * reads data from the LeagueInfo singleton and rebuilds its view in OnShow. Each tab also
 * refreshes on EventCenter events, but only while _D_Top_Country_Official is shown.
 * _OfficialAppointItem wraps one fixed slot and switches it between an occupied look and an empty
 * look. _OfficialAppointItem2 is a list row whose button confirms an appointment and sends it to
 * LeagueInfo.AppointChief. Authority checks compare values from LeagueInfo through
 * Cfg.ChiefRights.IsChiefEnough.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
/// <summary>
/// Wraps one slot transform found by path; it is built by hand with a Transform rather than by a
/// ListView. It keeps the member and chief last passed to Refresh so its click handlers can use
/// them.
/// </summary>
public class _OfficialAppointItem : BindTransform
{
    private GameObject _busyObj;
    private Image _head;
    private Text _name;
    private Text _lv;
    private Button _repealBtn;
    private GameObject _freeObj;
    private Button _addBtn;
    private P_LeagueMember _info;
    private int _chief = 0;
    public _OfficialAppointItem(Transform trans):base(trans)
    {
        _busyObj = transform.Find("Busy").gameObject;
        _head = transform.Find("Busy/Img_head").GetComponent<Image>();
        _name = transform.Find("Busy/Text_name").GetComponent<Text>();
        _lv = transform.Find("Busy/Text_lv").GetComponent<Text>();
        // The head image also serves as the button, so clicking an occupied slot opens the
        // player's details rather than removing them from the post.
        _repealBtn = transform.Find("Busy/Img_head").GetComponent<Button>();

        _freeObj = transform.Find("Free").gameObject;
        _addBtn = transform.Find("Free/Btn_add").GetComponent<Button>();
        _repealBtn.onClick.AddListener(RepealClick);
        _addBtn.onClick.AddListener(AppointClick);
    }
    /// <summary>
    /// 没有这个职位时 传null
    /// </summary>
    public void Refresh(P_LeagueMember info,int chief)
    {
        _info = info;
        _chief = chief;
        // The slot shows as empty both for null and for a member whose uchief differs from this
        // slot's chief, so a stale member is never drawn in the wrong post.
        if (_info ==null||_info.uchief!=chief)
        {
            _busyObj.SetActive(false);
            _freeObj.SetActive(true);

        }
        else 
        {
            _busyObj.SetActive(true);
            _freeObj.SetActive(false);
            _head.sprite = Cfg.Role.GetHeadIcon(info.uphoto);
            _lv.text = string.Format(Lang.Get("Lv.{0}"), info.ulevel);
            _name.text = info.uname;
        }
        // The add button is shown only when the viewer's appoint authority covers this slot's
        // chief. This check runs for occupied slots too, even though the button sits under the
        // Free object.
        if (!Cfg.ChiefRights.IsChiefEnough(Singleton<LeagueInfo>.Instance.GetAppointAuthority(), _chief))
        {
            _addBtn.gameObject.SetActive(false);
        }
        else
        {
            _addBtn.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Only the head button under Busy calls this, and Busy is active only when _info is non-null.
    /// Builds a P_Chat from the member, puts the league id into ustate, and opens the player info
    /// dialog in its official mode.
    /// </summary>
    void RepealClick()
    {
        //弹出详细信息
        DialogManager.Show<_D_CheckPlayerInfo>().OnShowOfficial(new P_Chat
        {
            uname = _info.uname,
            uid = _info.uid,
            ustate = Singleton<LeagueInfo>.Instance.Info.id,
            ulevel = _info.ulevel,
            uchief = _info.uchief
        });
    }
    /// <summary>
    /// Checks authority again at click time and shows a message instead of opening the dialog.
    /// Otherwise it opens _D_AppointPos for this slot's chief so a member can be picked.
    /// </summary>
    void AppointClick()
    {
        if (!Cfg.ChiefRights.IsChiefEnough(Singleton<LeagueInfo>.Instance.GetAppointAuthority(), _chief))
        {
            MessageManager.Show(Lang.Get("当前权限不能任命该官职"));
            return;
        }
        DialogManager.Show<_D_AppointPos>().OnShow(_chief);
    }
}
/// <summary>
/// 综合职权任命
/// </summary>
public class _OfficialAppointItem2 : ListItem
{
    private Text _chief;
    private Text _name;
    private Text _lv;
    private Text _power;
    private Button _appointBtn;
    P_LeagueMember _info;
    /// <summary>
    /// The post the member would receive; Refresh sets it, and AppointClick sends it together with
    /// the member's current uchief.
    /// </summary>
    int _newChief;
    public override void OnCreate()
    {
        _chief = transform.Find("Text_uchief").GetComponent<Text>();
        _name = transform.Find("Text_name").GetComponent<Text>();
        _lv = transform.Find("Text_lv").GetComponent<Text>();
        _power = transform.Find("Text_power").GetComponent<Text>();
        _appointBtn = transform.Find("Btn").GetComponent<Button>();
        _appointBtn.onClick.AddListener(AppointClick);
    }
    public void Refresh(P_LeagueMember info,int newChief)
    {
        _info = info;
        _newChief = newChief;
        _name.text = info.uname;
        _lv.text = string.Format(Lang.Get("Lv.{0}"), info.ulevel);
        // Constans.ChiefName is indexed directly by uchief, so uchief must be a valid index into
        // that table.
        _chief.text = Constans.ChiefName[info.uchief];
        _power.text = info.upower_history.ToString();
    }
    void AppointClick()
    {
       // d is declared before Alert.YesNo so the yes lambda can capture it and close its own
       // alert.
       _AlertYesNo d = null;
       // Confirming calls AppointChief with no callback, then closes both the alert and the
       // _D_AppointPos dialog; the back callback only closes the alert.
       d = Alert.YesNo(Lang.Get("是否确认任命"),"is_craet", () => {
            Singleton<LeagueInfo>.Instance.AppointChief(_info.uid, _info.uchief, _newChief, null);
            d.Close();
            DialogManager.CloseDialog<_D_AppointPos>();
        });
        d.SetBackCallBack(() => 
        {
            d.Close();
        });
    }
}
/// <summary>
/// 审批
/// </summary>
public class _OfficialTabApproval : TabViewBase
{
    private ListView _applicationList;
    private Button _btnOpenApproval;
    private Button _btnCloseApproval;
    private GameObject _objApprovalTips;
    public override void OnCreate()
    {
        base.OnCreate();
        _applicationList = ListView.Create<_LeagueMemberItem>(transform.Find("Layout/ScrollView"));
        _btnOpenApproval = transform.FindButton("Layout/Tips/Auto/Btn_enable",true);
        _btnCloseApproval = transform.FindButton("Layout/Tips/Auto/Btn_disenable",true);
        _objApprovalTips = transform.Find("Layout/Tips").gameObject;
        // Both buttons send the wanted status to the server through SetApprovalStatus; their
        // visibility is set by RefreshApprovalBtn.
        _btnOpenApproval.onClick.AddListener(() =>
        {
            SetApprovalStatus(true);
        });
        _btnCloseApproval.onClick.AddListener(() =>
        {
            SetApprovalStatus(false);
        });
    }
    public override void InitEventListener()
    {
        base.InitEventListener();
        EventCenter.Instance.UpdateChief.AddListener(OnChiefChange);
    }
    public override void ClearEventListener()
    {
        base.ClearEventListener();
        EventCenter.Instance.UpdateChief.RemoveListener(OnChiefChange);
    }
    /// <summary>
    /// Shows the auto-approval toggle only to viewers with authority to change it, then requests
    /// the application list; RefreshList runs when the list arrives.
    /// </summary>
    public override void OnShow()
    {
        if (Singleton<LeagueInfo>.Instance.HaveSetApprovalStatusAuthority())
        {
            _objApprovalTips.SetActive(true);
            RefreshApprovalBtn();
        }
        else
        {
            _objApprovalTips.SetActive(false);
        }
        Singleton<LeagueInfo>.Instance.GetApprovalList(RefreshList);
    }
    void RefreshList(List<P_LeagueMember> memberInfos)
    {
        // Sorts the passed list in place, newest application first, by negating the apply_ts
        // comparison. E.g. for stamps 100 and 200 the comparison gives -1, negated to 1, so 200
        // comes first.
        memberInfos.Sort((l, r) =>
        {
            return -l.apply_ts.CompareTo(r.apply_ts);
        });
        _applicationList.Clear();
        for (int i = 0, imax = memberInfos.Count; i < imax; ++i)
        {
            _LeagueMemberItem item = _applicationList.AddItem<_LeagueMemberItem>();
            // itemInfo is a new local on each pass, so each row's yes and no callbacks capture
            // their own member uid.
            P_LeagueMember itemInfo = memberInfos[i];
            item.Refresh(itemInfo, true, true);
            item.SetYesBtnCallback(() => { AgreeApproval(itemInfo.uid); });
            item.SetNoBtnCallback(() => { RefuseApproval(itemInfo.uid); });
        }
    }
    /// <summary>
    /// Passed to LeagueInfo as the completion callback for agree and refuse. Removes the first row
    /// whose uid matches and returns at once, so the loop never continues over the changed list. If
    /// no row matches, nothing happens.
    /// </summary>
    void RemoveOperatedItem(int removeUid)
    {
        for (int i = 0, imax = _applicationList._listItems.Count; i < imax; ++i)
        {
            _LeagueMemberItem item = (_LeagueMemberItem)_applicationList._listItems[i];
            if (item.Info.uid == removeUid)
            {
                _applicationList.RemoveItem(item);
                return;
            }
        }
    }
    void RefreshApprovalBtn()
    {
        // Exactly one of the two buttons is visible: the enable button when the league's approve
        // flag is 0, the disable button otherwise.
        _btnOpenApproval.gameObject.SetActive(Singleton<LeagueInfo>.Instance.Info.approve == 0);
        _btnCloseApproval.gameObject.SetActive(!_btnOpenApproval.gameObject.activeSelf);
    }
    /// <summary>
    /// Checks approval authority locally and shows an alert instead of sending if it is missing. On
    /// success, the server call's callback removes the row by uid.
    /// </summary>
    void AgreeApproval(int id)
    {
        if (!Singleton<LeagueInfo>.Instance.HaveApprovalAuthority())
        {
            Alert.Ok(Lang.Get("只有拥有审批权限的玩家可以进行审批"),"League");
            return;
        }
        Singleton<LeagueInfo>.Instance.AgreeApproval(id, RemoveOperatedItem);
    }
    void RefuseApproval(int id)
    {
        if (!Singleton<LeagueInfo>.Instance.HaveApprovalAuthority())
        {
            Alert.Ok(Lang.Get("只有拥有审批权限的玩家可以进行审批"),"League");
            return;
        }
        Singleton<LeagueInfo>.Instance.RefuseApproval(id, RemoveOperatedItem);
    }
    /// <summary>
    /// Once the server confirms, the buttons are re-read from Info.approve; turning approval off
    /// also empties the visible application list.
    /// </summary>
    void SetApprovalStatus(bool approve)
    {
        Singleton<LeagueInfo>.Instance.SetLeagueApprovalStatus(approve, () =>
        {
            RefreshApprovalBtn();
            if (!approve)
            {
                _applicationList.Clear();
            }
        });
    }
    /// <summary>
    /// Ignores chief changes while the official dialog is hidden. It only hides the toggle area
    /// when authority is lost; the area is shown again only on the next OnShow.
    /// </summary>
    void OnChiefChange()
    {
        if (!DialogManager.IsDialogShown<_D_Top_Country_Official>())
        {
            return;
        }
        if (!Singleton<LeagueInfo>.Instance.HaveSetApprovalStatusAuthority())
        {
            _objApprovalTips.SetActive(false);
        }
    }
}

/// <summary>
/// 成员
/// </summary>
public class _OfficialTabMember : TabViewBase
{
    private ListView _memberList;
    private Text _textMemberCount;
    public override void OnCreate()
    {
        base.OnCreate();
        _memberList = ListView.Create<_LeagueMemberItem>(transform.Find("ScrollView"));
        _textMemberCount = transform.Find("Inf/Text").GetComponent<Text>();
    }

    public override void InitEventListener()
    {
        base.InitEventListener();
        EventCenter.Instance.UpdateLeagueMemberInfo.AddListener(OnUpdateLeagueMemberInfoEvent);
    }
    public override void ClearEventListener()
    {
        base.ClearEventListener();
        EventCenter.Instance.UpdateLeagueMemberInfo.RemoveListener(OnUpdateLeagueMemberInfoEvent);
    }
    void OnUpdateLeagueMemberInfoEvent()
    {
        if (!DialogManager.IsDialogShown<_D_Top_Country_Official>())
        {
            return;
        }
        Refresh();
    }
    public override void OnShow()
    {
        Refresh();
    }
    void Refresh()
    {
        // When the player is not in a league it returns early, so the previous rows stay in place.
        if (!Singleton<LeagueInfo>.Instance.IsInLeague())
        {
            return;
        }
        _memberList.Clear();
        List<P_LeagueMember> infoList = Singleton<LeagueInfo>.Instance.MemberInfoList;
        // Shows the member count against the maximum population for the league's level.
        _textMemberCount.text = Lang.Get("联盟总人数：<Color=#00ffccff>{0}</Color>/{1}", infoList.Count, Cfg.State.GetMaxPopulation(Singleton<LeagueInfo>.Instance.Info.lv));
        // Sorts LeagueInfo's shared MemberInfoList in place: members with logout_ts 0 first, then
        // by CompareChief on uchief, then by upower_history descending. E.g. two online members of
        // equal chief with 500 and 800 power put 800 first. The new order is also seen by other
        // readers of that list, such as the official tab.
        infoList.Sort((l, r) =>
        {
            if (l.logout_ts == 0 && r.logout_ts != 0)
                return -1;//已登录跑前面
            if (l.logout_ts != 0 && r.logout_ts == 0)
                return 1;
            int chiefComp = Cfg.ChiefRights.CompareChief(l.uchief, r.uchief);
            if (chiefComp != 0)
            {
                return chiefComp;
            }
            return -l.upower_history.CompareTo(r.upower_history);
        });
        // Fetched once before the loop; a row gets its remove button only when this authority is
        // enough for that member's uchief.
        int result = Singleton<LeagueInfo>.Instance.GetRemoveMemberAuthority();
        for (int i = 0, imax = infoList.Count; i < imax; ++i)
        {
            _LeagueMemberItem item = _memberList.AddItem<_LeagueMemberItem>();
            // A new local on each pass, so each remove callback captures its own member.
            P_LeagueMember memberInfo = infoList[i];
            bool showDelBtn = Cfg.ChiefRights.IsChiefEnough(result, memberInfo.uchief);
            if (showDelBtn)
            {
                item.Refresh(memberInfo, false, true);
                item.SetNoBtnCallback(() => { RemoveMember(memberInfo); });
            }
            else
            {
                item.Refresh(memberInfo, false, false);
            }
        }
    }
    /// <summary>
    /// Asks for confirmation, then closes the alert and sends the removal. A non-empty reply is
    /// shown as a translated error, and an empty or null reply as success. The list is not rebuilt
    /// here; the row stays until Refresh runs again, for example on UpdateLeagueMemberInfo.
    /// </summary>
    void RemoveMember(P_LeagueMember memberInfo)
    {
        _AlertYesNo alert = Alert.YesNo(Lang.Get("确定要把{0}踢出联盟吗？", memberInfo.uname),"League");
        alert.SetYesCallback(() =>
        {
            alert.Close();
            Singleton<LeagueInfo>.Instance.RemoveLeagueMember(memberInfo.uid, (data) =>
            {
                if (!string.IsNullOrEmpty(data))
                {
                    Alert.Ok(Lang.TranslateJsonString(data), "League");
                }
                else
                {
                    Alert.Ok(Lang.Get("已将{0}踢出联盟", memberInfo.uname), "League");
                }
            });
        });
    }
}

/// <summary>
/// 官职
/// </summary>
public class _OfficialTabOfficial : TabViewBase
{
    /// <summary>
    /// Slot wrappers: one commander slot outside the scroll view, two vice slots, two army god
    /// slots and eight army commander slots, each bound to a fixed prefab path.
    /// </summary>
    private _OfficialAppointItem _commanderObj;
    private _OfficialAppointItem[] _vicecommanderObj;
    private _OfficialAppointItem[] _armyGodObj;
    private _OfficialAppointItem[] _armyCommanderObj;
    /// <summary>
    /// Members grouped by uchief, cleared and refilled on every Refresh.
    /// </summary>
    private P_LeagueMember _commander = null;
    private List<P_LeagueMember> _viceCommander=null;
    private List<P_LeagueMember> _armyGod=null;
    private List<P_LeagueMember> _armyCommander=null;
    private ScrollRect _scroll;
    public override void OnCreate()
    {
        base.OnCreate();
        _scroll = transform.Find("Scroll View").GetComponent<ScrollRect>();
        _commanderObj = new _OfficialAppointItem(transform.Find("Inf_01"));
        _vicecommanderObj = new[] {
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/01/01 (1)")),
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/01/01 (2)"))};
        _armyGodObj = new[] {
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/01/01 (3)")),
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/01/01 (4)"))
        };
        _armyCommanderObj = new[]{
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/02/01 (5)")),
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/02/01 (6)")),
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/02/01 (7)")),
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/02/01 (8)")),
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/02/01 (9)")),
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/02/01 (10)")),
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/02/01 (11)")),
        new _OfficialAppointItem(transform.Find("Scroll View/Viewport/Content/02/01 (12)"))
        };
        // Capacities match the slot counts per post.
        _viceCommander = new List<P_LeagueMember>(2);
        _armyGod = new List<P_LeagueMember>(2);
        _armyCommander = new List<P_LeagueMember>(8);
    }

    public override void InitEventListener()
    {
        base.InitEventListener();
        EventCenter.Instance.UpdateLeagueMemberInfo.AddListener(RefreshByRpc);
    }
    
    public override void ClearEventListener()
    {
        base.ClearEventListener();
        EventCenter.Instance.UpdateLeagueMemberInfo.RemoveListener(RefreshByRpc);
    }
    public override void OnShow()
    {
        Refresh(true);
    }
    /// <summary>
    /// Member-info updates refresh only while the dialog is shown, and they keep the current scroll
    /// position.
    /// </summary>
    void RefreshByRpc()
    {
        if (!DialogManager.IsDialogShown<_D_Top_Country_Official>())
        {
            return;
        }
        Refresh(false);
    }
    void Refresh(bool byOpen)
    {
        if (byOpen)
        {
            // Opening the tab scrolls back to the top, where verticalNormalizedPosition is 1.
            _scroll.verticalNormalizedPosition = 1;
        }
        _commander = null;
        _viceCommander.Clear();
        _armyGod.Clear();
        _armyCommander.Clear();
        var infos = Singleton<LeagueInfo>.Instance.MemberInfoList;
        for (int i = 0; i < infos.Count; i++)
        {
            // uchief 0 and 4 get no slot here; 1, 2, 5 and 3 go to their buckets, and any other
            // value throws. A new chief value therefore must be added to this switch. If several
            // members have uchief 1, the last one in list order wins.
            switch (infos[i].uchief)
            {
                case 0:
                case 4:
                    break;
                case 1:
                    _commander = infos[i];
                    break;
                case 2:
                    _viceCommander.Add(infos[i]);
                    break;
                case 5:
                    _armyGod.Add(infos[i]);
                    break;
                case 3:
                    _armyCommander.Add(infos[i]);
                    break;
                default:
                    throw new Exception("can't find uchief=" + infos[i].uchief);
            }
        }
        RefreshCommander();
        RefreshInfo(_viceCommander, _vicecommanderObj, 2);
        RefreshInfo(_armyGod, _armyGodObj, 5);
        RefreshInfo(_armyCommander, _armyCommanderObj, 3);
    }

    void RefreshCommander()
    {
        _commanderObj.Refresh(_commander, 1);
    }

    /// <summary>
    /// Fills slots in order from the bucket, then passes null to the rest so they show as empty.
    /// Members beyond the slot count are not shown. E.g. 3 army commanders and 8 slots give members
    /// in slots 0 to 2 and empty slots 3 to 7.
    /// </summary>
    void RefreshInfo(List<P_LeagueMember> info, _OfficialAppointItem[] obj,int chief)
    {
        int i;
        int first = info.Count < obj.Length ? info.Count : obj.Length;
        for (i = 0; i < first; i++)
        {
            obj[i].Refresh(info[i],chief);
        }
            for (; i < obj.Length; i++)
        {
            obj[i].Refresh(null, chief);
        }
    }
}
