/*
 * Fills one prize card in the daily box reward list. OnCreate caches the child widgets once.
 * Refresh, called for each prize by the daily reward tab, writes the name, quality colours, icon,
 * count and tip button, then picks the background and VIP badge from the prize's rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBoxPrizeItem : ListItem
{
    private Text _textName;
    private Text _textNum;
    private Image _imgItem;
    private Image _imgQua;
    private Image _bg;
    private Button _btn;
    private GameObject _vip;
    private Text _vipText;

    public override void OnCreate()
    {
        _textName = transform.Find<Text>("Text_name");
        _textNum = transform.Find<Text>("Text_num");
        _imgItem = transform.Find<Image>("Img_icon");
        _imgQua = transform.Find<Image>("Img_qua");
        _bg = transform.Find<Image>("Img_bg");
        _btn = transform.Find<Button>("Img_bg");
        _vip = transform.Find("vip").gameObject;
        _vipText = transform.Find<Text>("vip/Text_vip");
    }

    public DailyBoxPrizeItem Refresh(P_Item2 item)
    {
        ItemForShow newItem = ItemForShow.Create(item.id, item.count);
        _textName.text = newItem.GetName();
        _textName.color = _ColorConfig.GetQuaColor(newItem.GetQua());
        _imgItem.sprite = newItem.GetIcon();
        _textNum.text = "x" + GLobal.NumFormat(newItem.GetCount());
        // Tapping the card background shows the item tip anchored on the card, using the id and
        // count captured here.
        _btn.onClick.SetListener(() =>
        {
            ItemHelper.ShowTip(item.id, item.count, _btn.transform);
        });

        _imgQua.color = _ColorConfig.GetQuaColorHSV(newItem.GetQua());
        // A positive rate marks a VIP prize: the alternate background is used and the badge shows
        // the rate through the localized VIP{0} pattern.
        if(item.rate>0)
        {
            _bg.sprite = JDResources.Load<Sprite>("Image/img_91_01");
            _vip.SetActive(true);
            _vipText.text = string.Format(Lang.Get("VIP{0}"), item.rate);
        }
        else
        {
            _bg.sprite = JDResources.Load<Sprite>("Image/img_91");
            _vip.SetActive(false);
        }

        // Returning the card lets callers chain it, as in
        // AddItem<DailyBoxPrizeItem>().Refresh(prize).
        return this;
    }
}
