/*
 * A list row for one overflow item: OnCreate caches the quality frame, icon and count text.
 * Refresh fills them from a P_Item through ItemForShow and makes the icon open an item tip at the
 * icon's position.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemOverflow : ListItem
{
    Image       _qua;
    Image       _icon;
    Text        _count;

    public override void OnCreate()
    {
        _qua = transform.FindImage("qua");
        _icon = transform.FindImage("icon");
        _count = transform.FindText("count");
    }

    internal void Refresh(P_Item item)
    {
        ItemForShow ifs = new ItemForShow(item.id, item.count);
        _icon.sprite = ifs.GetIcon();
        _count.text = GLobal.NumFormat(ifs.GetCount());
        _qua.color = _ColorConfig.GetQuaColorHSV(ifs.GetQua());
        _icon.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySoundOfNormalBtn();
            DialogManager.Show<_D_ItemTip>().OnShow(item.id, item.count, _icon.transform.position);
        });
    }
}
