/*
 * A row that offers two ships side by side for one free search at the current rescue station.
 * Refresh stores the state and both ids and fills both ship slots. The exchange button sends
 * GetRebelShip with _state and picks which of the two ships to present by matching the first
 * returned item. That ship then gets the new-ship or duplicate display.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 救援站机体兑换项</summary>
public class StageExchangeShipsItem : ListItem
{
	private Image[]   _iconShipBg;                // 机体框架
	private Image[]   _iconShip;                  // 机体图标
	private JDText[]  _textScore;                 // 机体评分
	private Image[]   _iconShipType;              // 机体类型图标
	private JDText[]  _textShipName;              // 机体名称
	private JDText[]  _textShipInterval;          // 机体攻速
	private Button[]  _btnShipDetail;             // 机体详情
	
	private Button    _btnSearch;                 // 兑换
	private JDText    _textSearchPrice;           // 兑换花费
	
	private P_Rebel_state _state;                 // 救援站状态
	private int[]     _ids;                       // 搜寻id
	
	public override void OnCreate()
	{
		// Index 0 maps to the "1" children and index 1 to the "2" children, and Refresh's loop
		// assumes exactly these two entries.
		_iconShipBg = new Image[] {
			transform.Find<Image>("ShipIcon1/Ship_bg"),
			transform.Find<Image>("ShipIcon2/Ship_bg"),
		};
		_iconShip = new Image[] {
			transform.Find<Image>("ShipIcon1/Ship_icon"),
			transform.Find<Image>("ShipIcon2/Ship_icon"),
		};
		_textScore = new JDText[] {
			transform.Find<JDText>("ShipIcon1/TextScore"),
			transform.Find<JDText>("ShipIcon2/TextScore"),
		};
		_iconShipType = new Image[] {
			transform.Find<Image>("ShipText1/IconShipType/ImagesIcon"),
			transform.Find<Image>("ShipText2/IconShipType/ImagesIcon"),
		};
		_textShipName = new JDText[] {
			transform.Find<JDText>("ShipText1/Text_name"),
			transform.Find<JDText>("ShipText2/Text_name"),
		};
		_textShipInterval = new JDText[] {
			transform.Find<JDText>("ShipText1/TextInterval"),
			transform.Find<JDText>("ShipText2/TextInterval"),
		};
		_btnShipDetail = new Button[] {
			transform.Find<Button>("ShipIcon1"),
			transform.Find<Button>("ShipIcon2"),
		};

		_btnSearch = transform.Find<Button>("ExchangeBtn");
		_textSearchPrice = transform.Find<JDText>("ExchangeBtn/TextPrice");

		// 绑定事件
		_btnSearch.onClick.AddListener(delegate()
		{
			// The ids are captured at click time, so a Refresh during the request does not change
			// which pair is matched.
			var ids = _ids;

			Singleton<StageInfo>.Instance.GetRebelShip(_state, delegate(P_GetRebelReward data) {
				var items = data.get_items;

				var id1 = ids[0];
				var id2 = ids[1];
				// With no items, obtainId is 0.
				var obtainId = (items != null && items.Count > 0) ? items[0].Id : 0;
				var shipId = 0;
				// A match on either the ship id or its item id picks id1; anything else falls back
				// to id2. With no items this means id2, unless id1's itemid is 0.
				if (obtainId == id1 || Cfg.Ship.GetPlayerShipData(id1).itemid == obtainId)
				{
					shipId = id1;
				}
				else
				{
					shipId = id2;
				}

				// Same precedence as the single-item row: no items, or one player-ship item,
				// counts as a new ship; otherwise items[0].count is shown as a duplicate.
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
		_btnShipDetail[0].onClick.AddListener(delegate()
		{
			DialogManager.Show<_D_ShareShipShow>().Show(_ids[0], _btnShipDetail[0].transform.position, Direction.Up);	
		});
		_btnShipDetail[1].onClick.AddListener(delegate()
		{
			DialogManager.Show<_D_ShareShipShow>().Show(_ids[1], _btnShipDetail[1].transform.position, Direction.Up);	
		});
	}

	/// <summary>
	/// 刷新搜寻项</summary>
	/// <param name="state">此时刷新的救援站 (机体救援站的重试会使用)</param>
	/// <param name="id1">机体id</param>
	/// <param name="id2">机体id</param>
	public void Refresh(P_Rebel_state state, int id1, int id2)
	{
		_state = state;
		_ids = new int[] {
			id1,
			id2,
		};
		
		// The loop runs for indices 0 and 1 only, matching the two-slot arrays.
		for (int i = 0; i <= 1; i++)
		{
			var shipData = Cfg.Ship.GetPlayerShipData(_ids[i]);
			
			_iconShipBg[i].color = _ColorConfig.GetQuaColorHSV(shipData.qua);
			_iconShipType[i].sprite = Cfg.Ship.GetShipTypeIcon(shipData.type);
			_iconShip[i].sprite = Cfg.Ship.GetShipIcon(shipData.display);
			_textShipName[i].text = shipData.name;
			_textScore[i].text = Lang.Get("评分 {0}", Cfg.Ship.GetShipScore(shipData.ship_id));
			_textShipInterval[i].text = Lang.Get("攻击间隔{0}秒", shipData.atk_interval);
		}

		// This row is always free: the button sends the request directly, with no count check or
		// confirmation.
		_textSearchPrice.text = Lang.Get("免费");
		_btnSearch.gameObject.SetActive(true);
	}
}
