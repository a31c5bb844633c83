/*
 * Builds the panel for an allied NPC planet. RefreshUI sets which buttons show: teleport,
 * set-home, repair and harvest. It also fills the occupy tip. SetButtonClick wires three actions,
 * each behind a confirmation or check: moving the DeadStar base for an item cost, garrison repair
 * gated by commander level for the area tier from GetMinLv, and setting the league's home planet
 * through an RPC.
 */
using UnityEngine;
using UnityEngine.UI;

//盟友
public class _PlnDlg_Npc_friend : _PlnDlg_npc_mod
{
    private Button _btnRepair;//驻防修复
    private Button _btn_SetHome;
    private Button _btnTeleportTo;
    private Text _txtConst; //建设度
    private JDText _txtOccupy;

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        _btnRepair = UI.Get<Button>("_btnRepair");
        _btn_SetHome = UI.Get<Button>("_btn_SetHome");
        _btnTeleportTo = UI.Get<Button>("_btnTeleportTo");

        _txtConst = UI.Get<ObjectGroup>("_infoMod").Get<Text>("_txtConst");
        _txtOccupy = UI.Get<JDText>("Text_Occupy");
    }

    private void RefreshDuConstInfo()
    {
        // The label appears only when the asynchronous reply arrives.
        WorldInfo.Inst.GetUserCastleBuildInfo(GetPlanetInfo().planet_id, (data) =>
        {
            _txtConst.gameObject.SetActive(true);
            _txtConst.text = string.Format(Lang.Get("建设等级: {0}"), data.level);
        });
    }

    public override void RefreshUI()
    {
        base.RefreshUI();

        // Teleport needs tech 3031001 finished, a level-14 planet, and a planet area whose level
        // is 1.
        _btnTeleportTo.gameObject.SetActive(
            Singleton<TechInfo>.Instance.HasFinished(3031001)
            && GetPlanetInfo().land_lv == 14
            && WorldConfig.GetAreaLevel(WorldPositionCul.GetAreaIndex(GetPlanetInfo().planet_id)) == 1
        );

        P_WorldUnitInfo planetInfo = GetPlanetInfo();

        // Repair's visibility is set again below; set-home stays hidden unless the NPC_Du branch
        // shows it.
        _btnRepair.gameObject.SetActive(false);
        _btn_SetHome.gameObject.SetActive(false);

        if (PlanetTypeID.GetNpcPlanetType_Detail(planetInfo.land_type, planetInfo.land_lv) == PlanetType.NPC_Du
            && WorldPosition.GetPlayerAreaIndex() == WorldConfig.CENTER_AREA_INDEX)
        {
            RefreshDuConstInfo();
            // Set-home requires uchief exactly 1 and a planet not already marked home (is_home
            // below 1).
            if (Uinfo.Instance.Player.Info.uchief == 1
                && GetPlanetInfo().is_home < 1)
            {
                _btn_SetHome.gameObject.SetActive(true);
            }
        }
        else
        {
            _txtConst.gameObject.SetActive(false);
        }

        bool isInFleetArea = WorldPosition.GetPlayerAreaIndex() == WorldPositionCul.GetAreaIndex(GetPlanetInfo().planet_id);
        _btnRepair.gameObject.SetActive(isInFleetArea);
        _btnHarvest.gameObject.SetActive(true);

        // These tips are shown alone, or after the level-21 notice for centre middle-circle
        // planets.
        string txt = _planetParams.GetTips();

        //NPC_Du
        P_WorldUnitInfo unitInfo = GetPlanetInfo();
        if (unitInfo.land_lv == 21 && Constans.CenterMiddleCirclePlanetIds.Contains(unitInfo.planet_id))
        {
            _txtOccupy.alignment = TextAnchor.LowerLeft;
            _txtOccupy.text = Lang.Get("新赛季开始后一周，海盗将由黑洞出发发兵占领内圈21级星，届时21级星将升级为由海盗占领的25级星。")
                + "\n" + txt;
        }
        else
        {
            _txtOccupy.alignment = TextAnchor.LowerCenter;
            _txtOccupy.text = txt;
        }
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();
        _btnTeleportTo.onClick.AddListener(() =>
        {
            P_Item needItem = new P_Item();
            needItem.id = 11000;
            // This move costs 10 of item 11000, and the bag count is compared as an int.
            needItem.count = 10;
            int number = (int)Uinfo.Instance.Bag.GetItemCount(needItem.id);
            if (number >= needItem.count)
            {
                _AlertYesNo diae = Alert.YesNo(string.Format(Lang.Get("将{0}迁移到当前位置附近，消耗{1}"), GameText.GetBaseName(BaseType.DeadStar), string.Format("{0}x{1}", Cfg.Item.GetItemName(needItem.id), needItem.count)));
                diae.SetYesCallback(() =>
                {
                    diae.Close();
                    // When a wormhole exists, a second confirmation must be accepted before the
                    // move; otherwise the move runs right away.
                    if (Singleton<WormHoleInfo>.Instance.CheckExistWormHoleNow())
                    {
                        //迁移死星后发生虫洞失效的提示：
                        _AlertYesNo diae_confirm = Alert.YesNo(Lang.Get("虫洞存在时，死星迁移或被攻破将导致虫洞失效，是否继续迁移？"));
                        diae_confirm.SetYesCallback(() =>
                        {
                            diae_confirm.Close();
                            WorldUtils.Inst.MoveMoonBaseToLevel2AreaStarFortress(GetPlanetInfo().planet_id, needItem);
                            Close();
                        });
                    }
                    else
                    {
                        WorldUtils.Inst.MoveMoonBaseToLevel2AreaStarFortress(GetPlanetInfo().planet_id, needItem);
                        Close();
                    }
                });
            }
            else
            {
                Alert.Ok(string.Format(Lang.Get("{0}数量不足{1}/{2}"), Cfg.Item.GetItemName(needItem.id), number, needItem.count));
            }
        });

        _btnRepair.onClick.AddListener(() =>
        {
            // Without planet parameters the click does nothing.
            if (_planetParams == null)
            {
                return;
            }

            int areaIndex = WorldPosition.GetAreaIndex(Vector2Extension.VectorForPlanetID(_planetParams.planet_id));
            // The required level comes from the planet's area tier. GetMinLv returns only 45, 60
            // or 80, each with its own message, or throws.
            int lv = GetMinLv(areaIndex);
            if (Uinfo.Instance.Player.Info.ulevel < lv)
            {
                string str;
                switch (lv)
                {
                case 80:
                    str = Lang.Get("进入中心宇宙所需最低指挥官等级为80级");
                    break;
                case 60:
                    str = Lang.Get("进入星域所需最低指挥官等级为60级");
                    break;
                case 45:
                    str = Lang.Get("驻防修复所需最低指挥官等级为45级");
                    break;
                default:
                    str = "";
                    break;
                }
                Alert.Ok(str);
                return;
            }

            DialogManager.Show<_D_NpcPlanetGarrisonOrRepair>().OnShow(_planetParams);

            Close();
        });

        _btn_SetHome.onClick.AddListener(() =>
        {
            int price = WorldHomePlanet.Inst.GetPrice();

            string txt;
            // A price of 0 or less uses the message without a cost.
            if (price > 0)
            {
                txt = string.Format(Lang.Get("将{0}设置为本国家的母星。母星不会被敌国宣战和攻击。（本次操作花费{1}{2}）"), GetPlanetInfo().planet_name2, price, Cfg.Item.GetItemName(10));
            }
            else
            {
                txt = string.Format(Lang.Get("将{0}设置为本国家的母星。母星不会被敌国宣战和攻击。"), GetPlanetInfo().planet_name2);
            }

            _AlertYesNo diae = Alert.YesNo(txt);
            diae.SetYesCallback(() =>
            {
                Rpc.Send<P_None>("changeHomePlanet", Json.ToJsonString(GetPlanetInfo().planet_id), (P_None data) =>
                {
                    Alert.Ok(string.Format(Lang.Get("已设置{0}为母星"), GetPlanetInfo().planet_name2));
                    // On success the price is deducted from local gold and home-planet data is
                    // refreshed. The prompt and panel close immediately, before the reply.
                    Uinfo.Instance.Player.AddGold(-price);

                    WorldHomePlanet.Inst.Refresh();
                });

                diae.Close();
                Close();
            });
        });
    }

    /// <summary>
    /// Area level 0 needs 45, level 1 needs 60 and level 2 needs 80. Any other level throws an
    /// exception naming the area index.
    /// </summary>
    private int GetMinLv(int areaIndex)
    {
        switch (WorldConfig.GetAreaLevel(areaIndex))
        {
        case 0:
            return 45;
        case 1:
            return 60;
        case 2:
            return 80;
        default:
            throw new System.Exception(string.Format("error areaIndex{0}", areaIndex));
        }
    }
}
