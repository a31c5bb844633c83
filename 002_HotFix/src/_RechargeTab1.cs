/*
 * Builds the recharge tab from PayConfig.PayList, with one PayItem row per pay entry. Each row
 * shows its icon, name, quality colour, price and an optional bonus badge. Its buy button sends
 * the stored entry to GiftManager. The tab's tip text shows remaining month card days whenever
 * UpdateMonthCard fires; on a review server the tip is left empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class _RechargeTab1: TabViewBase
{
    P_Pay[] _paylist;

	ListView _listview;
    Text _tipText;
    public override void OnCreate()
    {
        _listview = ListView.Create<PayItem>(transform.Find("Scroll View"));
        _paylist = PayConfig.PayList;
        _tipText = transform.Find<JDText>("Image/TextTip");

        // On a review server the listener is never registered, so the tip stays empty.
        if (Singleton<ServerInfoOpen>.Instance.Info.review_server == 1)
        {
            _tipText.text = "";
        }
        else
        {
            EventCenter.Instance.UpdateMonthCard.AddListener(()=>
            {
                _tipText.text = Lang.Get("月卡：每天可领取100氪晶，再次购买延长30天，当前剩余{0}天", Singleton<VipShopInfo>.Instance.MonthCardLimit);
            });
        }
    }
    
    public override void OnShow()
    {
        Singleton<VipShopInfo>.Instance.RefreshMonthCard(null);
        // The list is read again and rebuilt from scratch on each show, so the rows follow the
        // current PayConfig contents.
        _paylist = PayConfig.PayList;
	    _listview.Clear();
	    for (int i = 0; i < _paylist.Length; i++)
	    {
            _listview.AddItem<PayItem>().Refresh(_paylist[i]);
	    }
    }
   
}

public class PayItem:ListItem
{
    Image _iconImg,_quaImg;
    Text _nameText;
    Button _buyBtn;
    Text _priceText;
    GameObject _objRebate;
    JDText _textRebate;
    P_Pay _data;
    
    public override void OnCreate()
	{
		_iconImg = transform.Find<Image>("Icon");
	    _quaImg = transform.Find<Image>("ImgQua");
        _nameText = transform.Find<JDText>("TextName");
        _priceText = transform.Find<JDText>("ButtonBuy/TextPrice");
	    _buyBtn = transform.Find<Button>("ButtonBuy");
        _objRebate = transform.Find<GameObject>("Tips");
        _textRebate = transform.Find<JDText>("Tips/Text");
        // The handler sends whatever _data the latest Refresh stored.
        _buyBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI_effect, 9);
            Singleton<GiftManager>.Instance.RequestRecharge(_data);
        });
    }

	public void Refresh(P_Pay data)
    {
        _data = data;
		_iconImg.sprite = data.GetIcon();
        _nameText.text = data.GetName();
        _quaImg.color = _ColorConfig.GetQuaColorHSV(data.GetQua());
		_priceText.text = data.GetPrice();
        // The bonus badge shows only when ext_item exists and its id is 10; it then shows that
        // item's count.
        if (data.ext_item == null || data.ext_item.id != 10)
        {
            _objRebate.SetActive(false);
        }
        else
        {
            _objRebate.SetActive(true);
            _textRebate.text = Lang.Get("赠送{0}", data.ext_item.count);
        }
        // Entry 20071 gets the purple button and every other entry gets the golden one.
        _buyBtn.GetComponent<Image>().color = _data._id == 20071 ?  _ColorConfig.ButtonPurple : _ColorConfig.ButtonGolden; 

        // On a review server, entry 20071's name is replaced after the default name has been set.
        if (data._id == 20071 && Singleton<ServerInfoOpen>.Instance.Info.review_server == 1)
        {
            _nameText.text = Lang.Get("氪晶卡");
        }
    }

}
