/// <summary>
/// Defines item-change checkers that each take an item id and a second integer, decide whether the
/// change concerns them, and expose a BroadcastEvent that fires an EventCenter event or a refresh.
/// Most derive from BoolEventChecker and supply only a Match predicate plus one broadcast. The two
/// HashSetEventChecker subclasses override Check instead: they collect matching ids into
/// ChangedItemIds and broadcast once per collected id. Both Remains checkers match item id 600 but
/// also query RemainsInfo state at match time, so they can disagree for the same change.
/// </summary>
internal class BagItemChangeEventChecker : BoolEventChecker, ILimitTsChangeEventChecker
{
    public override void BroadcastEvent()
    {
        EventCenter.Instance.UpdatePlayerItem.Broadcast();
    }

    protected override bool Match(int itemId, int param2)
    {
        return DataItem.IsBasedOnBag(itemId);
    }

    //实现对应的接口
    public void BroadcastTimeLimitEvent()
    {
        // Cooldown-style refresh kept separate from BroadcastEvent, so bag contents and item
        // cooldowns have distinct listeners.
        EventCenter.Instance.UpdatePlayerItemCD.Broadcast();
    }
}

internal class RemainExpItemChangeEventChecker : BoolEventChecker
{
    public override void BroadcastEvent()
    {
        EventCenter.Instance.RemainExpItemUpdate.Broadcast();
    }

    protected override bool Match(int itemId, int param2)
    {
        return DataItem.IsRemainExpItem(itemId);
    }
}

internal class ResItemChangeEventChecker : BoolEventChecker
{
    public override void BroadcastEvent()
    {
        EventCenter.Instance.UpdateResInfo.Broadcast();
    }

    protected override bool Match(int itemId, int param2)
    {
        return DataItem.IsRes(itemId);
    }
}

internal class ActionPointItemChangeEventChecker : BoolEventChecker
{
    public override void BroadcastEvent()
    {
        EventCenter.Instance.UpdatePlayerTili.Broadcast();
    }

    protected override bool Match(int itemId, int param2)
    {
        // Matches a single literal id; the second argument is ignored, as in every Match here.
        return 13 == itemId;
    }
}

internal class GoldItemChangeEventChecker : BoolEventChecker
{
    public override void BroadcastEvent()
    {
        EventCenter.Instance.UpdateGold.Broadcast();
    }

    protected override bool Match(int itemId, int param2)
    {
        return itemId == 10;
    }
}

internal class VipPointItemChangeEventChecker : BoolEventChecker
{
    public override void BroadcastEvent()
    {
        // Refreshes VipShop directly instead of broadcasting, passing null as its argument.
        Uinfo.Instance.VipShop.Refresh(null);
    }

    protected override bool Match(int itemId, int param2)
    {
        return itemId == 14;
    }
}

internal class ShipSectionItemChangeEventChecker : BoolEventChecker
{
    public override void BroadcastEvent()
    {
        EventCenter.Instance.RefreshShipSection.Broadcast();
    }

    protected override bool Match(int itemId, int param2)
    {
        return itemId == 34;
    }
}

internal class FuncItemChangeEventChecker : HashSetEventChecker
{
    public override void BroadcastEvent()
    {
        foreach (var itemId in ChangedItemIds)
        {
            // One GetNewFunc broadcast per collected id, each carrying that id to listeners.
            EventCenter.Instance.GetNewFunc.Broadcast(itemId);
        }
    }

    public override void Check(int itemId, int param2)
    {
        // Check is overridden directly, so only ids that DataItem.IsFunc accepts are added,
        // whatever the second argument.
        if (DataItem.IsFunc(itemId))
        {
            ChangedItemIds.Add(itemId);
        }
    }
}

internal class ExpandMoudleChangeEventChecker : BoolEventChecker
{
    public override void BroadcastEvent()
    {
        EventCenter.Instance.OnExpandMoudleUpdate.Broadcast();
    }

    protected override bool Match(int itemId, int param2)
    {
        return (itemId == 14017);
    }
}

internal class RemainsChangeEventChecker : BoolEventChecker
{
    public override void BroadcastEvent()
    {
        EventCenter.Instance.RemainsUpdate.Broadcast();
        // Two events fire in this order for one match, so update listeners run before new-add
        // listeners.
        EventCenter.Instance.RemainsNewAdd.Broadcast();
    }

    protected override bool Match(int itemId, int param2)
    {
        // The && short-circuits: NewRemainAdded is only consulted when the id is 600.
        return (itemId == 600 && Singleton<RemainsInfo>.Instance.NewRemainAdded());
    }
}

internal class RemainsPartsChangeEventChecker : BoolEventChecker
{
    public override void BroadcastEvent()
    {
        EventCenter.Instance.RemainPartsUpdate.Broadcast();
    }

    protected override bool Match(int itemId, int param2)
    {
        // Same id as the checker above, but gated on RemainPartChange, so a part change alone
        // fires only RemainPartsUpdate.
        return (itemId == 600 && Singleton<RemainsInfo>.Instance.RemainPartChange());
    }
}

internal class DrawPrintGetEventChecker : HashSetEventChecker
{
    public override void BroadcastEvent()
    {
        foreach (var itemId in ChangedItemIds)
        {
            EventCenter.Instance.GetNewDrawPrint.Broadcast(itemId);
        }
    }

    public override void Check(int itemId, int addNum)
    {
        // Only positive amounts are collected: an addNum of 0 or a removal (negative) never
        // triggers GetNewDrawPrint.
        if (DataItem.IsDrawPrint(itemId) && addNum > 0)
        {
            ChangedItemIds.Add(itemId);
        }
    }
}
