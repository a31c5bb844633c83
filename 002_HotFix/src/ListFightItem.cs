/*
 * Fills one fight-list row from a mail ship entry. OnCreate finds the two text fields, and Refresh
 * writes a coloured level-and-name line and an owner line.
 */
using UnityEngine.UI;

public class ListFightItem : ListItem
{
    private Text _shipOwnerName;
    private Text _shipName;

    public override void OnCreate()
    {
        _shipOwnerName = transform.Find<Text>("Def/Text_state");
        _shipName = transform.Find<Text>("Def/Text_name");
    }

    public void Refresh(P_StarDestroyerMailItem shipInfo, P_StarDestroyerMail data)
    {
        // Type 17 uses the guard text with the quality number as its tier. The format puts the
        // level at index 2 and the quality at index 1.
        if (shipInfo.battle_ship_type == 17)
        {
            _shipName.text = string.Format(Lang.Get("<Color={0}>Lv.{2} {1}级军港守卫</Color>"), 
                _ColorConfig.GetShipDefQuaColorText(shipInfo.qua), 
                shipInfo.qua, 
                shipInfo.ship_lv);
        }
        else
        {
            _shipName.text = string.Format(Lang.Get("<Color={0}>Lv.{1} {2}</Color>"), 
                _ColorConfig.GetQuaColorText(shipInfo.qua),
                shipInfo.ship_lv,
                Cfg.Ship.GetShipName(shipInfo.ship_id));
        }
        // The owner line is the league name of data.def.state in brackets, followed by the owner
        // name looked up by the ship's uid.
        _shipOwnerName.text = string.Format("[{0}] {1}",
            Singleton<ServerLeagueList>.Instance.GetLeagueName(data.def.state),
            data.GetShipOwnerNameByUid(shipInfo.uid));
    }
}
