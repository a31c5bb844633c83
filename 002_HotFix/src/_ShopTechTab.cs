/*
 * Shows the radar shop intimacy level and progress, then fills a grid with base radars followed by
 * disassembled radars from config. Each group is ordered by shop level limit and then by id.
 * Finally, the content height is sized to the number of rows the items occupy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _ShopTechTab : TabViewBase
{
   private Text _txtIntimacy;
   private Slider _sldIntimacyProc;
   private Text _txtIntimacyProcText;
   private RectTransform _mainContent;
   private ScrollRect _scroll;
   private RectTransform _content;
   private const int SpacingY = 220;
   private ListView _list;
   public override void OnCreate()
   {
      base.OnCreate();
      _txtIntimacy = transform.Find<Text>("Main/Banner_01/TextIntimacy", true);
      _sldIntimacyProc = transform.Find<Slider>("Main/Banner_01/Slider", true);
      _txtIntimacyProcText = transform.Find<Text>("Main/Banner_01/Slider/Text_intimacyProcText", true);
      _scroll = transform.Find<ScrollRect>("Main", true);
      _content = transform.Find<RectTransform>("Main/Viewport/ContentAll/Content", true);
      _mainContent = transform.Find<RectTransform>("Main/Viewport/ContentAll", true);
      _list = ListView.Create<_RadarTipItem>(_scroll, _content);
   }

   public override void OnShow()
   {
      var radarShopInfo = Singleton<RadarShopInfo>.Instance;
      var shopInfo = radarShopInfo.GetVRadarShop();
      _txtIntimacy.text = string.Format(Lang.Get("亲密度 Lv.{0}"), shopInfo.shop_level);
      var maxExp = Cfg.RadarShopLv.GetExp(shopInfo.shop_level);
      
      _sldIntimacyProc.value = (float)shopInfo.shop_exp / maxExp;
      _txtIntimacyProcText.text = $"{shopInfo.shop_exp}/{maxExp}";
      _list.Clear();
      var radarScience = Cfg.RadarShop.GetBaseRadar();
      
      // Ascending by shop_level_limit, with id as the tiebreak; the same ordering is applied to
      // the disassembled group below.
      radarScience.Sort((a, b) =>
      {
         if (a.shop_level_limit != b.shop_level_limit)
         {
            return a.shop_level_limit - b.shop_level_limit;
         }

         return a.id - b.id;
      });
      
      for (var i = 0; i < radarScience.Count; i++)
      {
         var info = radarScience[i];
         var item = _list.AddItem<_RadarTipItem>();
         item.OnShow(info);
      }

      var disassembledRadar = Cfg.RadarShop.GetDisassembledRadar();
      disassembledRadar.Sort((a, b) =>
      {
         if (a.shop_level_limit != b.shop_level_limit)
         {
            return a.shop_level_limit - b.shop_level_limit;
         }

         return a.id - b.id;
      });
      
      for (var i = 0; i < disassembledRadar.Count; i++)
      {
         var info = disassembledRadar[i];
         var item = _list.AddItem<_RadarTipItem>();
         item.OnShow(info);
      }

      var  itemList = _list._listItems;
      // The height works out to SpacingY times the number of rows of four, rounded up. For
      // example, 10 items give 10/4=2, +1, +1 for the remainder = 4, and height 220*3=660, which
      // is three rows. Exactly 8 items give 3, so height 440. Zero items give height 0.
      var rows = itemList.Count / 4 + 1 + (itemList.Count % 4 == 0 ? 0 : 1);
      _mainContent.sizeDelta = new Vector2(0, SpacingY * (rows - 1));
   }
}
