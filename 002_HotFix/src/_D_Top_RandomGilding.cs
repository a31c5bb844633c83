/*
 * Compares an equipment piece's current plating (Inf1) with a randomly rolled one (Inf2), and lets
 * the player keep either one or roll again. Regret sends 0 and Replace sends 1 to
 * ConfirmGildingResult, with Close passed as its callback. Again checks the cost item and,
 * depending on a saved prompt setting, may ask for confirmation before rolling. When the
 * UpdateGilding event fires for the equipment being shown, OnShow runs again so both panels and
 * the cost label refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_RandomGilding : Dialog
{
    _GildingDetail _gildingBefore;
    _GildingDetail _gildingAfter;
    Button _btnRegret;
    Button _btnAgain;
    Button _btnReplace;
    JDText _textRandomGildingCost;
    Button _btnClose;

    P_ShipEquip _equipInfo;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnRegret = transform.Find<Button>("Main/Main/Button/ButtonRegret");
        _btnAgain = transform.Find<Button>("Main/Main/Button/ButtonAgain");
        _btnReplace = transform.Find<Button>("Main/Main/Button/ButtonConfirm");
        _textRandomGildingCost = transform.Find<JDText>("Main/Main/Button/ButtonAgain/TextCost");
        _gildingBefore = transform.Find("Main/Main/Inf1").gameObject.AddBehaviour<_GildingDetail>();
        _gildingAfter = transform.Find("Main/Main/Inf2").gameObject.AddBehaviour<_GildingDetail>();
        _btnClose = transform.Find<Button>("Main/Bg/Close_Button");
    }

    protected override void OnCreate()
    {
        InitButtons();
        InitEvents();
    }

    // init buttons onclick
    void InitButtons()
    {
        // btn: regret keep prev gilding
        _btnRegret.onClick.AddListener(() =>
        {
            // Close is handed over as the callback instead of being called here, so the dialog
            // stays open until ConfirmGildingResult calls it.
            Singleton<GildingInfo>.Instance.ConfirmGildingResult(_equipInfo.ue_id, 0, Close);
        });

        // btn: continue random gilding
        _btnAgain.onClick.AddListener(() =>
        {
            var cost = Cfg.Gilding.RandomGildingCost;
            // gilding enough
            if (ItemHelper.IsCountEnoughWithFalseHandle(cost.id, cost.count))
            {
                // The setting stored under prompt code 82 decides whether to ask. When it is
                // false, the roll is sent at once with no alert.
                var opCode = 82;
                var isChecked = Uinfo.Instance.Prompt.GetValue(opCode);
                if (!isChecked)
                {
                    Singleton<GildingInfo>.Instance.RandomGilding(_equipInfo.ue_id);
                    return;
                }

                // 随机镀层确认提示
                var alert = _AlertWithPrompt.YesNo(Lang.Get("消耗{0}*{1}可随机获取一种镀层并强化该装备，是否为装备进行镀层", Cfg.Item.GetItemName(cost.id), cost.count), 1, isChecked);
                alert.SetYesCallbackWithPrompt(() =>
                {
                    // The choice from the alert's prompt toggle is saved under the same code
                    // before rolling, so it decides whether the next click asks again.
                    Singleton<PromptInfo>.Instance.SetPrompt(opCode, alert.setPrompt);
                    alert.Close();
                    Singleton<GildingInfo>.Instance.RandomGilding(_equipInfo.ue_id);
                });
            }
        });

        // btn: confirm to keep current gilding
        _btnReplace.onClick.AddListener(() =>
        {
            Singleton<GildingInfo>.Instance.ConfirmGildingResult(_equipInfo.ue_id, 1, Close);
        });

        _btnClose.onClick.AddListener(Close);
    }

    void InitEvents()
    {
        // 镀层结果请求成功后刷新UI
        AddEvent<int>(EventCenter.Instance.UpdateGilding, ueId =>
        {
            //如果界面显示的是刚刚添加镀层的装备则刷新界面 
            if (_equipInfo.ue_id == ueId)
            {
                OnShow(_equipInfo);
            }
        });
    }

    public void OnShow(P_ShipEquip equipInfo)
    {
        _equipInfo = equipInfo;

        // The before panel shows plating_id and the after panel shows rand_plating_id, both for
        // the same equipment.
        _gildingBefore.Refresh(equipInfo.plating_id, equipInfo);
        _gildingAfter.Refresh(equipInfo.rand_plating_id, equipInfo);

        // The label shows the owned count of item 400000 against 10, in green when at least 10 are
        // owned and red otherwise. For example, owning 7 gives a red "7/10".
        var cost = 10;
        var costCount = Singleton<BagInfo>.Instance.GetItemCount(400000);
        _textRandomGildingCost.text = string.Format("<color=#{2}>{0}</color>/{1}", GLobal.NumFormat(costCount), cost, costCount >= cost ? "00ff00" : "ff0000");
    }
}
