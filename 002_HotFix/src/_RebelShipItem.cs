/*
 * Fills a rebel reward panel through named ObjectGroup entries. It shows the reward ship's icon,
 * type, name, quality colour, four stat numbers and score. Four sliders show the ship trait
 * ratings.
 */
using UnityEngine;
using UnityEngine.UI;

public class _RebelShipItem
{
    ObjectGroup UI; 
    const string DownArrowPath = "Icon/icon_162";
    const string UpArrowPath = "Icon/icon_163";

    public _RebelShipItem(ObjectGroup ui)
    {
        UI = ui;
    }
    public void Show(P_RebelShipReward shipReward, P_Rebel_state rebelInfo)
    {
        // Once get_first is 1, the whole panel is hidden and nothing else is filled.
        if(rebelInfo.get_first == 1)
        {
            UI.gameObject.SetActive(false);
            return;
        }
        UI.gameObject.SetActive(true);
        var id = shipReward.id;
        UI.Get<GameObject>("Image_Rare").SetActive(true);
        // The trait is looked up through the player ship data's ship_trait field, not by the ship
        // id itself.
        cfg_ship_trait config = Cfg.Ship.GetShipTrait(Cfg.Ship.GetPlayerShipData(id).ship_trait);
        cfg_battle_ship dataShip = Cfg.Ship.GetPlayerShipData(id);
        var ship = Cfg.Ship.ToShipInfo(id);
        UI.Get<Image>("Airship_Images").sprite = Cfg.Ship.GetShipIcon(id);
        UI.Get<Image>("ImageIcon").sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(id));
        UI.Get<Text>("TextName").text = dataShip.name;
        UI.Get<Text>("TextName").color = _ColorConfig.GetQuaColor(dataShip.qua);
        UI.Get<Text>("Text_Title_1").text = string.Format("{0}:",ship.GetEquipTypeName());
        UI.Get<Text>("Text_Title_2").text = string.Format("{0}:", Lang.Get("激光防御"));
        UI.Get<Text>("Text_Title_3").text = string.Format("{0}:", Lang.Get("制空防御"));
        UI.Get<Text>("Text_Title_4").text = string.Format("{0}:", Lang.Get("士兵载量"));

        // The stat numbers come from the ShipInfo built from the id, while the sliders come from
        // the trait config.
        UI.Get<Text>("Text_Num_1").text = ship.GetFirePower().ToString();
        UI.Get<Text>("Text_Num_2").text = ship.shield.ToString();
        UI.Get<Text>("Text_Num_3").text = ship.anti_aircraft.ToString();
        UI.Get<Text>("Text_Num_4").text = ship.hp_max.ToString();
        UI.Get<Text>("TextPower").text = Lang.Get("{0}: {1}", Lang.Get("战舰评分"), Cfg.Ship.GetShipScore(ship.ship_id));

        // Trait values are read as percentages: fire 75 gives 0.75. Unity's normalizedValue
        // interpolates between the slider's min and max.
        UI.Get<Slider>("Slider_1").normalizedValue = config.fire / 100f;
        UI.Get<Slider>("Slider_2").normalizedValue = config.shield / 100f;
        UI.Get<Slider>("Slider_3").normalizedValue = config.anti_aircraft / 100f;
        UI.Get<Slider>("Slider_4").normalizedValue = config.hp_max / 100f;
    }
}
