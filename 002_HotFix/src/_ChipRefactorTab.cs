/*
 * Draws the refactor tab: the selected chip beside the chip it would become, the cost item with
 * the owned count, and a confirm-then-request refactor button. OnShow puts the shared list panel
 * into Refactor mode and registers RefreshSelectChip as the panel's callback. From then on, every
 * list refresh (selection, sort, filter, chip update) redraws this tab. After a successful
 * refactor, a null selection broadcast clears the panel's selection and rebuilds its list, and the
 * tab then shows the reward popup and redraws in its empty state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 芯片变构tab
/// </summary>
public class _ChipRefactorTab : JDBehaviour
{
    GameObject _objBusy;
    GameObject _objFree;

    GameObject _objCostBusy;
    GameObject _objCostFree;

    Text _textChipAndCaptainName;

    /// <summary>
    /// Paired by index across these three arrays: index 0 is the current chip and index 1 is the
    /// chip after refactor.
    /// </summary>
    Image[] _iconChips;
    Image[] _iconChipQuas;
    Text[] _textChipDescs;

    Text _textCostItemName;
    Image _iconCostItem;
    Image _iconCostItemQua;
    Text _textCostItemCount;

    Button _btnRefactor;

    /// <summary>
    /// Shared list panel owned by the dialog; assigned in OnShow and read for SelectChip in every
    /// handler.
    /// </summary>
    _ChipRefactorSelectItemPanel _bagPanel;

    public override void Awake()
    {
        _objBusy = transform.Find<GameObject>("01_02/Busy");
        _objFree = transform.Find<GameObject>("01_02/Free");

        _objCostBusy = transform.Find<GameObject>("02_02/Busy");
        _objCostFree = transform.Find<GameObject>("02_02/Free");

        _textChipAndCaptainName = transform.Find<Text>("01_02/Busy/Image/Text/Text");

        _iconChips = new Image[] { transform.Find<Image>("01_02/Busy/Image/Icon/Img_icon"), transform.Find<Image>("01_02/Busy/Image/Icon2/Img_icon") };
        _iconChipQuas = new Image[] { transform.Find<Image>("01_02/Busy/Image/Icon/Img_qua"), transform.Find<Image>("01_02/Busy/Image/Icon2/Img_qua") };
        _textChipDescs = new Text[] { transform.Find<Text>("01_02/Busy/TextDesc1"), transform.Find<Text>("01_02/Busy/TextDesc2") };

        _textCostItemName = transform.Find<Text>("02_02/Busy/Icon/Text/Text");
        _iconCostItem = transform.Find<Image>("02_02/Busy/Icon/IconCost/Img_icon");
        _iconCostItemQua = transform.Find<Image>("02_02/Busy/Icon/IconCost/Img_qua");
        _textCostItemCount = transform.Find<Text>("02_02/Busy/Icon/Text/TextCost");
        _btnRefactor = transform.Find<Button>("02_02/Busy/Button");

        _btnRefactor.onClick.AddListener(() =>
        {
            // Clicking without a selection does nothing.
            if (_bagPanel.SelectChip != null)
            {
                // The cost item id comes from the selected chip's quality. RefreshSelectChip uses
                // the same lookup, so the prompt names the item shown on screen, always at
                // quantity 1.
                int cost = Cfg.FleetChip.GetChipRefactorCostItem(Cfg.FleetChip.GetQuality(_bagPanel.SelectChip.chip_id));
                var alert = Alert.YesNo(
                    Lang.Get("是否消耗{0}x{1}对芯片进行变构？", Cfg.Item.GetItemName(cost), 1), null);
                alert.SetYesCallback(() =>
                {
                    //确认变构
                    alert.Close();
                    // Runs only after Yes. It reads SelectChip at that moment and sends its
                    // instance id, not its config chip_id.
                    Singleton<FleetChipInfo>.Instance.RefactorChip(_bagPanel.SelectChip.id, (P_FleetChipInfo chipInfo) =>
                    {
                        // Through the panel's toggle rule, null clears the selection and rebuilds
                        // the list, which already calls RefreshSelectChip. The explicit call below
                        // redraws the tab once more.
                        EventCenter.Instance.ChipChangeItemSelect.Broadcast(null);
                        MessageManager.ShowRewards(new P_Item() { id = 310, count = chipInfo.chip_id });
                        RefreshSelectChip();
                    });
                });
            }
        });
    }

    public void OnShow(_ChipRefactorSelectItemPanel bagPanel)
    {
        _bagPanel = bagPanel;
        // Refactor mode limits the list to chips that have a refactor target config.
        _bagPanel.OnShow(_ChipChangeItemState.Refactor, RefreshSelectChip);
    }

    void RefreshSelectChip()
    {
        // Busy and Free are mutually exclusive pairs for both the chip area and the cost area.
        if (_bagPanel.SelectChip == null)
        {
            _objBusy.SetActive(false);
            _objFree.SetActive(true);
            _objCostBusy.SetActive(false);
            _objCostFree.SetActive(true);
        }
        else
        {
            _objBusy.SetActive(true);
            _objFree.SetActive(false);
            _objCostBusy.SetActive(true);
            _objCostFree.SetActive(false);

            cfg_team_chip curChip = Cfg.FleetChip.GetChipData(_bagPanel.SelectChip.chip_id);
            // The Refactor filter lists only chips for which this lookup returned non-null.
            cfg_team_chip newChip = Cfg.FleetChip.GetChipRefactorAfterChange(_bagPanel.SelectChip.chip_id);

            _iconChips[0].sprite = Cfg.FleetChip.GetChipIcon(curChip.id);
            _iconChipQuas[0].color = _ColorConfig.GetQuaColorHSV(Cfg.FleetChip.GetQuality(curChip.id));

            _iconChips[1].sprite = Cfg.FleetChip.GetChipIcon(newChip.id);
            _iconChipQuas[1].color = _ColorConfig.GetQuaColorHSV(Cfg.FleetChip.GetQuality(newChip.id));

            _textChipDescs[0].text = Cfg.FleetChip.GetChipMainAttributeDesc(curChip.id);
            _textChipDescs[1].text = Cfg.FleetChip.GetChipMainAttributeDesc(newChip.id);

            int cost = Cfg.FleetChip.GetChipRefactorCostItem(Cfg.FleetChip.GetQuality(curChip.id));
            _textCostItemName.text = Cfg.Item.GetItemName(cost);
            _textCostItemName.color = Cfg.Item.GetItemQuaColorById(cost);
            _iconCostItem.sprite = Cfg.Item.GetItemIcon(cost);
            _iconCostItemQua.color = Cfg.Item.GetItemQuaColorHsvById(cost);

            // Count is green when at least one cost item is owned, otherwise red, followed by
            // "/1". Example: owning 0 shows a red 0 followed by /1; owning 12 shows a green
            // formatted 12.
            _textCostItemCount.text = Lang.Get("<Color=#{1}>{0}</Color>/1",
                GLobal.NumFormat(BagInfo.Instance.GetItemCount(cost)), BagInfo.Instance.GetItemCount(cost) >= 1 ? "00ff33" : "ff0000");


            // The captain name is appended only when the chip is bound to a captain.
            if (_bagPanel.SelectChip.captain_id > 0)
            {
                _textChipAndCaptainName.text = Lang.Get("{0} 舰长:{1}",
                    Cfg.FleetChip.GetChipName(curChip.id, _bagPanel.SelectChip.lv, true), Cfg.Captain.GetCaptainName(_bagPanel.SelectChip.captain_id));
            }
            else
            {
                _textChipAndCaptainName.text = Cfg.FleetChip.GetChipName(curChip.id, _bagPanel.SelectChip.lv, true);
            }
        }
    }
}
