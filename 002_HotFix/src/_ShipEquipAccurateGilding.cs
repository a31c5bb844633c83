/*
 * Drives a panel that applies a chosen gilding material to one ship equipment item and shows the
 * result in the nested _GildingDetail view. OnShow stores the equipment, clears the selected
 * material id _gid and redraws the equipment header, the extra cost and the material slot.
 * Materials are picked in a separate dialog; _gid then changes only through the SelectGilding
 * event. It is reset to zero by OnShow, by a gilding update for this equipment, or after a
 * successful request. Awake must run before OnShow because it caches the widgets and registers the
 * event handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class _ShipEquipAccurateGilding : JDBehaviour
{

    private Image _iconEquip;
    private Image _iconEquipQua;
    private JDText _textEquip;

    private _GildingDetail _gildingDetail;

    private Button _btnAccurateGilding;

    private Image _iconCost;
    private Image _iconCostQua;
    private JDText _textCost;


    private Image _iconUseGilding;
    private Image _iconGildingQua;
    private JDText _textGuilding;
    private Button _btnChangeGilding;
    private Button _btnSelectGilding;

    /// <summary>
    /// Starts as the _D_Airship dialog instance so InitEvents has an owner for its handlers; OnShow
    /// later replaces it with the dialog passed in, and the handlers stay where they were
    /// registered.
    /// </summary>
    private Dialog _dlg;

    private int _gid;

    private P_ShipEquip _equipInfo;

    public override void Awake()
    {
        _iconEquip = transform.Find<Image>("Equip/ImageIcon");
        _iconEquipQua = transform.Find<Image>("Equip/ImageQua");
        _textEquip = transform.Find<JDText>("Equip/TextEquipName");
        _btnAccurateGilding = transform.Find<Button>("Inf/Button/ButtonAccurate");

        _gildingDetail = transform.Find("Inf").gameObject.AddBehaviour<_GildingDetail>();

        _iconCost = transform.Find<Image>("Inf/Button/01/ImageIcon");
        _iconCostQua = transform.Find<Image>("Inf/Button/01/ImageQua");
        _textCost = transform.Find<JDText>("Inf/Button/01/Text");

        _iconUseGilding = transform.Find<Image>("Inf/Button/02/ImageIcon");
        _iconGildingQua = transform.Find<Image>("Inf/Button/02/ImageQua");
        _textGuilding = transform.Find<JDText>("Inf/Button/02/Text");
        _btnChangeGilding = transform.Find<Button>("Inf/Button/02");
        _btnSelectGilding = transform.Find<Button>("Inf/Button/02_Free");

        _dlg = DialogManager.GetInstanceOfDialog<_D_Airship>();

        InitButtons();
        InitEvents();
    }


    void InitButtons()
    {
        // The checks run in order: a material must be selected, its config must exist, and the bag
        // must hold the first entry of extra_cost_item. The gilding request is sent only after all
        // three pass, and its callback clears the selection and redraws the whole panel.
        _btnAccurateGilding.onClick.AddListener(() =>
        {
            if (_gid == 0)
            {
                Alert.Ok(Lang.Get("请先选择一个镀层材料"));
                return;
            }
            var config = Cfg.Gilding.GetMatData(_gid);
            if (config == null) return;
            var item = GlobalUtils.ParseItem(config.extra_cost_item)[0];
            if (ItemHelper.IsCountEnoughWithFalseHandle(item.id, item.count))
            {
                Singleton<GildingInfo>.Instance.AccurateGilding(_equipInfo.ue_id, _gid, () =>
                {
                    _gid = 0;
                    OnShow(_equipInfo, _dlg);
                });
            }
        });

        // Both selection buttons open the same picker with the current _gid. The picker callback
        // only closes the picker and ignores its gid argument, so the new choice reaches this
        // panel through the SelectGilding event.
        _btnSelectGilding.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_SelectGildingMat>().OnShow(_equipInfo, _gid, (gid) =>
            {
                DialogManager.CloseDialog<_D_Top_SelectGildingMat>();
            });

        });

        _btnChangeGilding.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_SelectGildingMat>().OnShow(_equipInfo, _gid, (gid) =>
            {
                DialogManager.CloseDialog<_D_Top_SelectGildingMat>();
            });
        });
    }


    void InitEvents()
    {
        // Each handler first checks that the upgrade dialog is shown, so events raised while it is
        // closed leave this panel untouched.
        _dlg.AddEvent<int>(EventCenter.Instance.SelectGilding, (selectGid) =>
        {
            if (!DialogManager.IsDialogShown<_D_ShipEquipUpgrade>()) return;
            _gid = selectGid;
            UpdateCost();
            UpdateSelectGilding();
        });

        _dlg.AddEvent<int>(EventCenter.Instance.UpdateGilding, (ue_id) =>
        {
            if (!DialogManager.IsDialogShown<_D_ShipEquipUpgrade>()) return;
            if (!gameObject.activeSelf) return;
            // Updates for other equipment are ignored; a match means the plating changed, so the
            // selection is dropped and everything is redrawn.
            if (_equipInfo.ue_id != ue_id) return;
            _gid = 0;
            UpdateEquip();
            UpdateCost();
            UpdateSelectGilding();
        });

        _dlg.AddEvent(EventCenter.Instance.UpdateResInfo, () =>
        {
            if (!DialogManager.IsDialogShown<_D_ShipEquipUpgrade>()) return;
            if (!gameObject.activeSelf) return;
            UpdateCost();
        });
    }


    public void OnShow(P_ShipEquip equip, Dialog dlg)
    {
        gameObject.SetActive(true);

        _dlg = dlg;
        _equipInfo = equip;
        _gid = 0;
        UpdateEquip();
        UpdateCost();
        UpdateSelectGilding();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    public void UpdateEquip()
    {
        _iconEquip.sprite = Cfg.Equip.GetEquipIcon(_equipInfo.e_id, _equipInfo.model);
        var quality = Cfg.Equip.GetEquipQua(_equipInfo.id);
        _iconEquipQua.color = _ColorConfig.GetQuaColorHSV(quality);
        _textEquip.text = Cfg.Equip.GetEquipName(_equipInfo.e_id, _equipInfo.model);
        _textEquip.color = _ColorConfig.GetQuaColor(quality);

        _gildingDetail.Refresh(_equipInfo.plating_id, _equipInfo);
    }

    void UpdateCost()
    {
        // When no material data is found, the method returns early and the previous cost icon and
        // text stay on screen.
        var data = Cfg.Gilding.GetMatData(_gid);
        if (data == null) return;
        var item = ItemForShow.Create(data.extra_cost_item);
        _iconCost.sprite = item.GetIcon();
        _iconCostQua.color = _ColorConfig.GetQuaColorHSV(item.GetQua());
        var myCount = Singleton<BagInfo>.Instance.GetItemCount(item.Itemid);
        var needCount = item.GetCount();

        // Prints owned/needed with the owned number green when enough is held and red otherwise;
        // for example, 3 owned and 5 needed shows a red 3 followed by /5.
        _textCost.text = Lang.Get("<Color=#{2}>{0}</Color>/{1}",
                GLobal.NumFormat(myCount), GLobal.NumFormat(needCount),
                myCount >= needCount ? "00ff00" : "ff0000");
    }


    void UpdateSelectGilding()
    {

        // With no selection, the free select button replaces the change button, and the detail
        // view falls back to the equipment's current plating.
        if (_gid == 0)
        {
            _btnChangeGilding.gameObject.SetActive(false);
            _btnSelectGilding.gameObject.SetActive(true);

            _gildingDetail.Refresh(_gid, _equipInfo);
            return;
        }


        _btnChangeGilding.gameObject.SetActive(true);
        _btnSelectGilding.gameObject.SetActive(false);


        // Builds the display item with count 1; its owned/needed text follows the same green and
        // red rule as the cost text.
        var item = ItemForShow.Create(_gid, 1, -1);

        _iconUseGilding.sprite = item.GetIcon();
        _iconGildingQua.color = _ColorConfig.GetQuaColorHSV(item.GetQua());
        var myCount = Singleton<BagInfo>.Instance.GetItemCount(item.Itemid);
        var needCount = item.GetCount();

        _textGuilding.text = Lang.Get("<Color=#{2}>{0}</Color>/{1}",
                GLobal.NumFormat(myCount), GLobal.NumFormat(needCount),
                myCount >= needCount ? "00ff00" : "ff0000");

        _gildingDetail.Refresh(_gid, _equipInfo);
    }

}


/// <summary>
/// Renders the name, up to three effect rows and the set effect of one gilding material for the
/// given equipment.
/// </summary>
public class _GildingDetail : JDBehaviour
{
    private JDText _textGildingName;
    private List<JDText> _listLemma;
    private JDText _textSuitEffect;

    private int _gid;


    public override void Awake()
    {
        _textGildingName = transform.Find<JDText>("Title/TextGildingName");
        _textSuitEffect = transform.Find<JDText>("Text/TextSuitEffect");

        _listLemma = new List<JDText>
        {
            transform.Find<JDText>("Lemma1/Text"),
            transform.Find<JDText>("Lemma2/Text"),
            transform.Find<JDText>("Lemma3/Text")
        };
    }

    public void Refresh(int gid, P_ShipEquip equipInfo)
    {
        _gid = gid;
        if (_gid == 0) _gid = equipInfo.plating_id;
        // All three rows are first reset to a faded, empty state, so rows not filled below stay
        // faded instead of keeping old text.
        for (int i = 0; i < _listLemma.Count; i++)
        {
            _listLemma[i].transform.parent.GetComponent<Image>().color = new Color(1f, 1f, 1f, .25f);
            _listLemma[i].text = string.Empty;
        }

        // A value that is still 0 means no plating. Every row then shows the generic description
        // for id 0, and the third row takes the purple tint when quality is below 6.
        if (_gid == 0)
        {
            _textGildingName.text = Lang.Get("未镀层");
            _textSuitEffect.text = Cfg.Gilding.GetSuitBuffDesc(_gid, 0);
            for (int i = 0; i < _listLemma.Count; i++)
            {
                var tf = _listLemma[i];
                tf.transform.parent.GetComponent<Image>().color = Color.white;
                tf.text = Cfg.Gilding.GetGildingLemmaDesc(0, EquipType.Undefined, 0);
                tf.color = equipInfo != null && (equipInfo.qua < 6 && i == 2) ?
                        new Color(0.8f, 0.2f, 1) : new Color(0.6f, 1f, 1f);
            }
            return;
        }


        var matData = Cfg.Gilding.GetMatData(_gid);

        _textGildingName.text = matData.name;
        var index = 0;
        // Rows are filled in order and materials with an empty description are skipped, so index
        // packs the rows together while the tint still follows the source position i. For example,
        // descriptions at i 0 and 2 fill rows 0 and 1, and row 1 is purple when quality is below
        // 6.
        for (int i = 0; i < matData.ListLemma.Count; i++)
        {
            var id = matData.ListLemma[i];
            var desc = Cfg.Gilding.GetGildingLemmaDesc(id, equipInfo.e_id, equipInfo.qua);
            if (!string.IsNullOrEmpty(desc))
            {
                var tf = _listLemma[index];
                tf.transform.parent.GetComponent<Image>().color = Color.white;
                tf.text = desc;
                tf.color = equipInfo.qua < 6 && i == 2 ?
                   new Color(0.8f, 0.2f, 1f) : new Color(0.6f, 1f, 1f);
                index++;
            }
        }
        _textSuitEffect.gameObject.SetActive(true);
        // The set effect text depends on a count that GildingInfo derives from this gid and the
        // equipment.
        _textSuitEffect.text = Cfg.Gilding.GetSuitBuffDesc(_gid,
                        Singleton<GildingInfo>.Instance.GetGildingSuitEffectCountByGid(_gid,equipInfo));
    }

}
