/*
 * Card for a drawn item, showing its name, icon and a background chosen by quality. The "new"
 * marker shows when realGet is the same item as the card. A click opens the ship-way dialog for
 * that ship, or an item tip otherwise. When realGet is a different item, ToPartsTween loops a
 * cross-fade between the name and the part count. The sequence is killed on refresh and on
 * removal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShipCard : ListItem
{
    /// <summary>
    /// Indexed by the item's quality from GetQua, so only qualities 0 to 7 have a sprite.
    /// </summary>
    private static string[] CardSpriteMap = 
        {
            "Image/img_91_02",
            "Image/img_91_02",
            "Image/img_91_03",
            "Image/img_91_04",
            "Image/img_91_05",
            "Image/img_91_06",
            "Image/img_91_07",
            "Image/img_91_02",
        };

    private Image _imgCard;
    private Text _textName;
    private Text _textToParts;
    private Image _imgItem;
    private GameObject _objNew;
    private Button _btn;
    private CardData _item;
    private float PartFadeTime = 2f;
    private Sequence _seq;

    public override void OnCreate()
    {
        _imgCard = transform.Find<Image>("Img_bg");
        _textName = transform.Find<Text>("Text_name");
        _textToParts = transform.Find<Text>("Text_parts");
        _imgItem = transform.Find<Image>("Img_icon");
        _objNew = transform.Find<GameObject>("Obj_new");
        _btn = transform.Find<Button>("Img_icon");
    }

    public void Refresh(CardData item)
    {
        // Stops any cross-fade left over from the previous data before the card is rebound.
        _seq.Kill(false);
        _item = item;
        ItemForShow ifs = ItemForShow.Create(item.id, item.count);
        _textName.text = ifs.GetName();
        var textNameColor = Color.white;
        _textName.color = textNameColor;
        _textToParts.gameObject.SetActive(false);
        // The part text starts white with zero alpha, so the fade begins from invisible.
        textNameColor.a = 0f;
        _textToParts.color = textNameColor;
        _imgItem.sprite = ifs.GetIcon();
        _imgCard.sprite = JDResources.Load<Sprite>(CardSpriteMap[ifs.GetQua()]);

        _objNew.SetActive(RealGetIsShip());

        _btn.onClick.SetListener(() =>
        {
            if (RealGetIsShip())
            {
                P_ShipInfo shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(item.id);
                DialogManager.Show<_D_ShipWay>().OnShow(shipInfo);
            }
            else
            {
                ItemHelper.ShowTip(item.id, item.count, _btn.transform);
            }
        });
    }

    public void ToPartsTween()
    {
        // Nothing happens without a realGet, or when realGet is the ship itself.
        if (_item.realGet == null || RealGetIsShip())
            return;

        P_Item3 realGet = _item.realGet;
        _textToParts.gameObject.SetActive(true);
        _textToParts.text = Lang.Get("零件x{0}", realGet.count);
        _seq = DOTween.Sequence();
        // The name fades out as the part text fades in over 2 seconds, then the reverse.
        // SetLoops(-1) repeats this until the sequence is killed.
        _seq.Append(_textName.DOFade(0f, PartFadeTime).SetEase(Ease.OutCubic)).
            Join(_textToParts.DOFade(1f, PartFadeTime).SetEase(Ease.OutCubic)).
            Append(_textName.DOFade(1f, PartFadeTime).SetEase(Ease.OutCubic)).
            Join(_textToParts.DOFade(0f, PartFadeTime).SetEase(Ease.OutCubic)).SetLoops(-1);
    }

    public bool RealGetIsShip()
    {
        P_Item3 realGet = _item.realGet;
        // True only when realGet exists and its itemid equals the card's item id.
        return realGet != null && _item.id == realGet.itemid;
    }

    public override void OnRemoveFromList()
    {
        // Kills the endless sequence so it stops animating this card's texts once the card leaves
        // the list.
        _seq.Kill(false);
        base.OnRemoveFromList();
    }
}
