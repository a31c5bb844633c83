/*
 * Defines a plain holder with drop and cost strings, and a view wrapper for one harvest reward
 * slot. The wrapper finds its icon, quality frame, extra marker, name and count texts under the
 * given transform once, in the constructor. SetItem fills them from item config and shows the
 * slot. SetExtraItem does the same and then reveals the extra marker. Clicking the icon opens an
 * item tip for the item last passed in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LitJson;


class P_GainCqrCastle
{
    public string drop;
    public string cost;
}

class _HarvsetItem
{
    Transform transform;

    public GameObject gameObject => transform.gameObject;
    Image img;
    Image qua;
    Image extra;
    Text name;
    Text count;
    Button _btn;
    P_Item _itemInfo;

    public _HarvsetItem(Transform tsm)
    {
        transform = tsm;
        img = transform.Find<Image>("item");
        extra = transform.Find<Image>("extra");
        qua = transform.Find<Image>("item/qua");
        name = transform.Find<Text>("itemName");
        count = transform.Find<Text>("_txtCount");
        _btn = transform.Find<Button>("item");

        // The listener reads _itemInfo when the click happens, so SetItem must have run before the
        // icon is clicked.
        _btn.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(_itemInfo.id, _itemInfo.count, _btn.transform.position);
        });
    }

    public void SetItem(P_Item itemInfo)
    {
        _itemInfo = itemInfo;

        name.text = Cfg.Item.GetItemName(itemInfo.id);
        img.sprite = Cfg.Item.GetItemIcon(itemInfo.id);
        qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemInfo.id));
        extra.gameObject.SetActive(false);
        gameObject.SetActive(true);

        count.text = $"x{itemInfo.count}";
    }

    public void SetItemCountVisible(bool visible)
    {
        count.gameObject.SetActive(visible);
    }

    /// <summary>
    /// SetItem hides the extra marker, so it has to run before the marker is switched back on;
    /// reversing the two lines would leave the marker hidden.
    /// </summary>
    public void SetExtraItem(P_Item itemInfo)
    {
        SetItem(itemInfo);
        extra.gameObject.SetActive(true);
    }
}
