/*
 * Shows the current state wars grouped by base type, where each group is a collapsible row that
 * lists its individual wars with attacker, defender and a countdown. RefreshList runs as the
 * callback of Uinfo.Instance.StateWar.Refresh. It groups the fetched wars by BaseType and adds one
 * WarBaseTypeItem per group. Each group item builds its WarItems only when its key is in the
 * static UnameShown set, which the show and hide buttons edit. Push opcodes and fleet action
 * changes trigger a refetch, and the per-second tick updates the countdowns, but only while the
 * _D_StateWar dialog is showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _StateBattling: TabViewBase
{
    /// <summary>
    /// Holds one WarBaseTypeItem per base-type group; OnTimePassSecondHandler walks its _listItems
    /// every second.
    /// </summary>
    ListView _list;

    /// <summary>
    /// Maps a BaseType key to the wars of that type; it is created once, then cleared and refilled
    /// on every RefreshList.
    /// </summary>
    private Dictionary<string, List<P_War>> _stateWarInfo;
    /// <summary>
    /// Static set of base-type keys whose group is expanded, shared by all WarBaseTypeItem
    /// instances and kept between shows of the tab; it stays null until the first OnShow.
    /// </summary>
    public static HashSet<string> UnameShown;

    GameObject _noWarNote;

    /// <summary>
    /// The same array instance is passed to AddPushListener and RemovePushListener, so both
    /// register and remove the same opcodes.
    /// </summary>
    int[] _pushOpCodes;
    public override void OnCreate()
    {
        base.OnCreate();
        _list = ListView.Create<WarBaseTypeItem>(transform.Find("ScrollView"));
        _noWarNote = transform.Find<GameObject>("Obj_none", true).gameObject;
    }

    /// <summary>
    /// Refetches only when the dialog is showing and the fleet action's gtid belongs to a known
    /// war; the refresh reports back through RefreshList.
    /// </summary>
    private void OnFleetActionUpdate(P_FleetAction_common fleetAction)
    {
        _D_StateWar dialog = DialogManager.GetInstanceOfDialog<_D_StateWar>();
        if (dialog != null && dialog.IsShowing)
        {
            if (Uinfo.Instance.StateWar.HasWar(fleetAction.gtid))
            {
                Uinfo.Instance.StateWar.Refresh(RefreshList);
            }
        }
    }

    /// <summary>
    /// While the dialog is showing, any of the registered opcodes triggers a full refetch, whatever
    /// the opcode or payload.
    /// </summary>
    void OnPushEvent(int opcode, string data)
    {
        _D_StateWar dialog = DialogManager.GetInstanceOfDialog<_D_StateWar>();
        if (dialog != null && dialog.IsShowing)
        {
            Uinfo.Instance.StateWar.Refresh(RefreshList);
        }
    }

    /// <summary>
    /// Passes the server second to each group, which passes it on to each WarItem; collapsed groups
    /// have an empty _warList, so they update nothing.
    /// </summary>
    void OnTimePassSecondHandler(long ts)
    {
        _D_StateWar dialog = DialogManager.GetInstanceOfDialog<_D_StateWar>();
        if (dialog != null && dialog.IsShowing)
        {
            var items = _list._listItems;
            for (int i = 0, iMax = items.Count; i < iMax; i++)
            {
                (items[i] as WarBaseTypeItem).RefreTime(ts);
            }
        }
    }

    public override void InitEventListener()
    {
        base.InitEventListener();
        _pushOpCodes = new int[] { 2026, 2100 };
        EventCenter.Instance.AddPushListener(_pushOpCodes, OnPushEvent);

        TimeManager.Instance.TimePassSecond += OnTimePassSecondHandler;
        EventCenter.Instance.FleetActionChange_OnPush.AddListener(OnFleetActionUpdate);
    }

    /// <summary>
    /// Undoes exactly what InitEventListener added; it relies on _pushOpCodes having been set
    /// there.
    /// </summary>
    public override void ClearEventListener() {
        base.ClearEventListener();
        EventCenter.Instance.RemovePushListener(_pushOpCodes, OnPushEvent);

        TimeManager.Instance.TimePassSecond -= OnTimePassSecondHandler;
        EventCenter.Instance.FleetActionChange_OnPush.RemoveListener(OnFleetActionUpdate);
    }

    /// <summary>
    /// UnameShown must exist before the refresh, because RefreshList and the group buttons write to
    /// it.
    /// </summary>
    public override void OnShow()
    {
        if(UnameShown == null)
        {
            UnameShown = new HashSet<string>();
        }
        Uinfo.Instance.StateWar.Refresh(RefreshList);
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    void RefreshList()
    {
        // The refresh completes through a callback, which can arrive after this view is destroyed;
        // this guard stops it from touching destroyed UI.
        if (IsDestroyed())
        {
            return;
        }
        List<P_War> warInfo = Uinfo.Instance.StateWar.Info;

        if(warInfo.Count > 0)
        {
            // Sorts by numeric BaseType, largest first, so the largest group key gets
            // auto-expanded; e.g. keys "2" and "20" put "20" first, and both "20" and its parent
            // "2" are added.
            warInfo.Sort((P_War a, P_War b) => { return int.Parse(b.BaseType()) - int.Parse(a.BaseType()); });
            UnameShown.Add(warInfo[0].BaseType());
            if(SetUnameShown(warInfo[0].BaseType()) != null)
            {
                UnameShown.Add(SetUnameShown(warInfo[0].BaseType()));
            }
        }


        if (_stateWarInfo == null)
        {
            _stateWarInfo = new Dictionary<string, List<P_War>>();
        }
        _list.Clear();
        _stateWarInfo.Clear();
        // Re-sorts by BaseWarTypeWeight, heaviest first, which replaces the numeric order above;
        // group keys are first inserted in this order.
        warInfo.Sort((P_War a,P_War b)=> { return b.BaseWarTypeWeight() - a.BaseWarTypeWeight(); });
        // Groups the wars by BaseType key; the order within a group follows the weight sort.
        for (int i = 0; i < warInfo.Count; i++)
        {
            if (_stateWarInfo.ContainsKey(warInfo[i].BaseType())) 
            {
                _stateWarInfo[warInfo[i].BaseType()].Add(warInfo[i]);
            }
            else
            {
                _stateWarInfo.Add(warInfo[i].BaseType(),new List<P_War>() { warInfo[i] });
            }
        }
        foreach (KeyValuePair<string, List<P_War>> item in _stateWarInfo)
        {
            // WarBaseTypeItem.Refresh also decides whether each group opens expanded or collapsed
            // from UnameShown.
            _list.AddItem<WarBaseTypeItem>().Refresh(item.Key,item.Value);
        }
        // The empty-state note shows only when no group was added, i.e. when the fetched list is
        // empty.
        _noWarNote.SetActive(_list._listItems.Count == 0);
    }
    //通过子baseType设置主baseType的显示或隐藏
    public static string SetUnameShown(string basetype)
    {
        if(basetype == "10")
        {
            return "1";
        }
        if(basetype == "20")
        {
            return "2";
        }
        if (basetype == "30")
        {
            return "3";
        }
        // Any other key, including the parents "1", "2", "3" and "100", returns null; callers
        // check for null before adding or removing.
        return null;
    }
}
//总item
public class WarBaseTypeItem:ListItem
{
    /// <summary>
    /// Icon slots in the order Base, DeadStar, Moon, Asteroid; Refresh shows exactly one of them by
    /// index for a known key.
    /// </summary>
    Image[] baseTypeImgs;
    Text _titleText;
    Button _showBtn;
    Button _hideBtn;

    ListView _warList;
    RectTransform _stateWarItem;
    RectTransform _root;

    /// <summary>
    /// Key "type|gtid" mapped to the number of team IDs the player has sent to that target; it is
    /// rebuilt on each expansion.
    /// </summary>
    Dictionary<string, int> _strParamList1 = new Dictionary<string, int>();
    /// <summary>
    /// The list object taken from _stateWarInfo; OpenOrCloseList sorts it in place and writes
    /// _playerIsInvolved into its wars.
    /// </summary>
    List<P_War> _baseTypeWar;
    string _baseType;
    public override void OnCreate()
    {
        baseTypeImgs = new Image[] { transform.Find<Image>("Base", true), transform.Find<Image>("DeadStar", true), transform.Find<Image>("Moon", true), transform.Find<Image>("Asteroid", true) };
        _titleText = transform.Find<Text>("Text", true);
        _showBtn = transform.Find<Button>("ButtonShow", true);
        _hideBtn = transform.Find<Button>("ButtonHide", true);
        _stateWarItem = transform.Find<RectTransform>("stateWarItem", true);
        _warList = ListView.Create<WarItem>(_stateWarItem, transform.Find("stateWarItem/ListItemModel").gameObject);
        _root = transform.GetComponent<RectTransform>();

        // Show marks this key as expanded, then rebuilds the row; the null check skips the add
        // when Refresh has not run yet.
        _showBtn.onClick.AddListener(() => {
            if(_baseType != null)
            {
                _StateBattling.UnameShown.Add(_baseType);
            }
            OpenOrCloseList();
        });

        // Hide also removes the parent key, so collapsing "10" drops "1" as well; collapsing "1"
        // leaves "10" untouched.
        _hideBtn.onClick.AddListener(() => {
            _StateBattling.UnameShown.Remove(_baseType);
            if (_StateBattling.SetUnameShown(_baseType) != null)
            {
                _StateBattling.UnameShown.Remove(_StateBattling.SetUnameShown(_baseType));
            }
            OpenOrCloseList();

        });

    }

    public void Refresh(string baseType,List<P_War> baseTypeWar)
    {
        _baseType = baseType;
        _baseTypeWar = baseTypeWar;
        // Hides all four icons first, so that only the one chosen below is visible; an unlisted
        // key leaves all of them hidden and the title unchanged.
        for (int i = 0; i < 4; i++)
        {
            baseTypeImgs[i].gameObject.SetActive(false);
        }
        
        switch (baseType)
        {
            case "100":
                baseTypeImgs[0].gameObject.SetActive(true);
                _titleText.text = Lang.Get("主基地区域");
                break;
            case "1":
                baseTypeImgs[3].gameObject.SetActive(true);
                _titleText.text = Lang.Get("行星区域");
                break;
            case "2":
                baseTypeImgs[2].gameObject.SetActive(true);
                _titleText.text = Lang.Get("月球区域");
                break;
            case "3":
                baseTypeImgs[1].gameObject.SetActive(true);
                _titleText.text = Lang.Get("死星区域");
                break;

            case "10":
                baseTypeImgs[0].gameObject.SetActive(true);
                _titleText.text = Lang.Get("主基地区域(行星)");
                break;
            case "20":
                baseTypeImgs[0].gameObject.SetActive(true);
                _titleText.text = Lang.Get("主基地区域(月球)");
                break;
            case "30":
                baseTypeImgs[0].gameObject.SetActive(true);
                _titleText.text = Lang.Get("主基地区域(死星)");
                break;

        }
        OpenOrCloseList();
    }

    /// <summary>
    /// Has three layouts: no wars gives a 52-unit row with no buttons; a key not in UnameShown
    /// gives a 52-unit row with the show button; otherwise the row is expanded.
    /// </summary>
    public void OpenOrCloseList()
    {

        // Clears the old child rows first, so that every call rebuilds the expanded list from
        // scratch.
        _warList.Clear();
        if (_baseTypeWar.Count == 0)
        {
            _root.sizeDelta = new Vector2(_root.sizeDelta.x, 52);
            _stateWarItem.gameObject.SetActive(false);
            _showBtn.gameObject.SetActive(false);
            _hideBtn.gameObject.SetActive(false);
            return;
        }
        if (_StateBattling.UnameShown.Contains(_baseType) == false)
        {
            _root.sizeDelta = new Vector2(_root.sizeDelta.x, 52);
            _stateWarItem.gameObject.SetActive(false);
            _showBtn.gameObject.SetActive(true);
            _hideBtn.gameObject.SetActive(false);

            return;
        }
        // Each war row adds 188 to the 52-unit header; e.g. 3 wars gives 52 + 188 * 3 = 616.
        int height = 52 + 188 * _baseTypeWar.Count;
        _root.sizeDelta = new Vector2(_root.sizeDelta.x, height);
        _stateWarItem.gameObject.SetActive(true);
        _showBtn.gameObject.SetActive(false);
        _hideBtn.gameObject.SetActive(true);

        //判断玩家是不是参战了

        List<P_FleetAction_common> fleetActionList = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetAction(false);

        // Counts the player's teams per target from their fleet actions, keyed as b_type|gtid.
        _strParamList1.Clear();

        string createKey;
        for (int j = 0; j < fleetActionList.Count; j++)
        {
            // Counts for the same target add up; e.g. two actions on one target with 2 and 1 teams
            // give 3.
            createKey = fleetActionList[j].b_type + "|" + fleetActionList[j].gtid;
            int action_teamID_count = Singleton<WorldFleetInfo>.Instance.GetActionTeamID(fleetActionList[j]).Count;
            if (_strParamList1.ContainsKey(createKey))
            {
                _strParamList1[createKey] = _strParamList1[createKey] + action_teamID_count;
            }
            else
            {
                _strParamList1.Add(createKey, action_teamID_count);
            }

        }
        JDDebug.Dump(_strParamList1, "----_strParamList1----");

        // Orders wars by end_ts ascending, so the one that ends soonest is listed first.
        _baseTypeWar.Sort((P_War a, P_War b) =>
        {
            return a.end_ts - b.end_ts;
        });

        for (int i = 0; i < _baseTypeWar.Count; i++)
        {
            int war_teamID_count = 0;
            // Matches the war's g_type|gtid against the fleet keys; on a miss TryGetValue sets the
            // count to 0, which hides the in-battle tag.
            if (_strParamList1.Count > 0)
            {
                createKey = _baseTypeWar[i].g_type + "|" + _baseTypeWar[i].gtid;
                _strParamList1.TryGetValue(createKey, out war_teamID_count);

            }
            // WarItem.Refresh reads this count to show the joined tag and the number of teams.
            _baseTypeWar[i]._playerIsInvolved = war_teamID_count;
            _warList.AddItem<WarItem>().Refresh(_baseTypeWar[i]);
        }
    }

    /// <summary>
    /// Forwards the tick to every WarItem that is currently built in this group.
    /// </summary>
    public void RefreTime(long ts)
    {
        for (int i = 0; i < _warList._listItems.Count; i++)
        {
            (_warList._listItems[i] as WarItem).RefreshTime(ts);
        }
    }
}
//具体的item
public class WarItem : ListItem
{
    Image _icon1;
    _StateFlag _state1;
    Text _coord1;
    Text _name1;
    Text _solider1;

    Image _icon2;
    _StateFlag _state2;
    Text _coord2;
    Text _name2;
    Text _solider2;
    Slider _slider;
    Text _time;
    /// <summary>
    /// The war from the last Refresh; the button handlers read it at click time, so they always act
    /// on the war now displayed.
    /// </summary>
    P_War _info;
    Button _getDetail;
    Button _atkIconBtn;
    Button _atkPosBtn;
    Button _defIconBtn;
    Button _defPosBtn;

    GameObject _tagInBattle;
    JDText _tagInBattleTxt;

    GameObject _giftOfLegend;

    /// <summary>
    /// The icon and coordinate objects on each side are looked up twice, as graphic and as Button,
    /// so that clicking either one jumps to that side's position.
    /// </summary>
    public override void OnCreate()
    {
        _icon1 = transform.Find<Image>("atk/Img_icon", true);
        _atkIconBtn = transform.Find<Button>("atk/Img_icon", true);
        _state1 = new _StateFlag(transform.Find<RectTransform>("atk/Img_state", true));
        _coord1 = transform.Find<Text>("atk/Text_coord", true);
        _atkPosBtn = transform.Find<Button>("atk/Text_coord", true);
        _name1 = transform.Find<Text>("atk/Text_name", true);
        _solider1 = transform.Find<Text>("atk/Text_soldier", true);

        _icon2 = transform.Find<Image>("def/Img_icon", true);
        _defIconBtn = transform.Find<Button>("def/Img_icon", true);
        _state2 = new _StateFlag(transform.Find<RectTransform>("def/Img_state", true));
        _coord2 = transform.Find<Text>("def/Text_coord", true);
        _defPosBtn = transform.Find<Button>("def/Text_coord", true);
        _name2 = transform.Find<Text>("def/Text_name", true);
        _solider2 = transform.Find<Text>("def/Text_soldier", true);

        _slider = transform.Find<Slider>("Slider", true);
        _tagInBattle = transform.Find<GameObject>("_tagInBattle", true);
        _tagInBattleTxt = transform.Find<JDText>("_tagInBattle/Text", true);
        _time = transform.Find<Text>("Slider/Text_time", true);
        _getDetail = transform.Find<Button>("bg/Btn_detail", true);

        _giftOfLegend = transform.Find("GiftOfLegend").gameObject;

        _getDetail.onClick.AddListener(() =>
        {
            // Fetches the defender planet's details, then opens the join-battle dialog with the
            // result.
            WorldNetwork.Inst.GetPlanetDetail(_info.aim, (P_WorldUnitInfo _planetInfo) =>
            {
                DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
            });
        });

        _atkIconBtn.onClick.AddListener(() =>
        {
            // Attacker buttons jump to ori, and defender buttons jump to aim.
            JumpToPosition(_info.ori);
        });
        _atkPosBtn.onClick.AddListener(() =>
        {
            JumpToPosition(_info.ori);
        });
        _defIconBtn.onClick.AddListener(() =>
        {
            JumpToPosition(_info.aim);
        });
        _defPosBtn.onClick.AddListener(() =>
        {
            JumpToPosition(_info.aim);
        });
    }

    void JumpToPosition(int pos)
    {
        WorldConfig.WorldController.EnterWorld(false, pos);
    }

    public void Refresh(P_War info)
    {
        _info = info;

        // The legend marker shows only when remain_legend is exactly 1.
        _giftOfLegend.SetActive(1 == info.remain_legend);

        _icon1.sprite = Cfg.Role.GetHeadIcon(info.atk_photo);
        _state1.SetState(info.atk_league);
        _coord1.text = WorldPositionCul.PlanetId_to_WorldPos_String(info.ori);
        _name1.text = string.Format(Lang.Get("Lv.{0} {1}"), info.atk_level, Lang.TranslateJsonString(info.atk_name));

        bool isInBattle = info._playerIsInvolved > 0;
        _tagInBattle.SetActive(isInBattle);

        if (isInBattle)
        {
            _tagInBattleTxt.text = string.Format(Lang.Get("已加入{0}"), info._playerIsInvolved);
        }

        // g_type chooses how the defender side is filled, while the attacker soldier text is the
        // same in all cases; any other value throws, so the countdown below is not set.
        switch (info.g_type)
        {
            case 98:
            case 124:
                RefreshBase();
                _solider1.text = GLobal.NumFormat(info.atk_soldier);
                break;
            case 99:
                RefreshPlanet();
                _solider1.text = GLobal.NumFormat(info.atk_soldier);
                break;
            case 103:
                RefreshLegend();
                _solider1.text = GLobal.NumFormat(info.atk_soldier);
                break;
            case 121:
            case 123:
            case 125:
            case 126:
                Refresh2108();
                _solider1.text = GLobal.NumFormat(info.atk_soldier);
                break;
            default:
                throw new Exception("can't find this g_type=" + info.g_type);
        }

        // Draws the countdown right away, rather than waiting for the next per-second tick.
        RefreshTime(TimeManager.ServerTimestamp);
    }

    public void RefreshTime(long ts)
    {
        // The remaining seconds are clamped at zero, so a finished war shows a zero countdown.
        long remain = Mathf.Max(0, (int)(_info.end_ts - ts));
        _time.text = string.Format(Lang.Get("倒计时 {0}"), GLobal.TimeFormat(remain));
        // The slider shows the elapsed fraction; e.g. start 1000, end 1600, ts 1300 gives 1 -
        // 300/600 = 0.5, and Unity's Slider clamps values outside its range.
        _slider.value = 1 - (_info.end_ts - ts) * (1f) / (_info.end_ts - _info.start_ts);
    }


    void RefreshBase()
    {
        _icon2.sprite = Cfg.Role.GetHeadIcon(_info.def_photo);
        _state2.SetState(_info.def_league);
        _coord2.text = WorldPositionCul.PlanetId_to_WorldPos_String(_info.aim);
        string baseLand = GameText.GetPlanetName(_info.land_type);
        // When GetPlanetName returns empty, only the defender's name is shown; otherwise the name
        // and the planet name are combined.
        _name2.text = string.IsNullOrEmpty(baseLand) ? Lang.TranslateJsonString(_info.def_name) : Lang.Get("{0}的{1}", Lang.TranslateJsonString(_info.def_name), baseLand);
        _solider2.text = GLobal.NumFormat(_info.def_soldier);
    }
    //星球
    void RefreshPlanet()
    {
        _icon2.sprite = WorldUtils.GetPlanetIcon(_info.land_type, _info.land_lv, _info.def_league, _info.aim);
        _state2.SetState(_info.def_league);
        _coord2.text = WorldPositionCul.PlanetId_to_WorldPos_String(_info.aim);
        // The defender is a planet, so its icon and name come from land type, level, league and
        // position instead of a player profile.
        _name2.text = string.Format(Lang.Get("Lv.{0} {1}"), _info.land_lv, Cfg.CastleName.GetPlanetName(_info.aim, _info.land_type, _info.def_league, _info.land_lv));
        _solider2.text = GLobal.NumFormat(_info.def_soldier);
    }
    void RefreshLegend()
    {
        _icon2.sprite = WorldUtils.GetPlanetIcon(_info.land_type, _info.land_lv, _info.def_league, _info.aim);
        _state2.SetState(_info.def_league);
        _coord2.text = WorldPositionCul.PlanetId_to_WorldPos_String(_info.aim);
        _name2.text = string.Format(Lang.Get("Lv.{0} {1}"), _info.land_lv, Cfg.LegendPirate.GetLegendPirateName(_info.land_type,_info.land_lv));
        
        _solider2.text = GLobal.NumFormat(_info.def_soldier);
    }

    void Refresh2108()
    {
        _icon2.sprite = WorldUtils.GetPlanetIcon(_info.land_type, _info.land_lv, _info.def_league, _info.aim);
        _state2.SetState(_info.def_league);
        _coord2.text = WorldPositionCul.PlanetId_to_WorldPos_String(_info.aim);
        // The defender name is written only when def_name has text, and it is looked up through
        // Lang.Get as a key.
        if (!string.IsNullOrEmpty(_info.def_name))
        {
            _name2.text = string.Format(Lang.Get("Lv.{0} {1}"), _info.land_lv, Lang.Get(_info.def_name));
        }
        _solider2.text = GLobal.NumFormat(_info.def_soldier);
    }

}
