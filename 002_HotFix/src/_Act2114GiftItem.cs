/*
 * Shows one item inside a gift: its icon, quality color and formatted count. Refresh stores the id
 * and count so that the icon's button can open an item tip at the button's position. The Button
 * must sit on the icon object that OnCreate finds.
 */
using UnityEngine.UI;

class _Act2114GiftItem : ListItem
{
    private Image _icon;
    private Image _iconQua;
    private JDText _textCount;
    private Button _btnItemDetail;
    
    private int _itemId;
    private int _count;
    public override void OnCreate()
    {
        _icon = transform.Find<Image>("img_icon");
        _iconQua = transform.Find<Image>("Img_qua");
        _textCount = transform.Find<JDText>("Text");
        _btnItemDetail = _icon.transform.GetComponent<Button>();
        _btnItemDetail.onClick.AddListener(() =>
        {
            _D_ItemTip temp = DialogManager.Show<_D_ItemTip>();
            temp.OnShow(_itemId, _count, _btnItemDetail.transform.position);
        });
    }

    public void Refresh(int itemId, int count)
    {
        _itemId = itemId;
        _count = count;
        _icon.sprite = Cfg.Item.GetItemIcon(itemId);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemId));
        _textCount.text = Lang.Get("x{0}", GLobal.NumFormat(count));
    }
}
