/*
 * Keeps the player's coating (skin) data from the server and answers display questions about it.
 * Begin registers a push listener so that an ExchangeCoating push re-fetches the data and
 * broadcasts CoatingChange. ShowCoating and ExChangeCoating change the selection on the server and
 * update the local copy. The same file holds the plain data classes used by these calls. It also
 * holds ConditionHelper, which checks condition strings of the form "type|arg|arg" separated by
 * commas and returns a localized notice for the first condition that is not met.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class CoatingInfo : Singleton<CoatingInfo>
{
	/// <summary>
	/// Last snapshot returned by the server; HasCoating and GetCurrentUsingCoat read it without
	/// refreshing, so they depend on an earlier Refresh, ShowCoating or exchange.
	/// </summary>
	public P_Coating Coating;
    public const int FreeCoatingId = 100; //免费涂装ID
    public const int FreeCoatingIdLimit = 101; //免费涂装ID

    public override void Begin ()
	{
		EventCenter.Instance.AddPushListener (NetOpCode.ExchangeCoating, delegate(int opcode, string data) {
			Refresh(delegate() {
				EventCenter.Instance.CoatingChange.Broadcast ();
			});
		});
	}

	public void Refresh (Action callback)
	{
        Rpc.Send<P_Coating>("getCoatingInfo", null, delegate (P_Coating data)
        {
            // The whole snapshot is replaced, including cd.
            Coating = data;
            if (callback != null)
            {
                callback();
            }
        }, null);
    }

	public void ShowCoating (int id, Action callback)
	{
        Rpc.Send<P_Coating>("showCoating", Json.ToJsonString(new object[] { id }), delegate (P_Coating data) {
			Coating = data;
			EventCenter.Instance.CoatingChange.Broadcast ();

			if (callback != null) {
				callback ();
			}
		});
	}

	public void ExChangeCoating (int id, Action callback)
	{
        Rpc.SendWithTouchBlocking<P_ExChangeCoatingRet>("freeCoating", Json.ToJsonString(new object[] { id }), delegate (P_ExChangeCoatingRet data)
        {
            // Only the coating list is updated from the exchange reply; the existing cd value is
            // kept.
            Coating.show_coating_info = data.show_coating_info;
            // The cost string from the reply is passed to the player's item store.
            Uinfo.Instance.AddItem(data.cost, false);
            EventCenter.Instance.CoatingChange.Broadcast();
            if (callback != null)
            {
                callback();
            }
        }, null);
	}

    #region 用于提示

    /// <summary>
    /// True only when the list holds an entry whose coating_id is FreeCoatingId; an empty or
    /// missing list gives false.
    /// </summary>
    public bool HasCoating()
    {
        var hasIt = false;
        if (Coating.show_coating_info == null || Coating.show_coating_info.Count <= 0)
        {
            hasIt = false;
        }
        else
        {
            for (int i = 0; i < Coating.show_coating_info.Count; i++)
            {
                if (Coating.show_coating_info[i].coating_id == FreeCoatingId)
                {
                    hasIt = true;
                    break;
                }
            }
        }                
        return hasIt;
    }

    public bool FuncUnlock()
    {
        // The feature counts as unlocked once the CaptEquipFactory building reaches level 20 or
        // higher.
        return Singleton<BuildingInfo>.Instance.GetBuildingLv(BuildingTypes.CaptEquipFactory) >= 20;
    }
    #endregion

    /// <summary>
    /// Returns the first coating whose show flag is 1, or -1 when none is shown.
    /// </summary>
    public int GetCurrentUsingCoat()
    {
        for (int i = 0; i < Coating.show_coating_info.Count; i++)
        {
            if (Coating.show_coating_info[i].show == 1)
            {
                return Coating.show_coating_info[i].coating_id;
            }
        }

        return -1;
    }

}


public class P_Coating
{
	public List<P_Coating_Data> show_coating_info;
    public int cd;
}

public class P_ExChangeCoatingRet
{
    public List<P_Coating_Data> show_coating_info;
    public string cost;
}

public class P_Coating_Data
{
	public int coating_id;
	public int end_ts;
	public int show;
    public int forever; //永久
    public int building_pos; //装饰品自定义位置

}




/// <summary>
/// 判断条件
/// </summary>
public static class ConditionHelper
{
    /// <summary>
    /// Each condition type subclasses this. CheckMeet takes the whole split token array, type
    /// included, and returns an empty string when the condition is met or a localized notice when
    /// it is not.
    /// </summary>
    private abstract class ConditionBase
    {
        public abstract string CheckMeet( string[] arr);
    }

    /// <summary>
    /// Type codes that lead the condition string; only the codes registered in ConditionList are
    /// checked.
    /// </summary>
    private static class ConditionType { 
            public const int PlayerLv=1;
            public const int BuildingLv=2;
            public const int MissionFinish=3;
            public const int RebelUnlock=4;
            public const int RebelGraphic=5;
            public const int ArmedRebel = 6;
            public const int MapOpenStep = 7; //世界阶段
            public const int ItemNumInBag = 8; //包里是否存在的物品
            public const int IsForSaleInStore = 9; //某一商店是否在出售

            public const int ThroneLv = 101; //社交王座
            public const int LegendPirateNum = 102; //传奇海盗数目
    }

    private class PlayerLv : ConditionBase
    {
        public override string CheckMeet( string[] arr)
        {
            // arr[1] is the minimum level. A third token makes it a closed range, so "1|10|20"
            // fails at level 25 with the range notice.
            int lvLow = int.Parse(arr[1]);
            int curLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
            if(arr.Length==3)
            {
                int lvUp = int.Parse(arr[2]);
                if (curLv < lvLow || curLv > lvUp)
                {
                    return Lang.Get("需要指挥官等级在{0}级-{1}级,当前为{2}级",lvLow,lvUp,curLv);
                }
            }
            else
            {
                if (curLv < lvLow)
                    return Lang.Get("需要指挥官{0}级",lvLow);
            }
            return string.Empty;
        }
    }

    private class BuildingLv : ConditionBase
    {
        public override string CheckMeet( string[] arr)
        {
            // Expects "2|buildingId|level"; the building must be at that level or higher.
            int id=int.Parse(arr[1]);
            int lv=int.Parse(arr[2]);
            if (Singleton<BuildingInfo>.Instance.GetBuildingLv(id) < lv)
            {
                return Lang.Get("需要{0} {1}级",Cfg.Building.GetBuildingName(id),lv);
            }
            return string.Empty;
        }
    }

    private class MissionFinish : ConditionBase
    {
        public override string CheckMeet( string[] arr)
        {
            // Expects "3|missionId".
            int id = int.Parse(arr[1]);
            if (!Singleton<MissionInfo>.Instance.IsMissionFinished(id))
            {
                return Lang.Get("需要完成任务{0}",Cfg.Mission.GetName(id));
            }
            return string.Empty;
        }
    }

    private class RebelUnlock : ConditionBase
    {
        public override string CheckMeet( string[] arr)
        {
            // Expects "4|dungeonId".
            int dugeonId = int.Parse(arr[1]);
            if (!Singleton<StageInfo>.Instance.IsRebelUnlock(dugeonId))
            {
                return Lang.Get("需要通关叛军{0}",Cfg.Rebel.GetRebelDugeonName(dugeonId));
            }
            return string.Empty;
        }
    }

  
    private class MapOpenStep: ConditionBase
    {
        public override string CheckMeet(string[] arr)
        {
            // Same shape as PlayerLv but compared against the world step after the season, for
            // example "7|3" needs step 3 or later.
            var limilLow = int.Parse(arr[1]);
            var curStep = WorldInfo.Inst.GetMapStepAfterSeason();
            if (arr.Length == 3)
            {
                var limitUp = int.Parse(arr[2]);
                if (curStep < limilLow || curStep > limitUp)
                {
                    return Lang.Get("当前世界进度为{0}不满足开启条件{1}-{2}", curStep, limilLow, limitUp);
                }
            }
            else
            {
                if (curStep < limilLow)
                {
                    return Lang.Get("当前世界进度为{0}还未到开启条件{1}", curStep, limilLow);
                }
            }
            return string.Empty;
        }
    }

    private class ItemNumInBag: ConditionBase
    {
        public override string CheckMeet(string[] arr)
        {
            // arr[1] holds item ids joined by '#'. The condition is met if the bag holds at least
            // one of any listed item, so "8|10#20" passes with only item 20 in the bag.
            var idStrs = arr[1].Split('#');
            foreach (var id in idStrs)
            {
                var itemId = int.Parse(id);
                if (Singleton<BagInfo>.Instance.GetItemCount(itemId) > 0)
                {
                    return string.Empty;
                }
            }
            return Lang.Get("背包中不存在可以使用的物品");
        }
    }

    private class IsForSaleInStore : ConditionBase
    {
        /// <summary>
        /// Both shop lists are fetched again on every CheckMeet call before CheckIsOnSell reads
        /// them.
        /// </summary>
        private List<P_VipShopInfo> _normalShopSellItems;
        private List<P_StopItem> _starShopSellItems;
        public override string CheckMeet(string[] arr)
        {
            // Expects "9|storeIndex|itemId".
            var storeIndex = int.Parse(arr[1]);
            var itemId = int.Parse(arr[2]);

            _normalShopSellItems = Singleton<VipShopInfo>.Instance.GetSellItemsInNormalShop();
            _starShopSellItems = Singleton<VipShopInfo>.Instance.GetSellItemsInStarShop();

            if (CheckIsOnSell(itemId, storeIndex))
            {
                return string.Empty;
            }
            return Lang.Get("{0}没有在售卖", itemId);
        }

        private bool CheckIsOnSell(int itemId, int storeIndex)
        {
            switch (storeIndex)
            {
                case ShopData.normalshop:
                    for (var i = 0; i < _normalShopSellItems.Count; ++i)
                    {
                        if (itemId == _normalShopSellItems[i].sell_itemid)
                        {
                            return true;
                        }
                    }
                    break;
                case ShopData.starShop:
                    // The star shop counts only while a season is active and the player is level
                    // 90 or higher; otherwise the item is reported as not on sale.
                    if (!Singleton<ServerStateList>.Instance.SeasonActive || Singleton<PlayerInfo>.Instance.Info.ulevel < 90)
                    {
                        return false;
                    }
                    for (var i = 0; i <_starShopSellItems.Count; ++i)
                    {
                        // A star shop entry's items string starts with the item id, followed by
                        // '|'.
                        var itemInShop = int.Parse(_starShopSellItems[i].items.Split('|')[0]);
                        if (itemId == itemInShop)
                        {
                            return true;
                        }
                    }
                    break;
            }
            // A store index other than the two handled ones also ends here and counts as not on
            // sale.
            return false;
        }
    }

    /// <summary>
    /// Checks the conditions from left to right and stops at the first failure. For "1|10,2|5|3" a
    /// player below level 10 gets only the level notice.
    /// </summary>
    public static string MeetWithNotice(string condStr)
    {
        var condStrArr = condStr.Split(',');
        foreach (var str in condStrArr)
        {
            var result = MeetOne(str);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }
        }
        return string.Empty;
    }

    public static bool Meet(string condStr)
    {
        // An empty string means no conditions and is treated as met.
        if (condStr == string.Empty)
            return true;
        return string.IsNullOrEmpty(MeetWithNotice(condStr));
    }

    private static string MeetOne(string condStr)
    {
        //目前格式为 type|de1|des2
        string[] words = condStr.Split('|');
        // An unregistered type code makes MeetOne return empty, so that condition counts as met.
        int conditionType=Convert.ToInt32(words[0]);
        if(ConditionList.ContainsKey(conditionType))
        {
            return ConditionList[conditionType].CheckMeet(words);
        }
        return string.Empty;
    }

    /// <summary>
    /// Shared, stateless checker instances keyed by type code; IsForSaleInStore keeps its shop
    /// lists in fields between calls.
    /// </summary>
    private static readonly Dictionary<int, ConditionBase> ConditionList = new Dictionary<int, ConditionBase> {
        { ConditionType.PlayerLv,new PlayerLv() },
        { ConditionType.BuildingLv,new BuildingLv() },
        { ConditionType.MissionFinish,new MissionFinish() },
        { ConditionType.RebelUnlock,new RebelUnlock() },
        { ConditionType.MapOpenStep,new MapOpenStep() },
        { ConditionType.ItemNumInBag, new ItemNumInBag()}, 
        { ConditionType.IsForSaleInStore, new IsForSaleInStore()}, 
    };
}
