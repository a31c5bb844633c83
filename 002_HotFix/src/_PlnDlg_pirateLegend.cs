/*
 * Planet page for legend pirates. It requests the soldier count, drop list and energy cost from
 * the server and shows the cost in a clickable label, which a search energy event keeps current.
 * The attack click joins or creates a group battle unless the player's league id is 1. The buy
 * button opens a purchase dialog for the cost item.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlnDlg_pirateLegend : _PlanetPage
{
    private Button _btnAtk;
    private Button _btnBuyItems;
    private Button _btnHelp;
    private _PlnItemMod _itemMod;
    private Text _txtCostItem;
    private Text _txtSoldier;
    private int _costEnergy;
    private long h_store;
    private P_getLegendPirateInfo _pirateDetail;

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        this._btnAtk = this.UI.Get<Button>("_btnAtk");
        this._btnHelp = this.UI.Get<Button>("_btnHelp");
        this._btnBuyItems = this.UI.Get<Button>("_btnBuyItems");
        this._btnBuyItems.gameObject.GetComponentInChildren<Text>().text = Cfg.Item.GetItemName(40);
        this._txtCostItem = this.UI.Get<Text>("_txtCostItem");
        this._txtSoldier = this.UI.Get<Text>("_txt_Soldier");
        this._itemMod = this.UI.GetGO("_itemMod").AddBehaviour<_PlnItemMod>();
        this._itemMod.Init(5);
        this.UI.Get<Button>("_btnQuit").onClick.AddListener(delegate ()
        {
            this.Close();
        });
        // The energy event is ignored until the first detail reply, because the cost text needs
        // _pirateDetail.
        EventCenter.Instance.SearchEnergy.AddListener(newEng =>
        {
            if (_pirateDetail != null)
            {
                h_store = newEng;
                SetHcost();
            }
        });
    }

    /// <summary>
    /// Writes item 40's name together with h_cost from the loaded detail.
    /// </summary>
    void SetHcost()
    {
        this._txtCostItem.text = string.Format(Lang.Get("{0}：{1}"), Cfg.Item.GetItemName(40), _pirateDetail.h_cost);
    }

    public override void SetFunction()
    {
        this._itemMod.ShowProduction("", 0);
        this._txtCostItem.text = "";
        this._txtSoldier.text = string.Format(Lang.Get("兵力：{0}"), "unknow");

        if (WorldUtils.CheckAtkLeague(GetPlanetInfo().atk_league, Uinfo.Instance.Player.Info.league_id))
        {
            this._btnAtk.gameObject.GetComponentInChildren<Text>().text = Lang.Get("参战");
        }
        else
        {
            this._btnAtk.gameObject.GetComponentInChildren<Text>().text = Lang.Get("宣战");
        }
        // The request sends planet id, land type and level. The reply stores the detail, the cost
        // and the current search energy before showing the panel.
        Rpc.Send<P_getLegendPirateInfo>("getLegendPirateInfo", Json.ToJsonString(GetPlanetInfo().planet_id, GetPlanetInfo().land_type, GetPlanetInfo().land_lv), delegate (P_getLegendPirateInfo data)
        {
            _pirateDetail = data;
            this._txtSoldier.text = string.Format(Lang.Get("兵力：{0}"), _pirateDetail.soldier_count);
            this._itemMod.ShowProduction(_pirateDetail.drop, 0);
            _costEnergy = _pirateDetail.h_cost;
            this.h_store = Uinfo.Instance.Player.Info.u_search_energy;
            SetHcost();
            ShowDetail(true);
        }, null, true, false, 0);
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();
        this._btnAtk.onClick.AddListener(delegate ()
        {
            // A league id of 1 stops the attack with an alert.
            if (Singleton<PlayerInfo>.Instance.Info.league_id == 1)
            {
                Alert.Ok(Lang.Get("未加入联盟"));
                return;
            }
            WorldWar.Inst.TryJoinGroupBattle_orCreateOne(GetPlanetInfo(), Close, false);
        }
        );
        this._btnBuyItems.onClick.AddListener(delegate ()
        {
            // Reads _pirateDetail, so it relies on the detail reply having arrived.
            DialogManager.Show<_D_WorldScene_BuyItems>().OnShow_BuyLegendPirateEnergy(GetPlanetInfo(), _pirateDetail.h_cost);
            Close();
        }
        );

        // The cost label carries a Button component, and clicking it shows an alert naming item
        // 40.
        this._txtCostItem.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Alert.Ok(string.Format(Lang.Get("战斗胜利后可在邮件中消耗{0}领取奖励"), Cfg.Item.GetItemName(40), _pirateDetail.h_cost));
        });

        this._btnHelp.onClick.AddListener(delegate ()
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.LegendPirate, _btnHelp.transform.position, Direction.LeftDown, 520);
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
        });
    }
}

/// <summary>
/// Reply shape of getLegendPirateInfo: soldier count, energy cost and a drop string for the item
/// module.
/// </summary>
public class P_getLegendPirateInfo
{
    public int soldier_count;
    public int h_cost;
    public string drop;
}
