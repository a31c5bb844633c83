/*
 * Planet page for the grand servant pirate of activity 2072. It shows placeholder text, labels the
 * attack button by whether the player's league already attacks, then loads the soldier count and
 * drops from the activity. The attack click either joins the existing battle or creates one,
 * passing page close as the completion callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlnDlg_pirateGrandServant : _PlanetPage
{
    private Button _btnAtk;
    private Button _btnHelp;
    private _PlnItemMod _itemMod;
    private Text _txtCostItem;
    private Text _txtSoldier;
    private bool showAlertPrompt = true;
    P_2072GrandServantInfo _pirateDetail;

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        this._btnAtk = this.UI.Get<Button>("_btnAtk");
        this._btnHelp = this.UI.Get<Button>("_btnHelp");
        this._txtCostItem = this.UI.Get<Text>("_txtCostItem");
        this._txtSoldier = this.UI.Get<Text>("_txt_Soldier");
        this._itemMod = this.UI.GetGO("_itemMod").AddBehaviour<_PlnItemMod>();
        this._itemMod.Init(5);
        this.UI.Get<Button>("_btnQuit").onClick.AddListener(delegate ()
        {
            this.Close();
        });
    }

    public override void SetFunction()
    {
        this._itemMod.ShowProduction("", 0);
        this._txtCostItem.text = "";
        this._txtSoldier.text = string.Format(Lang.Get("兵力：{0}"), "unknow");

        // The button label depends on whether the player's league id appears in the planet's
        // atk_league list.
        if (WorldUtils.CheckAtkLeague(GetPlanetInfo().atk_league, Singleton<LeagueInfo>.Instance.Info.id))
        {
            this._btnAtk.gameObject.GetComponentInChildren<Text>().text = Lang.Get("参战");
        }
        else
        {
            this._btnAtk.gameObject.GetComponentInChildren<Text>().text = Lang.Get("宣战");

        }
        // If activity 2072 is off, the page closes after the labels are set, and no data is
        // requested.
        if (!Singleton<ActivityManager>.Instance.IsActivityEnable(2072))
        {
            Close();
            return;
        }

        ActInfo_2072.Inst.GetGrandServantInfo(GetPlanetInfo(), delegate (P_2072GrandServantInfo data)
        {
            // The reply replaces the placeholder soldier text and the drop list, then shows the
            // detail panel.
            _pirateDetail = data;
            this._txtSoldier.text = string.Format(Lang.Get("兵力：{0}"), _pirateDetail.soldier_count);
            this._itemMod.ShowProduction(_pirateDetail.drop, 0);
            ShowDetail(true);
        });
    }
    public override void SetButtonClick()
    {
        base.SetButtonClick();
        this._btnAtk.onClick.AddListener(delegate ()
        {
            WorldWar.Inst.TryJoinGrandServantBattleOrCreateOne(GetPlanetInfo(), this.Close);
        });
        this._btnHelp.onClick.AddListener(delegate ()
        {
            // Help opens the legend pirate help tip anchored at the help button and plays UI sound
            // 9.
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.LegendPirate, _btnHelp.transform.position, Direction.LeftDown, 380);
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
        });
    }
}
