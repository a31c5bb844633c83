/*
 * Dialog for filling a stellar building with soldiers in exchange for personal score. The cost per
 * fill and the score are read from config once, in OnCreate. Each click checks the count of item
 * 301 against that cost, then donates to the planet set by OnShow. Refresh redraws the total
 * donated, taken from the activity data, and the amount the building can still take; it runs after
 * each donation and on every building update event.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_StellarDonateSoldier : Dialog
{
    private Button _btnDonate;
    private JDText _textCost;
    private JDText _textGetScore;
    private JDText _textDonateDetail;

    private int _cost;
    private int _getScore;
    private int _planetId;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnDonate = transform.Find<Button>("Main/Button", true);
        _textCost = transform.Find<JDText>("Main/Main/Cost/Text", true);
        _textGetScore = transform.Find<JDText>("Main/Main/GetScore/Text", true);
        _textDonateDetail = transform.Find<JDText>("Main/Main/TextDonateDetail", true);
    }

    protected override void OnCreate()
    {
        _cost = Cfg.FuncAttr.GetIntAttrByName("2087_supremacy_add_solider_num");
        // The factor is scaled by 10000 with integer division; for example, a factor of 5000 and a
        // cost of 1000 give 5000*1000/10000 = 500 points.
        _getScore = Cfg.FuncAttr.GetIntAttrByName("2087_supremacy_add_solider_factor") * _cost / 10000;
        _textCost.text = Lang.Get("消耗：士兵*{0}", GLobal.NumFormat(_cost));
        _textGetScore.text = Lang.Get("每次填充可获得{0}个人积分", GLobal.NumFormat(_getScore));

        _btnDonate.onClick.AddListener(() =>
        {
            // Stops without donating when the count is short.
            if (!ItemHelper.IsCountEnoughWithFalseHandle(301, _cost))
                return;
            Singleton<StellarBuildingInfo>.Instance.DonateSoldier(_planetId, _cost, Refresh);
        });

        // This listener is added through AddEvent, so the dialog's destroy removes it.
        AddEvent(EventCenter.Instance.UpdateStellarBuilding, Refresh);
    }

    public void OnShow(int planetId)
    {
        // Must be set before the first click, because the donate listener sends _planetId.
        _planetId = planetId;
        Refresh();
    }

    private void Refresh()
    {
        // The activity info fetched for PlanetContend is cast to ActInfo_2087 to read the running
        // total.
        long totalDonateCount = ((ActInfo_2087)Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend)).DonateSoldierCount;
        long maxDonateCountLeft = Singleton<StellarBuildingInfo>.Instance.GetLeftSoldierCountByPos(_planetId);
        _textDonateDetail.text = Lang.Get(
            "累计填充兵力: {0}\n模块剩余兵力: {1}", 
            GLobal.NumFormat(totalDonateCount),
            GLobal.NumFormat(maxDonateCountLeft));
    }
}
