/*
 * Shows a dialog for starting a group battle against a world target, with three battle types that
 * each have their own time limit. OnShow fills in the labels and works out the shortest travel
 * time from the main base and any eligible moon bases. It stores that time in the static
 * reachTime. Each _GroupBattleTab then compares reachTime with its own limit to decide whether its
 * confirm button appears. Pressing a tab calls ChoseActionType, which closes the dialog and sends
 * the create request along one of two paths chosen by the target's land type. OnCreate must run
 * before OnShow, because OnShow refreshes the tabs that OnCreate builds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Runtime.CompilerServices;


public class _D_CreateGroupBattle: Dialog
{
    private Text _txtTitle;
    private Text _txtTarget;
    private Text _txtPosition;
    private Text _txtTime;
    private Text _txtItemName;
    private Text _txtBattleDesc;
    private Button _btnBuy;
    private Button _btnShowItemTip;
    private Text _txtItemCost;
    private GameObject _CostInfo;

    /// <summary>
    /// Three tabs, one per battle type, built in OnCreate and bound to the child groups "_tab0" to
    /// "_tab2".
    /// </summary>
    private _GroupBattleTab[] _typeItem;
    private P_WorldUnitInfo _targetInfo;
    private int _costEng;
    private long h_store;

    private Text _fuel;
    private Text _lackFuel;

    /// <summary>
    /// Time limit per battle type, in the units WorldUtils.CountTime formats. Each tab reads its
    /// entry in Init, so a type without an entry here would make that dictionary lookup throw.
    /// </summary>
    public static readonly Dictionary<LegendPirateBattleType, int> BattleLimitTime = new Dictionary<LegendPirateBattleType, int>()
    {
        { LegendPirateBattleType.Type1, 600 },
        { LegendPirateBattleType.Type2, 1800 },
        { LegendPirateBattleType.Type3, 3600 }
    };

    /// <summary>
    /// Static so that _GroupBattleTab.SetTarget can read it without a reference to the dialog.
    /// OnShow writes it before refreshing the tabs, so it always holds the result of the latest
    /// OnShow.
    /// </summary>
    public static int reachTime = 0;

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return true;
    }

    protected override void InitRef()
    {
        _txtTarget = cuh.Get<Text>("_txtTarget");
        _txtTitle = cuh.Get<Text>("_txtTitle");
        _txtPosition = cuh.Get<Text>("_txtPosition");
        _txtTime = cuh.Get<Text>("_txtTime");
        _txtItemName = cuh.Get<Text>("_txtItemName");
        _txtBattleDesc = cuh.Get<Text>("_txtBattleDesc");

        _fuel = cuh.Get<Text>("_fuel");
        _lackFuel = cuh.Get<Text>("_lackFuel");
        _btnBuy = cuh.Get<Button>("_btnBuy");
        _btnShowItemTip = cuh.Get<Button>("CostItem");
        _txtItemCost = cuh.Get<Text>("_txtItemCost");
        _CostInfo = cuh.Get<GameObject>("CostInfo");
    }

    protected override void OnCreate()
    {
        _typeItem = new _GroupBattleTab[3];
        int index = 0;
        // The index pairs each type with its tab object: Type1 with "_tab0", Type2 with "_tab1"
        // and Type3 with "_tab2".
        foreach (LegendPirateBattleType item in new LegendPirateBattleType[] { LegendPirateBattleType.Type1, LegendPirateBattleType.Type2, LegendPirateBattleType.Type3 })
        {
            _typeItem[index] = new _GroupBattleTab();
            _typeItem[index].Init(this, item, cuh.Get<ObjectGroup>("_tab" + index));
            index++;
        }

       _btnBuy.onClick.AddListener(() =>
       {
           DialogManager.Show<_D_WorldScene_BuyItems>().OnShow_BuyLegendPirateEnergy(_targetInfo,_costEng);
           Close();
       });
        _btnShowItemTip.onClick.AddListener(() =>
        {
            // The item tip opens only while the cost row is visible, and OnShow hides that row for
            // land type 819 targets.
            if (_CostInfo.activeSelf)
            {
                DialogManager.Show<_D_ItemTip>().OnShow(40, 0, _btnShowItemTip.transform.position);
            }
        });

        cuh.Get<Button>("_txtClose").onClick.AddListener(Close);
    }

    public void OnShow(P_WorldUnitInfo targetInfo, int costEng)
    {
        _targetInfo = targetInfo;
        _costEng = costEng;
        _txtTarget.text = targetInfo.GetPlanetLvName();
        h_store = Uinfo.Instance.Player.Info.u_search_energy;
        // Land type 819 switches the whole flow. It hides the cost row, measures travel from the
        // ActInfo_2108 castle, and sets a different title and an empty description.
        // ChoseActionType also creates the battle through ActInfo_2108 instead of the RPC.
        bool isWarRes = targetInfo.land_type == 819;
        if (isWarRes)
        {
            _CostInfo.SetActive(false);
        }
        else
        {
            _CostInfo.SetActive(true);
            _CostInfo.SetActive(true);
            _lackFuel.gameObject.SetActive(false);
            _fuel.gameObject.SetActive(true);
            _txtItemCost.text = _costEng.ToString();
            _txtItemName.text = Lang.Get("领取奖励需要");
        }


        _txtPosition.text = string.Format(Lang.Get("坐标{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(targetInfo.planet_id));
        int castleId = isWarRes ? ActInfo_2108.Instance.BaseInfo.castle_id : Uinfo.Instance.Player.Info.castle_id;

        // The time from the chosen castle is the starting value. The moon loop below can only
        // lower it, never raise it.
        reachTime = WorldUtils.Inst.GetReachTimeFromBaseToBase(castleId, _targetInfo.planet_id, _targetInfo.GetPlanetType(), PlayerWarType.Undefine);

        int targetAreaIndex = WorldPositionCul.GetAreaIndex(_targetInfo.planet_id);
        // For the main base this flag is passed as both area arguments of CheckFleetCrossArea. For
        // each moon, the last argument instead compares the target's area with that moon's own
        // area.
        bool targetInPlayerArea = targetAreaIndex == WorldPosition.GetPlayerAreaIndex();

        int random;
        var param = new Dictionary<BaseType, int>();
        string basenames = null;
        if (WorldUtils.Inst.CheckFleetCrossArea(BaseType.MainBase, FLEET_ACTION_TYPE.PLAYER, targetInfo.planet_id, targetInPlayerArea, targetInPlayerArea))
        {
            param.Add(BaseType.MainBase, reachTime);
            basenames = GameText.GetBaseName(BaseType.MainBase);
        }

        // Only moons with a positive planet id that pass the crossing check count. For example, if
        // the castle gives 900 and two moons give 700 and 1200, reachTime ends at 700. Type1
        // (limit 600) then stays hidden, while Type2 and Type3 show.
        foreach (var kvp in Uinfo.Instance.Moon.MoonList)
        {
            if (kvp.Value > 0 && WorldUtils.Inst.CheckFleetCrossArea(kvp.Key, FLEET_ACTION_TYPE.PLAYER, targetInfo.planet_id, targetInPlayerArea, targetAreaIndex == WorldPositionCul.GetAreaIndex(kvp.Value)))
            {
                random = WorldUtils.Inst.GetReachTimeFromBaseToBase(kvp.Value, _targetInfo.planet_id, _targetInfo.GetPlanetType(), PlayerWarType.Undefine);
                param.Add(kvp.Key, random);
                if (basenames == null)
                {
                    basenames = GameText.GetBaseName(kvp.Key);
                }
                else
                {
                    basenames = $"{basenames},{GameText.GetBaseName(kvp.Key)}";
                }
                // The comparison is strict, so on a tie the earlier value is kept.
                if (random < reachTime)
                {
                    reachTime = random;
                }
            }
        }

        _txtTime.text = string.Format(Lang.Get("基础航行时间 {0}"), WorldUtils.CountTime(reachTime));

        if (isWarRes)
        {
            _txtTitle.text = Lang.Get("机仆主脑舰队");
        }
        else
        {
            _txtTitle.text = Lang.Get("传奇之战");
        }
        // The placeholder is filled with the name of item 40, the same item the tip button shows.
        _txtBattleDesc.text = isWarRes ? string.Empty 
            : Lang.Get("· 三种集结方式胜利后获得的奖励相同；\n· {0}不足时也可以继续参与或发起集合，但是无法获得奖励；", Cfg.Item.GetItemName(40));
        // The tabs refresh last because SetTarget reads the final reachTime.
        for (int i = 0; i < _typeItem.Length; i++)
        {
            _typeItem[i].SetTarget(_targetInfo);
        }
    }

    /// <summary>
    /// The dialog closes before the request is sent. The 819 path reloads the state war list when
    /// ActInfo_2108 reports completion.
    /// </summary>
    public void ChoseActionType(LegendPirateBattleType type)
    {
        Close(); 
        if (_targetInfo.land_type == 819)
        {
            ActInfo_2108.Instance.CreateAtk2108LegendPirate(_targetInfo.planet_id, type, _targetInfo.land_type, () =>
            {
                ActInfo_2108.Instance.GetStateWarList();
            });
        }
        else
        {
            // The RPC blocks touches until it replies and sends the planet id, the type as an int,
            // and the land level. On success it calls ShowCreateGroupBattle with the same target
            // and then refreshes StateWar.
            Rpc.SendWithTouchBlocking<P_None>("createAtkLegendPirate", 
                Json.ToJsonString(_targetInfo.planet_id, (int)type, _targetInfo.land_lv),
                (data) => {
                    WorldWar.Inst.ShowCreateGroupBattle(_targetInfo, null);
                    Uinfo.Instance.StateWar.Refresh(() => { });
                });
        }

    }
}

/// <summary>
/// One battle-type option in the dialog. Init binds it once, and SetTarget updates it on every
/// OnShow.
/// </summary>
class _GroupBattleTab
{
    _D_CreateGroupBattle _mainMod;

    private Button _btnConfirm;
    private Text _txtTime;
    private Image _iconTarget;
    private LegendPirateBattleType _action_type;

    bool _enableAttack;
    private ObjectGroup UI;
    private int _attackReadyTime;


    /// <summary>
    /// Clicking confirm hands this tab's type back to the owning dialog. The limit is read once
    /// here from BattleLimitTime.
    /// </summary>
    public void Init(_D_CreateGroupBattle mod, LegendPirateBattleType type, ObjectGroup obj)
    {
        _mainMod = mod;
        _action_type = type;
        UI = obj;
        _btnConfirm = UI.Get<Button>("_btnConfirm");
        _txtTime = UI.Get<Text>("_txtTime");
        _iconTarget = UI.Get<Image>("_iconTarget");
        _btnConfirm.onClick.AddListener(() =>
        {
            _mainMod.ChoseActionType(_action_type);
        });
        _attackReadyTime = _D_CreateGroupBattle.BattleLimitTime[_action_type];
    }

    public void SetTarget(P_WorldUnitInfo targetInfo)
    {

        // The button is shown only when reachTime is strictly below the limit, so a reachTime of
        // exactly 600 hides Type1.
        _btnConfirm.gameObject.SetActive(_D_CreateGroupBattle.reachTime < _attackReadyTime);
        // Shows this type's limit, not the travel time.
        _txtTime.text = string.Format("{0} {1}", Lang.Get("时间"), WorldUtils.CountTime(_attackReadyTime));
        _iconTarget.sprite = WorldUtils.GetPlanetIcon(targetInfo);
    }
}
