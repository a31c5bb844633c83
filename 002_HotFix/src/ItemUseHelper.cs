/*
 * Sends each item-use request to the first handler in a fixed list whose Match accepts the item
 * id. That handler sends the server request and applies the reply. Most handlers reuse the base
 * flow: send an RPC with touch blocking, then apply gained and spent items, optionally show
 * rewards, and pass the gained-items string to the caller's callback. Subclasses change the RPC
 * name, add a check before sending, or run extra refresh work after the shared reply handling.
 */
using System;
using System.Collections.Generic;

public class ItemUseHelper
{
    /// <summary>
    /// Order decides which handler wins, because FindUser returns the first match. Fixed-id
    /// handlers come before the type- and usage-based ones, so id 10100 goes to ItemLuckyBagUser
    /// whatever its configured usage. ItemUserBase accepts every id, so it must stay last; any
    /// entry placed after it would never be chosen.
    /// </summary>
    readonly List<ItemUserBase> _user_list = new List<ItemUserBase>()
    {
        new ItemProtectionUser(),
        new ItemLuckyBagUser(),
        new ItemSpiritBoxUser(),
        new ItemProtectResUser(),
        new ItemCaptMatResolve(),
        new ItemParticleM(),
        new ItemCoating(),
        new ItemRandomChipBox(),
        new ItemSelecFlagShipChipBox(),
        new ItemUserBase(), // 保底处理
    };

    /// <summary>
    /// Returns once the request is sent, and the outcome reaches the caller only through callback.
    /// Some paths never call it, such as a failed pre-check or a declined confirmation.
    /// </summary>
    public void UseItem(int itemid, int count, Action<string> callback, bool showMsg)
    {
        var user = FindUser(itemid);
        user.UseItem(itemid, count, callback, showMsg);
    }

    ItemUserBase FindUser(int itemId)
    {
        var n = _user_list.Count;
        for (var i = 0; i < n; ++i)
        {
            var user = _user_list[i];
            if (user.Match(itemId))
                return user;
        }
        throw new ArgumentException(string.Format("no match for itemId = {0}", itemId), "itemId");
    }

    /// <summary>
    /// Default handler that accepts any id and sends useItem with the id and count. It also holds
    /// the shared reply handling that subclasses extend.
    /// </summary>
    internal class ItemUserBase
    {
        public virtual bool Match(int itemid)
        {
            return true;
        }

        public virtual void UseItem(int itemid, int count, Action<string> callback, bool showMsg)
        {
            Rpc.SendWithTouchBlocking("useItem", Json.ToJsonString(itemid, count), (P_UseItem data) =>
            {
                OnUseItemCallback(itemid, count, data, callback, showMsg);
            });
        }

        protected virtual void OnUseItemCallback(int itemid, int count, P_UseItem data, Action<string> callback, bool showMsg)
        {
            ItemHelper.AddAndReduceItem(data.get_items, data.cost_items, false, false);

            if (showMsg)
            {
                // The rewards dialog is used only when several items were used at once and the
                // item's configured usage is 2. For example, count 3 of such an item opens
                // _D_ShowRewards, while count 1 or any other usage shows the short reward message.
                if (count >= 2
                    && Cfg.Item.ContainsKey(itemid)
                    && Cfg.Item.GetItemData(itemid).usage == 2)
                {
                    var dialog = DialogManager.Show<_D_ShowRewards>();
                    dialog.ShowByRewards(itemid, data.get_items, Cfg.Item.GetItemQua(itemid));
                }
                else
                {
                    MessageManager.ShowRewards(data.get_items);
                }
            }

            // Runs after the item changes are applied and receives the reply's gained-items
            // string, even when showMsg is false.
            if (callback != null)
                callback(data.get_items);
        }
    }

    /// <summary>
    /// useLuckyBag is sent the count alone, without the id.
    /// </summary>
    internal class ItemLuckyBagUser : ItemUserBase
    {
        public override bool Match(int itemid)
        {
            return itemid == 10100;
        }

        public override void UseItem(int itemid, int count, Action<string> callback, bool showMsg)
        {
            Rpc.SendWithTouchBlocking("useLuckyBag", Json.ToJsonString(count), (P_UseItem data) =>
            {
                OnUseItemCallback(itemid, count, data, callback, showMsg);
            });
        }
    }

    /// <summary>
    /// When the WreckageInfo moon check is true, nothing is sent until the player confirms.
    /// Declining leaves the item unused and the callback uncalled.
    /// </summary>
    internal class ItemProtectionUser : ItemUserBase
    {
        public override bool Match(int itemid)
        {
            return itemid == 11007 || itemid == 11008;
        }

        public override void UseItem(int itemid, int count, Action<string> callback, bool showMsg)
        {
            if (Singleton<WreckageInfo>.Instance.IsMoonOpen())
            {
                var string_pool = Lang.Get("开启{0}会使您分基地的部分建筑失效，确认开启吗？", Cfg.Item.GetItemName(itemid));
                var dialog = Alert.YesNo(string_pool);
                dialog.SetYesCallback(() =>
                {
                    // base.UseItem sends the generic RPC; calling UseItem here would re-enter this
                    // override and show the confirmation again.
                    base.UseItem(itemid, count, callback, showMsg);
                    dialog.Close();
                });
            }
            else
            {
                base.UseItem(itemid, count, callback, showMsg);
            }
        }

        protected override void OnUseItemCallback(int itemid, int count, P_UseItem data, Action<string> callback, bool showMsg)
        {
            base.OnUseItemCallback(itemid, count, data, callback, showMsg);
            Uinfo.Instance.Player.RefreshProtectTs(null);
        }
    }

    internal class ItemSpiritBoxUser : ItemUserBase
    {
        public override bool Match(int itemid)
        {
            return itemid == 18001;
        }

        protected override void OnUseItemCallback(int itemid, int count, P_UseItem data, Action<string> callback, bool showMsg)
        {
            base.OnUseItemCallback(itemid, count, data, callback, showMsg);
            Uinfo.Instance.DailyAction.AddUsedSpiritBox(count);
        }
    }

    /// <summary>
    /// Bypasses the shared reply handling: this reply carries only spent items and a protection
    /// timestamp, so no rewards are shown and the callback gets null.
    /// </summary>
    internal class ItemProtectResUser : ItemUserBase
    {
        public override bool Match(int itemid)
        {
            return itemid == 11009;
        }

        public override void UseItem(int itemid, int count, Action<string> callback, bool showMsg)
        {
            Rpc.SendWithTouchBlocking("openResProtection", Json.ToJsonString(count), (P_result_openResProtection data) =>
            {
                // Grants 8 hours per item, so count 3 shows 24.
                MessageManager.Show(string.Format(Lang.Get("增加{0}小时资源矿保护"), 8 * count));

                ItemHelper.AddItem(data.cost_items, false, false, false);

                Singleton<PlayerInfo>.Instance.Info.dj_protect_ts = data.dg_protect_ts;

                if (callback != null)
                    callback(null);
            });
        }
    }

    internal class ItemCaptMatResolve : ItemUserBase
    {
        public override bool Match(int itemid)
        {
            return Cfg.Item.GetItemType(itemid) == ItemType.CaptEquipMat;
        }

        public override void UseItem(int itemid, int count, Action<string> callback, bool showMsg)
        {
            Rpc.SendWithTouchBlocking("recycleEquipMaterial", Json.ToJsonString(itemid, count), (P_UseItem data) =>
            {
                OnUseItemCallback(itemid, count, data, callback, showMsg);
            });
        }
    }

    /// <summary>
    /// Use is refused locally unless building 10 is at level 20 or higher; below that, only a
    /// message is shown and no RPC is made.
    /// </summary>
    internal class ItemCoating : ItemUserBase
    {
        public override bool Match(int itemid)
        {
            var type = Cfg.Item.GetItemType(itemid);
            return type == ItemType.Coating;
        }

        public override void UseItem(int itemid, int count, Action<string> callback, bool showMsg)
        {
            if (Singleton<BuildingInfo>.Instance.GetBuildingLv(10) < 20)
            {
                var bname = Cfg.Building.GetBuildingName(10);
                MessageManager.Show(Lang.Get("{0}等级不足20级，无法使用", bname));
                return;
            }
            base.UseItem(itemid, count, callback, showMsg);
        }

        protected override void OnUseItemCallback(int itemid, int count, P_UseItem data, Action<string> callback, bool showMsg)
        {
            bool _isContain = false;
            var list = data.get_items_detail;
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].itemid == 601)
                {
                    _isContain = true;
                    break;
                }
            }

            // When item 601 is among the details, the shared handling runs with showMsg forced to
            // false. Once CoatingInfo refreshes, the coating dialog opens instead of a reward
            // message.
            if (_isContain)
            {
                base.OnUseItemCallback(itemid, count, data, callback, false);

                Singleton<CoatingInfo>.Instance.Refresh(() =>
                    {
                        var currBase = _GameSceneManager.Instance.GetCurrentBaseType();
                        var dialog = DialogManager.Show<_D_BaseCoating>();
                        dialog.OnShow();
                    });
            }
            else
            {
                //重复，转换资源
                if (data.get_items_detail != null && data.get_items_detail.Count > 0)
                {
                    // Only the first detail entry is used, turned into an id|count string; item 5
                    // with count 100 gives "5|100". With null or empty details nothing is applied
                    // and the callback is not called.
                    var itemIdNum = data.get_items_detail[0].itemid.ToString() + "|" + data.get_items_detail[0].count.ToString();

                    ItemHelper.AddAndReduceItem(itemIdNum, data.cost_items, false, false);

                    MessageManager.ShowRewards(itemIdNum);

                    if (callback != null)
                        callback(itemIdNum);

                    MessageManager.Show(Lang.Get("该涂装已永久激活，本道具转化为资源"));
                }
            }
        }
    }

    internal class ItemParticleM : ItemUserBase
    {
        public override bool Match(int itemid)
        {
            if (itemid == 70016
                || itemid == 70017
                || itemid == 70019)
            {
                return true;
            }
            return false;
        }

        protected override void OnUseItemCallback(int itemid, int count, P_UseItem data, Action<string> callback, bool showMsg)
        {
            base.OnUseItemCallback(itemid, count, data, callback, showMsg);
            // The reply's item details are handed to ParticleMInfo after the shared handling.
            Singleton<ParticleMInfo>.Instance.AddParticleMList(data.get_items_detail);
        }
    }

    internal class ItemRandomChipBox : ItemUserBase
    {
        public override bool Match(int itemid)
        {
            var data = Cfg.Item.GetItemData(itemid);
            if (data.usage == 6)
            {
                return true;
            }
            return false;
        }

        public override void UseItem(int itemid, int count, Action<string> callback, bool showMsg)
        {
            // The owned count is checked on the client first, so a shortfall shows a message and
            // sends nothing.
            if (!ItemHelper.IsCountEnough(itemid, count))
            {
                MessageManager.Show(Lang.Get("道具不足，无法使用"));
                return;
            }
            Rpc.SendWithTouchBlocking("openTeamChipBox", Json.ToJsonString(itemid, count), (P_UseItem data) =>
            {
                OnUseItemCallback(itemid, count, data, callback, showMsg);
            });
        }

        protected override void OnUseItemCallback(int itemid, int count, P_UseItem data, Action<string> callback, bool showMsg)
        {
            base.OnUseItemCallback(itemid, count, data, callback, showMsg);
            Singleton<FleetChipInfo>.Instance.GetFleetChipInfo(null); //刷新舰队芯片数据
        }
    }

    internal class ItemSelecFlagShipChipBox : ItemUserBase
    {
        public override bool Match(int itemid)
        {
            var data = Cfg.Item.GetItemData(itemid);
            if (data.usage == 5)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The second parameter is the index of the chosen reward in the item's configured list,
        /// not a count. The reward string for that index is sent along with the id and index.
        /// </summary>
        public override void UseItem(int itemid, int selectIndex, Action<string> callback, bool showMsg = true)
        {
            int _count = Cfg.ItemUse.GetItemRewardList(itemid)[selectIndex].count;
            string rewardStr = Cfg.ItemUse.GetItemRewardStr(itemid, selectIndex);
            Rpc.SendWithTouchBlocking("chooseChestItem", Json.ToJsonString(itemid, selectIndex, rewardStr), (P_OpenSelectChipBox data) =>
            {
                // Copies only the gained and spent items into a P_UseItem so the shared handling
                // can process it; selectIndex is forwarded in the count position.
                OnUseItemCallback(itemid, selectIndex, new P_UseItem { get_items = data.get_items, cost_items = data.cost_items }, callback, showMsg);
            });
        }

        protected override void OnUseItemCallback(int itemid, int count, P_UseItem data, Action<string> callback, bool showMsg)
        {
            base.OnUseItemCallback(itemid, count, data, callback, showMsg);
            Singleton<FleetChipInfo>.Instance.GetFleetChipInfo(null); //刷新舰队芯片数据
        }
    }
}
