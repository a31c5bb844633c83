/*
 * Builds a quick resource-refill panel of three item slots: _QuickResTab finds child objects 02 to
 * 04, attaches a _QuickItemRefresh to each, and Init gives them item ids and draws them. Each slot
 * shows either a use button with the owned count or a buy-and-use button with a gold price. When
 * none are owned and the player's level is below the item's limit, the button is replaced by a
 * level notice. Slots redraw whenever EventCenter raises UpdatePlayerItem. A click uses an owned
 * copy directly; otherwise it buys and uses one through the buyResItemAndUse call, and then
 * applies the returned cost and gain items to the inventory.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 补给界面
/// </summary>
public class _QuickItemRefresh : JDBehaviour {

    private Text _textPrice;
    private Text _textLeftNum;
    private Text _textNote       /**使用 or 购买并使用*/;
    private Button _btnUseItem;
    private GameObject _buyButton;
    private GameObject _buyLimit;
    private Text _buyLimitText;
	//大中小资源补给限制等级。
	private const int limit1 = 45;
	private const int limit2 = 70;

	/// <summary>
	/// Must be set before Refresh or a click, since the count, price and level limit are all looked
	/// up by this id.
	/// </summary>
	public int itemid { get; set; }

	public override void Awake()
	{
		

		_textPrice = transform.Find<Text>("Btn_use/Nub/Text_price");
		_textLeftNum = transform.Find<Text>("Btn_use/Nub/Text_left");
		_textNote = transform.Find<Text>("Btn_use/Text_note");
		_btnUseItem = transform.Find<Button>("Btn_use");
		_buyButton = transform.Find("Btn_use").gameObject;
		_buyLimit = transform.Find("Obj_limit").gameObject;
		_buyLimitText = transform.Find<Text>("Obj_limit/Text");

		_btnUseItem.onClick.AddListener(UseItem);

		EventCenter.Instance.UpdatePlayerItem.AddListener(Refresh);
	}

	// A destroyed slot drops its bag listener, so it no longer touches its released UI.
	public override void OnDestroy()
	{
		base.OnDestroy();
		EventCenter.Instance.UpdatePlayerItem.RemoveListener(Refresh);
	}

	public void Refresh()
	{
		long counts = Uinfo.Instance.Bag.GetItemCount(itemid);
		int lv = Uinfo.Instance.Player.Info.ulevel;
		if (counts > 0)
		{
			_textNote.text = Lang.Get("使用");
			_textPrice.gameObject.SetActive(false);
			_textLeftNum.gameObject.SetActive(true);
			_textLeftNum.text = string.Format(Lang.Get("剩余数量： {0}"), counts);
			_buyButton.SetActive(true);
			_buyLimit.SetActive(false);
		}
		else
		{
			// The level gate only applies when none are owned, so owned items stay usable at any
			// level; GetLimitLv returns 0 for unlisted ids, so those never show the notice.
			if (lv < GetLimitLv(itemid))
			{
				_buyLimit.SetActive(true);
				_buyButton.SetActive(false);
				_buyLimitText.text = string.Format(Lang.Get("指挥官\n{0}级"),GetLimitLv(itemid));
			}
			else
			{
				_buyLimit.SetActive(false);
				_buyButton.SetActive(true);
			}
				
			// Note and price are set in both the gated and ungated cases, so the hidden buy button
			// already shows the right text once the level is reached.
			_textNote.text = Lang.Get("购买并使用");
			_textPrice.gameObject.SetActive(true);
			_textLeftNum.gameObject.SetActive(false);

			_textPrice.text = Cfg.ShopItem.GetItemGoldPrice(itemid).ToString();

			
		}
	}

	void UseItem()
	{
		var name = Cfg.Item.GetItemName(itemid);
		var item = Uinfo.Instance.Bag.GetItem(itemid);
		// An owned copy is always used first; buying happens only when the bag holds none.
		if (item != null && item.count != 0)
		{
			ItemHelper.UseItem(itemid, 1);
			return;
		}
		var price = Cfg.ShopItem.GetItemGoldPrice(itemid);
		var opcode = 8;
		// When the stored prompt flag is true, a confirmation dialog comes first and the user's
		// choice in d.setPrompt is saved back before the purchase goes on; when false, the
		// purchase goes straight to the balance check.
		bool forever = Uinfo.Instance.Prompt.GetValue(opcode);
		if (forever)
		{
			var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}×1吗？"), price, name), price, forever);
			d.SetYesCallbackWithPrompt((() =>
			{
				Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
				// IsCountEnough(10, price) checks the holding of item 10 against the price; if it
				// is short, the dialog only closes and no request is sent.
				if (ItemHelper.IsCountEnough(10, price))
				{
					d.Close();
					Rpc.SendWithTouchBlocking<P_UseItem>("buyResItemAndUse", Json.ToJsonString(itemid, 1), (data =>
					{
						// The reply lists costs and gains separately; costs are removed by adding
						// negative counts, so a cost entry of id 10 with count 50 becomes
						// AddItem(10, -50).
						P_Item[] costItems = GlobalUtils.ParseItem(data.cost_items);
						P_Item[] getItems = GlobalUtils.ParseItem(data.get_items);
						for (int j = 0; j < costItems.Length; j++)
						{
							Uinfo.Instance.AddItem(costItems[j].id, -(costItems[j].count), false);
						}
						for (int j = 0; j < getItems.Length; j++)
						{
							Uinfo.Instance.AddItem(getItems[j].id, getItems[j].count, false);
						}
						MessageManager.Show(Lang.Get("购买资源  {0}x{1} ,并成功使用"), new object[] {
						name,
							1
					});
					}));
				}
				else
				{
					d.Close();
				}
			}));
		}
		else
		{
			if (ItemHelper.IsCountEnough(10, price))
			{
				Rpc.SendWithTouchBlocking<P_UseItem>("buyResItemAndUse", Json.ToJsonString(itemid, 1), (data =>
				{
					P_Item[] costItems = GlobalUtils.ParseItem(data.cost_items);
					P_Item[] getItems = GlobalUtils.ParseItem(data.get_items);
					for (int j = 0; j < costItems.Length; j++)
					{
						Uinfo.Instance.AddItem(costItems[j].id, -(costItems[j].count), false);
					}
					for (int j = 0; j < getItems.Length; j++)
					{
						Uinfo.Instance.AddItem(getItems[j].id, getItems[j].count, false);
					}
					MessageManager.Show(Lang.Get("购买资源  {0}x{1} ,并成功使用"), new object[] {
				name,
					1
			});
				}));
			}
		}
	}

	/// <summary>
	/// Maps each group of three ids to a level constant, so 10006 gives 45 and 10010 gives 70; any
	/// other id gives 0, which no level is below.
	/// </summary>
	public int GetLimitLv(int itemId)
	{
		if (itemId == 10005 || itemId == 10006 ||itemId == 10007)
			return limit1;
		if (itemId == 10009 || itemId == 10010 || itemId == 10011)
			return limit2;
		return 0;
	}
}

/// <summary>
/// 快速补充资源面板
/// </summary>
public class _QuickResTab : TabViewBase
{
	private Button _btnCollectRes;
	private _QuickItemRefresh[] _quickItemRefresh;

	public override void Awake()
	{
		base.Awake();

		_btnCollectRes = transform.Find<Button>("01/Btn_collect");
		_quickItemRefresh = new _QuickItemRefresh[3];
		for (int j = 0; j < _quickItemRefresh.Length; j++)
		{
			// Slot j uses child "0" + (j + 2), so children 02, 03 and 04 hold slots 0 to 2, while
			// child 01 holds the collect button.
			var item = transform.Find<Transform>("0" + (j + 2).ToString()).gameObject.AddBehaviour<_QuickItemRefresh>();
			_quickItemRefresh[j] = item;
		}
	}

	
	/// <summary>
	/// Needs Awake to have created the slots; all ids are assigned before any Refresh so each slot
	/// reads its own item.
	/// </summary>
	public void Init(int id1, int id2, int id3)
	{
		_quickItemRefresh[0].itemid = id1;
		_quickItemRefresh[1].itemid = id2;
		_quickItemRefresh[2].itemid = id3;
		for (int j = 0; j < _quickItemRefresh.Length; j++)
		{
			_quickItemRefresh[j].Refresh();
		}
	}

	public override void OnCreate()
	{
		base.OnCreate();

		_btnCollectRes.onClick.AddListener(GoCollectRes);
	}

	public override void OnShow()
	{
	}

	public override void OnClose()
	{
	}



	void GoCollectRes()
	{
		_BuildingManager.Instance.OpenBuilding(10, 0);
	}
}
