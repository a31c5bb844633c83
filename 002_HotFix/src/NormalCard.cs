/*
 * List item that shows one card. Refresh fills in the name, count, quality colours and icon, and
 * wires the icon button to the item tip. For a parts item whose linked ship passes the reform
 * checks, SetPartsNum then starts a looping tween that cross-fades the count with an owned/needed
 * parts text. The tween is kept in _seq so that Refresh and removal from the list can kill it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NormalCard : ListItem {
    private Text _textName;
    private Text _textNum;
    private Text _textPartNum;
    private Image _imgItem;
    private Image _imgQua;
    private Button _btn;
    private CardData _item;
    private GameObject _canReform;
    private GameObject _textEffect;
    private Sequence _seq;
    private float PartFadeTime = 2f;
    
    public override void OnCreate() {
        _textName = transform.Find<Text>("Text_name");
        _textNum = transform.Find<Text>("Text_num");
	    _textPartNum = transform.Find<Text>("Text_partNum");
        _imgItem = transform.Find<Image>("Img_icon");
        _imgQua = transform.Find<Image>("Img_qua");
        _btn = transform.Find<Button>("Img_icon");
	    _canReform = transform.Find<GameObject>("Img_reform");
	    _textEffect = transform.Find<GameObject>("TextEffect");
    }

    public void Refresh(CardData item) {
        _item = item;
	    // Cards are reused, so the previous loop is killed, and the part text, count colour,
	    // reform badge and effect are reset before the new data is shown.
	    _seq.Kill();
        var showitem = ItemForShow.Create(item.id, item.count);
        _textName.text = showitem.GetName();
        _textName.color = _ColorConfig.GetQuaColor(showitem.GetQua());
	    _textPartNum.color = new Color(1,1,1,0);
	    _textNum.color = Color.white;
        _imgItem.sprite = showitem.GetIcon();
	    _canReform.SetActive(false);
	    _textEffect.SetActive(false);
        
        _textNum.text = "x" + GLobal.NumFormat(showitem.GetCount());
        _imgQua.color = _ColorConfig.GetQuaColorHSV(showitem.GetQua());
        _btn.onClick.SetListener(() => {
            ItemHelper.ShowTip(item.id, item.count, _btn.transform);
        });
    }

    /// <summary>
    /// Reads _item, so it must be called after Refresh. Each check below returns before any tween
    /// starts, which leaves the plain count showing.
    /// </summary>
    public void SetPartsNum()
    {
	    if (Cfg.Item.GetItemType(_item.id) != ItemType.Parts)
		    return;
	    if (!Cfg.Ship.ItemRefShip.ContainsKey(_item.id))
		    return;
	    var shipId = Cfg.Ship.ItemRefShip[_item.id];
	    var info = Singleton<ShipYardInfo>.Instance.FindShip(shipId);
	    if (info == null)
		    return;
	    if (!Singleton<ShipYardInfo>.Instance.IsOpenShipReform())
		    return;
	    var partNum = Cfg.Ship.GetNextLvPickNum(shipId, info.star_lv);
	    if (partNum <= 0)
		    return;
	    if(!info.CanReform())
		    return;
	    var hasNum = Singleton<BagInfo>.Instance.GetItemCount(_item.id);
		_textPartNum.text = string.Format("{0}/{1}", hasNum, partNum);
	    _seq = DOTween.Sequence();
	    // Each half fades one text out and the other in over 2 seconds, so a full cycle takes 4
	    // seconds, and SetLoops(-1) repeats it until it is killed.
	    _seq.Append(_textNum.DOFade(0,PartFadeTime).SetEase(Ease.OutCubic)).Join(_textPartNum.DOFade(1,PartFadeTime).SetEase(Ease.OutCubic))
		    .Append(_textNum.DOFade(1,PartFadeTime).SetEase(Ease.OutCubic)).Join(_textPartNum.DOFade(0,PartFadeTime).SetEase(Ease.OutCubic)).SetLoops(-1);
	    // The reform badge shows once owned parts reach the need: 12 of 10 shows it, 9 of 10 does
	    // not.
	    _canReform.SetActive(hasNum>=partNum);
	    _textEffect.SetActive(true);
    }

    public override void OnRemoveFromList()
    {
	    // Stops the endless loop so it does not keep animating an item that has left the list.
	    _seq.Kill();
        base.OnRemoveFromList();
    }

}
