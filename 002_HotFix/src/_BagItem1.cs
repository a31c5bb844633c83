/*
 * Draws one bag cell, either as an empty placeholder or as an item with icon, quality colour and
 * "×count" text. The overload with no arguments shows the empty state. Clicking a filled cell
 * plays a sound and opens the item-use dialog for that item id.
 */
using UnityEngine;
using UnityEngine.UI;

public class _BagItem1 : ListItem
{
    private Transform _emptyTran;
    private Transform _propTran;
    private Image _iconImg;
    private Text _nameText;
    private Image _quaImg;
    private Button _btn;

    public override void OnCreate()
    {
        _emptyTran = transform.Find("Empty");
        _propTran = transform.Find("Prop");
        _iconImg = _propTran.Find<Image>("ImageIcon");
        _quaImg = _propTran.Find<Image>("ImageQua");
        _nameText = _propTran.Find<Text>("CountText");
        _btn = _propTran.GetComponent<Button>();
}

    public void Refresh(P_ItemInBag item)
    {
        _emptyTran.gameObject.SetActive(false);
        _propTran.gameObject.SetActive(true);
        var itemId = item.itemid;
        var iCount = item.count;
        // A count of 12 displays as "×12".
        _nameText.text = "×" + iCount;
        _iconImg.sprite = Cfg.Item.GetItemIcon(itemId);
        int qua = Cfg.Item.GetItemQua(itemId);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
        // The listener captures `itemId` from this call, so it opens the dialog for the item last
        // passed to `Refresh`.
        _btn.onClick.SetListener(()=> {
            AudioManager.Instace.PlaySound(AudioType.FRAME_COMMON, 71);
            DialogManager.Show<_D_BagUseItem>().Show(itemId);
        });
    }     
        
    public void Refresh()
    {
        _emptyTran.gameObject.SetActive(true);
        _propTran.gameObject.SetActive(false);
    }
}
