/*
 * Holds one row of three ship slots, taken from the children "01", "02" and "03". Ships can be
 * placed into a given slot by index, or into the first free slot so that callers can fill rows in
 * order. A selection is forwarded to every filled slot. `Clear` empties all three slots.
 */
using System.Collections.Generic;

public class _AssignShipLine : ListItem
{
    private List<_SelectShipItem> _ships;
    
    public override void OnCreate()
    {
        _ships = new List<_SelectShipItem>
        {
            new _SelectShipItem().Init(transform.Find("01")),
            new _SelectShipItem().Init(transform.Find("02")),
            new _SelectShipItem().Init(transform.Find("03")),
        };
    }

    /// <summary>
    /// Writes into the slot at `index` whether it is empty or not. `index` must be 0 to 2, and only
    /// `shipinfo.ship_id` is passed on.
    /// </summary>
    public _SelectShipItem RefreshItem(int index, P_ShipInfo shipinfo, int selectShipid,
        System.Action<int> selectCallback)
    {
        var item = _ships[index];
        item.Refresh(shipinfo.ship_id, selectShipid, selectCallback);
        return item;
    }

    /// <summary>
    ///     若有空闲动态显示，则返回true
    /// </summary>
    public bool RefreshItemIfEmpty(P_ShipInfo shipinfo, int selectShipid, System.Action<int> selectCallback)
    {
        // Fills the first empty slot and returns true. It returns false when all three are taken,
        // so the caller moves to the next row.
        for (int i = 0, iMax = _ships.Count; i < iMax; i++)
        {
            var item = _ships[i];
            if (item.IsEmpty())
            {
                item.Refresh(shipinfo.ship_id, selectShipid, selectCallback);
                return true;
            }
        }

        return false;
    }

    public void OnSelectShip(int shipid)
    {
        for (int i = 0, iMax = _ships.Count; i < iMax; i++)
        {
            var item = _ships[i];

            if (item.IsEmpty())
                continue;

            item.OnSelectShip(shipid);
        }
    }

    public void Clear()
    {
        for (int i = 0, iMax = _ships.Count; i < iMax; i++)
        {
            _ships[i].Clear();
        }
    }
}
