/*
 * Shows one storage entry: SetInfo fills an item's icon plus its stock, capacity and exchange
 * texts, with widgets taken from the ObjectGroup by name.
 */
using UnityEngine;
using UnityEngine.UI;

//盟仓列表元素
public class _StateStorageListItem : ListItem
{
    ObjectGroup UI;

    /// <summary>
    /// 盟仓仓库图片
    /// </summary>
    Image Icon;

    /// <summary>
    /// 盟仓仓库-储量文字
    /// </summary>
    Text Have;

    /// <summary>
    /// 盟仓仓库-容量文字
    /// </summary>
    Text Max;

    /// <summary>
    /// 盟仓仓库-兑换数值
    /// </summary>
    Text Exchange;
    public override void OnCreate()
    {
        UI = gameObject.GetComponent<ObjectGroup>();
        Icon = UI.Get<Image>("Icon");
        Have = UI.Get<Text>("Have");
        Max = UI.Get<Text>("Max");
        Exchange = UI.Get<Text>("Exchange");
    }


    public void SetInfo(int id, int have, int max, int exchange)
    {
        string name = Cfg.Item.GetItemName(id);
        Icon.sprite = Cfg.Item.GetItemIcon(id);
        // The format puts the item name before the localized label, for example "<name><stock
        // label>:50"; the exchange line passes an empty name, so only the label and the number
        // appear.
        Have.text = string.Format("{1}{0}:{2}", Lang.Get("储量"), name, have);
        Max.text = string.Format("{1}{0}:{2}", Lang.Get("容量"), name, max);
        Exchange.text = string.Format("{1}{0}:{2}", Lang.Get("兑换数量"), "", exchange);
    }
}
