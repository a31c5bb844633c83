/*
 * Routes item operations by numeric item id to a list of handler objects. Each handler claims a
 * slice of the id space and forwards reads, grants and shortage checks to the game-state singleton
 * that owns that data. Most public methods start with FindItem, which walks regisiterItems in
 * order and uses the first handler whose Match accepts the id, so list order decides which handler
 * wins when several could match. Grants and removals are applied through the handlers first and
 * only then announced through the shared _broadcaster, so listeners see the finished state.
 * Countdown timestamps are read and written only for handlers that also implement ICountDown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ItemHelper
{
    /// <summary>
    /// One broadcaster instance serves every public method. Grant, removal and countdown events go
    /// through it only after the state change has been applied.
    /// </summary>
    private static readonly ItemEventBroadcaster _broadcaster = new ItemEventBroadcaster();
    /// <summary>
    /// Every UseItem overload ends up delegating to this single instance.
    /// </summary>
    private static readonly ItemUseHelper _itemuser = new ItemUseHelper();

    /// <summary>
    /// Base contract for a handler: Match claims ids, AddItemWithoutBroadCast changes the owned
    /// state without raising events, Get reads the current amount, and CheckWithFalseHandle tests
    /// sufficiency and may react to a shortage. One instance of each handler serves every call, and
    /// none of the handlers keeps fields, so they hold no per-call state.
    /// </summary>
    public abstract class ItemBase
    {
        /// <summary>
        /// Every shown handler decides on the id alone. The count is passed along but not tested.
        /// </summary>
        public abstract bool Match(int itemid, int count);
        public abstract void AddItemWithoutBroadCast(int itemId, int count);
        /// <summary>
        /// Overload chain: the five-argument form calls this one, and this one calls the
        /// two-argument form. A handler that overrides only the two-argument form therefore
        /// receives every grant and ignores extra and both display flags.
        /// </summary>
        public virtual void AddItemWithoutBroadCast(int itemId, int count, bool blockShowShip, bool blockShowCapt)
        {
            AddItemWithoutBroadCast(itemId, count);
        }
        /// <summary>
        /// The static AddItemWithoutBroadCast always enters the handler here. Among the shown
        /// handlers, only the fission device handler overrides this form to use extra.
        /// </summary>
        public virtual void AddItemWithoutBroadCast(int itemId, int count, int extra, bool blockShowShip, bool blockShowCapt)
        {
            AddItemWithoutBroadCast(itemId, count, blockShowShip, blockShowCapt);
        }
        /// <summary>
        /// The default check shows nothing and does not use the callback; it only returns the
        /// IsCountEnough result. Handlers that should react to a shortage override this.
        /// </summary>
        public virtual bool CheckWithFalseHandle(int itemId, int count, Action ac)
        {
            return IsCountEnough(itemId, count);
        }
        /// <summary>
        /// Compares the handler's reported amount with the requested count, passing count as Get's
        /// second argument. Example: a stored amount of 7 with count 5 gives 7 &gt;= 5, true; count
        /// 8 gives false.
        /// </summary>
        public virtual bool IsCountEnough(int itemId, int count)
        {
            return Get(itemId, count) >= count;
        }
        /// <summary>
        /// The second argument means different things per handler. Some ignore it, while the ship,
        /// remains, title and chip handlers look an object up by it and return 1, 0 or a match
        /// count.
        /// </summary>
        public abstract long Get(int param1, int param2);
    }
    //可以倒计时的
    public interface ICountDown
    {
        /// <summary>
        /// Among the shown handlers, only ItemBag and its subclasses implement this interface.
        /// </summary>
        long GetCountDownTs(int itemId, int param2);
        void SetLimitTs(int itemId, int param2, int ts);
    }
    /// <summary>
    /// Catch-all handler kept last in regisiterItems. It claims any id, adds nothing and reports 0,
    /// so lookups for ids no other handler claims still return a handler.
    /// </summary>
    private class ItemDefault : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            return true;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
        }
        public override long Get(int param1, int param2)
        {
            return 0;
        }
    }
    /// <summary>
    /// Generic handler for ids that DataItem marks as bag based. It sits late in regisiterItems, so
    /// any id claimed earlier, including by its own subclasses, never reaches it.
    /// </summary>
    private class ItemBag : ItemBase, ICountDown
    {
        public override bool Match(int itemid, int count)
        {
            if (DataItem.IsBasedOnBag(itemid)) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemid, int count)
        {
            Singleton<BagInfo>.Instance.AddItemWithoutBroadCast(itemid, count, false);
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<BagInfo>.Instance.GetItemCount(itemId);
        }
        /// <summary>
        /// Stores the timestamp per item id only; the count argument plays no part.
        /// </summary>
        public void SetLimitTs(int itemId,int count,int ts)
        {
            Singleton<BagInfo>.Instance.SetLimitTs(itemId, ts);
        }
        public long GetCountDownTs(int itemId,int param2)
        {
            return Singleton<BagInfo>.Instance.GetLimitTs(itemId);
        }
        /// <summary>
        /// Non-positive counts always pass. On a shortage, one specific id also opens a jump dialog
        /// before the callback runs; for other bag ids only the callback runs. Example: holding 3
        /// and asking for 5 returns false and invokes ac.
        /// </summary>
        public override bool CheckWithFalseHandle(int itemId, int count, Action ac)
        {
            if (count <= 0)
            {
                return true;
            }
            var has = Get(itemId, count);
            if (count <= has)
            {
                return true;
            }
            if (itemId == 70092)
            {
                DialogManager.Show<_D_JumpConfirm>().DoCombatCrystal();
            }
            if (ac != null) ac();
            return false;
        }
    }
    /// <summary>
    /// Remains are tracked as owned or not. When adding, count carries the remain id; Get reports 1
    /// or 0 for the remain id passed as param2.
    /// </summary>
    private class ItemRemain : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 600) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // The count field carries the remain id, not a quantity, so one call grants exactly
            // one remain.
            int remainid = count;
            Singleton<RemainsInfo>.Instance.AddRemainWithoutBroadCast(remainid);
        }
        public override long Get(int itemId, int param2)
        {
            if (Singleton<RemainsInfo>.Instance.HasRemain(param2))
            {
                return 1;
            }
            else
            {
                return 0;
            }
          
        }
    }
    /// <summary>
    /// This handler is first in the registry, so any id that DataItem treats as a resource is
    /// handled here before every other handler, including ItemResForWell.
    /// </summary>
    private class ItemRes : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (DataItem.IsRes(itemid)) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // The item id doubles as the ResType value, so resource item ids and enum values must
            // line up.
            Singleton<ResInfo>.Instance.AddResWithoutBroadCast((ResType) itemId, count);
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<ResInfo>.Instance.GetResNumWithWell((ResType) itemId);
        }
        public override bool CheckWithFalseHandle(int itemId, int count, Action ac)
        {
            if (count <= 0)
            {
                return true;
            }
            var has = Get(itemId, count);
            if (count <= has)
            {
                return true;
            }
            // Opens the resource jump dialog with the required amount, then runs the callback; the
            // result is still false.
            DialogManager.Show<_D_JumpConfirm>().DoRes((ResType)itemId, count);
            if(ac!=null)ac();
            return false;
        }
    }
    /// <summary>
    /// Adding creates one ship for the id no matter what count is. Get returns 1 if the ship looked
    /// up by param2 exists, otherwise 0.
    /// </summary>
    private class ItemShip : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (GLobal.IsShip(itemid)) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<ShipYardInfo>.Instance.AddShip(itemId, false);
        }
        /// <summary>
        /// Only this overload forwards blockShowShip; the two-argument path always passes false.
        /// </summary>
        public override void AddItemWithoutBroadCast(int itemid, int count,bool blockShowShip, bool blockShowCapt)
        {
            Singleton<ShipYardInfo>.Instance.AddShip(itemid, blockShowShip);
        }
        public override long Get(int itemId, int param2)
        {
            if (Singleton<ShipYardInfo>.Instance.FindShip(param2) != null)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
    private class ItemGold : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (DataItem.IsGold(itemid)) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<PlayerInfo>.Instance.AddGoldWithoutBroadCast(count);
        }
        /// <summary>
        /// Reads ugold directly instead of calling Get, which reads the same field, so both give
        /// the same figure.
        /// </summary>
        public override bool CheckWithFalseHandle(int itemId, int count, Action callback)
        {
            if (count <= 0)
            {
                return true;
            }
            var has = Singleton<PlayerInfo>.Instance.Info.ugold;
            if (count <= has)
            {
                return true;
            }
            // Shortage path: opens the jump dialog with the needed amount against the main base,
            // then runs the callback.
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Kr, count, null, BaseType.MainBase, "");
            if(callback!=null)callback();
            return false;
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<PlayerInfo>.Instance.Info.ugold;
        }
    }
    //海盗币
    private class ItemPirateCoin : ItemBag
    {
        /// <summary>
        /// Inherits ItemBag's add, read and countdown logic. It wins over ItemBag for this id
        /// because it comes earlier in regisiterItems.
        /// </summary>
        public override bool Match(int itemid, int count)
        {
            if (itemid == 70002)
                return true;
            return false;
        }

        public override bool CheckWithFalseHandle(int itemId, int count, Action callback)
        {
            if (count <= 0)
            {
                return true;
            }
            var has = (int)Get(itemId, count);
            if (count <= has)
            {
                return true;
            }
            // Shows a jump dialog for this currency instead of ItemBag's behaviour, then runs the
            // callback and reports false.
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.PirateCoin, count, null, BaseType.MainBase, "");
            if (callback != null) callback();
            return false;
        }
    }
    //拓展模块
    private class ItemExpandModule : ItemBase
    {
        /// <summary>
        /// Single-id handler backed by the bag. It adds through AddItem rather than
        /// AddItemWithoutBroadCast.
        /// </summary>
        public override bool Match(int itemid, int count)
        {
            if (itemid == 14017)
                return true;
            return false;
        }

        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<BagInfo>.Instance.AddItem(itemId, count, false);
        }

        public override long Get(int param1, int param2)
        {
            return Singleton<BagInfo>.Instance.GetItemCount(param1);
        }

        /// <summary>
        /// Non-positive counts pass. On a shortage only the jump dialog opens; this handler does
        /// not invoke the callback argument.
        /// </summary>
        public override bool CheckWithFalseHandle(int itemId, int count, Action callback)
        {
            if (count <= 0)
            {
                return true;
            }
            var has = Singleton<BagInfo>.Instance.GetItemCount(itemId);
            if (has >= count)
            {
                return true;
            }
            else
            {
                DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.ExpandModule, count, null, BaseType.MainBase, "");
                return false;
            }
        }
    }
    //能量核心
    private class ItemEnergyCore : ItemBase
    {
        /// <summary>
        /// Single-id bag-backed handler; it is matched before ItemBag because of its place in the
        /// registry.
        /// </summary>
        public override bool Match(int itemid, int count)
        {
            if (itemid == 50011)
                return true;
            return false;
        }

        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<BagInfo>.Instance.AddItem(itemId, count, false);
        }

        public override long Get(int param1, int param2)
        {
            return Singleton<BagInfo>.Instance.GetItemCount(param1);
        }

        /// <summary>
        /// Compares the bag count directly with count, with no separate non-positive shortcut. A
        /// shortage opens the jump dialog and does not run the callback.
        /// </summary>
        public override bool CheckWithFalseHandle(int itemId, int count, Action callback)
        {
            var has = Singleton<BagInfo>.Instance.GetItemCount(itemId);
            if (has >= count)
            {
                return true;
            }
            else
            {
                DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.ItemEnergyCore, count, null, BaseType.MainBase, "");
                return false;
            }
        }
    }
    private class ItemExp : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 11) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            //对功能的增加不做处理 会引发很多问题 没有实际意义
        }
        /// <summary>
        /// Reports the player's uexp value as the amount.
        /// </summary>
        public override long Get(int itemId, int param2)
        {
            return Singleton<PlayerInfo>.Instance.Info.uexp;
        }
    }
    private class ItemBuildTeamTime : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 17) return true;
            return false;
        }
        /// <summary>
        /// Ignores itemId and count and re-requests the building-team state. The new value comes
        /// from that refresh, not from count.
        /// </summary>
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<BuildingTeamInfo>.Instance.Refresh(null);
        }
        public override long Get(int itemId, int param2)
        {
            // The amount reported is the stored build_team_ts value.
            return Singleton<BuildingTeamInfo>.Instance.build_team_ts;
        }
    }
    private class ItemSoldier : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 301) return true;
            return false;
        }
        /// <summary>
        /// The soldier count is never changed locally; the soldier state is refreshed instead. If
        /// any fleet has auto-heal enabled, the refresh callback then gathers team ids and sends
        /// them in one heal request.
        /// </summary>
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            if (Singleton<WorldFleetInfo>.Instance.IfAnyAutoHealFleetOpen())
            {
                Singleton<SoldierInfo>.Instance.Refresh(() =>
                {
                    List<int> teamIdLst = new List<int>();
                    for (int i = 0; i < GameRules.AllBaseType.Count; i++)
                    {
                        var baseType = GameRules.AllBaseType[i];
                        // Only bases with automatic soldier supply set contribute, and only while
                        // the refreshed soldier total is above zero; the total is read again for
                        // each base.
                        if (Singleton<WorldFleetInfo>.Instance.AutoShipSoldier(baseType))
                        {
                            if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
                            {
                                // Teams are looked up by the base's position, which is converted
                                // from the base type.
                                var teamLis = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(baseType));
                                for (int j = 0; j < teamLis.Count; j++)
                                {
                                    teamIdLst.Add(teamLis[j].team_id);
                                }
                            }
                        }
                    }
                    // Called even when no team qualified, in which case the list is empty.
                    WorldNetwork.Inst.HealFleetOneByOne(teamIdLst, null, null, false, false);
                });
            }
            else
            {
                Singleton<SoldierInfo>.Instance.Refresh(null);
            }
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<SoldierInfo>.Instance.GetAllSoldierNum();
        }
        /// <summary>
        /// Reads the soldier total directly, which matches the base comparison against Get.
        /// </summary>
        public override bool IsCountEnough(int itemId, int count)
        {
            return Singleton<SoldierInfo>.Instance.GetAllSoldierNum() >= count;
        }
        public override bool CheckWithFalseHandle(int itemId, int count, Action ac)
        {
            if (count <= 0)
            {
                return true;
            }
            var has = Get(itemId, count);
            if (count <= has)
            {
                return true;
            }
            // On a shortage the soldier jump dialog opens with 0 as its count, then the callback
            // runs.
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier, 0, null, BaseType.MainBase, "");
            if(ac!=null)ac();
            return false;
        }
    }
    private class ItemDailyBox : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 45) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<DailyRewardInfo>.Instance.AddDailyBox(count);
        }
        public override long Get(int param1, int param2)
        {
            return Singleton<DailyRewardInfo>.Instance.LeftTimes;
        }
    }
    private class ItemTili : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 13) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<PlayerInfo>.Instance.AddTiliWithoutBroadCast(count);
        }
        /// <summary>
        /// Has no non-positive shortcut: a count passes whenever u_tili is at least count.
        /// </summary>
        public override bool CheckWithFalseHandle(int itemId, int count, Action callback)
        {
            if (Singleton<PlayerInfo>.Instance.Info.u_tili >= count)
            {
                return true;
            }

            // The callback is handed to TryBuyTili rather than invoked here, and the method
            // reports false.
            Singleton<PlayerInfo>.Instance.TryBuyTili(callback, count);
            return false;
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<PlayerInfo>.Instance.Info.u_tili;
        }
    }
    //保护时间
    private class ItemProtectTime : ItemBase
    {
        /// <summary>
        /// Claims this id so it never falls through to ItemDefault; grants are ignored.
        /// </summary>
        public override bool Match(int itemid, int count)
        {
            if (itemid == 16) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            //保护时间不做处理
        }
        public override long Get(int itemId, int param2)
        {
            // Any call that reaches Get throws for this id, including the base sufficiency check
            // and GetItemNum.
            throw new NotImplementedException();
        }
    }
    private class ItemExploit : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 18) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // Adds the count through AddHonor, while Get reports uface.
            Singleton<PlayerInfo>.Instance.AddHonor(count);
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<PlayerInfo>.Instance.Info.uface;
        }
    }
    private class ItemAutoBuild : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 19) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // Adds count to the auto-build counter; Get reports the remaining count from the same
            // singleton.
            Singleton<AutoBuilding>.Instance.AddCount(count);
        }
        public override long Get(int param1, int param2)
        {
            return Singleton<AutoBuilding>.Instance.GetLeftCount();
        }
    }
    private class ItemPrivilege : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 15) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            //特权信息不做处理
        }
        public override long Get(int itemId, int param2)
        {
            // As with the other throwing Get overrides, sufficiency checks and GetItemNum throw
            // for this id.
            throw new NotImplementedException();
        }
    }
    private class ItemEquip : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 100) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // count carries the equipment id, so each call adds one piece of equipment.
            int equipid = count;
            Singleton<ShipEquipInfo>.Instance.AddEquip(equipid);
        }
        public override long Get(int itemId, int param2)
        {
            throw new NotImplementedException();
        }
    }
    private class ItemRechargePoint : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 27) return true;
            return false;

        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            //充值点数量不处理
        }
        public override long Get(int itemId, int param2)
        {
            throw new NotImplementedException();
        }
    }
    private class ItemUniteScore : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 42) return true;
            return false;

        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // Stored in the bag like ItemBag, but claimed here first by its fixed id.
            Singleton<BagInfo>.Instance.AddItemWithoutBroadCast(itemId, count, false);
        }

        public override long Get(int itemId, int param2)
        {
            return Singleton<BagInfo>.Instance.GetItemCount(itemId);
        }
    }
    private class ItemFunction : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            // Claims ids that DataItem marks as function items. Because it comes before ItemBag,
            // these ids are added with AddItem here even if they are also bag based.
            if (DataItem.IsFunc(itemid)) return true;
            return false;

        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<BagInfo>.Instance.AddItem(itemId, count, false);
        }

        public override long Get(int itemId, int param2)
        {
            throw new NotImplementedException();
        }
    }
    private class ItemVipPoint : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 14) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // Adds count as VIP exp; Get reads shop_exp from the shop info.
            Singleton<VipShopInfo>.Instance.AddExp(count);
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<VipShopInfo>.Instance.GetShopInfo().shop_exp;
        }
    }

    private class ItemHarvestCount : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 33)
            {
                return true;
            }
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // Adds count to the tax count; Get reports the free_count of the tax info.
            Singleton<ResInfo>.Instance.AddTaxCount(count);
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<ResInfo>.Instance.TaxInfo.free_count;
        }
    }
    private class ItemShipSection : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 34)
            {
                return true;
            }
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<BagInfo>.Instance.AddItemWithoutBroadCast(itemId, count, false);
        }
        /// <summary>
        /// There is no non-positive shortcut and the callback is not invoked. A shortage opens the
        /// ship-section dialog with the needed count.
        /// </summary>
        public override bool CheckWithFalseHandle(int itemId, int count, Action callback)
        {
            var has = Singleton<BagInfo>.Instance.GetItemCount(itemId);
            if (count <= has)
            {
                return true;
            }
            DialogManager.Show<_D_JumpConfirm>().DoShipSection(count);
            return false;
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<BagInfo>.Instance.GetItemCount(itemId);
        }
    }
    private class ItemRadar : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 300)
            {
                return true;
            }
            return false;
        }

        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // count carries the radar id, not a quantity.
            int radarid = count;
            Singleton<RadarInfo>.Instance.AddRadar(radarid);
        }
        public override long Get(int itemId, int param2)
        {
            throw new NotImplementedException();
        }
       
    }
    private class ItemCaptain : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 500)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only blockShowCapt is forwarded; the two-argument form always passes false.
        /// </summary>
        public override void AddItemWithoutBroadCast(int itemId, int count,bool blockShowShip, bool blockShowCapt)
        {
            // count carries the captain id, so one captain is added per call.
            int captainid = count;
            Singleton<CaptainInfo>.Instance.AddCaptain(captainid, null, null, blockShowCapt);
        }

        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            int captainid = count;
            Singleton<CaptainInfo>.Instance.AddCaptain(captainid, null, null, false);
        }
        public override long Get(int itemId, int param2)
        {
            throw new NotImplementedException();
        }
    }
    private class ItemCaptainSample : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 501)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Both overloads are overridden to do nothing, so the five-argument chain also ends
        /// without effect for this id.
        /// </summary>
        public override void AddItemWithoutBroadCast(int itemId, int count, bool blockShowShip, bool blockShowCapt)
        {
            //设计阶段 不处理
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            //设计阶段 不处理
        }
        public override long Get(int itemId, int param2)
        {
            throw new NotImplementedException();
        }
    }
    private class ItemCaptEquip : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 400)
            {
                return true;
            }
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // count carries the captain equipment id.
            int captequipid = count;
            Singleton<CaptEquipInfo>.Instance.AddCaptEquip(captequipid);
        }
        public override long Get(int itemId, int param2)
        {
            throw new NotImplementedException();
        }
    }
    private class ItemSearchEnergy : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 40) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // Adds count to the search energy; Get reports u_search_energy.
            Singleton<PlayerInfo>.Instance.AddSearchEnergy(count);
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<PlayerInfo>.Instance.Info.u_search_energy;
        }
    }
    private class ItemBuff : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (DataItem.IsBuff(itemid)) return true;
            return false;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // Ignores id and count and refreshes the whole server buff state.
            Singleton<ServerBuffInfo>.Instance.Refresh(null);
        }
        public override long Get(int itemId, int param2)
        {
            throw new NotImplementedException();
        }
    }
    private class ItemCoating : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 601) return true;
            return false;
        }
        /// <summary>
        /// Grants for this id change nothing, and Get throws.
        /// </summary>
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
        }
        public override long Get(int itemId, int param2)
        {
            throw new NotImplementedException();
        }
    }
    private class ItemResForWell : ItemBase
    {
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<ResourceWellInfo>.Instance.AddRes(itemId, count);
        }

        public override long Get(int itemId, int count)
        {
            return Singleton<ResourceWellInfo>.Instance.GetResNum(itemId);
        }

        public override bool Match(int itemId, int count)
        {
            // Claims ids 5 to 7 inclusive, but only those not already taken by ItemRes, which is
            // checked first.
            return itemId >= 5 && itemId <= 7;
        }
    }
    private class ItemStationMatrix : ItemBase
    {
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            //空间站矩阵不需要处理
        }

        /// <summary>
        /// Always reports 0, so any positive count check fails for this id.
        /// </summary>
        public override long Get(int param1, int param2)
        {
            return 0;
        }

        public override bool Match(int itemid, int count)
        {
            return itemid == 70053;
        }
    }

    private class ItemFissionDevice : ItemBase
    {
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // count carries the device id; the two-argument path always adds exactly one.
            int devid = count;
            Singleton<FissionSpaceStationInfo>.Instance.AddShopItemCount(devid, 1);
        }

        public override void AddItemWithoutBroadCast(int itemId, int count, int extra, bool blockShowShip, bool blockShowCapt)
        {
            // Ids 816 to 819 skip the local count and re-request the device coin info instead.
            if(itemId >= 816 && itemId <= 819)
            {
                Singleton<FissionSpaceStationInfo>.Instance.RequestFissionDeviceCoinInfo(null);
                return;
            }
            int devid = count;
            // 0 and -1 both become 1. Example: extra 0 adds one device, extra -1 adds one, and
            // extra 3 adds three.
            if(extra == 0 || extra == -1)
            {
                extra = 1;
            }
            Singleton<FissionSpaceStationInfo>.Instance.AddShopItemCount(devid, extra);
        }


        public override long Get(int itemId, int count)
        {
            // count is the device id here, not a quantity, and the result is that device's stored
            // count.
            int devid = count;
            return Singleton<FissionSpaceStationInfo>.Instance.GetItemCount(devid);
        }

        public override bool Match(int itemId, int count)
        {
            return itemId >= 810 && itemId <= 819;
        }
    }

    private class ItemSpeedUP5M : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            // Claims ids 29 to 32. Grants are ignored and Get throws.
            return itemid == 29
                || itemid == 30
                || itemid == 31
                || itemid == 32;
        }

        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            
        }

        public override long Get(int itemId, int count)
        {
            throw new NotImplementedException();
        }
    }

    //战斗晶体
    private class ItemBattleCrystal : ItemBag
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 70040)
                return true;
            return false;
        }

        public override bool CheckWithFalseHandle(int itemId, int count, Action callback)
        {
            if (count <= 0)
            {
                return true;
            }
            // Same comparison as ItemBag's check, but a shortage shows a plain alert instead.
            var has = (int)Get(itemId, count);
            if (count <= has)
            {
                return true;
            }

            // The alert names the item from config and states the required count; the callback
            // runs right after the alert opens.
            Alert.Ok(Lang.Get("{0}数量不足{1}", Cfg.Item.GetItemName(70040), count), null); 
            if (callback != null) callback();
            return false;
        }
    }
    //消散能量
    private class ItemDissipatedEnergy : ItemBag
    {
        public override bool Match(int itemid, int count)
        {
            if (itemid == 70039)
                return true;
            return false;
        }

        public override bool CheckWithFalseHandle(int itemId, int count, Action callback)
        {
            if (count <= 0)
            {
                return true;
            }
            var has = (int)Get(itemId, count);
            if (count <= has)
            {
                return true;
            }

            // Same shortage alert pattern as the battle crystal handler, using this handler's own
            // item name.
            Alert.Ok(Lang.Get("{0}数量不足{1}", Cfg.Item.GetItemName(70039), count), null);
            if (callback != null) callback();
            return false;
        }
    }

    private class ItemActAF : ItemBase
    {
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            var act = ActInfo_2081.Instance;
            if (act != null)
            {
                var actInfo = act.Info;
            }
        }

        /// <summary>
        /// Returns 0 when the activity instance or its info is absent, so positive checks fail
        /// while the activity is not loaded.
        /// </summary>
        public override long Get(int itemId, int count)
        {
            var act = ActInfo_2081.Instance;
            if (act == null || act.Info == null) return 0;
            return act.Info.act_tili;
        }

        public override bool Match(int itemid, int count)
        {
            if (itemid == 70038)
                return true;
            return false;
        }

        public override bool CheckWithFalseHandle(int itemId, int count, Action callback)
        {
            if (count <= 0)
            {
                return true;
            }
            var has = (int)Get(itemId, count);
            if (count <= has)
            {
                return true;
            }

            // The shortage alert names the item and the required count, then the callback runs.
            Alert.Ok(Lang.Get("{0}数量不足{1}", Cfg.Item.GetItemName(70038), count), null);
            if (callback != null) callback();
            return false;
        }
    }
    private class ItemHeadFrame : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            // Matches by the configured item type rather than a fixed id. Because it precedes
            // ItemBag, head frames are claimed here even if they are also bag based.
            return Cfg.Item.GetItemData(itemid).itemIype == ItemType.HeadFrame;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<BagInfo>.Instance.AddItemWithoutBroadCast(itemId, count, false);
            // After the bag update, head frame info is requested again.
            Singleton<PlayerInfo>.Instance.GetHeadFrameInfo(null);
        }
        public override long Get(int itemId, int param2)
        {
            return Singleton<BagInfo>.Instance.GetItemCount(itemId);
        }
    }
    private class ItemTitle : ItemBase
    {
        public override bool Match(int itemid, int count)
        {
            return itemid == 602;
        }
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            // Ignores count and re-requests the chat titles.
            Singleton<PlayerInfo>.Instance.RefreshChatTitles(null);
        }
        public override long Get(int itemId, int param2)
        {
            // Returns 1 if any chat title has a title_id equal to param2, otherwise 0.
            return Singleton<PlayerInfo>.Instance.ChatTitlesInfo.Find(t => t.title_id == param2) == null ? 0 : 1;
        }
    }

    private class ItemZeroMat : ItemBase
    {
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<BagInfo>.Instance.AddItem(itemId, count, false);
        }

        public override long Get(int itemId, int count)
        {
            return Singleton<BagInfo>.Instance.GetItemCount(itemId);
        }

        public override bool Match(int itemId, int count)
        {
            return itemId == 400000;
        }

        public override bool CheckWithFalseHandle(int itemId, int count, Action ac)
        {
            // Uses the base comparison of the bag count against count.
            var has = IsCountEnough(itemId, count);
            if (has) return true;
            var alert = Alert.YesNo(Lang.Get("零素材料不足，是否前往获取"), null);
            alert.SetYesButonText(Lang.Get("获取"));
            // Pressing Yes closes the alert and opens the acquisition dialog for the same id and
            // count.
            alert.SetYesCallback(() =>
            {
                alert.Close();
                DialogManager.Show<_D_GetEquipItem>().OnShow(itemId, count);
            });
            // ac runs right away on a shortage, without waiting for the user's choice in the
            // alert.
            if (ac != null) ac();
            return false;
        }
    }

    private class ItemChip : ItemBase
    {
        public override void AddItemWithoutBroadCast(int itemId, int count)
        {
            Singleton<FleetChipInfo>.Instance.Refresh(null);
        }

        public override long Get(int itemId, int count)
        {
            // count is the chip id; the result is how many chip infos carry that id.
            return Singleton<FleetChipInfo>.Instance.FindChipInfosByChipId(count).Count;
        }

        public override bool Match(int itemId, int count)
        {
            return itemId == 310;
        }
    }

    /// <summary>
    /// Lookup order matters because FindItem takes the first match. Single-id handlers and the
    /// ItemBag subclasses must stay before ItemBag, and ItemDefault must stay last because it
    /// matches everything; any entry placed after it would never be reached.
    /// </summary>
    private static readonly List<ItemBase> regisiterItems = new List<ItemBase>()
    {
        new ItemRes(),
        new ItemGold(),
        new ItemExpandModule(),
        new ItemEnergyCore(),
        new ItemAutoBuild(),
        new ItemBattleCrystal(),
        new ItemDissipatedEnergy(),
        new ItemActAF(),
        new ItemShip(),
        new ItemExp(),
        new ItemBuildTeamTime(),
        new ItemSoldier(),
        new ItemTili(),
        new ItemDailyBox(),
        new ItemProtectTime(),
        new ItemExploit(),
        new ItemPrivilege(),
        new ItemEquip(),
        new ItemRechargePoint(),
        new ItemUniteScore(),
        new ItemFunction(),
        new ItemVipPoint(),
        new ItemHarvestCount(),
        new ItemShipSection(),
        new ItemRadar(),
        new ItemCaptain(),
        new ItemCaptainSample(),
        new ItemCaptEquip(),
        new ItemSearchEnergy(),
        new ItemBuff(),
        new ItemPirateCoin(),
        new ItemStationMatrix(),
        new ItemHeadFrame(),
        new ItemTitle(),
        new ItemZeroMat(),
        new ItemBag(),
        new ItemRemain(),
        new ItemCoating(),
        new ItemResForWell(),
        new ItemFissionDevice(),
        new ItemSpeedUP5M(),
        new ItemChip(),
        new ItemDefault()
    };

    /// <summary>
    /// Scans the registry in order for each lookup. With ItemDefault in the list every id finds a
    /// handler, so the exception below is not reached with the current registry.
    /// </summary>
    private static ItemBase FindItem(int itemid, int count)
    {
        for (int i = 0; i < regisiterItems.Count; i++)
        {
            var item = regisiterItems[i];
            if (item.Match(itemid, count))
            {
                return item;
            }
        }
        throw new ArgumentException(string.Format("no match for Itemid = {0} Count = {1}", itemid, count));

    }



    /// <summary>
    /// 购买物品时的倒计时
    /// </summary>
    public static long GetLimitTs(int itemId, int count)
    {
        var ts = 0L;
        var item = FindItem(itemId, count);
        // Returns 0 for any handler that does not implement ICountDown. ItemBag and the handlers
        // derived from it implement ICountDown, so this branch is taken for bag items.
        if (item is ICountDown)
        {
            return (item as ICountDown).GetCountDownTs(itemId, count);
        }
        return ts;
    }

    /// <summary>
    /// Applies each entry without events, then raises one broadcast for the whole list.
    /// </summary>
    public static void SetLimitTs(List<P_LimitTsItems> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            var tempItem = list[i];
            SetLimitTsWithoutBroadCast(tempItem.itemid, tempItem.count, tempItem.limit_ts);
        }
        BroadcastLimitTsEvent(list);
    }

    /// <summary>
    /// Same loop as SetLimitTs(list), but no event is raised at all.
    /// </summary>
    public static void SetLimitTsWithoutBroadCast(List<P_LimitTsItems> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            var tempItem = list[i];
            SetLimitTsWithoutBroadCast(tempItem.itemid, tempItem.count, tempItem.limit_ts);
        }
    }

//此方法不做广播
    public static void SetLimitTsWithoutBroadCast(int itemId, int count, int limitTs)
    {
        // Handlers without ICountDown drop the value without any effect.
        var item = FindItem(itemId, count);
        if (item is ICountDown)
        {
            (item as ICountDown).SetLimitTs(itemId, count, limitTs);
        }
    }
    /// <summary>
    /// 设置物品的倒计时
    /// </summary>
    public static void SetLimitTs(int itemId, int count, int countDownTs)
    {
        var item = FindItem(itemId, count);
        if (item is ICountDown)
        {
            (item as ICountDown).SetLimitTs(itemId, count, countDownTs);
        }
        // The broadcast is raised even when the handler stores no timestamp.
        BroadcastLimitTsEvent(itemId, count);
    }


    /// <summary>
    /// Returns the handler's verdict. Any dialog or alert for a shortage comes from the handler,
    /// and the callback runs only in handlers that call it.
    /// </summary>
    public static bool IsCountEnoughWithFalseHandle(int itemId, int count, Action callback = null)
    {
        //对于物品不足的处理
        var item = FindItem(itemId, count);
        return item.CheckWithFalseHandle(itemId, count, callback);
    }

    public static bool IsCountEnough(int itemId, int count)
    {
        // Takes the same shortage path with no callback, so handlers that open dialogs on a
        // shortage still do so from this plain check.
        return IsCountEnoughWithFalseHandle(itemId, count, null);
    }

    public static bool IsCountEnough(string itemStr)
    {
        // A null or empty cost string counts as affordable.
        if (string.IsNullOrEmpty(itemStr))
        {
            return true;
        }
        var itemLst = GlobalUtils.ParseItem4(itemStr);
        foreach (var item in itemLst)
        {
            // Stops at the first entry that is not enough, so at most one shortage reaction
            // happens. Example: entries needing 5 and 3 with only 2 of the first held return false
            // after one check.
            var enough = IsCountEnough(item.Id, item.Num);
            if (!enough)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Every grant and removal path reaches the handlers through this method, and the signed count
    /// is passed on unchanged.
    /// </summary>
    public static void AddItemWithoutBroadCast(int id, int count, int extra, bool blockShowShip, bool blockShowCapt)
    {
        //不广播变化
        if (id == 803 || id == 801)
        {
            // Ids 803 and 801 return before any lookup, so they never change state here.
            return;
        }
        var item = FindItem(id, count);
        item.AddItemWithoutBroadCast(id, count, extra, blockShowShip, blockShowCapt);
    }

    /// <summary>
    /// Removals are applied before additions, and both broadcasts follow once all changes are in
    /// place. Both strings are parsed with ParseItem, while the string overload of AddItem uses
    /// ParseItem4.
    /// </summary>
    public static void AddAndReduceItem(string addItems, string reduceItems, bool blockShowShip = false, bool blockShowCapt = false)
    {
        var items1 = GlobalUtils.ParseItem(reduceItems);
        var items2 = GlobalUtils.ParseItem(addItems);
        ApplyItemChange(items1, false, blockShowShip, blockShowCapt);
        ApplyItemChange(items2, true, blockShowShip, blockShowCapt);

        BroadcastItemEvent(items1, false);
        BroadcastItemEvent(items2, true);
    }

    /// <summary>
    /// The whole list is applied first and then one broadcast covers it.
    /// </summary>
    public static void AddItem<T>(IList<T> items, bool increase, bool blockShowShip = false, bool blockShowCapt = false) where T : IItemData
    {
        ApplyItemChange(items, increase, blockShowShip, blockShowCapt);
        BroadcastItemEvent(items, increase);
    }

    public static void AddItem(string items, bool increase = true, bool blockShowShip = false, bool blockShowCapt = false)
    {
        AddItem<P_Item2>(GlobalUtils.ParseItem4(items), increase, blockShowShip, blockShowCapt);
    }

    public static void AddItem(int id, int count, bool blockShowShip = false, bool blockShowCapt = false, int extra = 0)
    {
        // The event is always sent with a factor of 1, even when count is negative.
        var item = new ItemData { id = id, count = count };
        AddItemWithoutBroadCast(id, count, extra, blockShowShip, blockShowCapt);
        BroadcastItemEvent(item, true);
    }

    public static void UseItem(int itemid, int count, Action<string> callback, bool showMsg)
    {
        _itemuser.UseItem(itemid, count, callback, showMsg);
    }

    public static void UseItem(int itemid, int count, Action<string> callback)
    {
        UseItem(itemid, count, callback, true);
    }

    public static void UseItem(int itemid, int count)
    {
        UseItem(itemid, count, null, true);
    }

    /// <summary>
    /// param2 defaults to 0. That only suits handlers that ignore it; handlers that look an object
    /// up by param2 need the object id here.
    /// </summary>
    public static long GetItemNum(int itemId, int param2 = 0)
    {
        var item = FindItem(itemId, param2);
        return item.Get(itemId, param2);
    }

    public static void ShowTip(int itemid, int count = 0, Transform transform = null, int extraId = -1, bool beneath = true)
    {
        // Branches are tested in order: id 300 always gets the radar tip, then any id with
        // item-use config and usage 2 gets the rewards view before the remains and equip checks.
        if (itemid == 300)
        {
            DialogManager.Show<_D_RadarItemTip>().OnShow(transform, extraId);
        }
        else if (Cfg.ItemUse.ContainsKey(itemid) && Cfg.Item.GetItemData(itemid).usage == 2)
        {
            var rewards = Cfg.ItemUse.GetItemReward(itemid);
            // These three ids get an extra caption line; other reward items are shown without one.
            if (itemid == 70083 || itemid == 70084 || itemid == 70085)
            {
                DialogManager.Show<_D_ShowRewards>().ShowByDetail(itemid, rewards, Cfg.Item.GetItemQua(itemid), Lang.Get("使用后有机会获得下列奖励"));
            }
            else
            {
                DialogManager.Show<_D_ShowRewards>().ShowByDetail(itemid, rewards, Cfg.Item.GetItemQua(itemid), null);
            }
        }
        else if (itemid == 600)
        {
            DialogManager.Show<_D_RemainsPreview_02>().OnShow(count);
        }
        else if (itemid == 100 && Cfg.EquipEnhance.IsEquipEnhanced(extraId))
        {
            // For enhanced equipment, count holds the equip id and extraId the enhancement id. The
            // tip is built from config text rather than the item id.
            var enhId = extraId;
            var equipId = count;
            var enhData = Cfg.EquipEnhance.GetData(enhId);
            var equipName = Cfg.Equip.GetEquipName(equipId ,enhId);
            var qua = Cfg.Equip.GetEquipQua(equipId);
            var desc = Lang.Get("{0}\n{1}", enhData.desc, enhData.desc_action);
            // This branch and the final one read transform.position, so a transform must be
            // supplied whenever they are reached.
            DialogManager.Show<_D_ItemTip>().OnShow(equipName, qua, desc, transform.position, beneath, null);
        }
        else
        {
            DialogManager.Show<_D_ItemTip>().OnShow(itemid, count, transform.position, beneath, null);
        }
    }

    private static void BroadcastLimitTsEvent<T>(IList<T> items) where T : IItemData
    {
        _broadcaster.BroadcastLimitTsLimitEvent(items);
    }

    private static void BroadcastLimitTsEvent(int itemId, int count)
    {
        _broadcaster.BroadcastLimitTsEvent(itemId, count);
    }

    /// <summary>
    /// Copies each itemid and count into a new P_Item in the same order. An empty list yields an
    /// empty array.
    /// </summary>
    public static P_Item[] ConverItem3ToItem(List<P_Item3> source)
    {
        var length = source.Count;
        var retval = new P_Item[length];
        for (var i = 0; i < length; i++)
        {
            var pi = new P_Item();
            var pi3 = source[i];
            pi.id = pi3.itemid; pi.count = pi3.count;
            retval[i] = pi;
        }
        return retval;
    }

    private static void ApplyItemChange<T>(IList<T> items, bool isAdd, bool blockShowShip, bool blockShowCapt) where T : IItemData
    {
        // Removal is expressed by negating each quantity. Example: an entry with Num 4 becomes -4
        // when isAdd is false.
        var factor = isAdd ? 1 : -1;
        var itemCount = items.Count;
        for (var i = 0; i < itemCount; i++)
        {
            var item = items[i];
            // Extra is forwarded so that handlers which use it, such as the fission device
            // handler, receive it.
            AddItemWithoutBroadCast(item.Id, item.Num * factor, item.Extra, blockShowShip, blockShowCapt);
        }
    }

    private static void BroadcastItemEvent<T>(IList<T> items, bool isAdd) where T : IItemData
    {
        // Uses the same sign convention as ApplyItemChange, so the event matches the direction of
        // the change just applied.
        var factor = isAdd ? 1 : -1;
        _broadcaster.BroadcastItemEvent(items, factor);
    }

    private static void BroadcastItemEvent(ItemData item, bool isAdd)
    {
        var factor = isAdd ? 1 : -1;
        _broadcaster.BroadcastItemEvent(item, factor);
    }
}
