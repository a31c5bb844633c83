/*
 * Fills the gilding preview panel for one suit id. The suit's first gilding supplies the icon and
 * quality tint. The suit's equipment-type description and suit buff text go into two labels. The
 * effect list is then rebuilt with one row per gilding in the suit, each showing the equipment
 * type it is limited to and its buff description.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PreviewGildingEffect : JDBehaviour
{
    private Image _icon;
    private Image _qua;
    private JDText _textEquipType;
    private JDText _textSuitEffect;
    private ListView _effectList;

    public override void Awake()
    {
        base.Awake();
        _icon = transform.Find<Image>("Equip/ImageIcon");
        _qua = transform.Find<Image>("Equip/ImageQua");
        _textEquipType = transform.Find<JDText>("Inf/CanUseEquipType/Text");
        _textSuitEffect = transform.Find<JDText>("Inf/Text/TextSuitEffect");

        // Unlike the sect list, this list is created from the scroll view alone, with no template
        // object passed.
        _effectList = ListView.Create<GildingEffectItem>(transform.Find("Inf/Scroll View"));
    }

    public void Refresh(int suitId)
    {
        RefreshGildingIcon(suitId);
        RefreshEffect(suitId);
    }

    private void RefreshEffect(int suitId)
    {
        var suitData = Cfg.Gilding.GetSuitData(suitId);
        var gildingList = Cfg.Gilding.GetGildingsInSuit(suitId);
        _textEquipType.text = Cfg.Gilding.GetSuitUseEquipTypeDesc(suitId);
        // The constant 12 is passed through to the suit buff description lookup as given.
        _textSuitEffect.text = Cfg.Gilding.GetSuitBuffDescBySuitId(suitId, 12);

        // The list is cleared before refilling, so switching suits leaves no rows from the
        // previous suit.
        _effectList.Clear();
        for (int i = 0; i < gildingList.Count; i++)
        {
            var gilding = gildingList[i];
            var item = _effectList.AddItem<GildingEffectItem>();
            item.Refresh(gilding);
        }
    }

    private void RefreshGildingIcon(int suitId)
    {
        var gilding = Cfg.Gilding.GetGildingsInSuit(suitId)[0];
        var qua = gilding.quaInShow;
        _icon.sprite = Cfg.Item.GetItemIcon(gilding.id);
        _qua.color = _ColorConfig.GetQuaColorHSV(qua);
    }

    public class GildingEffectItem : ListItem
    {
        private Text _name;
        private Text _desc;
        private Image _icon;

        public override void OnCreate()
        {
            _name = transform.Find<Text>("Name");
            _desc = transform.Find<Text>("Desc");
            _icon = transform.Find<Image>("Icon");
        }

        public void Refresh(cfg_item_plating gildingData)
        {
            // limit_equip_type must parse as a single integer. That value is cast to EquipType for
            // both the name and the icon.
            var equipType = int.Parse(gildingData.limit_equip_type);
            _name.text = Cfg.Equip.GetEquipBaseName((EquipType) equipType);
            // The buff text is requested with EquipType.Undefined and the constant 6 rather than
            // with the parsed type.
            _desc.text = Cfg.Gilding.GetGildingBuffDesc(gildingData.id, EquipType.Undefined, 6);
            _icon.sprite = Cfg.Equip.GetEquipTypeIcon((EquipType) equipType);
        }
    }
}
