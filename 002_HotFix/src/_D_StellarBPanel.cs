/*
 * Popup describing a supremacy building placed on the world map: its name, owning league and flag,
 * placement position and condition, effect range and effect text. OnShow fills every field from
 * the given world unit and the config entry keyed by its land_type. While the dialog is showing, a
 * world-unit change for the same planet with null info calls OnPlanetDispear. The OK button closes
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _D_StellarBPanel : Dialog
{
	private Text _textName;
    private Text _textBelong;
    private Text _textPos;
	private Text _textDesc;
    private Text _textCondition;
    private Text _textArea;
    private _StateFlag _flag;
    private Button _btnOk;

    private int _id;
    private P_StellarBInfo _stellarInfo;
    private P_WorldUnitInfo _sBuildingInfo;
    /// <summary>
    /// Set by OnPlanetDispear when the watched planet's unit info becomes null.
    /// </summary>
    private bool _dispear;

	protected override void InitRef()
	{
        _textName = Find<Text>("Panel/_infoMod/Text_name");
        _textBelong = Find<Text>("Panel/_infoMod/Text_belong");
        _textDesc = Find<Text>("Panel/_infoMod/Text_desc");
        _textCondition = Find<Text>("Panel/_infoMod/Text_condition");
        _textPos = Find<Text>("Panel/_infoMod/Text_pos");
        _textArea = Find<Text>("Panel/_infoMod/Text_area");
        _flag = new _StateFlag(Find<RectTransform>("Panel/_infoMod/Flag"));
        _btnOk = Find<Button>("Panel/ButtonList/Btn_ok");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
	{
        _btnOk.onClick.AddListener(Close);
        AddEvent(EventCenter.Instance.WorldUnitInfoChange, (int planetId, P_WorldUnitInfo info) =>
        {
            // Checked before the planet comparison, which reads _sBuildingInfo, a field that is
            // set only once OnShow has run.
            if (!IsShowing)
                return;
            if (planetId != _sBuildingInfo.planet_id)
                return;

            if (info == null)
                OnPlanetDispear();//星球消失
        });
    }

    public void OnShow(P_WorldUnitInfo sBuildingInfo)
	{
        _sBuildingInfo = sBuildingInfo;

        // land_type is the key into the supremacy building config.
        _id = sBuildingInfo.land_type;
        cfg_supremacy_building buildingCfg = Cfg.Stellar.GetSBuildingData(_id);
        _flag.SetState(sBuildingInfo.league_id, false, default(Color), 22);
        _textName.text = buildingCfg.name;
        // The league name comes from the server league list, keyed by the unit's league id.
        _textBelong.text = String.Format(Lang.Get("所属: {0}"), Singleton<ServerLeagueList>.Instance.GetLeagueName(sBuildingInfo.league_id));
        _textPos.text = Lang.Get("放置位置: {0}", buildingCfg.condition_place_desc);
        _textCondition.text = Lang.Get("放置条件: {0}", buildingCfg.condition_desc);
        _textArea.text = Lang.Get("生效范围: {0}", sBuildingInfo.GetPlanetLvName());
        _textDesc.text = Lang.Get("建筑效果: <Color=#00ccff>{0}</Color>", buildingCfg.description);
    }

    public void OnPlanetDispear()
    {
        _dispear = true;
    }
}
