/*
 * A row in the rescue-station exchange list that shows either an item or a ship and sends the
 * matching request when its button is clicked. Refresh or RefreshSpecial fills the shared fields
 * _state, _id, _price and _isSpecial and switches between the item and ship panels. The exchange
 * listener reads those fields at click time to choose one of four request paths. Each path first
 * checks the count of item 34 against the price, then asks for confirmation through
 * SetPromptCheck. RefreshSpecial may hook TimePass to the per-second tick to show a countdown.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 救援站兑换项</summary>
public class StageExchangeItem : ListItem
{
	private GameObject _objItemIcon;              // 道具图标
	private GameObject _objItemText;              // 道具文字
	private GameObject _objShipIcon;              // 机体图标
	private GameObject _objShipText;              // 机体文字
	
	private JDText    _textItemCount;     		  // 道具数量
	private Image     _iconItem;      			  // 道具图标
	private Image     _iconItemQua;      		  // 道具品质
	private JDText    _textItemName;         	  // 道具名字
	private JDText    _textItemDesc;     		  // 道具描述
	
	private Image     _iconShipBg;                // 机体框架
	private Image     _iconShip;                  // 机体图标
	private JDText    _textScore;                 // 机体评分
	private Image     _iconShipType;              // 机体类型图标
	private JDText    _textShipName;              // 机体名称
	private JDText    _textShipInterval;          // 机体攻速
	private Button    _btnShipDetail;             // 机体详情
	
	private Button    _btnSearch;                 // 兑换
	private JDText    _textSearchPrice;           // 兑换花费
	private Button    _btnWait;                   // 等待
	private JDText    _textWaitTime;              // 等待时间
	
	private P_Rebel_state _state;                 // 救援站状态
	private int       _id;                        // 搜寻id
	private int       _price;                     // 搜寻or兑换价格
	private bool      _isSpecial;                 // 是否是新兑换
	
	private long      _refreshTime;               // 刷新时间
	
	public override void OnCreate()
	{
		// Every child is looked up by path once, so these paths must match the prefab hierarchy,
		// and a missing child surfaces here or at first use.
		_objItemIcon = transform.Find("ItemIcon").gameObject;
		_objItemText = transform.Find("ItemText").gameObject;
		_objShipIcon = transform.Find("ShipIcon").gameObject;
		_objShipText = transform.Find("ShipText").gameObject;
		
		_textItemCount = transform.Find<JDText>("ItemIcon/TextCount");
		_iconItem = transform.Find<Image>("ItemIcon/Icon");
		_iconItemQua = transform.Find<Image>("ItemIcon/Img_qua");
		_textItemName = transform.Find<JDText>("ItemText/TextName");
		_textItemDesc = transform.Find<JDText>("ItemText/TextDesc");
		
		_iconShipBg = transform.Find<Image>("ShipIcon/Ship_bg");
		_iconShip = transform.Find<Image>("ShipIcon/Ship_icon");
		_textScore = transform.Find<JDText>("ShipIcon/TextScore");
		_iconShipType = transform.Find<Image>("ShipText/IconShipType/ImagesIcon");
		_textShipName = transform.Find<JDText>("ShipText/Text_name");
		_textShipInterval = transform.Find<JDText>("ShipText/TextInterval");
		_btnShipDetail = transform.Find<Button>("ShipIcon");
		
		_btnSearch = transform.Find<Button>("ExchangeBtn");
		_textSearchPrice = transform.Find<JDText>("ExchangeBtn/TextPrice");
		_btnWait = transform.Find<Button>("WaitBtn");
		_textWaitTime = transform.Find<JDText>("WaitBtn/TextWaitTime");
		
		// 绑定事件
		_btnSearch.onClick.AddListener(delegate()
		{
			//碎片单独判断
			if (_id == 70015 || _id == 70014)
			{
				// These two ids skip the _isSpecial and ship checks and send _state to the
				// special-equip request. The reward shown is one unit of the clicked id.
				if (ItemHelper.IsCountEnoughWithFalseHandle(34, _price))
				{
					SetPromptCheck(502, _price, delegate() {
						// _id is copied before the request, so the reward shown uses the id from
						// click time even if the row is refreshed before the response arrives.
						var id = _id;
						Singleton<StageInfo>.Instance.GetRebelSpecialEquip(_state, delegate() {
							MessageManager.ShowRewards(new P_Item(id, 1));
						});
					});
				}
			}
			else if (_isSpecial)
			{
				// A special exchange sends only _id, and the reward string returned is shown as it
				// is.
				if (ItemHelper.IsCountEnoughWithFalseHandle(34, _price))
				{
					SetPromptCheck(502, _price, delegate() {
						Singleton<StageInfo>.Instance.ExchangeRebelItem(_id, delegate(string itemStr) {
							MessageManager.ShowRewards(itemStr);
						});
					});
				}
			}
			else if (Cfg.Ship.IsPlayerShip(_id))
			{
				if (ItemHelper.IsCountEnoughWithFalseHandle(34, _price))
				{
					SetPromptCheck(502, _price, delegate() {
						// _state is captured for the same reason as id above, because the response
						// handler needs the station's mid.
						var state = _state;
						Singleton<StageInfo>.Instance.GetRebelShip(_state, delegate(P_GetRebelReward data) {
							var rebelZonePoint = Cfg.Rebel.GetRebelDugeonData(state.mid);
							var items = data.get_items;
							// The ship shown comes from the reward config of the station's
							// dungeon, not from _id.
							var info = Cfg.Rebel.GetRebelReward(rebelZonePoint.mid);
							var shipId = info.id;
						
							// && binds tighter than ||, so this is a new ship when there are no
							// items, or exactly one item that is a player ship. Otherwise it
							// counts as a duplicate: one non-ship item with count 5 gives
							// OnShowRepeat(shipId, 5).
							if (items == null || items.Count == 0 || items.Count == 1 && Cfg.Ship.IsPlayerShip(items[0].itemid))
							{
								// 获得新机体
								DialogManager.Show<_D_ShipDisplay>().OnShow(shipId, false, delegate(){
									DialogManager.Show<_D_JumpConfirm>().DoGetNewShip(shipId);
								});
							}
							else
							{
								// 重复的机体
								DialogManager.Show<_D_ShipDisplay>().OnShowRepeat(shipId, items[0].count);
								
							}
						});
					});
				}
			}
			else
			{
				// Any id that is neither special nor a player ship takes the paper request and
				// shows the returned items.
				if (ItemHelper.IsCountEnoughWithFalseHandle(34, _price))
				{
					SetPromptCheck(502, _price, delegate() {
						Singleton<StageInfo>.Instance.GetRebelPaper(_state, delegate(P_GetRebelReward data) {
							MessageManager.ShowRewards(data.get_items);
						});
					});
				}
			}
		});
		_btnShipDetail.onClick.AddListener(delegate()
		{
			// The detail popup opens above the ship icon's position and uses the _id current at
			// click time.
			DialogManager.Show<_D_ShareShipShow>().Show(_id, _btnShipDetail.transform.position, Direction.Up);	
		});
	}

	/// <summary>
	/// Runs callback at once when the stored prompt flag for opCode is off or the price is 0 or
	/// less. Otherwise it shows a yes/no alert, and only Yes stores the checkbox choice, closes the
	/// alert and runs callback.
	/// </summary>
	void SetPromptCheck(int opCode, int price, System.Action callback)
	{
		var hasPrompt = Uinfo.Instance.Prompt.GetValue(opCode);
		if (!hasPrompt || price <= 0)
		{
			callback();
			return;
		}
		
		var yesNo = _AlertWithPrompt.YesNo(Lang.Get("是否消耗{0}机体组件进行搜寻", _price), _price, hasPrompt);
		yesNo.SetYesCallbackWithPrompt(delegate()
		{
			Uinfo.Instance.Prompt.SetPrompt(opCode, yesNo.setPrompt);
			yesNo.Close();

			callback();
		});
	}

	/// <summary>
	/// 刷新搜寻项</summary>
	/// <param name="state">此时刷新的救援站 (机体救援站的重试会使用)</param>
	/// <param name="id">道具 or 机体 id</param>
	/// <param name="count">道具 or 机体数量</param>
	/// <param name="price">搜寻 or 重试价格</param>
	public void Refresh(P_Rebel_state state, int id, int count, int price)
	{
		// 不是新兑换
		_isSpecial = false;
		
		// Fields are stored first because the click listeners read them later, not the arguments.
		_state = state;
		_id = id;
		_price = price;
		
		// The id alone decides the layout: a player-ship id shows the ship panels, and anything
		// else shows the item panels.
		if (Cfg.Ship.IsPlayerShip(id))
		{
			// 机体
			_objItemIcon.SetActive(false);
			_objItemText.SetActive(false);
			_objShipIcon.SetActive(true);
			_objShipText.SetActive(true);
			
			var shipData = Cfg.Ship.GetPlayerShipData(id);
			_iconShipBg.color = _ColorConfig.GetQuaColorHSV(shipData.qua);
			_iconShipType.sprite = Cfg.Ship.GetShipTypeIcon(shipData.type);
			_iconShip.sprite = Cfg.Ship.GetShipIcon(shipData.display);
			_textShipName.text = shipData.name;
			_textScore.text = Lang.Get("评分 {0}", Cfg.Ship.GetShipScore(shipData.ship_id));
			_textShipInterval.text = Lang.Get("攻击间隔{0}秒", shipData.atk_interval);
		}
		else
		{
			// 道具
			_objItemIcon.SetActive(true);
			_objItemText.SetActive(true);
			_objShipIcon.SetActive(false);
			_objShipText.SetActive(false);
			
			_iconItem.sprite = Cfg.Item.GetItemIcon(id);
			_iconItemQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(id));
			_textItemCount.text = Lang.Get("x{0}", count);
			_textItemName.text = Cfg.Item.GetItemName(id);
			_textItemDesc.text = Cfg.Item.GetItemDesc(id);
		}

		// Removes any countdown left from an earlier RefreshSpecial on this reused row, since this
		// layout hides the wait button.
		TimeManager.Instance.TimePassSecond -= TimePass;
		// Price 0 or less shows the free label on a green button. Price 50 shows "50" on a golden
		// one.
		_textSearchPrice.text = price <= 0 ? Lang.Get("免费") : price.ToString();
		_btnSearch.gameObject.SetActive(true);
		_btnSearch.image.color = price > 0 ? _ColorConfig.ButtonGolden : _ColorConfig.ButtonGreen;
		_btnWait.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 特殊兑换项</summary>
	public void RefreshSpecial(int id)
	{
		// 是特殊兑换
		_isSpecial = true;
		
		_id = id;
		
		// The dictionary indexer throws if id has no exchange entry.
		var exchangeData = Cfg.Rebel.DicRebelExchange[id];
		
		// exchange_item is read as "item|count|price": "100|2|30" gives item 100, count 2, price
		// 30. Fewer than three fields or a non-numeric field throws.
		var itemInfo = exchangeData.exchange_item.Split('|').Select(int.Parse).ToArray();
		var itemId = itemInfo[0];
		var itemCount = itemInfo[1];
		_price = itemInfo[2];
		
		// 道具
		_objItemIcon.SetActive(true);
		_objItemText.SetActive(true);
		_objShipIcon.SetActive(false);
		_objShipText.SetActive(false);
		
		_iconItem.sprite = Cfg.Item.GetItemIcon(itemId);
		_textItemCount.text = Lang.Get("x{0}", itemCount);
		_textItemName.text = Cfg.Item.GetItemName(itemId);
		_textItemDesc.text = Cfg.Item.GetItemDesc(itemId);
		_iconItemQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemId));
		
		// Unsubscribing before the possible += keeps at most one TimePass handler on this row.
		TimeManager.Instance.TimePassSecond -= TimePass;
		_refreshTime = Singleton<StageInfo>.Instance.NextExchangeItemRefreshTime;

		// is_exchange 0 shows the exchange button. Any other value shows the wait button with a
		// countdown to the next refresh.
		if (Singleton<StageInfo>.Instance.GetSpecialExchangeInfo(id).is_exchange == 0)
		{
			_btnSearch.gameObject.SetActive(true);
			_btnSearch.image.color = _price > 0 ? _ColorConfig.ButtonGolden : _ColorConfig.ButtonGreen;
			_btnWait.gameObject.SetActive(false);
			// Unlike Refresh, a price of 0 shows "0" here rather than the free label.
			_textSearchPrice.text = _price.ToString();
		}
		else
		{
			_btnSearch.gameObject.SetActive(false);
			_btnWait.gameObject.SetActive(true);
			TimeManager.Instance.TimePassSecond += TimePass;
			// Calling TimePass once fills the label now instead of leaving it stale until the
			// first tick.
			TimePass(0);
		}
	}
	
	private void TimePass(long time)
	{
		// Seconds left are clamped at zero. With a refresh time of 1000 and server time 1010, the
		// label shows a zero duration.
		var left = _refreshTime - TimeManager.ServerTimestamp;
		if (left < 0)
		{
			left = 0;
		}
		_textWaitTime.text = Lang.Get("{0} 刷新", GLobal.TimeFormat(left, false, true));
	}
}
