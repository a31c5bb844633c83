/*
 * Caches the ship-draw pools sent by the server, grouped by base type, and answers questions about
 * them for the UI. Refresh is the only path that fills InfoDict. Begin wires it to level-ups, the
 * server hour-5 tick, certain building events and push 2089, and Refresh itself schedules another
 * run at each pool's next free-draw time. The read methods go through InfoByBase, which sorts each
 * list so that low-level pools come first, and several lookups depend on that order. Red-point
 * state for new draw items lives in _newItemForDrawShip. It is set by OnGetDrawPrint and cleared
 * when the draw view opens or closes.
 */
using System;
using System.Collections.Generic;
public class ShipShopInfo : Singleton<ShipShopInfo>
{
	/// <summary>
	/// 请求时监听部分回包
	/// </summary>
	public void AddListenAfterRefresh()
	{
		// Routes GetNewDrawPrint events to OnGetDrawPrint, which marks matching pools for a red
		// point.
		EventCenter.Instance.GetNewDrawPrint.AddListener(this.OnGetDrawPrint);
	}

	/// <summary>
	/// 不走回调的刷新
	/// </summary>
	public void RefreshWithoutCb()
	{
		this.Refresh(null);
	}

	/// <summary>
	/// 根据所在基地类型获取相应信息
	/// </summary>
	public List<P_DrawShipInfo> InfoByBase(BaseType t)
	{
		// Undefined means the base the player is currently in.
		if (t == BaseType.Undefined)
		{
			t = _GameSceneManager.Instance.GetCurrentBaseType();
		}
		if (!this.InfoDict.ContainsKey(t))
		{
			// An empty list is stored, not just returned, so later Refresh calls fill the same
			// instance the caller holds.
			this.InfoDict[t] = new List<P_DrawShipInfo>(2);
		}
		// Sorts the cached list in place on every call, with low-level pools (priority 0) ahead of
		// the rest. List.Sort is not stable, so order within the same priority can change.
		this.InfoDict[t].Sort((P_DrawShipInfo a, P_DrawShipInfo b) => this.GetPriority(a.id) - this.GetPriority(b.id));
		return this.InfoDict[t];
	}

	/// <summary>
	/// 获取优先级：低级在前
	/// </summary>
	private int GetPriority(int id)
	{
		if (Cfg.ShipDisplay.IsLowLvDraw(id))
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// 根据召唤台建造位置获取相应信息
	/// </summary>
	public List<P_DrawShipInfo> InfoByPos(int pos)
	{
		BaseType baseTypeByPos = Cfg.Building.GetBaseTypeByPos(pos);
		return this.InfoByBase(baseTypeByPos);
	}

	/// <summary>
	/// Each listener calls Refresh with no callback. Building events refresh only for building type
	/// 7 on activation and building_type 10 on construction finish.
	/// </summary>
	public override void Begin()
	{
		EventCenter.Instance.PlayerLvUp.AddListener(delegate()
		{
			this.Refresh(null);
		});
		EventCenter.Instance.ServerRefreshHour.AddListener(delegate(int hour)
		{
			if (hour == 5)
			{
				this.Refresh(null);
			}
		});
		EventCenter.Instance.OnBuildingActive.AddListener(delegate(int buildingPos)
		{
			if (Cfg.Building.GetBuildingTypeByPos(buildingPos) == 7)
			{
				this.Refresh(null);
			}
		});
		EventCenter.Instance.ConstructingFinish.AddListener(delegate(P_BuildingTeamInfo buildingInfo)
		{
			if (buildingInfo.building_type == 10)
			{
				this.Refresh(null);
			}
		});
		// Server push 2089 shows its message before refreshing.
		EventCenter.Instance.AddPushListener(2089, delegate(int opcode, string msg)
		{
			MessageManager.Show(Lang.Get("高级造舰免费次数+1"), new object[0]);
			this.Refresh(null);
		});
	}

	/// <summary>
	/// 请求刷新(包括主届面启动时请求)
	/// </summary>
	public void Refresh(Action callback)
	{
		Rpc.SendWithTouchBlocking<P_ShipShopInfo>("getShipShopInfo", null, delegate(P_ShipShopInfo data)
		{
			List<P_DrawShipInfo> shop_info = data.shop_info;
			// Lists are cleared rather than replaced, so references returned earlier by InfoByBase
			// stay valid and get refilled. A base type missing from the new data is left with an
			// empty list.
			foreach (List<P_DrawShipInfo> list in this.InfoDict.Values)
			{
				list.Clear();
			}
			for (int i = 0; i < shop_info.Count; i++)
			{
				// Each pool's base type comes from its id through config, not from the server.
				BaseType baseTypeById = Cfg.ShipDisplay.GetBaseTypeById(shop_info[i].id);
				if (!this.InfoDict.ContainsKey(baseTypeById))
				{
					this.InfoDict[baseTypeById] = new List<P_DrawShipInfo>(2);
				}
				this.InfoDict[baseTypeById].Add(shop_info[i]);
			}
			for (int j = 0; j < shop_info.Count; j++)
			{
				// Only future free times are scheduled. The event fires one unit after
				// next_free_ts, so the refresh runs once that time has passed. ContainEvent stops
				// duplicates when several refreshes see the same timestamp.
				if (shop_info[j].next_free_ts - TimeManager.ServerTimestamp > 0L)
				{
					if (!UpdateManager.Instance.ContainEvent(shop_info[j].next_free_ts + 1L, new System.Action(this.RefreshWithoutCb)))
					{
						UpdateManager.Instance.AddEvent(shop_info[j].next_free_ts + 1L, new System.Action(this.RefreshWithoutCb));
					}
				}
			}
			// The caller's callback runs before ShipShopUpdate is broadcast.
			if (callback != null)
			{
				callback.Invoke();
			}
            EventCenter.Instance.ShipShopUpdate.Broadcast();
        }, null);
	}

	/// <summary>
	/// 衣恒领航的预览解锁
	/// </summary>
	public bool ShowPreUnlock(P_DrawShipInfo info)
	{
		return info.show_next;
	}

	/// <summary>
	/// 按属性获取召唤池的一种高级信息
	/// </summary>
	public P_DrawShipInfo GetHighLvDrawInfoByBaseType(BaseType t)
	{
		IList<P_DrawShipInfo> infoList = this.InfoByBase(t);
		for (int i = 0; i < infoList.Count; i++)
		{
			// The sort in InfoByBase puts low-level pools first, so this returns the first
			// high-level pool found after them, or null if there is none.
			if (!Cfg.ShipDisplay.IsLowLvDraw(infoList[i].id))
			{
				return infoList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取召唤船displayId的相应信息，displayId为建造id，如：<ref= itemshiwill 0 0/201/>->20102
	/// </summary>
	public P_DrawShipInfo GetShipShopInfoById(int id)
	{
		// The id's base type selects the list to search, so an id whose config maps to another
		// base type is not found.
		BaseType baseTypeById = Cfg.ShipDisplay.GetBaseTypeById(id);
		IList<P_DrawShipInfo> infoList = this.InfoByBase(baseTypeById);
		for (int i = 0; i < infoList.Count; i++)
		{
			if (infoList[i].id == id)
			{
				return infoList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取种类相应信息
	/// </summary>
	public P_DrawShipInfo GetSameTypeShipShopInfo(BaseType t, int type)
	{
		IList<P_DrawShipInfo> infoList = this.InfoByBase(t);
		for (int i = 0; i < infoList.Count; i++)
		{
			if (infoList[i].type == type)
			{
				return infoList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 召唤台建造位置是否有红点
	/// </summary>
	public bool HaveRedPoint(int pos)
	{
		// True if a free draw is available or a new draw item has arrived for any pool at that
		// position.
		return this.CanFreeDrawShip(pos) || this.NewItemForDrawShip(pos);
	}

	/// <summary>
	/// 种类对应的红点
	/// </summary>
	public bool HaveRedPoint(P_DrawShipInfo info)
	{
		return this.CanFreeDrawShip(info) || this.NewItemForDrawShip(info);
	}

	/// <summary>
	/// 召唤台建造位置是否有新获得的抽船道具的红点
	/// </summary>
	public bool NewItemForDrawShip(int pos)
	{
		IList<P_DrawShipInfo> infoList = this.InfoByPos(pos);
		for (int i = 0; i < infoList.Count; i++)
		{
			bool isNew;
			// Ids never marked read as false through TryGetValue's default.
			this._newItemForDrawShip.TryGetValue(infoList[i].id, out isNew);
			if (isNew)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 新获得抽船道具的红点
	/// </summary>
	public bool NewItemForDrawShip(P_DrawShipInfo info)
	{
		bool isNew;
		this._newItemForDrawShip.TryGetValue(info.id, out isNew);
		return isNew;
	}

	private void OnGetDrawPrint(int itemId)
	{
		foreach (List<P_DrawShipInfo> list in this.InfoDict.Values)
		{
			for (int i = 0; i < list.Count; i++)
			{
				int costBrPrintId = this.GetCostBrPrintId(list[i].id);
				// A pool is marked only when its cost print id equals itemId and that id is 30006.
				// GetCostBrPrintId returns that value for non-pay pools.
				if (itemId == costBrPrintId && itemId == 30006)
				{
					this._newItemForDrawShip[list[i].id] = true;
				}
			}
		}
		EventCenter.Instance.DrawShipRedPointChg.Broadcast();
	}

	public void OnShowDrawView(int displayId)
	{
		// Every flag is cleared, whatever displayId is passed. The same holds in OnCloseDrawView.
		this._newItemForDrawShip.Clear();
		EventCenter.Instance.DrawShipRedPointChg.Broadcast();
	}

	public void OnCloseDrawView(int displayId)
	{
		this._newItemForDrawShip.Clear();
		EventCenter.Instance.DrawShipRedPointChg.Broadcast();
	}

	/// <summary>
	/// 召唤台建造位置是否能免费抽取
	/// </summary>
	public bool CanFreeDrawShip(int pos)
	{
		IList<P_DrawShipInfo> infoList = this.InfoByPos(pos);
		for (int i = 0; i < infoList.Count; i++)
		{
			// The answer comes from the first pool, in sorted order, whose free time has passed. A
			// low-level pool that has used up its daily free draws returns false without checking
			// later pools.
			if (infoList[i].next_free_ts < TimeManager.ServerTimestamp)
			{
				if (Cfg.ShipDisplay.IsLowLvDraw(infoList[i].id))
				{
					if (!this.FreeUseOut(infoList[i]))
					{
						return true;
					}
					return false;
				}
				else
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 种类是否能免费抽取
	/// </summary>
	public bool CanFreeDrawShip(P_DrawShipInfo info)
	{
		// Unlike the position overload, this uses the server's free_count rather than
		// next_free_ts.
		if (info.free_count > 0)
		{
			if (Cfg.ShipDisplay.IsLowLvDraw(info.id))
			{
				return !this.FreeUseOut(info);
			}
			return true;
		}
		return false;
	}

	public bool FreeUseOut(P_DrawShipInfo info)
	{
		// Used up only when today's free-draw count exactly equals the configured daily limit.
		return Cfg.ShipDisplay.GetFreeCountOneDay(info.id) == info.draw_free_count;
	}

	/// <summary>
	/// 召唤船
	///
	/// 由白色船的召唤举例，如果商店池中同时有 白色船 和 绿色船，那么 DrawSpend mode 和 int spendItmeId 两个参数的对应关系如下
	///  免费召唤 -> DrawSpend.Free, null
	///  资源召唤	-> DrawSpend.Resource, 对应召唤台
	///  红印召唤	-> DrawSpend.Print, 30006   这个绿召和白召都可以使用
	///  钻石召唤	-> DrawSpend.Kr, null
	/// </summary>
	public void SendShipShop(int id, DrawSpend mode, int count, int printId = 0, Action<P_ShipShopGet> callback1 = null, Action callback2 = null)
	{
		int spendType = (int)mode;
		// The server expects the arguments in the order id, spend mode as int, count, printId.
		Rpc.SendWithTouchBlocking<P_ShipShopGet>("drawShip", Json.ToJsonString(new object[]{id,spendType,count,printId}), delegate(P_ShipShopGet data)
		{
			// The cost is applied before callback1 sees the response, and the shop is refreshed
			// after it.
			Uinfo.Instance.AddItem(data.cost_items, false, true);
			if (callback1 != null)
			{
				callback1.Invoke(data);
			}
			this.Refresh(null);
		// Logs a platform event only on overseas builds, for draws paid in Kr on one of the four
		// gold pools, and only when count is 1 or 10.
		if(PlatformWrap.IsOversea()&&mode == DrawSpend.Kr)
                {
		if(id==DrawShipId.baseHighGold||id==DrawShipId.baseLowGold||id==DrawShipId.moon1Gold||id==DrawShipId.moon3Gold)
		{
	                if(count == 1)
		        {
			    PlatformSdk.GetInstance().AFLogEvent("af_recruit_goldenship_by_kr", TimeManager.ServerTimestamp.ToString());
			}
			else if(count == 10)
			{
			    PlatformSdk.GetInstance().AFLogEvent("af_recruit_goldenship_by_kr_10", TimeManager.ServerTimestamp.ToString());
			}
		}
		}
		}, null);
	}

	/// <summary>
	/// 货币召唤台id转换印id
	/// </summary>
	public int GetCostBrPrintId(int displayId)
	{
		int result;
		if (Cfg.ShipDisplay.IsPayDraw(displayId))
		{
			// For pay pools the tens digit of displayId picks the print. For example, 12 gives
			// 12%100/10 = 1 and 302 gives 2/10 = 0. Digits 0 and 1 prefer their specific print if
			// the bag holds any, and otherwise every case falls back to 30007.
			switch (displayId % 100 / 10)
			{
			case 0:
				if (Singleton<BagInfo>.Instance.GetItemCount(30009) > 0L)
				{
					result = 30009;
				}
				else
				{
					result = 30007;
				}
				break;
			case 1:
				if (Singleton<BagInfo>.Instance.GetItemCount(30010) > 0L)
				{
					result = 30010;
				}
				else
				{
					result = 30007;
				}
				break;
			default:
				result = 30007;
				break;
			}
		}
		else
		{
			// Every non-pay pool uses print 30006.
			result = 30006;
		}
		return result;
	}

	/// <summary>
	/// Maps base type to its draw pools. The lists are kept across refreshes and sorted in place by
	/// InfoByBase.
	/// </summary>
	public Dictionary<BaseType, List<P_DrawShipInfo>> InfoDict = new Dictionary<BaseType, List<P_DrawShipInfo>>();

	/// <summary>
	/// Holds red-point flags for new draw items, keyed by pool id. Missing keys count as false.
	/// </summary>
	private Dictionary<int, bool> _newItemForDrawShip = new Dictionary<int, bool>();
}

/// <summary>
/// 确保在逻辑处理前执行
/// </summary>
public class P_ShipShopGet : IProtocolPostprocess
{
	/// <summary>
	/// 买到的道具
	/// </summary>
	public List<P_Item3> get_items;

	/// <summary>
	/// 买到的船
	/// </summary>
	public List<P_ShipInfo> get_ships;

	/// <summary>
	/// 消耗品
	/// </summary>
	public string cost_items;

	public string draw_items;

	public string delta_rate;

	public List<P_DrawShipInfo> shop_info;

	public void OnToObject()
	{
		// Runs as the protocol's post-processing step. Drawn ships that are not empty are pushed
		// into Uinfo.Instance.Temp, and the step is skipped when get_ships or Uinfo.Instance is
		// null.
		if (this.get_ships != null && Uinfo.Instance != null)
		{
			for (int i = 0; i < this.get_ships.Count; i++)
			{
				P_ShipInfo p_ShipInfo = this.get_ships[i];
				if (!p_ShipInfo.IsEmpty())
				{
					Uinfo.Instance.Temp.PushShipInfo(p_ShipInfo);
				}
			}
		}
	}

	/// <summary>
	/// 获取指定类型的新的抽取信息
	/// </summary>
	public P_DrawShipInfo GetNewDrawInfo(int type)
	{
		// shop_info may be absent from a draw response, and null is returned for it just as for an
		// unmatched type.
		if (this.shop_info == null)
		{
			return null;
		}
		for (int i = 0; i < this.shop_info.Count; i++)
		{
			if (this.shop_info[i].type == type)
			{
				return this.shop_info[i];
			}
		}
		return null;
	}
}

/// <summary>
/// 船商店对单个召唤台的数据模型
/// </summary>
public class P_DrawShipInfo
{
	/// <summary>
	/// 下一次免费召唤时间
	/// </summary>
	public long next_free_ts;

	/// <summary>
	/// 剩余免费召唤次数
	/// </summary>
	public int free_count;

	/// <summary>
	/// 总召唤次数
	/// </summary>
	public int draw_count;

	public int draw_free_count;

	/// <summary>
	/// 初召唤台建造时为configId; 可转换之后为resource_id
	/// </summary>
	public int id;

	public bool show_next;

	public int now_begin_unlock_lv;

	public int progress;

	public int type;

	public int GetNextLvProgress()
	{
		// Zero progress returns 0 without a config lookup, as does a missing next-level config.
		if (this.progress == 0)
		{
			return 0;
		}
		cfg_ship_display shipDisplay = Cfg.ShipDisplay.GetShipDisplay(Cfg.ShipDisplay.NextLv(this.id));
		if (shipDisplay == null)
		{
			return 0;
		}
		// Scaled so that progress equal to progress_max gives 100000. For example, progress 30
		// with progress_max 120 gives 3000000/120 = 25000. The long literal keeps the product from
		// overflowing int.
		return (int)(this.progress * 100000L / shipDisplay.progress_max);
	}
}

/// <summary>
/// 召唤台的cfg id
/// </summary>
public class DrawShipId
{
	public const int 
    // 卡通星系基础低级白召
    baseLowGreen = 1, 
    // 卡通星系基础高级黄召
	baseHighGold = 2, 
    // 卡通星系基础低级黄召
	baseLowGold = 11, 
    // 卡通星系基础高级红召
	baseHighRed = 12, 
    // 卡通星系基础低级红召
	baseLowRed = 21, 
    // 卡通星系基础高级紫召
	baseHighPurple = 22, 
    // 月兔星系低级黄召
	moon1Gold = 100, 
	moon2Red = 200, 
    // 月兔星系高级黄召
	moon3Gold = 302, 
    // 月兔星系高级红召
	moon3Red = 312, 
    // 月兔星系高级紫召
	moon3Purple = 322;
}

public class P_ShipShopInfo
{
	public List<P_DrawShipInfo> shop_info;
}
