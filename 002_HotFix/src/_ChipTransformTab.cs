/*
 * Shows the chip conversion tab: for a chip bound to a captain, it shows the chip's attributes,
 * the material cost and the pool of captains it may be reassigned to. After confirmation it sends
 * the conversion request. OnShow puts the shared list panel into Reform mode, so the list holds
 * only chips with a captain, and registers RefreshSelectChip as the panel's callback. On success,
 * the returned chip is shown in the reward dialog.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 芯片置换tab
/// </summary>
public class _ChipTransformTab : JDBehaviour
{
    /// <summary>
    /// Item widget under "01" that shows the selected chip; it is refreshed with null when nothing
    /// is selected.
    /// </summary>
    _ChipChangeItem _mainChip;
    Text _textDetail;
    Button _btnChange;


    Text _textChipAttri;



    Image _iconCost;
    Image _iconCostQua;
    Text _textCostName;
    Text _textCostCount;


    GameObject _objCostBusy;
    GameObject _objCostFree;

    _ChipRefactorSelectItemPanel _bagPanel;

    public override void Awake()
    {
        _mainChip = transform.Find("01").AddBehaviour<_ChipChangeItem>();
        _textDetail = transform.Find<Text>("Text/TextDetail");
        _btnChange = transform.Find<Button>("02/Busy/ButtonChange");
        _iconCost = transform.Find<Image>("02/Busy/Icon/IconCost/Img_icon");
        _iconCostQua = transform.Find<Image>("02/Busy/Icon/IconCost/Img_qua");
        _textCostCount = transform.Find<Text>("02/Busy/Icon/Text/TextCost");

        _textChipAttri = transform.Find<Text>("01/Busy/Scroll View/Viewport/text");

        _textCostName = transform.Find<Text>("02/Busy/Icon/Text/TextCostName");

        _objCostBusy = transform.Find("02/Busy").gameObject;
        _objCostFree = transform.Find("02/Free").gameObject;

        _btnChange.onClick.AddListener(() =>
        {
            P_FleetChipInfo selectChip = _bagPanel.SelectChip;
            if (selectChip != null)
            {
                // Config gives both the cost item id and the required count for this chip.
                P_Item cost = Cfg.FleetChip.GetMaterialCostByChipChange(selectChip.chip_id);

                // Candidate captain ids for the chip and its current captain. Their names are
                // joined with "、" and no trailing separator, so three ids give "A、B、C".
                List<int> teamIds = Cfg.FleetChip.GetChipChangeArea(selectChip.chip_id, selectChip.captain_id);

                StringBuilder teamNames = new StringBuilder();
                for (int i = 0; i < teamIds.Count; i++)
                {
                    teamNames.Append(Cfg.Captain.GetCaptainName(teamIds[i]));
                    if (i < teamIds.Count - 1)
                    {
                        teamNames.Append("、");
                    }
                }
                
                _AlertYesNo alert = Alert.YesNo(
                 Lang.Get("是否消耗{0}x{1}对选择芯片进行转化？转化成功后对应舰长将从<Color=#FFCC00>{2}</Color>变为<Color=#FFCC00>{3}</Color>中的随机一位，或无舰长限制",
                 Cfg.Item.GetItemName(cost.id), cost.count, Cfg.Captain.GetCaptainName(selectChip.captain_id), teamNames.ToString()), null);
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    // The chip object is captured before the dialog opens. The success callback
                    // only opens the result dialog with the returned chip.
                    Singleton<FleetChipInfo>.Instance.ChipConversion(selectChip.id, (P_FleetChipInfo chipInfo) =>
                    {
                        DialogManager.Show<_D_ShowRewards>().OnShowFleetChip(new List<P_FleetChipInfo>() { chipInfo }, Lang.Get("转化结果"));
                    });
                });
            }
        });
    }

    public void OnShow(_ChipRefactorSelectItemPanel bagPanel)
    {
        _bagPanel = bagPanel;
        _bagPanel.OnShow(_ChipChangeItemState.Reform, RefreshSelectChip);
    }

    void RefreshSelectChip()
    {
        // Passes null through when nothing is selected, so the widget shows its empty look.
        _mainChip.Refresh(_bagPanel.SelectChip);
        if (_bagPanel.SelectChip == null)
        {
            _objCostBusy.SetActive(false);
            _objCostFree.SetActive(true);
            _textDetail.text = Lang.Get("可消耗基质晶片调整或解除芯片的舰长限制");
        }
        else
        {
            _objCostBusy.SetActive(true);
            _objCostFree.SetActive(false);
            P_Item item = Cfg.FleetChip.GetMaterialCostByChipChange(_bagPanel.SelectChip.chip_id);
            long itemOwn = BagInfo.Instance.GetItemCount(item.id);
            // Shows owned over required, green when enough. Example: owning 3 of 5 shows a red 3
            // followed by /5.
            _textCostCount.text = Lang.Get("<Color=#{2}>{0}</Color>/{1}",
             GLobal.NumFormat(itemOwn), item.count, itemOwn >= item.count ? "00ff33" : "ff0000");

            _textChipAttri.text = Singleton<FleetChipInfo>.Instance.GetChipAttriText(_bagPanel.SelectChip, -1, false);
            // Enabled only when enough material is owned and the chip has a captain; both are
            // checked again on every refresh.
            _btnChange.interactable = BagInfo.Instance.GetItemCount(item.id) >= item.count && _bagPanel.SelectChip.captain_id > 0;

            _iconCost.sprite = Cfg.Item.GetItemIcon(item.id);
            _iconCostQua.color = Cfg.Item.GetItemQuaColorHsvById(item.id);
            _textCostName.text = Cfg.Item.GetItemName(item.id);

            // Same join as in the confirm prompt, so the hint and the prompt list the same names.
            List<int> teamIds = Cfg.FleetChip.GetChipChangeArea(_bagPanel.SelectChip.chip_id, _bagPanel.SelectChip.captain_id);
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < teamIds.Count; i++)
            {
                names.Append(Cfg.Captain.GetCaptainName(teamIds[i]));
                if (i < teamIds.Count - 1)
                {
                    names.Append("、");
                }
            }

            _textDetail.text = Lang.Get("转化成功后，对应舰长为<Color=#FFCC00>{0}</Color>中的随机一位，或无舰长限制", names.ToString());
        }
    }
}
