/*
 * Returns the first row, in list order, that matches both ship_id and ship_display_id, and throws
 * when no row matches.
 */
using System;
using System.Collections.Generic;

public class DataShipUnlock
{
    private List<cfg_ship_shop_unlock> _dataLock;
    public void Init(List<cfg_ship_shop_unlock> dataLock)
    {
        _dataLock = dataLock;
    }

    public cfg_ship_shop_unlock GetShipUnlock(int shipId, int displayId)
    {
        for (int i = 0; i < _dataLock.Count; i++)
        {
            if (_dataLock[i].ship_id == shipId && _dataLock[i].ship_display_id == displayId) 
            {
                return _dataLock[i];
            }
        }

        throw new Exception("can't find cfg_ship_shop_unlock by ship_id=" + shipId + " displayId=" + displayId);
    }
}
