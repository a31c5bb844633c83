/*
 * Shows a conversion screen for fleet chips: a scrollable list of eligible owned chips, a panel
 * for the chosen chip, and the material cost of converting it. Clicking a list cell broadcasts
 * ChipChangeItemSelect, which the dialog handles by toggling _selectChip and redrawing the panel,
 * the list and the cost. The sort and filter buttons change _sortType and _screenTag and rebuild
 * the list. The change button asks for confirmation through a yes/no alert before requesting the
 * conversion. _selectChip is the shared state every refresh reads, and each list cell keeps its
 * own copy so it can mark itself as chosen.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen dialog whose refresh methods write to the child objects found in InitRef.
/// </summary>
public class _D_ChipChange : Dialog
{
    _ChipChangeItem _mainChip;
    ListView _listSelectChips;
    JDText _textDetail; //描述
    Button _btnChange; //转化按钮
    Button _btnSort;    // 排序
    Button _btnScreen;  // 筛选

    JDText _textScreen;
    JDText _textSort;

    JDText _textChipAttri;
    Image _iconCost;
    Image _iconCostQua;
    JDText _textCostName;
    JDText _textCostCount;

    /// <summary>
    /// Two alternate states of the cost panel: Busy is shown while a chip is chosen, Free
    /// otherwise.
    /// </summary>
    GameObject _objCostBusy;
    GameObject _objCostFree;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        // The list is built from _changeChipSelectItem cells, one per entry of _selectList.
        _listSelectChips = ListView.Create<_changeChipSelectItem>(transform.Find("Bag1/Scroll View"));
        _mainChip = transform.Find("Inf/01").gameObject.AddBehaviour<_ChipChangeItem>();
        _textDetail = transform.Find<JDText>("Inf/Text/TextDetail");
        _btnChange = transform.Find<Button>("Inf/02/Busy/ButtonChange");
        _btnSort = transform.Find<Button>("Bag1/ButtonSort/BtnSort");
        _btnScreen = transform.Find<Button>("Bag1/ButtonSort/BtnScreen");

        _textScreen = transform.Find<JDText>("Bag1/ButtonSort/BtnScreen/Text");
        _textSort = transform.Find<JDText>("Bag1/ButtonSort/BtnSort/Text");

        _iconCost = transform.Find<Image>("Inf/02/Busy/Icon/IconCost/Img_icon");
        _iconCostQua = transform.Find<Image>("Inf/02/Busy/Icon/IconCost/Img_qua");
        _textCostCount = transform.Find<JDText>("Inf/02/Busy/Icon/Text/TextCost");
        _textChipAttri = transform.Find<JDText>("Inf/01/Busy/Scroll View/Viewport/text");
        _textCostName = transform.Find<JDText>("Inf/02/Busy/Icon/Text/TextCostName");

        _objCostBusy = transform.Find<GameObject>("Inf/02/Busy");
        _objCostFree = transform.Find<GameObject>("Inf/02/Free");
    }

    P_FleetChipInfo _selectChip;
    List<P_FleetChipInfo> _selectList = new List<P_FleetChipInfo>(); //选取芯片的列表
    /// <summary>
    /// Empty means no filter: every eligible chip is listed and the filter button shows its default
    /// label.
    /// </summary>
    string _screenTag = string.Empty;//筛选类型
    /// <summary>
    /// 0 sorts by suit id and 1 by level; the sort button toggles between them.
    /// </summary>
    int _sortType = 0; //排序类型

    protected override void OnCreate()
    {
        // Clicking the chip that is already chosen clears the selection, and any other chip
        // replaces it; the comparison is by reference.
        AddEvent(EventCenter.Instance.ChipChangeItemSelect, (P_FleetChipInfo data) =>
        {
            if (_selectChip == null || _selectChip != data)
                _selectChip = data;
            else
                _selectChip = null;
            RefreshSelectChips();
            RefreshSelectList();
            RefreshCostItemCount();
        });

        // Re-reads the chosen chip by id so the panel shows its updated state; nothing happens
        // while hidden or with no selection.
        AddEvent(EventCenter.Instance.FleetChipUpdate, () =>
        {
            if (!IsShowing || _selectChip == null)
                return;

            _selectChip = Singleton<FleetChipInfo>.Instance.FindChipInfo(_selectChip.id);
            RefreshSelectChips();
            RefreshSelectList();
            RefreshCostItemCount();
        });

        _btnSort.onClick.AddListener(() =>
        {
            // Flips between the two sort modes and keeps the current filter.
            _sortType = _sortType == 0 ? 1 : 0;
            RefreshSelectList();
        });

        _btnScreen.onClick.AddListener(() =>
        {
            // The filter dialog starts from the current tag and hands back the chosen one, which
            // then rebuilds both the panel and the list.
            DialogManager.Show<_D_Top_ScreenChip>().OnShow(_screenTag, (tag) =>
            {
                _screenTag = tag;
                RefreshSelectChips();
                RefreshSelectList();
            });
        });

        _btnChange.onClick.AddListener(() =>
        {
            if (_selectChip == null)
                return;

            // Builds the confirmation text from config: the cost item and count, the current
            // captain, and the names of the captains the chip may become, joined with 、. For two
            // area captains A and B the list reads A、B.
            var costItem = Cfg.FleetChip.GetMaterialCostByChipChange(_selectChip.chip_id);
            var captainAreaList = Cfg.FleetChip.GetChipChangeArea(_selectChip.chip_id, _selectChip.captain_id);
            var captainAreaString = new StringBuilder();
            for (int i = 0; i < captainAreaList.Count; i++)
            {
                captainAreaString.Append(Cfg.Captain.GetCaptainName(captainAreaList[i]));
                if (i < captainAreaList.Count - 1)
                    captainAreaString.Append("、");
            }
            var alert = Alert.YesNo(Lang.Get("是否消耗{0}x{1}对选择芯片进行转化？转化成功后对应舰长将从<Color=#FFCC00>{2}</Color>变为<Color=#FFCC00>{3}</Color>中的随机一位，或无舰长限制",
                Cfg.Item.GetItemName(costItem.id), costItem.count, Cfg.Captain.GetCaptainName(_selectChip.captain_id), captainAreaString.ToString()));
            alert.SetYesCallback(() =>
            {
                // The alert is closed before the request is sent; the result dialog opens only
                // from the conversion callback, showing the returned chip.
                alert.Close();
                Singleton<FleetChipInfo>.Instance.ChipConversion(_selectChip.id, (chipInfo) =>
                {
                    DialogManager.Show<_D_ShowRewards>().OnShowFleetChip(new List<P_FleetChipInfo>() { chipInfo }, Lang.Get("转化结果"));
                });
            });
        });
    }

    public void OnShow()
    {
        // Each time the dialog opens it starts with nothing chosen, so the cost panel shows its
        // Free state.
        _selectChip = null;
        RefreshSelectChips();
        RefreshSelectList();
        RefreshCostItemCount();
    }

    void RefreshSelectChips()
    {
        // When _selectChip is null, the main chip view switches itself to its blank state.
        _mainChip.Refresh(_selectChip);
        if (_selectChip == null)
        {
            _objCostBusy.SetActive(false);
            _objCostFree.SetActive(true);
            _textDetail.text = string.Empty;
        }
        else
        {
            _objCostBusy.SetActive(true);
            _objCostFree.SetActive(false);

            var costItem = Cfg.FleetChip.GetMaterialCostByChipChange(_selectChip.chip_id);
            long itemCount = Singleton<BagInfo>.Instance.GetItemCount(costItem.id);

            // Shows the owned count over the required count, green when there is enough and red
            // when short. For example, owning 3 of 5 shows a red 3/5.
            _textCostCount.text = Lang.Get("<Color=#{2}>{0}</Color>/{1}", GLobal.NumFormat(itemCount),
                costItem.count, itemCount >= costItem.count ? "00ff33" : "ff0000");

            _textChipAttri.text = Singleton<FleetChipInfo>.Instance.GetChipAttriText(_selectChip, -1);
            // The button needs both enough material and a captain restriction on the chip, so
            // chips with captain_id 0 cannot be converted.
            _btnChange.interactable = Singleton<BagInfo>.Instance.GetItemCount(costItem.id) >= costItem.count && _selectChip.captain_id > 0;
            _iconCost.sprite = Cfg.Item.GetItemIcon(costItem.id);
            _iconCostQua.color = Cfg.Item.GetItemQuaColorHsvById(costItem.id);
            _textCostName.text = Cfg.Item.GetItemName(costItem.id);

            // This is the same captain list that the confirmation alert shows.
            var captainAreaList = Cfg.FleetChip.GetChipChangeArea(_selectChip.chip_id, _selectChip.captain_id);
            var captainAreaString = new StringBuilder();
            for (int i = 0; i < captainAreaList.Count; i++)
            {
                captainAreaString.Append(Cfg.Captain.GetCaptainName(captainAreaList[i]));
                if (i < captainAreaList.Count - 1)
                    captainAreaString.Append("、");
            }
            _textDetail.text = Lang.Get("转化成功后，对应舰长为<Color=#FFCC00>{0}</Color>中的随机一位，或无舰长限制", captainAreaString.ToString());
        }
    }

    void RefreshSelectList()
    {
        // The list is rebuilt from scratch on each call, starting from every owned chip.
        List<P_FleetChipInfo> chipInfoList = Singleton<FleetChipInfo>.Instance.ChipInfoList;
        _selectList.Clear();

        _textScreen.text = string.IsNullOrEmpty(_screenTag) ? Lang.Get("筛选") : _screenTag;
        for (int i = 0; i < chipInfoList.Count; i++)
        {
            var iter = chipInfoList[i];
            var chipData = Cfg.FleetChip.GetChipData(iter.chip_id);
            // Only chips that have quality 5 or more, are not marked is_dog_food, and have a
            // captain are offered.
            if (chipData.is_dog_food > 0 || chipData.quality < 5)
                continue;
            if (iter.captain_id == 0)
                continue;

            if (string.IsNullOrEmpty(_screenTag))
            {
                _selectList.Add(iter);
                continue;
            }

            // With a filter set, a chip is kept only when its name tag equals the tag exactly.
            if (Cfg.FleetChip.GetNameTag(iter.chip_id) == _screenTag)
                _selectList.Add(iter);
        }

        _textSort.text = _sortType == 0 ? Lang.Get("类型排序") : Lang.Get("等级排序");
        // Sorts descending by the primary key of the current mode, then by quality, then by num.
        // For suit ids 3 and 5 in type mode, 5.CompareTo(3) is 1, so the chip with suit 5 comes
        // first.
        _selectList.Sort((a, b) =>
        {
            var badata = Cfg.FleetChip.GetChipData(a.chip_id);
            var bbdata = Cfg.FleetChip.GetChipData(b.chip_id);
            if (_sortType == 0)
            {
                if (badata.suit_id != bbdata.suit_id)
                    return bbdata.suit_id.CompareTo(badata.suit_id);
            }
            else if (_sortType == 1)
            {
                if (a.lv != b.lv)
                    return b.lv.CompareTo(a.lv);
            }

            if (badata.quality != bbdata.quality)
                return bbdata.quality.CompareTo(badata.quality);
            if (a.num != b.num)
                return b.num.CompareTo(a.num);

            return 0;
        });
        // Cells are recreated, and each one gets the current selection so it can mark itself.
        _listSelectChips.Clear();
        for (int i = 0; i < _selectList.Count; i++)
        {
            var cell = _listSelectChips.AddItem<_changeChipSelectItem>();
            cell.Refresh(_selectList[i], _selectChip);
        }
    }

    void RefreshCostItemCount()
    {
        if (_selectChip == null)
        {
            int modelItemId = ItemId.ChipChangeCrystal;
        }
        else
        {
            var costItem = Cfg.FleetChip.GetMaterialCostByChipChange(_selectChip.chip_id);
            var modelItemId = costItem.id;
        }
    }
}

/// <summary>
/// Shows the chosen chip in the main panel. It shows the Free child when empty, and the Busy child
/// with name, captain text, attributes and icon when filled.
/// </summary>
class _ChipChangeItem : JDBehaviour
{
    GameObject _objFree;
    GameObject _objBusy;
    Button _btnAddChip;
    JDText _textName;
    JDText _textCaptain;
    JDText _textDesc;
    Image _icon;
    Image _iconQua;
    public override void Awake()
    {
        _objFree = transform.Find<GameObject>("Free");
        _objBusy = transform.Find<GameObject>("Busy");
        _btnAddChip = transform.Find<Button>("Free");
        _textName = transform.Find<JDText>("Busy/Image/TextName");
        _textCaptain = transform.Find<JDText>("Busy/Image/TextCaptain");
        _textDesc = transform.Find<JDText>("Busy/Scroll View/Viewport/text");
        _icon = transform.Find<Image>("Busy/Image/Icon/Img_icon");
        _iconQua = transform.Find<Image>("Busy/Image/Icon/Img_qua");
    }

    P_FleetChipInfo _chipInfo;
    public void Refresh(P_FleetChipInfo info)
    {
        _chipInfo = info;
        if (_chipInfo == null)
        {
            RefreshBlank();
            return;
        }
        _objFree.SetActive(false);
        _objBusy.SetActive(true);

        // The name colour and the quality border both use the quality id read from config.
        _textName.text = Cfg.FleetChip.GetChipName(_chipInfo.chip_id, _chipInfo.lv);
        var quaId = Cfg.FleetChip.GetQuality(_chipInfo.chip_id);
        _textName.color = _ColorConfig.GetQuaColor(quaId);
        _textCaptain.text = Cfg.FleetChip.GetNeedCaptainDesc(_chipInfo.captain_id);
        _textDesc.text = Singleton<FleetChipInfo>.Instance.GetChipAttriText(_chipInfo);
        _icon.sprite = Cfg.FleetChip.GetChipIcon(_chipInfo.chip_id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(quaId);
    }

    public void RefreshBlank()
    {
        _chipInfo = null;
        _objFree.SetActive(true);
        _objBusy.SetActive(false);
    }
}

/// <summary>
/// One cell of the chip list. Its click broadcasts the chip it holds, and the dialog decides
/// whether that selects or clears.
/// </summary>
class _changeChipSelectItem : ListItem
{
    GameObject _objSelect;
    GameObject _objMainTag;
    GameObject _objCostTag;
    GameObject _objLockTag;
    Image _icon;
    Image _iconQua;
    JDText _textLv;
    Button _btnSelect;

    Image _imgFleetCornerBack;
    JDText _textFleet;

    P_FleetChipInfo _chipInfo;
    P_FleetChipInfo _selectChip;

    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Busy/ImageIcon");
        _iconQua = transform.Find<Image>("Busy/ImageQua");
        _objMainTag = transform.Find<GameObject>("Busy/Icon_01");
        _objCostTag = transform.Find<GameObject>("Busy/Icon_02");
        _objLockTag = transform.Find<GameObject>("Busy/Icon_03");
        _objSelect = transform.Find<GameObject>("Select");
        _textLv = transform.Find<JDText>("Busy/TextLv");
        _btnSelect = transform.Find<Button>("Busy");

        _imgFleetCornerBack = transform.Find<Image>("Busy/FleetBack");
        _textFleet = transform.Find<JDText>("Busy/FleetBack/FleetText");

        _btnSelect.onClick.AddListener(() =>
        {
            EventCenter.Instance.ChipChangeItemSelect.Broadcast(_chipInfo);
        });
    }

    public void Refresh(P_FleetChipInfo chipInfo, P_FleetChipInfo selectChip)
    {
        _chipInfo = chipInfo;
        _selectChip = selectChip;
        var qua = Cfg.FleetChip.GetQuality(_chipInfo.chip_id);
        _icon.sprite = Cfg.FleetChip.GetChipIcon(_chipInfo.chip_id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(qua);
        _textLv.text = _chipInfo.lv > 0 ? Lang.Get("+{0}", _chipInfo.lv) : string.Empty;

        // Every marker starts hidden, and only the cases below turn one on.
        _objLockTag.SetActive(false);
        _objMainTag.SetActive(false);
        _objCostTag.SetActive(false);
        _objSelect.SetActive(false);

        _imgFleetCornerBack.gameObject.SetActive(false);

        if (_selectChip != null)
        {
            // The chosen cell shows only its Select marker. Other cells show the fleet corner only
            // while some chip is chosen and this chip is on a team (team_id above 0). The corner
            // is coloured by the quality that GameRules derives from the team id.
            if (_selectChip.id == _chipInfo.id)
            {
                _objSelect.SetActive(true);
                return;
            }
            else
            {
                _imgFleetCornerBack.gameObject.SetActive(_chipInfo.team_id > 0);

                if (_chipInfo.team_id > 0)
                {
                    int fleetIndex = GameRules.TeamIdToQua(_chipInfo.team_id);
                    _imgFleetCornerBack.color = _ColorConfig.GetQuaColorHSV(fleetIndex);
                    _textFleet.text = Singleton<ShipYardInfo>.Instance.GetFleetNameOfPosByTeamId(_chipInfo.team_id);
                }
            }
        }
    }
}
