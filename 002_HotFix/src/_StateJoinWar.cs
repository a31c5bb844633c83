/*
 * List views for the war detail dialog. WarJoinItem is one participant row. Its Refresh picks the
 * icon and name by the row's land type, decides whether the retreat button shows, and colours the
 * viewer's own row. It then calls OpenOrCloseList, which expands or collapses a sub-list of
 * WarTeamItem fleet rows. That choice depends on whether the uid is in _D_StateWarDetail.UidShown,
 * and the row's height is changed to match. WarTeamItem shows one fleet's name and soldier count.
 * WarDetailItem fills the attacker and defender header, ticks the countdown while the dialog
 * shows, and jumps to either side's world position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WarJoinItem : ListItem
{
    private Image _icon;
    private Text _name;
    private Text _solider;
    private Button _open;
    private Button _close;
    private Button _retreat;
    private ListView _list;
    private RectTransform _shipList;

    private P_WarForShowItem _info;
    private RectTransform _root;

    public override void OnCreate()
    {
        _icon = Find<Image>(transform, "Img_icon");
        _name = Find<Text>(transform, "Text_name");
        _solider = Find<Text>(transform, "Text_soldier");
        _open = Find<Button>(transform, "Btn_open");
        _close = Find<Button>(transform, "Btn_close");
        _retreat = Find<Button>(transform, "Btn_retreat");
        _root = transform.GetComponent<RectTransform>();

        _shipList = Find<RectTransform>(transform, "shipList");
        _list = ListView.Create<WarTeamItem>(_shipList, transform.Find("shipList/Model").gameObject);
        _root = transform.GetComponent<RectTransform>();
        _open.onClick.AddListener(() =>
        {
            // A uid of 0 is never added, so for such a row OpenOrCloseList finds it absent and the
            // row stays collapsed.
            if (_info.uid != 0)
            {
                _D_StateWarDetail.UidShown.Add(_info.uid);
            }

            OpenOrCloseList();
        });
        _close.onClick.AddListener(() =>
        {
            // Removing the uid and redrawing collapses the row back to 68 height.
            _D_StateWarDetail.UidShown.Remove(_info.uid);
            OpenOrCloseList();
        });
        _retreat.onClick.AddListener(() =>
        {
            var dlg = Alert.YesNo(string.Format(Lang.Get("是否让{0}的舰队撤回？"), _info.uname));
            dlg.SetYesCallback(() =>
            {
                dlg.Close();
                // Runs only after confirmation; the retreat request is sent with this war's gtid
                // and the row's data.
                Uinfo.Instance.StateWar.RetreatFleet(_gtid, _info);
            });
        });
    }

    private int _gtid;
    private System.Action _ac;

    /// <summary>
    /// land_type is the war's land type and is used only for the retreat rule; info.land_type is
    /// the row's own type and picks the icon and name.
    /// </summary>
    public void Refresh(int land_type, P_WarForShowItem info, System.Action ac, int gtid)
    {
        _gtid = gtid;
        _info = info;
        _ac = ac;
        // Type 1501 gets a fixed name. Any other nonzero type is drawn as a planet with level,
        // name and position. Zero is drawn as a player with head icon and name.
        if (info.land_type == 1501) //联盟空间站
        {
            _icon.sprite = WorldUtils.GetPlanetIcon(_info.land_type, _info.land_lv,
                _info.league, _info.planet_id);
            _name.text = Lang.Get("空间站");
            _solider.text = GLobal.NumFormat(info.soldier); //兵力
        }
        else if (info.land_type != 0) //planet
        {
            _icon.sprite = WorldUtils.GetPlanetIcon(_info.land_type, _info.land_lv,
                _info.league, _info.planet_id);
            _name.text = string.Format(Lang.Get("Lv.{0} {1} {2}"),
                _info.land_lv, Cfg.CastleName.GetPlanetName(_info.planet_id, _info.land_type, _info.league, 0),
                WorldPositionCul.PlanetId_to_WorldPos_String(_info.planet_id));
            _solider.text = GLobal.NumFormat(info.soldier);
        }
        else
        {
            _icon.sprite =
                Cfg.Role.GetHeadIcon(info.uphoto, 1);
            _name.text = info.uname;
            _solider.text = GLobal.NumFormat(info.soldier);
        }

        // Redrawing through UidShown keeps expanded rows expanded when the dialog rebuilds its
        // list after a detail refresh.
        OpenOrCloseList();
        if (User.Uid == info.lead && //如果是队长
            User.Uid != info.uid && //而且不能自己踢自己
            PlanetTypeID.GetPlanetType(land_type) != PlanetType.Act2108LegendPirate
        ) //要踢的人不是我自己
        {
            _retreat.gameObject.SetActive(true);
        }
        else
        {
            _retreat.gameObject.SetActive(false);
        }

        // The viewer's own row is drawn (0, 1, 0.8), every other row (0, 0.8, 1).
        if (User.Uid == info.uid)
        {
            this._name.color = this._solider.color = new Color(0, 1, 0.8f, 1);
        }
        else
        {
            this._name.color = this._solider.color = new Color(0, 0.8f, 1, 1);
        }
    }

    public void OpenOrCloseList()
    {
        // The sub-list is cleared on every call, so repeated toggles don't duplicate fleet rows.
        _list.Clear();
        if (_info.teams.Count == 0) //没有副官 那么覆盖按钮消失
        {
            _open.gameObject.SetActive(false);
            _shipList.gameObject.SetActive(false);
            _close.gameObject.SetActive(false);
            _root.sizeDelta = new Vector2(_root.sizeDelta.x, 68f);
            // The layout callback still runs here, so the dialog rebuilds its content after the
            // row shrinks.
            _ac?.Invoke();
            return;
        }

        if (!_D_StateWarDetail.UidShown.Contains(_info.uid))
        {
            _shipList.gameObject.SetActive(false);
            _root.sizeDelta = new Vector2(_root.sizeDelta.x, 68f);
            _open.gameObject.SetActive(true);
            _close.gameObject.SetActive(false);
        }
        else
        {
            // Height grows 42 per fleet on top of the 68 base: 3 fleets give 68 + 126 = 194.
            int newheight = 68 + 42 * _info.teams.Count;
            _shipList.gameObject.SetActive(true);
            _root.sizeDelta = new Vector2(_root.sizeDelta.x, newheight);
            _open.gameObject.SetActive(false);
            _close.gameObject.SetActive(true);
            // Custom fleet names are used only for the viewer's own fleets; other players' fleets
            // get generic names.
            bool useCustomTeamName = (_info.uid == User.Uid);
            for (int i = 0; i < _info.teams.Count; i++)
            {
                _list.AddItem<WarTeamItem>().Refresh(_info.teams[i], useCustomTeamName);
            }
        }

        _ac?.Invoke();
    }
}

/// <summary>
/// One fleet line inside an expanded participant row.
/// </summary>
public class WarTeamItem : ListItem
{
    private Text _name;
    private Text _solider;

    public override void OnCreate()
    {
        _name = Find<Text>(transform, "Text_name");
        _solider = Find<Text>(transform, "Text_soldier");
    }

    public void Refresh(P_WarTeamItem info, bool useCustomTeamName)
    {
        string name;
        if (useCustomTeamName)
        {
            name = GetLocalFleetName(info.team_id);
        }
        else
        {
            name = GetOtherPlayerFleetName(info.team_id);
        }

        _name.text = name;
        _solider.text = GLobal.NumFormat(info.soldier);
    }

    private string GetLocalFleetName(int team_id)
    {
        string name;
        // Teams 4 and 5 have fixed localized names; every other team uses the custom name from
        // ShipYardInfo.
        if (team_id == 4)
        {
            name = Lang.Get("神盾局");
        }
        else if (team_id == 5)
        {
            name = Lang.Get("军港守卫");
        }
        else
        {
            name = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(team_id);
        }

        return name;
    }

    private string GetOtherPlayerFleetName(int team_id)
    {
        // Team 4 is looked up as position -21; all other team ids are passed unchanged.
        int team_pos = team_id;
        if (team_id == 4)
        {
            team_pos = -21;
        }

        return Lang.Get("舰队-{0}", GameText.GetFleetNameOfPosByTeamId(team_pos));
    }
}

/// <summary>
/// Header of the war detail dialog. The attacker is always drawn from atk fields, and the defender
/// by g_type.
/// </summary>
public class WarDetailItem : BindTransform
{
    private Image _state1;
    private Image _state2;
    private Text _txtLeague1;
    private Text _txtLeague2;
    private Image _icon1;
    private Button _jumpBtn1;
    private Text _name1;
    private Text _solider1;

    private Image _icon2;
    private Button _jumpBtn2;
    private Text _name2;
    private Text _solider2;

    private Text _note;
    private Text _time;
    private Text _atkArmy;

    private P_War _info;

    private _D_StateWarDetail _dialog;

    public WarDetailItem(Transform trans) : base(trans)
    {
        _state1 = Find<Image>(transform, "atk/Img_state");
        _state2 = Find<Image>(transform, "def/Img_state");
        _state1.gameObject.SetActive(false);
        _state2.gameObject.SetActive(false);
        _txtLeague1 = Find<Text>(transform, "atk/_txtLeague1");
        _txtLeague2 = Find<Text>(transform, "atk/_txtLeague2");
        _icon1 = Find<Image>(transform, "atk/Img_icon");
        // The jump buttons sit on the same nodes as the icons, so tapping a side's icon jumps to
        // it.
        _jumpBtn1 = Find<Button>(transform, "atk/Img_icon");
        _name1 = Find<Text>(transform, "atk/Text_name");
        _solider1 = Find<Text>(transform, "atk/Text_soldier");

        _icon2 = Find<Image>(transform, "def/Img_icon");
        _jumpBtn2 = Find<Button>(transform, "def/Img_icon");
        _name2 = Find<Text>(transform, "def/Text_name");
        _solider2 = Find<Text>(transform, "def/Text_soldier");

        _note = Find<Text>(transform, "Text_note");
        _time = Find<Text>(transform, "Text_time");
        _atkArmy = Find<Text>(transform, "Text_atkArmy");
        // Subscribed once per header; RefreshTime itself checks that the dialog is showing and
        // that info is set, so nothing is drawn before the first Refresh.
        TimeManager.Instance.TimePassSecond += (ts) => RefreshTime(ts);
        _jumpBtn1.onClick.AddListener(() =>
        {
            JumpToPosition(_info.ori);
        });
        _jumpBtn2.onClick.AddListener(() =>
        {
            JumpToPosition(_info.aim);
        });
    }

    /// <summary>
    /// All dialogs are closed and the target is stored before the World scene is loaded; no scene
    /// switch happens when World is already the current scene.
    /// </summary>
    void JumpToPosition(int pos)
    {
        DialogManager.CloseAllDialog();
        WorldTrigger.Inst.SetNextTargetPos(pos);
        if (_GameSceneManager.Instance.CurrentScene.Name != "World")
        {
            _GameSceneManager.Instance.SwitchScene("World");
        }
    }

    public void Refresh(P_War info, _D_StateWarDetail dialog)
    {
        _info = info;
        _dialog = dialog;
        _icon1.sprite = Cfg.Role.GetHeadIcon(info.atk_photo, 0);
        _txtLeague1.text = Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(info.atk_league).name;
        _name1.text = info.atk_name;
        _note.text = Lang.Get("倒计时"); //倒计时
        // g_type 98, 99 and 103 pick the defender drawing. Any other value throws, so the
        // countdown below is not drawn for it.
        switch (info.g_type)
        {
            case 98:
                _atkArmy.text = Lang.Get("兵力");
                RefreshBase();
                _solider1.text = GLobal.NumFormat(info.atk_soldier);
                break;
            case 99:
                _atkArmy.text = Lang.Get("兵力"); //兵力
                RefreshPlanet();
                _solider1.text = GLobal.NumFormat(info.atk_soldier);
                break;
            case 103:
                _atkArmy.text = Lang.Get("兵力"); //兵力
                RefreshLegend();
                _solider1.text = GLobal.NumFormat(info.atk_soldier);
                break;
            default:
                throw new System.Exception("can't find this g_type=" + info.g_type);
        }

        // Draws the countdown at once instead of waiting for the next timer tick.
        RefreshTime(TimeManager.ServerTimestamp);
    }

    public void RefreshTime(long ts)
    {
        if (_dialog != null && _dialog.IsShowing && _info != null)
        {
            // Clamped at zero: end_ts 1000 at ts 1005 gives -5, shown as 0.
            var time = Mathf.Max(0, (int) (_info.end_ts - ts));
            _time.text = GLobal.TimeFormat(time, false, true);
        }
    }

    void RefreshBase()
    {
        _icon2.sprite =
            Cfg.Role.GetHeadIcon(_info.def_photo, 0);
        _txtLeague2.text = Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(_info.def_league).name;
        string planetName = GameText.GetPlanetName(_info.land_type);
        // When the planet name is empty, only the defender's name is shown; otherwise both are
        // combined.
        _name2.text = string.IsNullOrEmpty(planetName) ? _info.def_name : Lang.Get("{0}的{1}", _info.def_name, planetName);
        _solider2.text = GLobal.NumFormat(_info.def_soldier);
    }

    void RefreshPlanet()
    {
        // The planet icon uses the viewer's league id, while the league text uses def_league.
        _icon2.sprite = WorldUtils.GetPlanetIcon(_info.land_type,
            _info.land_lv, Uinfo.Instance.Player.Info.league_id, _info.aim);
        _txtLeague2.text = Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(_info.def_league).name;
        _name2.text = string.Format(Lang.Get("Lv.{0} {1} {2}"),
            _info.land_lv, Cfg.CastleName.GetPlanetName(_info.aim, _info.land_type, _info.def_league, 0),
            WorldPositionCul.PlanetId_to_WorldPos_String(_info.aim));
        _solider2.text = GLobal.NumFormat(_info.def_soldier);
    }

    void RefreshLegend()
    {
        _icon2.sprite = WorldUtils.GetPlanetIcon(_info.land_type,
            _info.land_lv, _info.def_league, _info.aim);
        _txtLeague2.text = Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(_info.def_league).name;
        _name2.text = string.Format(Lang.Get("Lv.{0} {1}"),
            _info.land_lv, Cfg.LegendPirate.GetLegendPirateName(_info.land_type, _info.land_lv));
        _solider2.text = GLobal.NumFormat(_info.def_soldier);
    }
}
