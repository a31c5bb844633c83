/*
 * Shows one reward slot: Refresh(null) shows the Free node, an item shows the Busy node with its
 * icon and quality color, and a click on the icon opens that item's tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class _FemaleChargeRewardItem : JDBehaviour
{
    private GameObject _free;
    private GameObject _busy;
    private Image _icon;
    private Image _qua;
    private Button _detail;

    private P_Item _item;

    public override void Awake()
    {
        base.Awake();
        _free = transform.Find("Free").gameObject;
        _busy = transform.Find("Busy").gameObject;
        _icon = transform.Find<Image>("Busy/Img_icon", true);
        _qua = transform.Find<Image>("Busy/Img_qua", true);
        _detail = _icon.GetComponent<Button>();

        // Clicks on an empty slot do nothing, since _item is null there.
        _detail.onClick.AddListener(() =>
        {
            if (_item == null)
            {
                return;
            }
            ItemHelper.ShowTip(_item.id, _item.count, _detail.transform, -1);
        });
    }

    public void Refresh(P_Item item)
    {
        if (item == null)
        {
            _free.SetActive(true);
            _busy.SetActive(false);
        }
        else
        {
            _free.SetActive(false);
            _busy.SetActive(true);
            // Busy is put back at its local origin on every fill.
            _busy.transform.localPosition = Vector3.zero;

            var itemForShow = ItemForShow.Create(item.id, item.count);
            _icon.sprite = itemForShow.GetIcon();
            _qua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
        }
        // Stored even when null, so HaveReward and the click tip follow the latest Refresh.
        _item = item;
    }

    public bool HaveReward()
    {
        return _item != null;
    }
}
