/*
 * Shows the detail panel for a level-25 NPC planet. OnShow fills the name, coordinates, owner
 * league, travel time and protection or repair countdown from the P_WorldUnitInfo it is given. It
 * then asks WorldInfo for the castle parameters, and in that callback it picks which action
 * widgets to show and writes the defence value. InitRef wires the buttons once, and their handlers
 * read _planetInfo and _sameAreaBase, so they depend on OnShow having run. The teleport action
 * asks MoveMoonBaseToLv25 to bring the base whose moon shares this planet's area to it, after an
 * item check and one or two confirmations.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Lv25NpcPlanet : Dialog
{
    GameObject _leagueInfo;
    private _StateFlag _leagueLogo;
    Text _txtNpcName;
    Text _txtState;
    Text _txtPos;
    Text _txtReachTime;
    _TextCountTime _txtProtectTime;
    Text _txtDefense;
    Text _txtAtk;
    Text _txtInRepair;
    Text _txtDefDescDetail;
    Button _btnAtk;
    Button _btnCantAtk;
    Button _btnQuit;
    private Button _btnTeleportTo;
    /// <summary>
    /// Planet currently shown; set first in OnShow and read by the button handlers and by the
    /// castle-info callback.
    /// </summary>
    P_WorldUnitInfo _planetInfo;
    P_NpcPlanetParams _planetParams;
    /// <summary>
    /// Base whose moon lies in the same area index as the shown planet; written by the loop at the
    /// end of OnShow and used only by the teleport handler, whose button is visible only after a
    /// match.
    /// </summary>
    BaseType _sameAreaBase;
    protected override void InitRef()
    {
        _leagueInfo = cuh.Get<GameObject>("_leagueInfo");
        _leagueLogo = new _StateFlag(_leagueInfo.transform);
        _txtNpcName = cuh.Get<Text>("_textNpcName");
        _txtState = cuh.Get<Text>("_txtState");
        _txtPos = cuh.Get<Text>("_txtPos");
        _txtReachTime = cuh.Get<Text>("_txtReachTime");
        _txtProtectTime = cuh.Get<_TextCountTime>("_txtProtectTime");
        _txtDefense = cuh.Get<Text>("_txtDefense");
        _btnAtk = cuh.Get<Button>("_btnAtk");
        _btnCantAtk = cuh.Get<Button>("_btnCantAtk");
        _btnQuit = cuh.Get<Button>("_btnQuit");
        _btnTeleportTo = cuh.Get<Button>("_btnTeleportTo");
        _txtAtk = cuh.Get<Text>("_txtAtk");
        _txtInRepair = cuh.Get<Text>("_txtInRepair");
        _txtDefDescDetail = cuh.Get<Text>("_txtDefDescDetail");

        _btnQuit.onClick.AddListener(Close);
        // Hands the shown planet to the fleet action dialog in attack-guard mode, then closes this
        // panel.
        _btnAtk.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_FleetAction_base>().OnShowAttackGuard(_planetInfo);
            Close();
        });

        // Teleport costs 10 of item 11000. The bag count is cast to int and compared, so 12 held
        // passes, while 7 held shows the shortfall alert as 7/10.
        _btnTeleportTo.onClick.AddListener(() =>
        {
            P_Item needItem = new P_Item();
            needItem.id = 11000;
            needItem.count = 10;
            int curNum = (int)Uinfo.Instance.Bag.GetItemCount(needItem.id);
            if (curNum >= needItem.count)
            {
                _AlertYesNo alert =
                    Alert.YesNo(string.Format(Lang.Get("将{0}迁移到当前位置附近，消耗{1}"), GameText.GetBaseName(_sameAreaBase),
                        string.Format("{0}x{1}", Cfg.Item.GetItemName(needItem.id), needItem.count)));
                // Closes the first alert before the wormhole check. When a wormhole currently
                // exists, a second yes is required; otherwise the move request is sent at once.
                // Both paths close this panel after requesting the move.
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    if (Singleton<WormHoleInfo>.Instance.CheckExistWormHoleNow())
                    {
                        _AlertYesNo alert2 = Alert.YesNo(Lang.Get("虫洞存在时，死星迁移或被攻破将导致虫洞失效，是否继续迁移？"));
                        alert2.SetYesCallback(() =>
                        {
                            alert2.Close();
                            WorldUtils.Inst.MoveMoonBaseToLv25(_planetInfo.planet_id, needItem);
                            Close();
                        });
                    }
                    else
                    {
                        WorldUtils.Inst.MoveMoonBaseToLv25(_planetInfo.planet_id, needItem);
                        Close();
                    }
                });
            }
            else
            {
                Alert.Ok(string.Format(Lang.Get("{0}数量不足{1}/{2}"), Cfg.Item.GetItemName(needItem.id),
                    curNum, needItem.count));
            }
        });
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }
    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
    }

    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        this._planetInfo = planetInfo;

        // Quit, attack and in-repair widgets start hidden and are revealed only in the castle-info
        // callback below.
        _btnQuit.gameObject.SetActive(false);
        _btnAtk.gameObject.SetActive(false);
        _txtInRepair.gameObject.SetActive(false);

        _txtNpcName.text = string.Format(Lang.Get("Lv.{0} {1}"), _planetInfo.land_lv, _planetInfo.planet_name2);
        _txtPos.text = string.Format(Lang.Get("坐标: {0}"), WorldPositionCul.PlanetId_to_WorldPos_String(_planetInfo.planet_id));

        // An extra_int of zero picks the protection label; any other value picks the repair label,
        // and the callback then shows the in-repair text instead of the attack button. Both
        // branches pass longProtectTime and the same final text to _txtProtectTime.
        if (_planetInfo.extra_int == 0)
        {
            _txtDefDescDetail.text = Lang.Get("防御为0时被摧毁");
            _txtProtectTime.Set(_planetInfo.longProtectTime, Lang.Get("<color=#99FFFF>保护中:</color> <color=#00CCFF>{0}</color>"), string.Format("<color=#99FFFF>{0}</color>", Lang.Get("正常")));
        }
        else
        {
            _txtDefDescDetail.text = Lang.Get("修复中，无法参与防守");
            _txtProtectTime.Set(_planetInfo.longProtectTime, Lang.Get("<color=#99FFFF>修复中:</color> <color=#00CCFF>{0}</color>"), string.Format("<color=#99FFFF>{0}</color>", Lang.Get("正常")));
        }
        _txtState.text = string.Format(Lang.Get("所属: {0}"), Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(_planetInfo.league_id).name);

        _leagueLogo.SetState(planetInfo.league_id, false);

        _txtReachTime.text = string.Format(Lang.Get("航行时间: {0}"), WorldUtils.CountTime(WorldUtils.Inst.GetReachTimeFromBase(_planetInfo.planet_id, _planetInfo.GetPlanetType())));

        // Placeholder until the castle parameters arrive in the callback.
        _txtDefense.text = string.Format("{0} -/-", Lang.Get("天体防御值"));


        _btnCantAtk.gameObject.SetActive(false);
        WorldInfo.Inst.GetCastleInfoByPlanetId(_planetInfo.planet_id, (P_NpcPlanetParams planetParams) =>
        {
            // If the planet belongs to the player's league, only the quit button appears. For
            // another league, the attack button appears when extra_int is 0, otherwise the
            // in-repair label.
            if (_planetInfo.league_id == Uinfo.Instance.Player.Info.league_id)
            {
                _btnQuit.gameObject.SetActive(true);
            }
            else //宣战防守
            {
                if (_planetInfo.extra_int == 0)
                {
                    _txtAtk.text = Lang.Get("宣战");
                    _btnAtk.gameObject.SetActive(true);
                }
                else
                {
                    _txtInRepair.gameObject.SetActive(true);
                }
            }

            this._planetParams = planetParams;
            // Damaged defence is coloured: 300 of 500 prints 300 highlighted, while 500 of 500
            // prints plain.
            if (_planetParams.nowleft < _planetParams.allleft)
                _txtDefense.text = string.Format("{0} <Color=#ff6600ff>{1}</Color>/{2}", Lang.Get("天体防御值"), _planetParams.nowleft, _planetParams.allleft);
            else
                _txtDefense.text = string.Format("{0} {1}/{2}", Lang.Get("天体防御值"), _planetParams.nowleft, _planetParams.allleft);
        });

        // Teleport is offered only if one of the player's moons lies in the same area index as
        // this planet and the tech for that base is finished. The first matching moon wins and
        // sets _sameAreaBase.
        int index = WorldPositionCul.GetAreaIndex(_planetInfo.planet_id);
        _btnTeleportTo.gameObject.SetActive(false);
        foreach (var action in Uinfo.Instance.Moon.MoonList)
        {
            if (index == WorldPositionCul.GetAreaIndex(action.Value))
            {
                _sameAreaBase = action.Key;
                bool hasTech = Uinfo.Instance.Tech.HasFinished(GameRules.TechID_TeleportMoonToLv25[_sameAreaBase]);
                _btnTeleportTo.gameObject.SetActive(hasTech);
                break;
            }
        }
        
    }
}
