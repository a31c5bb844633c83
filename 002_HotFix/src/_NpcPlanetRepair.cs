/*
 * Drives the repair page for an NPC planet: the planet header, defense slider, repairing fleet
 * list, hourly rewards, and the button that opens the repair ship picker. OnShow stores the planet
 * params, and RefreshUi fills every section. Push events for the same planet fetch fresh castle
 * info and redraw the sections that can change. _isShowing is set in RefreshUi and cleared in
 * OnClose, so a hidden page ignores pushes. OnCreate must run first, because it binds every field
 * and registers the listeners that OnDestroy removes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class _NpcPlanetRepair:IntelligenceShipBasePage
{
    private P_NpcPlanetParams _planetInfo;
    private Text _planetName;
    private Text _textBuildLv;
    private _StateFlag _imgState;
    private Image _starIcon;
    private Button _btnHelp;
    private Slider _sliderDef;
    private Text _textDef;
    private Text _fleetNum;
    private Text _textDispatchLimit;
    private ListView _fleetList;
    private Text _textGetHonor;
    private Text _textGetExp;
    private Text _textGetContribution;
    private Button _btnRepair;
    private Text _textExpLimit;
    private bool _isShowing = false;
    public override void OnCreate(Transform transform)
    {
        // Stored so RefreshUi and OnClose can show and hide the page.
        _transform = transform;
        _planetName = transform.Find("StarInf/_txtPlanetName").GetComponent<Text>();
        _textBuildLv = transform.Find("StarInf/TextBuildLv").GetComponent<Text>();
        _imgState = new _StateFlag(transform.Find("StarInf/_imgState") as RectTransform);
        _starIcon = transform.Find("StarInf/StarIcon").GetComponent<Image>();
        _btnHelp = transform.Find("StarInf/ButtonHelp").GetComponent<Button>();
        _textDef = transform.Find("StarInf/Slider02/DefValue").GetComponent<Text>();
        _sliderDef = transform.Find("StarInf/Slider02").GetComponent<Slider>();
        _fleetNum = transform.Find("Inf02/Fleet/Title/TextRepairNum").GetComponent<Text>();
        _textDispatchLimit = transform.Find("Inf02/Button/TextDispatchLimit").GetComponent<Text>();
        _fleetList = ListView.Create<RepairFleetItem>(transform.Find("Inf02/Fleet/ScrollView"));
        _textGetHonor = transform.Find("Inf02/Icon/Icon/Image/MeritoriousService").GetComponent<Text>();
        _textGetExp = transform.Find("Inf02/Icon/Icon/Image/Exp").GetComponent<Text>();
        _textGetContribution = transform.Find("Inf02/Icon/Icon/Image/Contribution").GetComponent<Text>();
        _btnRepair = transform.Find("Inf02/Button/BtnRepairAndGarrison").GetComponent<Button>();
        _textExpLimit = transform.Find("Inf02/Button/TextExp").GetComponent<Text>();
        _textExpLimit.gameObject.SetActive(false);
        InitEvent();
    }
    private void InitEvent()
    {
        _btnRepair.onClick.AddListener(DoGarrisonAndRepair);
        // Both push opcodes go to the same Refresh, which reads the message body as a planet id.
        EventCenter.Instance.AddPushListener(2018, Refresh);
        EventCenter.Instance.AddPushListener(2650, Refresh);
        EventCenter.Instance.RepairShipRefresh.AddListener(RefreshBtnAndTip);
        _btnHelp.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_HelpDesc>().OnShow(HelpType.GarrisonOrRepair);
        });
    }
    private void Refresh(int opcode,string msg)
    {
        // int.Parse runs before the showing check, so the message must be numeric text even when
        // the page is hidden.
        int planetId =int.Parse(msg);
        // Drops pushes for other planets or while hidden. Otherwise, fresh castle info replaces
        // _planetInfo and everything except the header is redrawn.
        if (!_isShowing || planetId != _planetInfo.planet_id)
            return;
        WorldInfo.Inst.GetCastleInfoByPlanetId(planetId, (data) =>
        {
            _planetInfo = data;
            RefreshSlider();
            RefreshRewardAndCost();
            RefreshFleetDisap();
            RefreshBtnAndTip();
        });
    }
    private void DoGarrisonAndRepair()
    {
        // Fetches the planet detail from the network before opening the ship selection dialog, so
        // the dialog gets that data rather than the cached _planetInfo.
        WorldNetwork.Inst.GetPlanetDetail(_planetInfo.planet_id, (planetInfo) =>
        {
            //打开维修界面
            DialogManager.Show<_D_Top_RepairShipSelect>().OnShow(planetInfo);
        });
    }
    public void OnShow(P_NpcPlanetParams planetInfo)
    {
        _planetInfo = planetInfo;
        RefreshUi();
    }
    public void ReShow()
    {
        RefreshUi();
    }
    private void RefreshUi() {
        _transform.gameObject.SetActive(true);
        _isShowing = true;
        RefreshStarDisp();
        RefreshFleetDisap();
        RefreshRewardAndCost();
        RefreshBtnAndTip();
    }
    /// <summary>
    /// 刷新修复，征收按钮和提示
    /// </summary>
    private void RefreshBtnAndTip()
    {
        // Counts the player's ships that are repairing or heading to repair on any planet, against
        // the global dispatch cap.
        List<P_FleetAction_common> shipList = Singleton<WorldFleetInfo>.Instance.GetPlayerInOrGotoRepairShips();
        int shipCount =shipList.Count;
        _textDispatchLimit.text = Lang.Get("战舰上限：{0}/{1}", shipCount, Cfg.DataNpcCastleOutput.MaxDispatchRepairShipCount);
        bool isRepairSelf = false;
        for (int i = 0; i < shipList.Count; i++)
        {
            if (shipList[i].GetEndCid() == _planetInfo.planet_id)
            {
                isRepairSelf = true;
                break;
            }
        }
        // Enabled only when none of those ships ends at this planet and the count is below the
        // cap. E.g. with a cap of 3 and 3 ships out, the button is disabled even if none target
        // this planet.
        _btnRepair.interactable = !isRepairSelf && shipCount < Cfg.DataNpcCastleOutput.MaxDispatchRepairShipCount;
    }
    private void RefreshRewardAndCost()
    {
        // Rewards are looked up by land level, plus the player level for experience, and are shown
        // as per-hour amounts.
        var crystalData = Cfg.DataNpcCastleOutput.GetCastleCrystalData(_planetInfo.land_lv);
        int exp = Cfg.DataNpcCastleOutput.GetAddExp(_planetInfo.land_lv, Uinfo.Instance.Player.Info.ulevel);
        int gift = Cfg.DataNpcCastleOutput.GetAddContribution(_planetInfo.planet_id,_planetInfo.land_lv,(int)ContributionType.occupation);
        int honor = crystalData.reward_face;
        _textGetHonor.text = "x" + GLobal.NumFormat(honor) + "/h";
        _textGetExp.text = "x" + GLobal.NumFormat(exp) + "/h";
        _textGetContribution.text = "x" + GLobal.NumFormat(gift) + "/h";
    }
    /// <summary>
    /// 刷新已修复战舰列表
    /// </summary>
    private void RefreshFleetDisap()
    {
        _fleetList.Clear();
        _fleetNum.text = Lang.Get("星球修复战舰:{0}/{1}",_planetInfo.repair_team_list.Count,Cfg.DataNpcCastleOutput.GetCastleCrystalData(_planetInfo.land_lv).team_limit);
        int teamNum = _planetInfo.repair_team_list.Count;
        // Sort runs on the planet params before repair_team_list is read by index, so rows follow
        // the order it sets.
        _planetInfo.Sort();
        for (int i = 0; i < teamNum; i++)
        {
            P_RepairTeamInfo teamInfo = _planetInfo.repair_team_list[i];
            // Each team entry is stamped with the planet's land level before its row is drawn.
            teamInfo.castle_lv = _planetInfo.land_lv;
            RepairFleetItem item = _fleetList.AddItem<RepairFleetItem>();
            item.Refresh(teamInfo);
        }
    }
    private void RefreshStarDisp()
    {
        _planetName.text = Lang.Get("Lv.{0} {1}", _planetInfo.land_lv,_planetInfo.GetPlanetName());
        // Cleared first because the build level arrives asynchronously; it stays empty until the
        // callback fills it.
        _textBuildLv.text = String.Empty;
        _imgState.SetState(_planetInfo.cqr_uid);
        _starIcon.sprite = WorldUtils.GetPlanetIcon(_planetInfo.land_type, _planetInfo.land_lv, _planetInfo.cqr_uid, _planetInfo.planet_id);
        WorldInfo.Inst.GetUserCastleBuildInfo(_planetInfo.planet_id, (data) =>
        {
            _textBuildLv.text = Lang.Get("建设等级: {0}", data.level);
        });
        RefreshSlider();
    }
    private void RefreshSlider()
    {
        int hpRepairingCount = _planetInfo.GetTeamInRepairCount();
        // nowleft over allleft gives the slider fraction; e.g. 750 of 1000 is 0.75, shown as 75.0%
        // by the P1 format.
        float percent = (float)_planetInfo.nowleft/_planetInfo.allleft;
        _sliderDef.value = percent;
        // The bracketed value is the recovery efficiency for this land level, given the number of
        // teams currently repairing.
        _textDef.text = Lang.Get("{0}({1})", percent.ToString("P1"), Cfg.DataNpcCastleOutput.GetDefRecoveryEfficiency(_planetInfo.land_lv, hpRepairingCount, _planetInfo.allleft));
    }
    public override void OnClose()
    {
        // Hides the page and clears _isShowing; all listeners stay registered until OnDestroy.
        _transform.gameObject.SetActive(false);
        _isShowing = false;
    }
    /// <summary>
    /// The push listeners and the RepairShipRefresh listener are removed. The button listeners stay
    /// attached.
    /// </summary>
    public override void OnDestroy()
    {
        EventCenter.Instance.RemovePushListener(2018, Refresh);
        EventCenter.Instance.RemovePushListener(2650, Refresh);
        EventCenter.Instance.RepairShipRefresh.RemoveListener(RefreshBtnAndTip);
    }
}
