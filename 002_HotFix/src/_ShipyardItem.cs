/*
 * Arranges up to six garrison ships into a fixed six-slot formation. _ShipyardItem only carries
 * the attack/defense item type enum. _ShipYardDefItemModel wraps six _FleetDefItem2 views and, on
 * Refresh, groups ships by their configured battle weight, places the groups into slots 0 to 5,
 * and passes each slot's ship, or null, to its view.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _ShipyardItem
{

    public enum ShipYardItemType
    {
        Atk,  //主战
        Def   //驻防
    }


  
}

public class _ShipYardDefItemModel
{
    _FleetDefItem2[] _fleets;
    GameObject effectRoot;
    Transform transform;
    List<P_ShipSdInfo> ShipInfo = new List<P_ShipSdInfo>();

    public _ShipYardDefItemModel(Transform trans)
    {
        transform = trans;
        _fleets = new _FleetDefItem2[6];

        // Array slot 0 is bound to _shipItem1 and slot 1 to _shipItem0, so the first two computed
        // positions land on swapped scene objects.
        _fleets[0] = new _FleetDefItem2(transform.Find("_shipItem1"));
        _fleets[1] = new _FleetDefItem2(transform.Find("_shipItem0"));
        _fleets[2] = new _FleetDefItem2(transform.Find("_shipItem2"));
        _fleets[3] = new _FleetDefItem2(transform.Find("_shipItem3"));
        _fleets[4] = new _FleetDefItem2(transform.Find("_shipItem4"));
        _fleets[5] = new _FleetDefItem2(transform.Find("_shipItem5"));
    }

    public void Refresh(List<P_ShipSdInfo> info, bool show = false)
    {
        ShipInfo = info;

        int shipNumA = 0;
        int shipNumB = 0;

        P_ShipSdInfo[] sortShipInfo = new P_ShipSdInfo[6];
        for (int i = 0; i < sortShipInfo.Length; i++)
        {
            sortShipInfo[i] = null;
        }

        List<P_ShipSdInfo> shipInfoA = new List<P_ShipSdInfo>();
        List<P_ShipSdInfo> shipInfoB = new List<P_ShipSdInfo>();
        List<P_ShipSdInfo> shipInfoC = new List<P_ShipSdInfo>();

        // Weight 1 goes to A, 2 to B and 3 to C; ships with any other weight, including 0 for a
        // non-positive id, are not placed. shipNumB counts the weight 3 group.
        for (int i = 0; i < ShipInfo.Count; i++)
        {
            int type = GetShipWeight(ShipInfo[i].ship_id);
            if (type == 1)
            {
                shipInfoA.Add(ShipInfo[i]);
                shipNumA++;
            }
            else if (type == 2)
            {
                shipInfoB.Add(ShipInfo[i]);
            }
            else if (type == 3)
            {
                shipInfoC.Add(ShipInfo[i]);
                shipNumB++;
            }
        }

        // With more than three weight 1 ships, A fills from slot 0, C follows straight after, and
        // B takes the first empty slots left.
        if (shipNumA > 3)
        {
            //A类前摆
            int tempCont = 0;

            for (int i = 0; i < shipInfoA.Count; i++)
            {
                sortShipInfo[i] = shipInfoA[i];
                tempCont++;
            }

            for (int i = 0; i < shipInfoC.Count; i++)
            {
                sortShipInfo[tempCont] = shipInfoC[i];
                tempCont++;
            }

            for (int i = 0; i < shipInfoB.Count; i++)
            {
                for (int j = 0; j < sortShipInfo.Length; j++)
                {
                    if (sortShipInfo[j] == null)
                    {
                        sortShipInfo[j] = shipInfoB[i];
                        break;
                    }
                }
            }
        }
        else if (shipNumB > 3)
        {
            //C类前摆
            int tempCont = 0;
            // With more than three weight 3 ships, A fills from slot 0, C takes slots 3 to 5
            // first, and any further C ships continue after the A ships; e.g. 1 A and 5 C give A
            // at 0 and C at 3, 4, 5, 1, 2.
            int tempCont1 = 3;

            for (int i = 0; i < shipInfoA.Count; i++)
            {
                sortShipInfo[i] = shipInfoA[i];
                tempCont++;
            }

            for (int i = 0; i < shipInfoC.Count; i++)
            {
                if (tempCont1 < 6)
                {
                    sortShipInfo[tempCont1] = shipInfoC[i];
                    tempCont1++;
                }
                else
                {
                    sortShipInfo[tempCont] = shipInfoC[i];
                    tempCont++;
                }
            }

            for (int i = 0; i < shipInfoB.Count; i++)
            {
                for (int j = 0; j < sortShipInfo.Length; j++)
                {
                    if (sortShipInfo[j] == null)
                    {
                        sortShipInfo[j] = shipInfoB[i];
                        break;
                    }
                }
            }
        }
        else if (shipNumA <= 3 && shipNumB <= 3)
        {
            // By default A starts at slot 0, C at slot 3 and B fills the gaps; 2 A, 1 B and 2 C
            // give A, A, B, C, C and an empty slot 5.
            int tempCont1 = 0;

            for (int i = 0; i < shipInfoA.Count; i++)
            {
                sortShipInfo[i] = shipInfoA[i];
            }

            tempCont1 = 3;
            for (int i = 0; i < shipInfoC.Count; i++)
            {
                sortShipInfo[tempCont1] = shipInfoC[i];
                tempCont1++;
            }
            // Each B ship takes the lowest free slot; when none is free, it is left out.
            for (int i = 0; i < shipInfoB.Count; i++)
            {
                for (int j = 0; j < sortShipInfo.Length; j++)
                {
                    if (sortShipInfo[j] == null)
                    {
                        sortShipInfo[j] = shipInfoB[i];
                        break;
                    }
                }
            }
            //默认摆放
        }

        // Slots left unfilled pass null to their view.
        for (int i = 0; i < _fleets.Length; i++)
        {
            _fleets[i].Refresh(sortShipInfo[i]);
        }
    }

    /// <summary>
    /// 1大  2中   3小
    /// </summary>
    /// <returns></returns>
    public int GetShipWeight(int shipid)
    {
        // Ids of zero or less return 0 without a config lookup, and Refresh leaves such ships
        // unplaced.
        if (shipid <= 0)
        {
            return 0;
        }
        return Cfg.Ship.GetPlayerShipData(shipid).battle_weight;
    }
}
