/*
 * A list row that shows the first reward item of a cfg_act_2115_pool entry and opens a detail
 * dialog when tapped. Refresh stores the entry and fills the icon, quality color, count and name.
 * The click handler, wired once in OnCreate, parses the stored entry again, so a tap does nothing
 * until Refresh has run. Box-type items open a reward list dialog; any other item opens a tooltip
 * at the button's position.
 */
using UnityEngine;
using UnityEngine.UI;

class _Act2115DrawRewardItem : ListItem
{
    Image _icon;
    Image _iconQua;

    JDText _textCount;
    JDText _textName;

    GameObject _objRareTag;
    GameObject _objMagnifier;
    Button _btn;

    cfg_act_2115_pool _data;
    int _drawCount;
    public override void OnCreate()
    {
        _icon = transform.Find<Image>("ImageIcon", true);
        _iconQua = transform.Find<Image>("ImageQua", true);
        _textCount = transform.Find<JDText>("TextCount", true);
        _textName = transform.Find<JDText>("TextName", true);
        _objRareTag = transform.Find("tagText").gameObject;
        _objMagnifier = transform.Find("Img_detail").gameObject;
        _btn = transform.GetComponent<Button>();
        _btn.onClick.AddListener(() =>
        {
            // Taps that come before the first Refresh are ignored here.
            if (_data == null)
                return;
            var rw = GlobalUtils.ParseItem(_data.items)[0];
            var itemData = Cfg.Item.GetItemData(rw.id);
            if (itemData.usage == (int)ItemUsage.ItemBox || itemData.usage == (int)ItemUsage.ExpItemBox)
            {
                var items = Cfg.ItemUse.GetItemReward(rw.id);
                var dialog = DialogManager.Show<_D_ShowRewards>();
                dialog.ShowByDetail(rw.id, items, Cfg.Item.GetItemQua(rw.id));
                return;
            }

            DialogManager.Show<_D_ItemTip>().OnShow(rw.id, rw.count, _btn.transform.position);
        });
    }

    public void Refresh(cfg_act_2115_pool data)
    {
        _data = data;
        var rw = GlobalUtils.ParseItem(data.items)[0];
        _icon.sprite = Cfg.Item.GetItemIcon(rw.id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(rw.id));
        _textCount.text = Lang.Get("x{0}", GLobal.NumFormat(rw.count));
        _textName.text = Cfg.Item.GetItemName(rw.id);
        // The rare tag is hidden for every entry.
        _objRareTag.SetActive(false);

        var itemData = Cfg.Item.GetItemData(rw.id);
        // The magnifier appears for exactly the two usages that the click handler sends to the
        // reward list instead of the tooltip.
        _objMagnifier.SetActive(itemData.usage == (int)ItemUsage.ItemBox || itemData.usage == (int)ItemUsage.ExpItemBox);
    }
}
