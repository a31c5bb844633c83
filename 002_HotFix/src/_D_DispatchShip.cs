/*
 * Dialog for moving ships between the player's main base and its other bases through a space
 * tunnel, with two tabs. OnShow must run first: it stores the start and target build positions and
 * derives the base positions that every later query uses. Tab 1 lists the start base's ships for
 * single-ship transfer. Tab 2 shows three team slots per base for swapping teams. Each tab rebinds
 * the shared start button to its own transfer request. The selection lists BaseSel, Base1Sel and
 * Base2Sel are cleared on tab switches and on close, and a tunnel refresh event redraws whichever
 * tab is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class _D_DispatchShip : Dialog
{
    GameObject _main1;
    GameObject _main2;
    Button _btnTab1;
    Button _btnTab2;
    Sprite _sptSeled;
    Sprite _sptUnSeled;

    // tab1
    Text _txtStar1;
    Text _txtPos1;    //坐标
    Text _txtTime1;
    Text _txtShips1;

    // tab2
    Text _txtStar2;
    Text _txtPos2;
    Text _txtTime2;     //飞行时间
    Text _txt2Top;      //希贝尔星系
    Text _txt2Button;   //银月

    Text _txt2Tip;      //中间阵型提示文本
    GameObject _objImage;
    Button _btnStart;

    ListView _listView;     //战舰列表
    ListView _listView1;     //阵型列表
    ListView _listView2;     //阵型列表

    /// <summary>
    /// Set in OnCreate to the latest created dialog so other code can reach the open instance; it
    /// is never reset here.
    /// </summary>
    public static _D_DispatchShip Instance = null;



    // 起点编号
    private int _startPos;
    // 终点编号
    private int _targetPos;
    // 选择起点
    private int _startBuildPos;
    // 选择终点
    private int _targetBuildPos;
    // 激活标签
    private int _curTab;

    // 选中的战舰
    public List<int> BaseSel;
    /// <summary>
    /// 起始基地选中的阵型
    /// </summary>
    public List<int> Base1Sel;
    /// <summary>
    /// 目标基地地选中的阵型
    /// </summary>
    public List<int> Base2Sel;

    // 起始城市战舰数量
    private int _shipCount;

    /// <summary>
    /// Resolves the tab roots, buttons, header texts and three list views by hierarchy path, and
    /// loads the selected and unselected tab sprites.
    /// </summary>
    protected override void InitRef()
    {
        _main1 = transform.Find("Main_01").gameObject;
        _main2 = transform.Find("Main_02").gameObject;
        _btnTab1 = transform.Find<Button>("Bg/ButtonTab1", true);
        _btnTab2 = transform.Find<Button>("Bg/ButtonTab2", true);
        _btnStart = transform.Find<Button>("Button/ButtonStart", true);

        _txtStar1 = transform.Find<JDText>("Main_01/Inf/TextStar1", true);
        _txtPos1 = transform.Find<JDText>("Main_01/Inf/TextPos1", true);
        _txtTime1 = transform.Find<JDText>("Main_01/Inf/TextTime1", true);
        _txtShips1 = transform.Find<JDText>("Main_01/Inf/TextShips1", true);

        _txtStar2 = transform.Find<JDText>("Main_02/Inf/TextStar2", true);
        _txtPos2 = transform.Find<JDText>("Main_02/Inf/TextPos2", true);
        _txtTime2 = transform.Find<JDText>("Main_02/Inf/TextTime2", true);
        _txt2Top = transform.Find<JDText>("Main_02/Text/TextTop", true);
        _txt2Button = transform.Find<JDText>("Main_02/Text/TextButton", true);
        _txt2Tip = transform.Find<Text>("Main_02/Text/TextTip", true);
        _objImage = transform.Find("Main_02/Text/ImageChange").gameObject;

        _listView = ListView.Create<DispatchShipItem>(transform.Find("Main_01/Scroll View"));
        _listView1 = ListView.Create<DispatchShipItem>(transform.Find("Main_02/List_01"));
        _listView2 = ListView.Create<DispatchShipItem>(transform.Find("Main_02/List_02"));
        _sptSeled = JDResources.Load<Sprite>("Button/btn_380");
        _sptUnSeled = JDResources.Load<Sprite>("Button/btn_381");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        Instance = this;
        // Switching tabs drops the other tab's selection before redrawing, so a stale choice is
        // never sent by the rebound start button.
        _btnTab1.onClick.AddListener(() =>
        {
            BaseSel.Clear();
            ShowTab1();

        });

        _btnTab2.onClick.AddListener(() =>
        {
            Base1Sel.Clear();
            Base2Sel.Clear();
            ShowTab2();
        });

        // The lists are created after the listeners are registered; this works because the lambdas
        // only read them when clicked.
        BaseSel = new List<int>();
        Base1Sel = new List<int>();
        Base2Sel = new List<int>();

        // Redraws the active tab whenever tunnel data changes. Any value other than 1 falls
        // through to tab 2.
        EventCenter.Instance.SpaceTunnelRefresh.AddListener(() =>
        {
            if (_curTab == 1)
            {
                ShowTab1();
            }
            else
            {
                ShowTab2();
            }
        });
    }

    public void OnShow(int startBuildPos, int targetBuildPos)
    {
        _startBuildPos = startBuildPos;
        _targetBuildPos = targetBuildPos;
        // Example: build position 1020 gives base position 1000, and 20 gives 100.
        _startPos = SetBasePosParam(_startBuildPos);
        _targetPos = SetBasePosParam(_targetBuildPos);
        ShowTab1();
    }

    /// <summary>
    /// Subtracts 20 and clamps the result to at least 100. For example, 20 becomes 0 and is clamped
    /// to 100, while 3020 becomes 3000.
    /// </summary>
    private int SetBasePosParam(int pos)
    {
        int posTem = pos - 20;
        return posTem < 100 ? 100 : posTem;
    }

    /// <summary>
    /// Rebuilds the single-ship list from scratch and rebinds the start button to transfer the
    /// ships in BaseSel to _targetPos.
    /// </summary>
    public void ShowTab1()
    {
        _curTab = 1;
        _main1.SetActive(true);
        _main2.SetActive(false);

        _btnTab1.GetComponent<Image>().sprite = _sptSeled;
        _btnTab2.GetComponent<Image>().sprite = _sptUnSeled;
        _btnTab1.transform.GetChild(0).GetComponent<JDText>().color = Color.white;
        // The unselected tab label uses the light blue (126, 229, 255); the selected one is white.
        // ShowTab2 mirrors this.
        _btnTab2.transform.GetChild(0).GetComponent<JDText>().color = new Color(126 / 255f, 229 / 255f, 1f, 1f);

        // Scrolls back to the top before clearing so the rebuilt list starts at its first item.
        _listView.ScrollRect.verticalNormalizedPosition = 1;
        _listView.Clear();
        RefreshTop();
        var listFleet = Singleton<ShipYardInfo>.Instance.GetMainForceShipsByPos(_startPos);
        // The idle list is borrowed from ListPool and released after the last loop that reads it;
        // it must not be kept beyond this method.
        var listFree = Singleton<ShipYardInfo>.Instance.FillIdleShipsFromPos(_startPos, ListPool<P_ShipInfo>.Get());
        // Higher qua first; equal qua falls back to ascending ship_id, giving a stable order
        // between redraws.
        listFree.Sort((a, b) =>
        {
            if (a.qua != b.qua)
                return b.qua - a.qua;
            
            return a.ship_id - b.ship_id;
        });

        // Ships already in a tunnel transfer; they are filtered out of the fleet and idle lists.
        // The garrison and mining loops do not use it.
        List<int> listTemp = Singleton<TunnelInfo>.Instance.GetTunnelingShips();
        List<P_ShipSdInfo> listInBaseShips = Singleton<StarMeetingInfo>.Instance.GetAllSdInfo();      //驻防
        List<P_ExploreShip> listMineShips = Singleton<ExploreShipsInfo>.Instance.MineShips;

        // 舰办的船
        for (int i = 0; i < listFleet.Count; i++)
        {
            P_ShipInfo shipTemp = listFleet[i];
            if (!listTemp.Contains(shipTemp.ship_id))
            {
                _listView.AddItem<DispatchShipItem>().RefreshSingle(_startPos, listFleet[i], TunnelShipState.InBattle);
            }
        }
        // Garrisoned and mining ships are only offered when the start is the main base (build
        // position 20).
        if (_startBuildPos == 20)
        {
            // 驻防的船
            for (int i = 0; i < listInBaseShips.Count; i++)
            {
                // Entries with ship_id 0 or less are skipped, as they carry no ship.
                if (listInBaseShips[i].ship_id > 0)
                {
                    P_ShipInfo shipTemp = Singleton<ShipYardInfo>.Instance.FindShip(listInBaseShips[i].ship_id);
                    _listView.AddItem<DispatchShipItem>().RefreshSingle(_startPos, shipTemp, TunnelShipState.InDefense);
                }
            }
            // 采矿的船
            for (int i = 0; i < listMineShips.Count; i++)
            {
                P_ExploreShip shipTemp = listMineShips[i];
                // Only mining ships whose status is Free are listed, so ships busy exploring are
                // excluded.
                if (shipTemp.ship_id > 0 && shipTemp.status == ExploreShipState.Free)
                {
                    P_ShipInfo info = Singleton<ShipYardInfo>.Instance.FindShip(shipTemp.ship_id);
                    _listView.AddItem<DispatchShipItem>().RefreshSingle(_startPos, info, TunnelShipState.InMine);
                }
            }
        }
        // 空闲的船
        for (int i = 0; i < listFree.Count; i++)
        {
            P_ShipInfo shipTemp = listFree[i];
            if (!listTemp.Contains(shipTemp.ship_id))
            {
                _listView.AddItem<DispatchShipItem>().RefreshSingle(_startPos, listFree[i], TunnelShipState.Free);
            }
        }
        ListPool<P_ShipInfo>.Release(listFree);
        // SetListener replaces the previous handler, so each press runs only the current tab's
        // action. An empty selection shows an alert and sends nothing; the dialog closes in the
        // transfer callback.
        _btnStart.onClick.SetListener(() =>
        {
            if (BaseSel.Count <= 0)
                Alert.Ok(Lang.Get("请指挥官选择需要调度的战舰"));
            else
                Singleton<TunnelInfo>.Instance.TransferShips(_targetPos, BaseSel, () => { Close(); });
        });
    }

    /// <summary>
    /// Rebuilds both team columns and rebinds the start button to a team swap between the two
    /// bases.
    /// </summary>
    public void ShowTab2()
    {
        _curTab = 2;
        _main1.SetActive(false);
        _main2.SetActive(true);

        _btnTab1.GetComponent<Image>().sprite = _sptUnSeled;
        _btnTab2.GetComponent<Image>().sprite = _sptSeled;
        _btnTab1.transform.GetChild(0).GetComponent<JDText>().color = new Color(126 / 255f, 229 / 255f, 1f, 1f);
        _btnTab2.transform.GetChild(0).GetComponent<JDText>().color = Color.white;

        _listView1.Clear();
        _listView2.Clear();

        // The base positions are mapped to base types, and their area names go in the top (start)
        // and bottom (target) labels.
        _txt2Top.text = GetStarName((int)GameRules.BasePosToBaseType(_startPos));
        _txt2Button.text = GetStarName((int)GameRules.BasePosToBaseType(_targetPos));
        RefreshTop();
        SetMiddleText();

        // 两基地的阵型
        List<P_ShipTeamInfo> startTeams = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(_startPos);
        List<P_ShipTeamInfo> targetTeams = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(_targetPos);

        // Always shows three slots. When the base has fewer teams, the rest get team id -1. The
        // last argument is true for the start column and false for the target column.
        for (int i = 0; i < 3; i++)
        {
            if (i < startTeams.Count)
            {
                _listView1.AddItem<DispatchShipItem>().RefreshTeam(_startPos, startTeams[i].team_id, true);
            }
            else
            {
                _listView1.AddItem<DispatchShipItem>().RefreshTeam(_startPos, -1, true);
            }
        }
        for (int i = 0; i < 3; i++)
        {
            if (i < targetTeams.Count)
            {
                _listView2.AddItem<DispatchShipItem>().RefreshTeam(_targetPos, targetTeams[i].team_id, false);
            }
            else
            {
                _listView2.AddItem<DispatchShipItem>().RefreshTeam(_targetPos, -1, false);
            }
        }
        // Requires a non-empty selection on both sides and equal counts. For example, 2 start
        // teams against 1 target team shows the equal-count alert and sends nothing.
        _btnStart.onClick.SetListener(() =>
        {
            if (Base2Sel.Count <= 0 || Base1Sel.Count <= 0)
            {
                Alert.Ok(Lang.Get("请指挥官选择需要调度的舰队"));
                return;
            }
            if (Base2Sel.Count != Base1Sel.Count)
            {
                Alert.Ok(Lang.Get("请指挥官选择相同数量的舰队"));
                return;
            }
            Singleton<TunnelInfo>.Instance.TransferTeams(Base1Sel, Base2Sel, () => { Close(); });
        });
    }

    #region 刷新函数

    /// <summary>
    /// 刷新头部文字
    /// </summary>
    public void RefreshTop()
    {
        // Caches the start base's idle ship count as the denominator of the "selected / total"
        // counter.
        _shipCount = Singleton<ShipYardInfo>.Instance.GetIdleShipsByPos(_startPos).Count;
        // 计算花费时间
        var planet = GetPlanetType(_targetBuildPos);
        int total = WorldUtils.GetTunnelDispatchTime(GetCastleId(_startBuildPos), GetCastleId(_targetBuildPos), planet);
        _txtTime1.text = string.Format(Lang.Get("航行时间{0}"), WorldUtils.CountTime(total));
        _txtTime2.text = string.Format(Lang.Get("航行时间{0}"), WorldUtils.CountTime(total));
        _txtShips1.text = Lang.Get("已选战舰：") + BaseSel.Count.ToString() + "/" + _shipCount.ToString();
        // 设置基地位置和坐标
        switch (_targetBuildPos)
        {
            case 20:
                // The main base reads its castle id straight from the player info; the moon cases
                // look theirs up in MoonList by base type.
                int areaIndex = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Player.Info.castle_id);
                string name = Lang.Get("主基地");
                string postion = GetPosStr(Uinfo.Instance.Player.Info.castle_id);
                _txtStar1.text = Cfg.CastleName.GetAreaName(areaIndex) + " " + name;
                _txtPos1.text = Lang.Get("坐标") + postion;
                _txtStar2.text = Cfg.CastleName.GetAreaName(areaIndex) + " " + name;
                _txtPos2.text = Lang.Get("坐标") + postion;
                break;
            case 1020:
                areaIndex = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.MoonList[BaseType.Moon1]);
                name = GameText.GetBaseName(BaseType.Moon1);
                postion = GetPosStr(GetCastleId(_targetBuildPos));
                _txtStar1.text = Cfg.CastleName.GetAreaName(areaIndex) + " " + name;
                _txtPos1.text = Lang.Get("坐标") + postion;
                _txtStar2.text = Cfg.CastleName.GetAreaName(areaIndex) + " " + name;
                _txtPos2.text = Lang.Get("坐标") + postion;
                break;
            case 2020:
                areaIndex = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.MoonList[BaseType.Moon2]);
                name = GameText.GetBaseName(BaseType.Moon2);
                postion = GetPosStr(GetCastleId(_targetBuildPos));
                _txtStar1.text = Cfg.CastleName.GetAreaName(areaIndex) + " " + name;
                _txtPos1.text = Lang.Get("坐标") + postion;
                _txtStar2.text = Cfg.CastleName.GetAreaName(areaIndex) + " " + name;
                _txtPos2.text = Lang.Get("坐标") + postion;
                break;
            case 3020:
                areaIndex = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.MoonList[BaseType.DeadStar]);
                name = GameText.GetBaseName(BaseType.DeadStar);
                postion = GetPosStr(GetCastleId(_targetBuildPos));
                _txtStar1.text = Cfg.CastleName.GetAreaName(areaIndex) + " " + name;
                _txtPos1.text = Lang.Get("坐标") + postion;
                _txtStar2.text = Cfg.CastleName.GetAreaName(areaIndex) + " " + name;
                _txtPos2.text = Lang.Get("坐标") + postion;
                break;
        }
    }

    /// <summary>
    /// 刷新tab1头部文字
    /// </summary>
    public void SetTop1Text()
    {
        _txtShips1.text = Lang.Get("已选战舰：") + BaseSel.Count + "/" + _shipCount.ToString();
    }

    /// <summary>
    /// 刷新tab2中间文字
    /// </summary>
    public void SetMiddleText()
    {
        if (Base1Sel.Count > 0 && Base2Sel.Count > 0)
        {
            if (Base1Sel.Count == Base2Sel.Count)
            {
                _objImage.SetActive(true);
                _txt2Tip.text = "";
                return;
            }
        }
        _objImage.SetActive(false);
        if (Base1Sel.Count == 0 && Base2Sel.Count == 0)
        {
            _txt2Tip.text = Lang.Get("请选择舰队");
            _txt2Tip.color = new Color(0, 1f, 0.2f, 1f);
            return;
        }
        // More start teams than target teams means the target side needs more. _targetPos / 1000
        // turns a position like 2000 into 2, and the clamped 100 into 0.
        if (Base1Sel.Count > Base2Sel.Count)
        {
            _txt2Tip.text = string.Format(Lang.Get("请选择{0}舰队"), GameText.GetBaseName(_targetPos /1000));
            _txt2Tip.color = new Color(0, 1f, 1f, 1f);
            return;
        }
        // The reverse case prompts for the start base in amber. When the counts are equal and both
        // are non-zero, the early return above has already fired.
        if(Base1Sel.Count < Base2Sel.Count)
        {
            _txt2Tip.text = string.Format(Lang.Get("请选择{0}舰队"), GameText.GetBaseName(_startPos/1000));
            _txt2Tip.color = new Color(1f, 0.8f, 0f, 1f);
        }
    }

    /// <summary>
    /// 获得坐标字符串
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    private string GetPosStr(int cid)
    {
        // Converts the castle id to a planet coordinate vector and formats it for display.
        return Vector2Extension.CoordFormat(Vector2Extension.VectorForPlanetID(cid));
    }

    /// <summary>
    /// 获得星球类型
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private PlanetType GetPlanetType(int pos)
    {
        // Only the main base (20) counts as a player planet; every other build position is treated
        // as a moon base for the travel-time calculation.
        if (pos == 20)
        {
            return PlanetType.Player;
        }
        else
        {
            return PlanetType.MoonBase;
        }
    }
    /// <summary>
    /// 获得基地坐标
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private int GetCastleId(int pos)
    {
        // Maps a build position to the castle id of that base. Unknown positions give 0.
        switch (pos)
        {
            case 20:
                return Uinfo.Instance.Player.Info.castle_id;
            case 1020:
                return Uinfo.Instance.Moon.MoonList[BaseType.Moon1];
            case 2020:
                return Uinfo.Instance.Moon.MoonList[BaseType.Moon2];
            case 3020:
                return Uinfo.Instance.Moon.MoonList[BaseType.DeadStar];
            default:
                return 0;
        }
    }
    /// <summary>
    /// 获得星球名称
    /// </summary>
    /// <param name="baseId"></param>
    /// <returns></returns>
    private string GetStarName(int baseId)
    {
        int index = 0;
        switch (baseId)
        {
            case 0:
                index = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Player.Info.castle_id);
                break;
            case 1:
                index = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.MoonList[BaseType.Moon1]);
                break;
            case 2:
                index = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.MoonList[BaseType.Moon2]);
                break;
            case 3:
                index = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.MoonList[BaseType.DeadStar]);
                break;
        }
        return Cfg.CastleName.GetAreaName(index);
    }
    #endregion
    /// <summary>
    /// Clears all three selections so the next OnShow starts with nothing chosen.
    /// </summary>
    protected override void OnClose()
    {
        this.BaseSel.Clear();
        this.Base1Sel.Clear();
        this.Base2Sel.Clear();
        return;
    }
}
