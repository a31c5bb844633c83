/*
 * Random plating page: shows the equipment, its current plating details and the plating cost. The
 * random button checks the item cost, optionally asks for confirmation according to a stored
 * prompt setting, then requests a random plating. The confirm button, shown only while a random
 * result is pending, opens the dialog for it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _ShipEquipRandomGilding : JDBehaviour
{

    private Image _iconEquip;
    private Image _iconEquipQua;
    private JDText _textEquip;
    private _GildingDetail _gildingDetail;
    private Button _btnRandomGilding;
    private JDText _textRandomGildingCost;
    private Button _btnToConfirm;

    private Dialog _dlg;
    private P_ShipEquip _equipInfo;

    public override void Awake()
    {
        _iconEquip = transform.Find<Image>("Equip/ImageIcon");
        _iconEquipQua = transform.Find<Image>("Equip/ImageQua");
        _textEquip = transform.Find<JDText>("Equip/TextEquipName");
        _btnRandomGilding = transform.Find<Button>("Inf/ButtonRandom");
        _btnToConfirm = transform.Find<Button>("Inf/ButtonConfirm");
        _textRandomGildingCost = transform.Find<JDText>("Inf/ButtonRandom/TextCost");
        _gildingDetail = transform.Find("Inf").gameObject.AddBehaviour<_GildingDetail>();

        InitButtons();
    }

    private void InitButtons()
    {
        _btnRandomGilding.onClick.AddListener(() =>
        {
            // Nothing happens here when the count check fails.
            var cost = Cfg.Gilding.RandomGildingCost;
            if (ItemHelper.IsCountEnoughWithFalseHandle(cost.id, cost.count))
            {
                //check prompt
                int opcode = 82;
                bool needPrompt = Uinfo.Instance.Prompt.GetValue(opcode);
                if (!needPrompt)
                {
                    DoRandomGilding();
                }
                else
                {
                    var alert = _AlertWithPrompt.YesNo(Lang.Get("消耗{0}*{1}可随机获取一种镀层并强化该装备，是否为装备进行镀层", Cfg.Item.GetItemName(cost.id), cost.count), 1, needPrompt, 0);
                    alert.SetYesCallbackWithPrompt(() =>
                    {
                        Singleton<PromptInfo>.Instance.SetPrompt(opcode, alert.setPrompt);
                        alert.Close();
                        DoRandomGilding();
                    });
                }
            }
        });
        _btnToConfirm.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_RandomGilding>().OnShow(_equipInfo);
        });
    }

    private void DoRandomGilding()
    {
        // Taken before the request so the callback branches on click-time state: a first plating
        // re-renders this page, later ones open the result dialog.
        var isFirstGilding = _equipInfo.plating_id == 0;
        Singleton<GildingInfo>.Instance.RandomGilding(_equipInfo.ue_id, () =>
        {
            if (isFirstGilding)
            {
                OnShow(_equipInfo, _dlg);
            }
            else
            {
                DialogManager.Show<_D_Top_RandomGilding>().OnShow(_equipInfo);
            }
        });
    }

    public void OnShow(P_ShipEquip equip, Dialog dlg)
    {
        gameObject.SetActive(true);
        _dlg = dlg;
        _equipInfo = equip;
        UpdateEquip();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The random and confirm buttons are mutually exclusive on rand_plating_id: 0 shows random,
    /// above 0 shows confirm.
    /// </summary>
    public void UpdateEquip()
    {
        _iconEquip.sprite = Cfg.Equip.GetEquipIcon(_equipInfo.e_id, _equipInfo.model);
        var qua = Cfg.Equip.GetEquipQua(_equipInfo.id);
        _iconEquipQua.color = _ColorConfig.GetQuaColorHSV(qua);
        _textEquip.text = Cfg.Equip.GetEquipName(_equipInfo.e_id, _equipInfo.model);
        _textEquip.color = _ColorConfig.GetQuaColor(qua);
        _gildingDetail.Refresh(_equipInfo.plating_id, _equipInfo);
        _btnRandomGilding.gameObject.SetActive(_equipInfo.rand_plating_id == 0);
        _btnToConfirm.gameObject.SetActive(_equipInfo.rand_plating_id > 0);

        // Shows the owned count against a fixed 10, green when enough and red otherwise; for
        // example, owning 7 shows 7 in red followed by "/10".
        int resneed = 10;
        long resnow = Singleton<BagInfo>.Instance.GetItemCount(400000);
        _textRandomGildingCost.text = String.Format("<color=#{2}>{0}</color>/{1}", GLobal.NumFormat(resnow), resneed, resnow >= resneed ? "00ff00" : "ff0000");
    }
}
