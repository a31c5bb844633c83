/*
 * Popup that shows a supremacy building's name, description, icon and placement condition for a
 * card id, all read from the stellar config. OnShow does all the work, and OnCreate registers
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_StellarBDetail : Dialog
{
    private Text _name;
    private Image _icon;
    private Text _desc;
    private Text _textCondition;

    protected override void InitRef()
    {
        _name = this.Find<Text>("Main/Text_name");
        _icon = this.Find<Image>("Main/Img_icon");
        _desc = this.Find<Text>("Main/Text_desc");
        _textCondition = this.Find<Text>("Main/Text_condition");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
    {

    }

    public void OnShow(int cardId)
    {
        // The card id is the key into the building config and the sprite lookup.
        cfg_supremacy_building buildingCfg = Cfg.Stellar.GetSBuildingData(cardId);
        _name.text = buildingCfg.name;
        _desc.text = buildingCfg.description;
        _icon.sprite = Cfg.Stellar.GetBuildSprite(cardId, 1);
        _textCondition.text = buildingCfg.condition_desc;
    }
}
