/*
 * Turns a batch of item changes into events. Every item id and its amount passes through each
 * checker, which records whether it cares, and after the batch each checker that recorded
 * something broadcasts once. Checker state persists between batches, so the batch methods run
 * Reset, then the checks, then the broadcast. HashSetEventChecker subclasses collect changed ids,
 * and BoolEventChecker subclasses keep a flag. The time-limit methods broadcast only through
 * checkers that implement ILimitTsChangeEventChecker.
 */
using System.Collections.Generic;

public class ItemEventBroadcaster
{
    #region Checkers
    /// <summary>
    /// List order sets the order in which checkers are checked and broadcast.
    /// </summary>
    private readonly List<ItemChangeEventCheckerBase> _eventCheckers = new List<ItemChangeEventCheckerBase>
    {
        new MaterialItemEventChecker(),
        new RemainExpItemChangeEventChecker(),
        new ShipPartsChangeEventChecker(),
        new BagItemChangeEventChecker(),
        new ResItemChangeEventChecker(),
        new ActionPointItemChangeEventChecker(),
        new GoldItemChangeEventChecker(),
        new VipPointItemChangeEventChecker(),
        new ShipSectionItemChangeEventChecker(),
        new FuncItemChangeEventChecker(),
        new ExpandMoudleChangeEventChecker(),
        new RemainsChangeEventChecker(),
        new RemainsPartsChangeEventChecker(),
        new DrawPrintGetEventChecker()
    };
    #endregion

    public void Reset()
    {
        for (int i = 0, count = _eventCheckers.Count; i < count; i++)
        {
            _eventCheckers[i].Reset();
        }
    }

    public void BroadcastItemEvent(ItemData item, int flag)
    {
        Reset();
        // The amount is count times flag, so flag sets the sign; count 5 with flag -1 passes -5.
        CheckByItemId(item.id, item.count * flag);
        BroadcastEvent();
    }

    public void BroadcastItemEvent<T>(IList<T> items, int flag) where T : IItemData
    {
        Reset();
        for (int i = 0, count = items.Count; i < count; i++)
        {
            CheckByItemId(items[i].Id, items[i].Num * flag);
        }
        BroadcastEvent();
    }

    public void CheckByItemId(int id, int param2)
    {
        for (int i = 0, count = _eventCheckers.Count; i < count; i++)
        {
            _eventCheckers[i].Check(id, param2);
        }
    }

    public void BroadcastEvent()
    {
        for (int i = 0, count = _eventCheckers.Count; i < count; i++)
        {
            _eventCheckers[i].CheckBroadcast();
        }
    }

    /// <summary>
    /// 只触发时效道具变更事件
    /// </summary>
    public void BroadcastLimitTsEvent(int itemId, int count)
    {
        // Uses the same reset-and-check pass but fires only the time-limit events.
        Reset();
        CheckByItemId(itemId, count);
        BroadcastTimeLimitEvent();
    }

    public void BroadcastTimeLimitEvent()
    {
        for (int i = 0, count = _eventCheckers.Count; i < count; i++)
        {
            if (_eventCheckers[i] is ILimitTsChangeEventChecker limitTsChangedChecker)
            {
                limitTsChangedChecker.BroadcastTimeLimitEvent();
            }
        }
    }

    public void BroadcastLimitTsLimitEvent<T>(IList<T> items) where T : IItemData
    {
        Reset();
        for (int i = 0, count = items.Count; i < count; i++)
        {
            // Num is passed as is, with no flag applied.
            CheckByItemId(items[i].Id, items[i].Num);
        }
        BroadcastTimeLimitEvent();
    }
}

internal abstract class ItemChangeEventCheckerBase
{
    public abstract void Reset();
    public abstract void Check(int itemId, int param2);

    public abstract void BroadcastEvent();

    public abstract bool IsChanged();

    /// <summary>
    /// Each checker broadcasts at most once per batch, and only if some checked item matched.
    /// </summary>
    public virtual void CheckBroadcast()
    {
        if (IsChanged())
        {
            BroadcastEvent();
        }
    }
}

internal abstract class HashSetEventChecker : ItemChangeEventCheckerBase
{
    protected readonly HashSet<int> ChangedItemIds = new HashSet<int>();
    public abstract override void BroadcastEvent();
    public abstract override void Check(int itemId, int param2);
    public override bool IsChanged()
    {
        return ChangedItemIds.Count > 0;
    }

    public override void Reset()
    {
        ChangedItemIds.Clear();
    }
}

internal abstract class BoolEventChecker : ItemChangeEventCheckerBase
{
    protected bool IsChangedValue;

    public abstract override void BroadcastEvent();

    protected abstract bool Match(int itemId, int param2);

    public override void Reset()
    {
        IsChangedValue = false;
    }

    public override bool IsChanged()
    {
        return IsChangedValue;
    }

    public override void Check(int itemId, int param2)
    {
        if (Match(itemId, param2))
        {
            IsChangedValue = true;
        }
    }
}

internal class MaterialItemEventChecker : HashSetEventChecker
{
    public override void BroadcastEvent()
    {
        Singleton<CaptEquipInfo>.Instance.UpdateMatBaseNum(ChangedItemIds);
    }

    public override void Check(int itemId, int param2)
    {
        if (Cfg.Item.IsCaptMat(itemId))
        {
            // Records the material id for quality 1 mapped from itemId. Changes to several items
            // that map to the same id collapse into one entry.
            ChangedItemIds.Add(Cfg.CaptEquip.GetMatIdByQua(itemId, 1));
        }
    }
}


internal class ShipPartsChangeEventChecker : BoolEventChecker
{
    /// <summary>
    /// Item id and amount of the last parts item matched in the current batch.
    /// </summary>
    private int _itemId;
    private int _count;

    public override void BroadcastEvent()
    {
        EventCenter.Instance.UpdatePlayerShipParts.Broadcast(_itemId, _count);
    }

    protected override bool Match(int itemId, int param2)
    {
        return Cfg.Item.GetItemType(itemId) == ItemType.Parts;
    }

    /// <summary>
    /// Overrides Check to also keep the item and amount. When several parts items change in one
    /// batch, only the last one's values are broadcast.
    /// </summary>
    public override void Check(int itemId, int param2)
    {
        if (Match(itemId, param2))
        {
            IsChangedValue = true;
            _itemId = itemId;
            _count = param2;
        }
    }
}
