/*
 * Renders the war shop tab: a banner with the shop level, weekly coin progress and reset
 * countdown, the war score, and a sorted list of _WarShopItem rows. OnShow updates all three parts
 * and is also registered on UpdateBuyInWarShop and UpdateWarShop. Each part returns early unless
 * the _D_Mall dialog is shown, so event-driven refreshes do nothing while the mall is closed.
 * CheckShopItemUnlock applies the same mission and shop-level rules that _WarShopItem uses to
 * choose between showing the price and showing the condition.
 */
using UnityEngine.UI;

public class _Mall_War : TabViewBase
{
    private ListView _listView;
    private Text _textLvName;
    private Text _textLeftTime;
    private Text _txtEnergy;
    private Slider _sliderEnergy;
    private Text _textScore;
    private Button _btnHelp;
    private System.Collections.Generic.List<P_WarShopItem> _infos;

    public override void OnCreate()
    {
        _textLvName = transform.Find<JDText>("Banner/TextLvName", true);
        _textLeftTime = transform.Find<JDText>("Banner/TextLeftTime", true);
        _txtEnergy = transform.Find<JDText>("Banner/Slider/TextEnergy", true);
        _textScore = transform.Find<JDText>("Text/TextScore", true);
        _sliderEnergy = transform.Find<Slider>("Banner/Slider", true);
        _btnHelp = transform.Find<Button>("Text/ButtonTips", true);

        UnityEngine.Transform listRoot = transform.Find("Scroll View");

        _listView = ListView.Create<_WarShopItem>(listRoot);

        EventCenter.Instance.UpdateBuyInWarShop.AddListener(OnShow);
        EventCenter.Instance.UpdateWarShop.AddListener(OnShow);

        _btnHelp.onClick.AddListener(() => {
            DialogManager.Show<_D_Tips_HelpDesc>()
                .OnShow(HelpType.WarShopCoin, _btnHelp.transform.position, Direction.RightDown,350);
        });
    }

    public override void OnShow()
    {
        UpdateScore();
        UpdateShopItems();
        UpdateCountDown(0);
    }

    private void UpdateScore()
    {
        if(!DialogManager.IsDialogShown<_D_Mall>())
        {
            return;
        }

        int score = Singleton<WarShopInfo>.Instance.ShopInfo.shop_info.week_get_coin_num;
        int maxScore = Singleton<WarShopInfo>.Instance.ShopInfo.shop_info.week_get_coin_max;
        _txtEnergy.text = string.Format("{0}/{1}",
            GLobal.NumFormat(score),
            GLobal.NumFormat(maxScore));
        // A score of 30 out of 120 gives 0.25. A score at or above the maximum pins the bar at 1,
        // which also covers a maximum of zero without dividing by it.
        _sliderEnergy.normalizedValue = score >= maxScore
            ? 1 : ((float)score / maxScore);
        _textScore.text = Singleton<WarShopInfo>.Instance.WarScore.ToString();
        _textLvName.text = Lang.Get("Lv.{0} 战争商店", Singleton<WarShopInfo>.Instance.ShopInfo.shop_info.lv);
    }

    private void UpdateShopItems()
    {
        if (!DialogManager.IsDialogShown<_D_Mall>())
        {
            return;
        }

        // _infos refers to the list held by WarShopInfo, so the sort below reorders that shared
        // list in place.
        _infos = Singleton<WarShopInfo>.Instance.ShopInfo.shop_info.item_list;
        // Unlocked items come first, then items with a higher-quality price item, then lower ids.
        // For two unlocked items of quality 4 and 5, the quality 5 item goes first.
        _infos.Sort((P_WarShopItem a, P_WarShopItem b) => {
            bool unlockA = CheckShopItemUnlock(a);
            bool unlockB = CheckShopItemUnlock(b);
            if(unlockA != unlockB)
            {
                if(unlockA)
                {
                    return -1;
			    }
                else
                {
                    return 1;
                }
            }

            int qua1 = ItemForShow.Create(
                Cfg.WarShop.GetShopItemData(a.id).need_item).GetQua();
            int qua2 = ItemForShow.Create(
                Cfg.WarShop.GetShopItemData(b.id).need_item).GetQua();
            // 按品质排序
            if (qua1 != qua2)
            {
                return qua2.CompareTo(qua1);
            }

            return a.id.CompareTo(b.id);
        });

        _listView.Clear();
        for (int i = 0; i < _infos.Count; i++)
        {
            // Items that have a configured purchase limit and a num of zero are left out of the
            // list.
            if (Cfg.WarShop.GetShopItemData(_infos[i].id).limit_num > 0 &&
                _infos[i].num == 0)
            {
                continue;
            }
            _listView.AddItem<_WarShopItem>().Refresh(_infos[i]);
        }
    }
    
    private void UpdateCountDown(long t)
    {
        if(!DialogManager.IsDialogShown<_D_Mall>())
        {
            return;
        }

        // Computes the seconds left until end_ts, clamped at zero. For example, 90061 seconds
        // reads as 1 day, 1 hour and 1 minute.
        long leftTime = Singleton<WarShopInfo>.Instance.ShopInfo.shop_info.end_ts - TimeManager.ServerTimestamp;
        leftTime = leftTime > 0 ? leftTime : 0;
        var tmpTime = new System.TimeSpan(0,0, (int)leftTime);

        _textLeftTime.text = string.Format(Lang.Get("{0}天{1}小时{2}分后重置"), 
            tmpTime.Days , tmpTime.Hours , tmpTime.Minutes);
    }

    /// <summary>
    /// An item is locked when its required mission exists and is unfinished, or when its
    /// need_shop_lv is above the current shop level; otherwise it is unlocked.
    /// </summary>
    private bool CheckShopItemUnlock(P_WarShopItem item)
    {
        var conf = Cfg.WarShop.GetShopItemData(item.id);

        var shopInfo = Singleton<WarShopInfo>.Instance.ShopInfo.shop_info;

        var need_mission = Singleton<WarShopInfo>.Instance.GetNeedMission(conf.id);
        if(need_mission != null)
        {
            if (!need_mission.finished)
            {
                return false;
            }
        }

        
        //    需要商店等级
        if (conf.need_shop_lv > shopInfo.lv)
        {
            return false;
        }

        return true;
    }
}
