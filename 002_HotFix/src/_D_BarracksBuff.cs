/*
 * Shows the player's current and next recruiting-time level and buys the next one. OnShow reads
 * barr_time_lv from Uinfo and looks up both level rows in Cfg.RobotFactoryUpgrade. It then shows
 * either the maxed-out state, a level requirement, or a buy button with its cost. The buy handler
 * sends upgradeBarrBuyTime, subtracts the returned costs from local resources, broadcasts
 * BarracksBuff and closes. When resources are short it opens _D_JumpConfirm instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_BarracksBuff : Dialog
{
    private Text _txt01;
    private Text _txt02;
    private Text _cost;
    private Text _needLv;

    private Button _buy;

    private Image _image;

    protected override void InitRef()
    {
        _txt01 = transform.Find<Text>("Main/Main/Text_01/Text_01");
        _txt02 = transform.Find<Text>("Main/Main/Text_02/Text_02");
        _cost = transform.Find<Text>("Main/ButtonBuy/Text");
        _needLv = transform.Find<Text>("Main/Text_Free");
        _buy = transform.Find<Button>("Main/ButtonBuy");
        _image = transform.Find<Image>("Main/ButtonBuy/Image");
    }

    public void OnShow()
    {
        int barr_time_lv = Uinfo.Instance.Produce.Soldier1.barr_time_lv;
        DataRobotUpgrade _data = Cfg.RobotFactoryUpgrade;
        cfg_lv_barr_upgrade new_data = _data.GetData(barr_time_lv);
        cfg_lv_barr_upgrade next_data = _data.GetNextLvData(barr_time_lv);

        _txt01.text = String.Format(Lang.Get("当前每次募兵时间\n {0}"), TimeFormat(new_data.total_ts));
        // No next-level row means the maximum is reached: cost icon, level note and buy button are
        // hidden, and OnShow stops here.
        if (next_data == null)
        {
            _txt02.text = String.Format(Lang.Get("募兵加时已达最大值"));
            _image.gameObject.SetActive(false);
            _needLv.gameObject.SetActive(false);
            _buy.gameObject.SetActive(false);
            return;
        }

        _txt02.text = String.Format(Lang.Get("加时后每次募兵时间\n<Color=#FFCC00FF>{0}</Color>"), TimeFormat(next_data.total_ts));
        _image.gameObject.SetActive(true);
        _image.sprite = Cfg.Item.GetItemIcon2(_data.GetUpgradeCostItem(barr_time_lv));
        var upgrade_ulv = _data.GetUpgradeUlv(barr_time_lv);
        // The buy button is shown only when the player level reaches the config's upgrade level;
        // otherwise the required level is shown.
        if (Uinfo.Instance.Player.Info.ulevel >= upgrade_ulv)
        {
            _buy.gameObject.SetActive(true);
            _needLv.gameObject.SetActive(false);
            _cost.text = GLobal.NumFormat(_data.GetUpgradeCost(barr_time_lv));
            // A cost item id of 1 compares against total metal, any other id against total
            // crystal. The balance is read when OnShow runs, and the click handler uses that
            // captured value.
            long item = _data.GetUpgradeCostItem(barr_time_lv) == 1 ? Uinfo.Instance.Res.TotalMetal : Uinfo.Instance.Res.TotalCrystal;
            int id = _data.GetUpgradeCostItem(barr_time_lv);
            _buy.SetListener(() =>
            {
                int needMoney = _data.GetUpgradeCost(barr_time_lv);

                if (item >= needMoney)
                {
                    Rpc.SendWithTouchBlocking<string>("upgradeBarrBuyTime", null, (Action<string>)((costStr) =>
                    {
                        // The server returns the spent items as a string; ParseItem6 turns it into
                        // id/count pairs, and each count is subtracted from the matching ResType.
                        var wtfList = GlobalUtils.ParseItem6(costStr);
                        for (int i = 0; i < wtfList.Length; ++i)
                        {
                            Uinfo.Instance.Res.AddRes((ResType)wtfList[i].id, -wtfList[i].count);
                        }

                        MessageManager.Show(Lang.Get("加时成功"));
                        EventCenter.Instance.BarracksBuff.Broadcast();
                        this.Close();

                    }), null);
                }
                else
                {
                    // When short, the cost item id is passed as a ResType with the needed amount,
                    // and this dialog closes.
                    DialogManager.Show<_D_JumpConfirm>().DoRes((ResType)id, needMoney);
                    this.Close();
                }

            });

        }
        else
        {
            _buy.gameObject.SetActive(false);
            _needLv.gameObject.SetActive(true);
            _needLv.text = string.Format(Lang.Get("需要指挥官等级{0}级开启"), upgrade_ulv);
        }
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    /// <summary>
    /// Hours appear only when at least one; minutes always appear, and seconds are dropped.
    /// Example: 5430 gives hour 1, remainder 1830 and min 30, joining both Lang.Get strings. 59
    /// gives only the minute string with 0.
    /// </summary>
    public string TimeFormat(float ts)
    {
        string str = "";
        int hour = Mathf.FloorToInt(ts / 3600);
        if (hour > 0)
        {
            str = String.Format(Lang.Get("{0}小时"), hour);
        }
        ts = ts % 3600;
        int min = Mathf.FloorToInt(ts / 60);
        str += String.Format(Lang.Get("{0}分钟"), min);
        return str;
    }
}
