/*
 * Radar shop tab listing only Credit and Cource item types. Each show while _needRefresh is set
 * requests fresh shop data from Uinfo.Instance.RadarShop, then rebuilds the list in the callback.
 * A BuyRadar event sets the flag again and reloads at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class _ShopWavTab : TabViewBase
{
     private ListView _warList;

     private List<P_RadarShopItem> _infos;

     private bool _needRefresh;

     public override void OnCreate()
     {
          base.OnCreate();
          var scroll = transform.Find("Scroll View");
          _warList = ListView.Create<_RadarShopItem>(scroll);
          _needRefresh = true;
     }

     public override void InitEventListener()
     {
          base.InitEventListener();
          EventCenter.Instance.BuyRadar.AddListener(OnBuyRadarEvent);
     }

     public override void ClearEventListener()
     {
          base.ClearEventListener();
          EventCenter.Instance.BuyRadar.RemoveListener(OnBuyRadarEvent);
     }

     private void OnBuyRadarEvent()
     {
          _needRefresh = true;
          OnShow();
     }

     public override void OnShow()
     {
          // Once a load has completed the flag is false, and the list already shown is kept
          // without a request.
          if (_needRefresh)
          {
               RefreshInfo();
          }
     }

     public void RefreshInfo()
     {
          Uinfo.Instance.RadarShop.Refresh(() =>
          {
               if (IsDestroyed())
               {
                    return;
               }
   
               _needRefresh = false;
               var info = Uinfo.Instance.RadarShop;
               _infos = info.GetShopItems();
   
               _warList.Clear();
   
               // Same ordering as the Money list: configured place ascending, then id.
               _infos.Sort((a, b) =>
               {
                    var aPlace = Cfg.RadarShop.GetPlace(a.id);
                    var bPlace = Cfg.RadarShop.GetPlace(b.id);
                    var aId = a.id;
                    var bId = b.id;
                    if (aPlace < bPlace)
                    {
                         return -1;
                    }
   
                    if (aPlace > bPlace)
                    {
                         return 1;
                    }
   
                    return aId - bId;
               });
               for (var i = 0; i < _infos.Count; i++)
               {
                    var itemInfo = _infos[i];
   
                    // Only Credit and Cource items are listed; other types are skipped.
                    if (itemInfo.type == (int)RadarShopType.Credit || itemInfo.type == (int)RadarShopType.Cource)
                         _warList.AddItem<_RadarShopItem>().Refresh(itemInfo);
               }
          });
        
     }
}
