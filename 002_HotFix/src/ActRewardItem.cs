/*
 * Fills one reward row: sets its title and clones a template icon under the scroll content once
 * per item, giving each clone its sprite, count, quality colour and a tap handler that shows the
 * item tip. OnCreate must run before Refresh and Close, since it resolves the child references
 * both of them use.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ActRewardItem : JDBehaviour
{
    private Text _itemTitle;
    private GameObject _itemModel;
    private Transform _parent; 
    public void OnCreate()
    {
        _itemTitle = transform.FindText("NameText");
        _itemModel = transform.Find("Icon").gameObject;        
        _parent = transform.Find("Scroll View/Viewport/Content");
    }

    public void Refresh(P_Item5 item5)
    {
        _itemTitle.text = item5.Title; 
        var items = item5.get_items;
        for (var i = 0; i < items.Length; i++)
        {
            var model = items[i];
            // Each clone is reset to unit scale and activated, so the template itself can stay
            // hidden.
            var icon = Instantiate(_itemModel,_parent);
            icon.transform.localScale = Vector3.one;
            icon.SetActive(true);
            var itemImage = icon.transform.Find<Image>("Item");
            var count = icon.transform.Find<Text>("CountText");
            var qua = icon.transform.Find<Image>("Qua");
            itemImage.sprite = Cfg.Item.GetItemIcon(model.itemid);
            count.text = "x" + GLobal.NumFormat(model.count);
            qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(model.itemid));
            // The listener captures model and itemImage, which are declared inside the loop, so
            // each icon reports its own item.
            itemImage.transform.GetComponent<Button>().onClick.SetListener(() =>
            {
                ItemHelper.ShowTip(model.itemid, model.count, itemImage.transform);
            });
        }
    }
    public void Close()
    {
		// Destroy is deferred until the end of the frame, so childCount stays fixed while this
		// loop runs.
		for (var i = 0; i < _parent.childCount; i++)
        {
            Destroy(_parent.GetChild(i).gameObject);
        }
    }
}
