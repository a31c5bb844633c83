/*
 * Shows one item slot with an icon, a quality-coloured frame, a count and an optional name. Awake
 * gives the icon's button a single click listener that reads _item when clicked, so it always
 * opens the tip for the item from the latest Refresh. After SetEmpty clears the item, clicks do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

internal class _GloryShowItem : JDBehaviour
{
    private Image _icon;
    private Image _iconQua;
    private JDText _textCount;
    private JDText _textItemName;
    private Button _btn;
    private P_Item _item;

    public override void Awake()
    {
        _icon = transform.Find<Image>("Icon", true);
        _iconQua = transform.Find<Image>("Qua", true);
        _textCount = transform.Find<JDText>("TextCount", true);
        _textItemName = transform.Find<JDText>("TextName", false);
        _btn = _icon.transform.GetComponent<Button>();

        _btn.onClick.AddListener(() =>
        {
            if (_item == null)
            {
                return;
            }
            DialogManager.Show<_D_ItemTip>().OnShow(_item.id, _item.count, _btn.transform.position, true);
        });
    }

    public void Refresh(P_Item item, bool needShowName = false, int needCost = 0)
    {
        _item = item;
        gameObject.SetActive(true);

        var itemShow = ItemForShow.Create(item);
        _icon.sprite = itemShow.GetIcon();
        _iconQua.color = _ColorConfig.GetQuaColorHSV(itemShow.GetQua());

        // With a nonzero needCost the count reads as owned/needed: 30 owned against 50 needed
        // shows 30 in red. Once owned reaches the cost, the number turns green.
        if (needCost == 0)
        {
            _textCount.text = itemShow.GetCountText();
        }
        else
        {
            int count = itemShow.GetCount();
            _textCount.text = string.Format("<color={2}>{0}</color>/{1}", GLobal.NumFormat(count), GLobal.NumFormat(needCost), count >= needCost ? "#00ff33" : "#ff3333");
        }

        // When needShowName is false the name text is left as it was.
        if (needShowName)
        {
            _textItemName.text = itemShow.GetName();
        }
    }

    internal void SetEmpty()
    {
        _item = null;
        gameObject.SetActive(false);
    }
}
