/*
 * A reward-pool cell that shows the first item of a pool entry with its icon, quality tint, count
 * and name. Clicking opens a reward preview for items whose usage is 2 or 5, which also show the
 * magnifier mark. Any other item opens a plain item tip.
 */
using UnityEngine;
using UnityEngine.UI;

internal class _Act2114DrawRewardItem : ListItem
{
    private Image _icon;
    private Image _iconQua;

    private JDText _textCount;
    private JDText _textName;
    private GameObject _objRareTag;
    private GameObject _objMagnifier;

    private Button _btn;

    cfg_act_2114_pool _data;
    private int _drawCount;

    public override void OnCreate()
    {
        _icon = transform.Find<Image>("ImageIcon");
        _iconQua = transform.Find<Image>("ImageQua");
        _textCount = transform.Find<JDText>("TextCount");
        _textName = transform.Find<JDText>("TextName");
        _objRareTag = transform.Find("tagText").gameObject;
        _objMagnifier = transform.Find("Img_detail").gameObject;
        _btn = transform.GetComponent<Button>();
        _btn.onClick.AddListener(() =>
        {
            // Clicks before the first Refresh are ignored.
            if (_data == null)
            {
                return;
            }

            P_Item item = GlobalUtils.ParseItem(_data.items)[0];
            cfg_item data = Cfg.Item.GetItemData(item.id);
            if (data.usage == 2 || data.usage == 5)
            {
                string useReward = Cfg.ItemUse.GetItemReward(item.id);
                DialogManager.Show<_D_ShowRewards>().ShowByDetail(item.id, useReward, Cfg.Item.GetItemQua(item.id));
            }
            else
            {
                DialogManager.Show<_D_ItemTip>().OnShow(item.id,item.count, _btn.transform.position);
            }
        });
    }

    public void Refresh(cfg_act_2114_pool data)
    {
        _data = data;
        P_Item item = GlobalUtils.ParseItem(data.items)[0];
        _icon.sprite = Cfg.Item.GetItemIcon(item.id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.id));
        _textCount.text = Lang.Get("x{0}", GLobal.NumFormat(item.count));
        _textName.text = Cfg.Item.GetItemName(item.id);
        // Entries whose canGet is false get a disabled button, so those cells can't open either
        // dialog.
        _btn.interactable = data.canGet;
        
        // The rare tag is hidden for every entry here.
        _objRareTag.SetActive(false);
        cfg_item cfgItem = Cfg.Item.GetItemData(item.id);
        _objMagnifier.SetActive(cfgItem.usage == 2 || cfgItem.usage == 5);
    }
}
