/*
 * Queues the animation for installing an item onto a card. At place 1 with equal source and
 * target, the stored card moves into place. At place 1 with different ids, a new card fades in
 * using the store list. At any other place, it fades in using the shop list. The source card's tag
 * effect plays beside each fade.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

//  机队line安装建筑
public class InstallEquip
{
    public string _action;
    //target 5目标 5 来源,3定义,目前为定义1靠背1安装 place 1模块 1位置
    private int target;
    private int from;
    private int actType;
    private int count;
    private int place;
    private TileStateComponent _manager;
    /// <summary>
    /// Field order differs from AddFissionPar: index 5 is the place and index 6 the count.
    /// </summary>
    public InstallEquip(string actArr,TileStateComponent manager)
    {
        _action = actArr;
        string[] actArray = _action.Split(',');
        target = int.Parse(actArray[2]);
        from = int.Parse(actArray[3]);
        actType = int.Parse(actArray[4]);
        place = int.Parse(actArray[5]);
        count = int.Parse(actArray[6]);
        _manager = manager;
        DoAnime();
    }

    private void DoAnime()
    {
        // The lists are only fetched here; FadeInFromItem searches them when it enters, matching
        // id in the store list and deviceId in the shop list.
        List<P_FissionStationBaseInfo> storeList = Singleton<FissionSpaceStationInfo>.Instance.StoreItems;
        List<P_FissionStationBaseInfo> shopList = Singleton<FissionSpaceStationInfo>.Instance.ShopItems;
        if (place == 1)
        {
            if (from == target)
            {
                //原地变安装
                _manager.AddState(new LocalMoveInstallFly(from, place, count));
            }
            else
            {
                //移动安装
                _manager.AddState(new ParallelAnimeState().AddState(new FadeInFromItem(target, from, actType, place, count, false, storeList)).AddState(new ShowTagEffect(from, 1)));
            }
        }
        else
        {
            //移动安装
            _manager.AddState(new ParallelAnimeState().AddState(new FadeInFromItem(target, from, actType, place, count, true, shopList)).AddState(new ShowTagEffect(from, 1)));
        }
    }
}
