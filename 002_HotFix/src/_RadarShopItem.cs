/*
 * Shows one radar-shop entry and wires its buy buttons. Refresh reads the entry's config. A type 1
 * entry whose item type is 300 is drawn as a radar and opens _D_BuyRadar on purchase. Any other
 * entry is drawn as an item whose count comes from the radar id field, and it is bought directly
 * through RadarShopInfo after a balance check. The price string decides which currency badge
 * SetPrice shows and which balance the click checks.
 */
using System;
using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// 雷达商店商品
/// </summary>
public class _RadarShopItem:ListItem
{
	private Image _imgIcon;
	private Image _imgQua;

	private Text _txtName;
	private Text _txtCount;
	private Text _txtKr;
	private Text _txtBd;

	private GameObject _priceBodao;
	private GameObject _priceKr;

	private Button _btnBuyImg;
	private Button _btnBuy;

	readonly Color _yellow = new Color(1f, 0.8f, 0f);
	readonly Color _redReplace = new Color(1, 0.4627451f, 0.4627451f, 1);

	/// <summary>
	/// Filled only for radar entries; item entries leave it as it was.
	/// </summary>
	cfg_radar _cfgRadar;
	P_RadarShopItem _info;

	public override void OnCreate()
	{
		_imgIcon = transform.Find<Image>("Icon");
		_imgQua = transform.Find<Image>("Mask_Icon");
		_txtName = transform.Find<Text>("Text_Name");
		_txtCount = transform.Find<Text>("Icon/Count");
		_txtKr = transform.Find<JDText>("Button/ObjKr/Text_02");
		_txtBd = transform.Find<JDText>("Button/ObjBd/Text_01");

		_priceKr = transform.Find("Button/ObjKr").gameObject;
		_priceBodao = transform.Find("Button/ObjBd").gameObject;


		_btnBuy = transform.Find<Button>("Button");
		_btnBuyImg = transform.Find<Button>("Btn_Image");
	}

	public void Refresh(P_RadarShopItem info)
	{
		
		_info = info;

		//复用类型
		var radarId = Cfg.RadarShop.GetRadarId(_info.id);
		var item_id = Cfg.RadarShop.GetItemType(_info.id);
		string str = Cfg.RadarShop.GetPrice(_info.id);
		// The price config holds a currency item id and an amount, separated by '|': "10|300"
		// gives buyItem 10 and price 300.
		var buyItem = int.Parse(str.Split('|')[0]);
		var price = int.Parse(str.Split('|')[1]);

		

		if (_info.type == 1 && item_id == 300)
		{

			_cfgRadar = Cfg.Radar.GetData(radarId);
			_imgIcon.sprite = Cfg.Radar.GetIcon(radarId);
			_imgQua.color = _ColorConfig.GetQuaColorHSV(_cfgRadar.quailty);
			_txtName.text = _cfgRadar.name;
			// Quality 5 uses _redReplace in place of the configured quality color, and the item
			// branch does the same.
			_txtName.color = _cfgRadar.quailty == 5 ? _redReplace : _ColorConfig.GetQuaColor(_cfgRadar.quailty);
			_txtCount.text = "";


			_btnBuy.onClick.SetListener(() =>
			{
				DialogManager.Show<_D_BuyRadar>().OnShow(_info);
			});
		}
		else
		{
			var dataItem = Cfg.Item;
			var qua = dataItem.GetItemQua(item_id);

			_imgIcon.sprite = dataItem.GetItemIcon(item_id);
			_imgQua.color = _ColorConfig.GetQuaColorHSV(qua);
			_txtName.text = dataItem.GetItemName(item_id);
			_txtName.color = qua == 5 ? _redReplace : _ColorConfig.GetQuaColor(qua);
			// For item entries the radar id field holds the stack size, shown as "x" followed by
			// that number.
			_txtCount.text = "x" + radarId.ToString();


			_btnBuy.onClick.SetListener(()=>
			{
				if (buyItem == 50001) //包道扣钱
				{
					// A short balance opens a jump dialog and does not buy.
					if (Singleton<BagInfo>.Instance.GetItemCount(50001) < price)
					{
						DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Bodao);
						return;
					}
					Singleton<RadarShopInfo>.Instance.BuyShopItem(_info.id);
				}
				else
				{
					// When prompt flag 47 is false, the purchase happens right after the balance
					// check; when it is true, a confirmation appears first and its choice is saved
					// with SetPrompt before the check.
					int opcode = 47;
					if (!Singleton<PromptInfo>.Instance.GetValue(opcode))
					{
						if (ItemHelper.IsCountEnough(10, price))
						{
							Singleton<RadarShopInfo>.Instance.BuyShopItem(_info.id);
						}
						
					}
					else
					{
						var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("是否花费{0}氪晶购买"), price), price, true);
						d.SetYesCallbackWithPrompt((() =>
						{
							Singleton<PromptInfo>.Instance.SetPrompt(opcode, d.setPrompt);
							if (ItemHelper.IsCountEnough(10, price))
							{
								Singleton<RadarShopInfo>.Instance.BuyShopItem(_info.id);
							}
							d.Close();
						}));
					}
				}
			});
		}


		// Both buttons share one click event object, so the image button runs the same handler as
		// the buy button.
		_btnBuyImg.onClick = _btnBuy.onClick;

		SetPrice(buyItem, price);
	}

	void SetPrice(int itemId, int price)
	{
		// Only currency 50001 shows the bodao badge with white text; any other currency shows the
		// other badge with yellow text.
		var bodao = itemId == 50001;
		_priceKr.SetActive(!bodao);
		_priceBodao.SetActive(bodao);

		if (bodao)
		{
			_txtBd.text = price.ToString();
			_txtBd.color = Color.white;
		}
		else
		{
			_txtKr.text = price.ToString();
			_txtKr.color = _yellow;
		}
	}
}
