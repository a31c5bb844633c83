/*
 * Binds one P_Item to a reusable list row. OnCreate caches the child widgets once. Refresh fills
 * the icon, the quality tint, the name and an optional tag from the item's display data, and
 * returns the row's transform. Clicking the background shows a tip for the item stored by the
 * latest Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemainItem : ListItem
{
    private Image _img;
    private Image _qua;
    private Text _name;
    private Image _tag;
    private Button _detail;
    private P_Item _item;

    public override void OnCreate()
    {
        _img = transform.Find<Image>("Img_icon");
        _qua = transform.Find<Image>("Img_qua");
        _tag = transform.Find<Image>("Tag");
        _name = transform.Find<Text>("Text_name");
        _detail = transform.Find<Button>("Img_bg");
        // The lambda reads _item when the click happens, not when the listener is added, so the
        // tip always follows the latest Refresh.
        _detail.onClick.AddListener(() => { ItemHelper.ShowTip(_item.id, _item.count, _detail.transform); });
    }

    public Transform Refresh(P_Item item)
    {
        _item = item;
        ItemForShow info = ItemForShow.Create(item.id, item.count);
        _img.sprite = info.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(info.GetQua());
        _name.text = info.GetName();
        _name.color = _ColorConfig.GetQuaColor(info.GetQua());
        // The tag can show only for id 600. Because && short-circuits, RemoveNewGet is not called
        // for any other id.
        bool show = item.id == 600 &&
                    Singleton<RemainsInfo>.Instance.RemoveNewGet(item.count);
        _tag.gameObject.SetActive(show);
        return transform;
    }
}
