/*
 * Runs the banquet lottery: a row of face-down cards, a draw counter and a board of prizes won by
 * the player's league. InitRef makes one card per child of ItemList. Clicking a card calls DoDraw,
 * which checks the remaining draws and asks for gold confirmation when a draw costs gold. RpcDraw
 * then applies the server's counts, reveals that card and applies the prize and cost to local
 * inventory. OnShow closes at once without a lottery chance; otherwise it fetches banquet info and
 * replays its prize list through ShowPrizeBoard, and push 2070 appends later wins. Update shows
 * the countdown once an end timestamp is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class _D_BlackHoleBattle_Banquet : Dialog
{
	#region 初始化
	Text _txtTime;
	Text _txtItemCount;
	Text _txtDesc;
	Text _txtPrizeBoard;

	Transform _listRoot;
	List<Transform> _itemAnchors;
	List<_BHB_CelebrateItem> _itemList;
	ObjectGroup _item0;

	Button _btnReset;

	Transform _prizeListRoot;
	Text _prizeItem0;
	List<Text> _prizeItemList;
	Button _prizeItemListUI;

	Button _closeBtn;

	protected override void InitRef ()
	{
		_txtTime = cuh.Get<Text> ("_txtTime");
		_txtItemCount = cuh.Get<Text> ("_txtItemCount");
		_txtDesc = cuh.Get<Text> ("_txtDesc");
		_txtPrizeBoard = cuh.Get<Text> ("_txtPrizeBoard");
		_btnReset = cuh.Get<Button> ("_BtnReset");
		_closeBtn = cuh.Get<Button> ("CloseBtn");
		_prizeItemListUI = cuh.Get<Button> ("_prizeBoardList");
		_prizeItemListUI.onClick.AddListener(()=>{
			// Tapping the board list stops any tweens running on its content root.
			_prizeListRoot.DOKill();
		});
		
		_prizeListRoot = cuh.Get<Transform>("Content");
		_prizeItem0 = cuh.Get<Text>("_prizeItem");
		_prizeItemList = new List<Text>();
		
		_btnReset.onClick.AddListener (() => {
			// The reset button is refused once every draw is used, so the cards are not laid face
			// down again.
			if(lottery_had_num >= lottery_total_num)
			{
				Alert.Ok(Lang.Get("抽取次数已达到上限"));
				return;
			}
			ResetPrizePool();
		});

		InitItemList ();
		
		_closeBtn.onClick.AddListener (Close);
	}

	public override bool NeedBlurBackground ()
	{
		return true;
	}
	
	void InitItemList()
	{
		_item0 = cuh.Get<ObjectGroup>("_item0");
		_itemAnchors = new List<Transform>();
		_listRoot = cuh.Get<Transform>("ItemList");
		// One anchor per existing child of ItemList, so the card count follows the layout.
		for(int i = 0;i < _listRoot.childCount;i++)
		{
			_itemAnchors.Add(_listRoot.GetChild(i));
		}
		
		_itemList = new List<_BHB_CelebrateItem>();
		for(int i = 0;i < _itemAnchors.Count;i++)
		{
			// Copies the loop index for the card, which later passes it back to DoDraw.
			int _index = i;
			ObjectGroup obj = Instantiate(_item0);
			obj.gameObject.SetActive(true);
			_itemList.Add(new _BHB_CelebrateItem());
			_itemList[i].InitUI(obj,this,_index);
			_itemList[i].transform.SetParent(_itemAnchors[i],false);
		}
	}
	#endregion

	#region 功能部分
	public void DoDraw(int index)
	{
		if(lottery_had_num >= lottery_total_num)
		{
			Alert.Ok(Lang.Get("抽取次数已达到上限"));
			return;
		}
		else
		{
			// A need_gold of 0 or less draws without asking. Otherwise the yes callback checks the
			// balance of item 10 and draws only if it is enough, closing the prompt either way.
			if(need_gold <= 0)
			{
				RpcDraw(index);
			}else
			{
				_AlertYesNo yesNo = Alert.YesNo(Lang.Get("花费{0}{1}抽取奖励",need_gold,Cfg.Item.GetItemName(10)));
				yesNo.SetYesCallback(()=>{
					if(ItemHelper.IsCountEnough(10,need_gold))
					{
						RpcDraw(index);
					}
					yesNo.Close();
				});
			}
		}
	}

	private void RpcDraw(int index)
	{
		Rpc.SendWithTouchBlocking ("getBlackHoleBanquetPrize",null,(P_getBlackHoleBanquetPrize data) => {
			this.lottery_had_num = data.lottery_had_num;
			this.lottery_total_num = data.lottery_total_num;
			this.need_gold = data.need_gold;

			RefreshNumbers();

			// A reply for an index beyond the cards still updates the counts and inventory but
			// reveals nothing.
			if(this._itemList.Count > index)
			{
				this._itemList[index].ShowItem(StringToItem(data.get_item,true));
			}
			// cost_item is deducted inside StringToItem without a broadcast, so an item 10 cost
			// only tells the gold display here.
			P_Item costItem = StringToItem(data.cost_item,false);
			if(costItem.id == 10)
			{
				EventCenter.Instance.UpdateGold.Broadcast();
			}
			// The reset button appears only after a draw reply.
			_btnReset.gameObject.SetActive(true);
		});
	}
	
	void ResetPrizePool ()
	{
		_btnReset.gameObject.SetActive(false);
		for(int i = 0;i < _itemList.Count;i++)
		{
			_itemList[i].HideItem();
		}
	}

	/// <summary>
	/// One shared P_Item is reused for every parse, so a returned item is overwritten by the next
	/// call and must be used before then.
	/// </summary>
	P_Item _dataItem = new P_Item();
	private P_Item StringToItem(string itemStr, bool isPrize)
	{
		// A prize is announced and added to the bag. A cost is subtracted, from gold without a
		// broadcast for item 10 or from the bag otherwise. Unparsable text throws
		// ArgumentException.
		if (_dataItem.SetData(itemStr)) {
			if (isPrize) {
				MessageManager.ShowRewards (itemStr);
				Uinfo.Instance.Bag.AddItem (_dataItem.id, _dataItem.count);
			} else {
				if (_dataItem.id == 10) {
					Uinfo.Instance.Player.AddGoldWithoutBroadCast (-_dataItem.count);
				} else {
					Uinfo.Instance.Bag.AddItem (_dataItem.id, -_dataItem.count);
				}
			}
			return _dataItem;
		}

		throw new System.ArgumentException ("itemStr无法正确解析成P_Item", "itemStr");
	}
	#endregion

	#region 左边榜单
	public override bool IsFullScreen ()
	{
		return false;
	}
	
	List<int> _prizeQuaList = new List<int>();
	List<string> _prizeBoard = new List<string>();

	protected override void OnCreate ()
	{
		EventCenter.Instance.Push.AddListener( (id, data) => {
			if(id == 2070)
			{
				HandlePush2070(data);
			}
		});
	}

	private static int playerLeague;
	string[] _dataStrs;
	private void HandlePush2070(string data)
	{
		// The push 2070 fields after the first are name, league, item id and count; a shorter
		// message or a non-numeric field throws.
		_dataStrs = data.Split('|');
		ShowPrizeBoard(_dataStrs[1],int.Parse(_dataStrs[3]),int.Parse(_dataStrs[4]),int.Parse(_dataStrs[2]));
	}


	private static int BOARD_LEN = 20;
	cfg_item _prizeInfo;
	private void ShowPrizeBoard(string name,int id,int count,int state)
	{

		// Only wins by the player's own league are listed.
		if(state != playerLeague)
		{
			return;
		}
		_prizeInfo = Cfg.Item.GetItemData (id);
		// Once BOARD_LEN (20) entries exist, further wins are dropped before the count below is
		// raised.
		if(_prizeBoard.Count >= BOARD_LEN)
		{
			return;
		}
		// An unknown item id adds no entry, but the rows are still redrawn and the count still
		// rises.
		if(_prizeInfo != null)
		{
			_prizeBoard.Add(string.Format(Lang.Get("<Color=#00ffccff>{0}</Color> 获得 <Color=#{1}>{2} x{3}</Color>"),name,Cfg.Item.GetItemQuaColor_FF(_prizeInfo.qua),_prizeInfo.name,count));
			_prizeQuaList.Add(_prizeInfo.qua);
		}
		_txtPrizeBoard.text = "";
		for(int i = 0;i < _prizeBoard.Count;i++)
		{
			// Rows are created lazily from the template and reused; rows past the board length are
			// hidden below.
			if(_prizeItemList.Count <= i)
			{
				_prizeItemList.Add(Instantiate(_prizeItem0));
				_prizeItemList[i].transform.SetParent(_prizeListRoot,false);
				_prizeItemList[i].gameObject.SetActive(true);
			}
			_prizeItemList[i].text = _prizeBoard[i];
			_prizeItemList[i].gameObject.SetActive(true);
		}
		
		for(int i = _prizeBoard.Count;i < _prizeItemList.Count;i++)
		{
			_prizeItemList[i].gameObject.SetActive(false);
		}
		
		// Scrolls so the newest entries show: 6 entries give y = 70, and fewer than 4 give a
		// negative offset.
		_prizeListRoot.transform.localPosition = new Vector3(0,(_prizeBoard.Count - 4)*35f,0);

		// Each listed win raises prizeRedprint_sold by one.
		prizeRedprint_sold++;
		RefreshNumbers();
	}
	#endregion

	#region 公共
	void Clean()
	{
		_endTs = 0;
		_txtDesc.text = "";
		_txtItemCount.text = "";
		_txtPrizeBoard.text = "";
		_txtTime.text = "";

		ClearItemList ();
		_prizeQuaList.Clear ();
		_prizeBoard.Clear ();
		for(int i = 0;i < _prizeItemList.Count;i++)
		{
			_prizeItemList[i].gameObject.SetActive(false);
		}
	}

	void ClearItemList()
	{
		for(int i = 0;i < _itemList.Count;i++)
		{
			_itemList[i].HideItem();
		}
	}
	
	void RefreshNumbers()
	{
		_txtItemCount.text = string.Format (Lang.Get ("战略级图纸已被抽取：<Color=#00ff00ff>{0}</Color>/{1}"),prizeRedprint_sold,prizeRedprint_num);
		// Remaining draws are total minus used; for example, 5 total and 2 used show 3.
		_txtDesc.text = string.Format (Lang.Get ("各位指挥官，感谢大家在黑洞争夺战中付出，所获得战利品已为各位准备好，请诸位抽取！<Color=#33ff00ff>当前剩余抽卡次数：{0}</Color>"), (lottery_total_num - lottery_had_num));
	}

	int lottery_had_num;
	int lottery_total_num;

	int need_gold;

	int prizeRedprint_num;
	int prizeRedprint_sold;

	int _endTs = 0;
	public void OnShow()
	{
		playerLeague = Uinfo.Instance.Player.Info.league_id;
		Clean ();
		_listRoot.gameObject.SetActive (false);
		_btnReset.gameObject.SetActive (false);
		
		// Without a lottery chance the dialog closes before requesting anything.
		if (!ActInfo_2068.Inst.HaveLotteryChance) {
			Close();
			return;
		}

		ActInfo_2068.Inst.GetBlackHoleBanquetInfo((data)=>{

			need_gold = data.need_gold;
			lottery_had_num = data.lottery_had_num;
			lottery_total_num = data.lottery_total_num;

			_listRoot.gameObject.SetActive(true);

			ResetPrizePool();

			_endTs = _BHB_STATUS.Inst.GetEndTs ();
			// Each listed prize goes through ShowPrizeBoard with count 1 and the player's own
			// league, so none is filtered out by league.
			foreach(P_BanquetPrize prize in data.red_graph_info.red_graph_list)
			{
				ShowPrizeBoard(prize.name,prize.itemid,1,playerLeague);
			}

			prizeRedprint_num = data.red_graph_info.red_graph_total_num;
			// Set after the loop, so the server figure replaces the increments ShowPrizeBoard made
			// while replaying.
			prizeRedprint_sold = data.red_graph_info.red_graph_get_num;
			RefreshNumbers();
		});
	}
	
	public override void Update ()
	{
		if (_endTs > 0) {
			this._txtTime.text = string.Format (Lang.Get ("晚宴倒计时 {0}"), WorldUtils.getLastTime_HMS (_endTs));
		}
	}
	#endregion
}

/// <summary>
/// One lottery card: _bgHide is the clickable back that triggers a draw, and _bgShow is the face
/// filled by ShowItem. Both animate by rotating from 90° to 0° on the Y axis, with durations that
/// grow with the card index.
/// </summary>
class _BHB_CelebrateItem
{
	ObjectGroup UI;
	Transform _bgHide;
	Transform _bgShow;
	Image _imgItem;
	Text _txtName;
	Text _txtCount;

	static Vector3 RESET_ROTATION = new Vector3(0,90,0);
	static Vector3 END_ROTATION = new Vector3(0,0,0);


	_D_BlackHoleBattle_Banquet _mainMod;
	int _index;

	/// <summary>
	/// Null until InitUI assigns the UI group.
	/// </summary>
	public Transform transform
	{
		get{
			if(UI == null)
			{
				return null;
			}
			return UI.transform;
		}
	}

	public void InitUI(ObjectGroup ui,_D_BlackHoleBattle_Banquet mainMod,int index)
	{
		this.UI = ui;
		_mainMod = mainMod;
		_index = index;

		_bgHide = UI.Get<Transform>("_bgHide");
		_bgShow = UI.Get<Transform>("_bgShow");
		_imgItem = UI.Get<Image>("_imgItem");
		_txtName = UI.Get<Text>("_txtName");
		_txtCount = UI.Get<Text>("_txtCount");
		UI.Get<Button> ("_bgHide").onClick.AddListener (() => {
			_mainMod.DoDraw(_index);
		});
	}

	public void ShowItem(P_Item itemInfo)
	{
		cfg_item itemCfgInfo = Cfg.Item.GetItemData (itemInfo.id);

		_txtName.text = itemCfgInfo.name;
		_imgItem.sprite = Cfg.Item.GetItemIcon (itemInfo.id);
		_txtCount.text = string.Format ("x{0}",itemInfo.count);

		_bgHide.gameObject.SetActive (false);
		_bgShow.gameObject.SetActive (true);

		_bgShow.DOKill ();
		_bgHide.DOKill ();

		_bgShow.localEulerAngles = RESET_ROTATION;
		// Rotation time scales with the index, so card 0 turns face-up instantly and card 3 takes
		// 0.9 s.
		_bgShow.DOLocalRotate (END_ROTATION, _index * 0.3f);
	}

	public void HideItem()
	{
		_bgHide.gameObject.SetActive (false);
		_bgShow.gameObject.SetActive (false);
		_bgShow.DOKill ();
		_bgHide.DOKill ();

		_bgHide.localEulerAngles = RESET_ROTATION;
		// The back reappears only after a scale-X tween of 0.2 + 0.1 × index seconds (0.4 s for
		// card 2), then rotates in over 0.5 × index seconds.
		_bgHide.DOScaleX (1, 0.2f + _index*0.1f).OnComplete (() => {
			_bgHide.gameObject.SetActive (true);
			_bgHide.DOLocalRotate (END_ROTATION, _index * 0.5f);
		});
	}
}
