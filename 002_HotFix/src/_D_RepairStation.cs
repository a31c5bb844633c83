/*
 * Full-screen dialog for a repair station that shows the count of damaged soldiers against
 * capacity, the number ready to collect, auto-repair start and stop buttons, a one-click collect
 * button and a list of repair-team slots. OnShow runs when the dialog opens and whenever the
 * Update2112Info event fires. It rebuilds the text, the buttons and the list from
 * ActInfo_2112.Instance. Each list row is a _RepairSoldierItem that shows one of three child
 * views: a busy view for an existing team, a start view for the first empty slot, or a placeholder
 * for the other empty slots. A once-per-second time callback updates the progress of busy rows
 * while the dialog is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_RepairStation : Dialog
{
    private JDText _textInfo;
    private Button _btnAutoRepair;
    private Button _btnStopAutoRepair;
    private Button _btnOneClickHarvest;
    private ListView _listRepair;

    private GameObject _objHarvestRemind;
    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _textInfo = transform.Find<JDText>("Main/Text/Image/TextInfo");
        _btnAutoRepair = transform.Find<Button>("Main/Text/Image/BtnStartAutoRepair");
        _btnStopAutoRepair = transform.Find<Button>("Main/Text/Image/BtnStopAutoRepair");
        _btnOneClickHarvest = transform.Find<Button>("Main/Text/Image/BtnOneClickHarvest");
        _objHarvestRemind = transform.Find<GameObject>("Main/Text/Image/BtnOneClickHarvest/Image");
        _listRepair = ListView.Create<_RepairSoldierItem>(transform.Find("Main/Scroll View"));
    }

    protected override void OnCreate()
    {
        // One team in Finish status is enough to send a single one-click collect request. The
        // request is expected to collect every finished team, so the loop returns on the first
        // match. With no finished team the player gets a message instead.
        _btnOneClickHarvest.onClick.AddListener(() =>
        {
            var info = ActInfo_2112.Instance;
            if (info == null) return;
            var teams = info.ActInfo.team_list;
            for (int i = 0; i < teams.Count; i++)
            {
                if (teams[i].status == Act2112TeamStatus.Finish)
                {
                    ActInfo_2112.Instance.OneClickGetRepairSoldiers();
                    return;
                }
            }
            Alert.Ok(Lang.Get("没有可收取的修复队列"));
        });
        // Auto-repair will not start while any finished team is still uncollected. Otherwise a
        // yes/no confirmation is shown. Confirming sends 1 to enable auto-repair, and
        // UpdateButtons is passed as the callback so the start/stop pair swaps.
        _btnAutoRepair.onClick.AddListener(() =>
        {
            var info = ActInfo_2112.Instance;
            if (info == null) return;
            var teams = info.ActInfo.team_list;
            for (int i = 0; i < teams.Count; i++)
            {
                if (teams[i].status == Act2112TeamStatus.Finish)
                {
                    Alert.Ok(Lang.Get("请先收取修复完成的机械士兵"));
                    return;
                }
            }
            var alert = Alert.YesNo(Lang.Get("开启自动修复功能后，修复站会自动消耗能源修复受损机器人士兵，能源或受损士兵清零时自动停止"));
            alert.SetYesButonText(Lang.Get("开启"));
            alert.SetYesCallback(() =>
            {
                alert.Close();
                ActInfo_2112.Instance.RequestAutoRepair(1, UpdateButtons);
            });
        });
        // Sends 0 to disable auto-repair, with the same UpdateButtons callback.
        _btnStopAutoRepair.onClick.AddListener(() =>
        {
            if (ActInfo_2112.Instance == null) return;
            ActInfo_2112.Instance.RequestAutoRepair(0, UpdateButtons);
        });
        // Every 2112 info update triggers a full refresh of the text, the buttons and the list.
        AddEvent(EventCenter.Instance.Update2112Info, OnShow);
        // Runs every second whether or not the dialog is visible; TeamTimeUpdate returns early
        // when it is hidden.
        TimeManager.Instance.TimePassSecond += TeamTimeUpdate;
    }

    public void OnShow()
    {
        UpdateInfo();
        UpdateButtons();
        UpdateList();
    }

    private void UpdateInfo()
    {
        var buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(BuildingType.RepairTower);
        var cfg = Cfg.Activity2112.GetData(buildingLv);
        var actInfo = ActInfo_2112.Instance.ActInfo;
        // Capacity starts at the building level's sum_soldier and is raised by the first attribute
        // of the studied repair tactic. That attribute is in ten-thousandths. Example: 5000 with
        // count 2000 gives 5000 * 1.2 = 6000, and the int cast truncates any fraction.
        int soldierNumMax = cfg.sum_soldier;
        var repairId = Singleton<StateTacticInfo>.Instance.GetStudiedTacticByType((int)StateTacticType.RepairTime);
        if (repairId > 0)
        {
            var attris = Cfg.StateTactic.GetStudyAttributes(repairId);
            soldierNumMax = (int)(soldierNumMax * (1 + attris[0].count / 10000f));
        }
        _textInfo.text = Lang.Get("受损士兵：{0}/{1}\n<color=#00ff33>可收取：{2}</color>", GLobal.NumFormat(actInfo.soldier_num), GLobal.NumFormat(soldierNumMax), GLobal.NumFormat(ActInfo_2112.Instance.GetRecoverSoldierCount()));
    }

    private void UpdateButtons()
    {
        var actInfo = ActInfo_2112.Instance.ActInfo;
        _objHarvestRemind.SetActive(ActInfo_2112.Instance.NeedShowRepairHarvestRedPoint());
        // Exactly one of the start/stop buttons is visible when auto_fix is 0 or 1. Any other
        // value hides both.
        _btnAutoRepair.gameObject.SetActive(actInfo.auto_fix == 0);
        _btnStopAutoRepair.gameObject.SetActive(actInfo.auto_fix == 1);
    }

    /// <summary>
    /// Builds cfg.team_num rows for the current building level. Existing teams fill the first rows
    /// in order. The first empty row gets the start view, and the rest are placeholders. Example:
    /// team_num 4 with 2 teams gives two team rows, one start row and one placeholder. Teams beyond
    /// team_num are not listed.
    /// </summary>
    private void UpdateList()
    {
        var buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(BuildingType.RepairTower);
        var cfg = Cfg.Activity2112.GetData(buildingLv);
        var teams = ActInfo_2112.Instance.ActInfo.team_list;
        // Clearing first keeps repeated OnShow calls from stacking duplicate rows.
        _listRepair.Clear();
        bool hasCreatedBlank = false;
        for (int i = 0; i < cfg.team_num; i++)
        {
            if (teams.Count > i)
            {
                _listRepair.AddItem<_RepairSoldierItem>().Refresh(teams[i]);
            }
            else
            {
                if (!hasCreatedBlank)
                {
                    _listRepair.AddItem<_RepairSoldierItem>().Refresh(null);
                    hasCreatedBlank = true;
                }
                else
                {
                    _listRepair.AddItem<_RepairSoldierItem>().RefreshBlank();
                }
            }
        }
    }

    /// <summary>
    /// The ts argument is ignored. Each row decides for itself whether it needs to redraw, and rows
    /// without a busy team do nothing.
    /// </summary>
    private void TeamTimeUpdate(long ts)
    {
        if (!IsShowing) return;
        for (int i = 0; i < _listRepair.ItemCount; i++)
        {
            (_listRepair._listItems[i] as _RepairSoldierItem).UpdateSecound();
        }
    }
}

/// <summary>
/// A list row holding three child views, with at most one active at a time. _info keeps the team
/// shown by the last Refresh so that the per-second update can redraw it.
/// </summary>
class _RepairSoldierItem : ListItem
{
    private _RepairSoldierRepairMode _objBusy;
    private _RepairSoldierFreeMode _objNormal;
    private GameObject _objFree;
    private P_2112TeamInfo _info;
    public override void OnCreate()
    {
        _objBusy = new _RepairSoldierRepairMode(transform.Find("Busy").gameObject);
        _objNormal = new _RepairSoldierFreeMode(transform.Find("normal").gameObject);
        _objFree = transform.Find("Free").gameObject;
    }

    /// <summary>
    /// A null team means an empty slot where a new team can be started, so the start view is shown.
    /// Any team uses the busy view, which handles the Busy, Wait and Finish states itself.
    /// </summary>
    public void Refresh(P_2112TeamInfo info)
    {
        _info = info;
        _objBusy.gameObject.SetActive(false);
        _objNormal.gameObject.SetActive(false);
        _objFree.SetActive(false);
        if (_info == null)
        {
            _objNormal.gameObject.SetActive(true);
            _objNormal.Refresh();
        }
        else
        {
            _objBusy.gameObject.SetActive(true);
            _objBusy.Refresh(_info);
        }
    }

    /// <summary>
    /// Clears _info so that UpdateSecound stops redrawing this row.
    /// </summary>
    public void RefreshBlank()
    {
        _info = null;
        _objBusy.gameObject.SetActive(false);
        _objNormal.gameObject.SetActive(false);
        _objFree.SetActive(true);
    }

    /// <summary>
    /// Only Busy teams are redrawn each second, because the Wait and Finish states show fixed text
    /// and slider values.
    /// </summary>
    public void UpdateSecound()
    {
        if (ActInfo_2112.Instance == null || _info == null) return;
        if (_info.status == Act2112TeamStatus.Busy)
        {
            _objBusy.Refresh(_info);
        }
    }
}

/// <summary>
/// A plain wrapper around a child GameObject, not a component. It shows the time and energy cost of
/// starting the next team and holds the start button.
/// </summary>
class _RepairSoldierFreeMode
{
    public GameObject gameObject;
    public Transform transform { get { return gameObject.transform; } }
    private JDText _textCostTime;
    private JDText _textCostEnergy;
    private JDText _textMaxContent;
    private Button _btnStart;
    public _RepairSoldierFreeMode(GameObject obj)
    {
        gameObject = obj;
        _textCostTime = transform.Find<JDText>("TextNeedTime");
        _textCostEnergy = transform.Find<JDText>("TextNeedEnergy");
        _textMaxContent = transform.Find<JDText>("Nub/Text");
        _btnStart = transform.Find<Button>("Btn_02");
        // The batch is the smaller of the damaged count and one_soldier. The energy cost is that
        // batch divided by 10000 and multiplied by need_energy, truncated. Example: 500 damaged,
        // one_soldier 2000 and need_energy 3000 give 500 / 10000 * 3000 = 150. A team is created
        // only when the item check passes.
        _btnStart.onClick.AddListener(() =>
        {
            var info = ActInfo_2112.Instance;
            if (info == null) return;
            if (info.ActInfo.soldier_num <= 0)
            {
                Alert.Ok(Lang.Get("当前没有需要修复的士兵"));
                return;
            }
            var buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(BuildingType.RepairTower);
            var cfg = Cfg.Activity2112.GetData(buildingLv);
            var soldierNum = (info.ActInfo.soldier_num <= cfg.one_soldier ? info.ActInfo.soldier_num : cfg.one_soldier);
            var cost = (int)(soldierNum / 10000f * cfg.need_energy);
            if (ItemHelper.IsCountEnoughWithFalseHandle(ItemId.Energy, cost))
            {
                ActInfo_2112.Instance.CreateRepairTeam();
            }
        });
    }

    public void Refresh()
    {
        var info = ActInfo_2112.Instance;
        if (info == null) return;
        var buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(BuildingType.RepairTower);
        var cfg = Cfg.Activity2112.GetData(buildingLv);
        // With no damaged soldiers, or more than one batch's worth, the preview uses a full
        // one_soldier batch. This means a cost is still displayed at zero, although the start
        // button refuses to act at zero.
        var soldierNum = (info.ActInfo.soldier_num > cfg.one_soldier || info.ActInfo.soldier_num == 0) ? cfg.one_soldier : info.ActInfo.soldier_num;
        var time = (int)(soldierNum / 10000f * cfg.need_time);
        var repairId = Singleton<StateTacticInfo>.Instance.GetStudiedTacticByType((int)StateTacticType.RepairTime);
        if (repairId > 0)
        {
            var attris = Cfg.StateTactic.GetStudyAttributes(repairId);
            // The second attribute of the repair tactic shortens the time. Example: 600 seconds
            // with count 2500 gives 600 * 0.75 = 450.
            time = (int)(time * (1 - attris[1].count / 10000f));
        }
        _textCostTime.text = Lang.Get("消耗时间：<Color=#00ccffff>{0}</Color>", GLobal.TimeFormat(time));

        long totalEnergy = Singleton<ResInfo>.Instance.TotalEnergy;
        int energyReq = (int)(soldierNum / 10000f * cfg.need_energy);
        // The first value is the player's total energy and the second is the requirement. The
        // total is shown green when it covers the requirement and red otherwise.
        _textCostEnergy.text = Lang.Get("消耗能源：<Color=#{2}>{0}</Color>/{1}", GLobal.NumFormat(totalEnergy), GLobal.NumFormat(energyReq), totalEnergy >= energyReq ? "00ff00" : "ff0000");

        _textMaxContent.text = Lang.Get("+{0}", cfg.one_soldier);
    }
}

/// <summary>
/// The view for an existing team. The button handlers read _info when clicked, so they act on
/// whichever team the last Refresh stored.
/// </summary>
class _RepairSoldierRepairMode
{
    public GameObject gameObject;
    public Transform transform { get { return gameObject.transform; } }
    private JDText _textTitle;
    private Slider _sliderProcess;
    private JDText _textProcess;
    private Button _btnSpeedUp;//加速
    private Button _btnRecycle;//回收
    private Button _btnCancel;//取消
    private P_2112TeamInfo _info;
    public _RepairSoldierRepairMode(GameObject obj)
    {
        gameObject = obj;
        _textTitle = transform.Find<JDText>("TextName");
        _sliderProcess = transform.Find<Slider>("Slider");
        _textProcess = transform.Find<JDText>("TextLeftTime");
        _btnSpeedUp = transform.Find<Button>("BtnSpeedup");
        _btnRecycle = transform.Find<Button>("ButtonHarvest");
        _btnCancel = transform.Find<Button>("ButtonCancel");
        _btnRecycle.onClick.AddListener(() =>
        {
            ActInfo_2112.Instance.GainRepairTeam(_info.id);
        });
        _btnCancel.onClick.AddListener(() =>
        {
            ActInfo_2112.Instance.CancelRepairTeam(_info.id);
        });
        _btnSpeedUp.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SelectSpeedUp>().OnShowSoldierRepair(_info);
        });
    }

    public void Refresh(P_2112TeamInfo info)
    {
        _info = info;
        // All buttons are hidden first and then one is shown per status. A status outside the
        // three cases leaves every button hidden and keeps the earlier text and slider.
        _btnSpeedUp.gameObject.SetActive(false);
        _btnRecycle.gameObject.SetActive(false);
        _btnCancel.gameObject.SetActive(false);
        _textTitle.text = Lang.Get("士兵 {0}", GLobal.NumFormat(_info.soldier));
        switch ((Act2112TeamStatus)_info.status)
        {
            case Act2112TeamStatus.Busy:
                // Progress is the elapsed fraction of the repair. Example: 30 seconds left of 120
                // gives 1 - 0.25 = 0.75.
                float value = 1 - (float)_info.LeftTime / _info.TotalTime;
                _textProcess.text = Lang.Get("修复中 {0}", GLobal.TimeFormat(_info.LeftTime));
                _sliderProcess.normalizedValue = value;
                _btnSpeedUp.gameObject.SetActive(true);
                break;
            case Act2112TeamStatus.Wait:
                _textProcess.text = Lang.Get("等待前一队列完成");
                _sliderProcess.normalizedValue = 0;
                _btnCancel.gameObject.SetActive(true);
                break;
            case Act2112TeamStatus.Finish:
                _textProcess.text = Lang.Get("完成");
                _sliderProcess.normalizedValue = 1;
                _btnRecycle.gameObject.SetActive(true);
                break;

        }
    }
}
