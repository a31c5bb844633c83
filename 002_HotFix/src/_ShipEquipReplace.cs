/*
 * Shows the equipment in one ship slot and lists the loose pieces that fit that slot, so the
 * player can take the fitted piece off or swap it. OnShow stores the equip, ship, slot and dialog
 * and works out the slot's type. It then redraws the banner and rebuilds the list. Rows are filled
 * lazily through RefreshIndexInfo, and each row is handed OnSelectEquip. Both the unwield button
 * and a row selection first check whether the change would cancel a tech clone bonus. If it would,
 * a yes/no alert must be confirmed before the request is sent, and its callback closes the dialog
 * and updates the ship yard's tech clone state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 船のに装備に関するWindow
/// </summary>
public class _ShipEquipReplace : JDBehaviour
{
    /// <summary>
    /// The serialized values are replaced in Awake by transform lookups, and the list view is built
    /// there over the "Scroll View" child.
    /// </summary>
    [SerializeField] private ListReuse3<_EquipChangeListItem> _listView;
    [SerializeField] private Text _textUnequip;
    [SerializeField] private Text _textEquipName;
    [SerializeField] private Text _textProperty;
    [SerializeField] private Image _imgIcon;
    [SerializeField] private Image _imgQua;
    [SerializeField] private Button _btnUnwield;
    [SerializeField] private GameObject _freePage;
    private Text _note;
    private P_ShipEquip _equip;
    private int _shipId;
    private int _etype;
    private int _slot;
    private Dialog _dia;
    private Image _sect;
    private Image _gild;
    private ShipEquipStar _star;
    /// <summary>
    /// Holds the filtered, sorted pieces for the list. Row index maps straight into this list, so
    /// it is rebuilt before each list refresh.
    /// </summary>
    private List<P_ShipEquip> _unusedEquips;
    //专属
    private GameObject _enhanceTip;
    private Button _btnSect;
    private Image _enhanceSectImg;
    private Text _enhanceSectText;
    //镀金
    private Button _btnGild;
    private Text _textGild;
    private Transform _scrollView;

    public override void Awake()
    {
        base.Awake();

        _scrollView = transform.Find("Scroll View");
        // The list calls RefreshIndexInfo for each row it needs to draw, passing the row's index.
        _listView = ListReuse3<_EquipChangeListItem>.Create(_scrollView, RefreshIndexInfo, ScrollDirectionEnum.Vertical,
            10, 0.3f);

        _textUnequip = transform.FindText("Banner/UnEquip");
        _textEquipName = transform.FindText("Banner/Name");
        _textProperty = transform.FindText("Banner/Layout/Property");
        _imgIcon = transform.Find<Image>("Banner/Equip/Icon");
        _imgQua = transform.Find<Image>("Banner/Equip/Qua");
        _btnUnwield = transform.FindButton("Banner/Button");
        _freePage = transform.Find("FreePage").gameObject;
        _note = _freePage.transform.Find<Text>("Text_note");
        _sect = transform.Find<Image>("Banner/Equip/Img_sect");
        _gild = transform.Find<Image>("Banner/Equip/Img_gild");
        _star = transform.Find<GameObject>("Banner/Equip/Star").AddBehaviour<ShipEquipStar>();
        //专属增幅显示
        _enhanceTip = transform.Find<GameObject>("Banner/Layout/EnhanceTip");
        _btnSect = transform.Find<Button>("Banner/Layout/EnhanceTip/sect");
        _enhanceSectImg = transform.Find<Image>("Banner/Layout/EnhanceTip/sect/Img_sect");
        _enhanceSectText = transform.Find<Text>("Banner/Layout/EnhanceTip/sect/Text_sect");
        //镀金
        _btnGild = transform.Find<Button>("Banner/Layout/EnhanceTip/gild");
        _textGild = transform.Find<Text>("Banner/Layout/EnhanceTip/gild/Text_gild");

        _btnUnwield.onClick.AddListener(() =>
        {
            // With an empty slot the click does nothing; RefreshCurEquip also hides this button in
            // that case.
            if (_equip != null)
            {
                //技能克隆成就effectTechclone.name
                var effectTechclone = Uinfo.Instance.ShipYard.CheckTechCloneConditionWhenChangeEquip(_shipId, Cfg.Equip.GetEquipQua(_equip.id), 0);
                //有技能克隆成就失效
                if (effectTechclone != null)
                {
                    // The check passes 0 where OnSelectEquip passes the new piece's quality, since
                    // the slot ends up empty. A non-null result names the bonus that would be
                    // lost, and the alert asks before going on.
                    var alert = Alert.YesNo(
                        Lang.Get(
                            string.Format(
                                Lang.Get("当前操作会导致本舰<color=#FFCC00FF>{0}</color>加成失效，是否继续？"), effectTechclone.name)));
                    alert.SetYesButonText(Lang.Get("继续"));
                    alert.SetNoButonText(Lang.Get("取消"));

                    // Rich text is enabled so the colour tag around the bonus name renders.
                    alert.AlertText.supportRichText = true;
                    alert.SetYesCallback(() =>
                    {
                        alert.Close();
                        // Turns off the rich text setting that was enabled above.
                        alert.AlertText.supportRichText = false;

                        // Runs after the take-off completes: it closes the dialog, marks the clone
                        // equipment as removed, then refreshes the clone display and values for
                        // this ship.
                        System.Action callback = () =>
                        {
                            _dia.Close();

                            Uinfo.Instance.ShipYard.MotifyTechCloneEquipTakeOff(effectTechclone);
                            Uinfo.Instance.ShipYard.RefreshShowTechClone(_shipId);
                            Uinfo.Instance.ShipYard.RefreshTechClonesAddValue(_shipId);
                        };
                        Singleton<ShipEquipInfo>.Instance.TakeOffEquip(_equip, callback);
                    });
                    // Returning here keeps the plain take-off below from also running.
                    return;
                }
                // No bonus is at stake, so the piece is taken off directly and the dialog closes
                // on completion.
                Singleton<ShipEquipInfo>.Instance.TakeOffEquip(_equip, _dia.Close);
            }
        });
        _btnSect.onClick.AddListener(()=>
        {
            // This button is only visible for enhanced equipment (see RefreshCurEquip); it shows a
            // tip anchored at the EnhanceTip node using the equip's id and hid.
            ItemHelper.ShowTip(100, _equip.id, _enhanceTip.transform, _equip.hid);
        });
    }

    void RefreshIndexInfo(ListItem item, int index)
    {
        var lt = (_EquipChangeListItem) item;
        // Every row gets the same ship id and selection handler, so tapping any row goes through
        // OnSelectEquip.
        lt.Refresh(_unusedEquips[index], _shipId, OnSelectEquip);
    }

    public void OnShow(P_ShipEquip equip, int slot, int shipId, Dialog dia)
    {
        _equip = equip;
        _shipId = shipId;
        _slot = slot;
        // The slot's equipment type from ship config; RefreshEquipList keeps only pieces whose
        // e_id equals it.
        _etype = (int)Cfg.Ship.GetEquipTypeBySlot(_shipId, slot);
        _dia = dia;
        RefreshCurEquip();
        RefreshEquipList();
    }

    void RefreshCurEquip()
    {
        // A null _equip means an empty slot: only the unequip text shows, and the icon, name,
        // property, button and enhance tip are hidden.
        bool equipped = _equip != null;
        _textUnequip.gameObject.SetActive(!equipped);
        _imgIcon.transform.parent.gameObject.SetActive(equipped);
        _btnUnwield.gameObject.SetActive(equipped);
        _textEquipName.gameObject.SetActive(equipped);
        _textProperty.gameObject.SetActive(equipped);
        _enhanceTip.gameObject.SetActive(equipped);
        if (equipped)
        {
            int qua = Cfg.Equip.GetEquipQua(_equip.e_id, _equip.model);
            _imgIcon.sprite = Cfg.Equip.GetEquipIcon(_equip.e_id, _equip.model);
            _textEquipName.text = Cfg.Equip.GetEquipName(_equip.e_id, _equip.model);
            _textEquipName.color = _ColorConfig.GetQuaColor(qua);
            _textProperty.text = Singleton<ShipEquipEnhanceInfo>.Instance.GetEquipDesc(_equip);
            _imgQua.color = _ColorConfig.GetQuaColorHSV(qua);
            //专属
            _enhanceTip.SetActive(false);
            _btnSect.gameObject.SetActive(false);
            _btnGild.gameObject.SetActive(false);
            if (Singleton<ShipEquipEnhanceInfo>.Instance.IsEnhanced(_equip))
            {
                _enhanceTip.SetActive(true);
                _btnSect.gameObject.SetActive(true);
                _enhanceSectImg.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(_equip.hid);
                int sectId = Cfg.EquipEnhance.GetEquipSectIdByHid(_equip.hid);
                var data = Cfg.EquipEnhance.GetTagData(sectId);
                _enhanceSectText.text = Lang.Get("{0}型", data.name);
            }
            //镀金
            if (_equip.plating_id > 0)
            {
                _enhanceTip.SetActive(true);
                _btnGild.gameObject.SetActive(true);
                _textGild.text = Cfg.Gilding.GetGildingName(_equip.plating_id);
            }
            // The banner's sect image is set whether or not the piece is enhanced, while the gild
            // badge shows only for a positive plating_id.
            _sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(_equip.hid);
            _gild.gameObject.SetActive(_equip.plating_id > 0);
            _star.Refresh(_equip.hid);
        }
    }

    public void RefreshEquipList()
    {
        // Keeps only the pieces whose e_id matches the slot type found in OnShow.
        _unusedEquips = Singleton<ShipEquipInfo>.Instance.GetShipEquip(0).Where(equip => { return (int)equip.e_id == _etype; }).ToList();

        // Sort order: enhanced before plain, then higher enhance level, then lower sect id, then
        // higher model, then lower id. For example, two enhanced pieces at levels 5 and 3 list the
        // level 5 one first; if both are level 3 with the same sect, model 4 comes before model 2.
        _unusedEquips.Sort((a, b) =>
        {
            //强化排序
            var aOrder = Cfg.EquipEnhance.IsEquipEnhanced(a.hid) ? 0 : 1;
            var bOrder = Cfg.EquipEnhance.IsEquipEnhanced(b.hid) ? 0 : 1;
            if (aOrder != bOrder) {
                return aOrder - bOrder;
            }
            //品阶排序
            var lv_A = Cfg.EquipEnhance.GetEnhanceLv(a.hid);
            var lv_B = Cfg.EquipEnhance.GetEnhanceLv(b.hid);
            if (lv_A != lv_B) {
                return lv_B - lv_A;
            }
            // 按类型排序
            var sectIdA = Cfg.EquipEnhance.GetEquipSectIdByHid(a.hid);
            var sectIdB = Cfg.EquipEnhance.GetEquipSectIdByHid(b.hid);
            if (sectIdA != sectIdB) {
                return sectIdA - sectIdB;
            }
            // 按照品质排序
            if (a.model != b.model)
            {
                return b.model - a.model;
            }
            // 按照ID排序
            return a.id - b.id;
        });

        // The list is sized to the count; with zero pieces the scroll view hides and the free page
        // shows instead.
        _listView.SetBeginAndRefresh(_unusedEquips.Count);

        bool hasEquip = _unusedEquips.Count != 0;
        _scrollView.gameObject.SetActive(hasEquip);

        RefreshFreePage(hasEquip);
    }

    private void RefreshFreePage(bool hasEquip)
    {
        _freePage.gameObject.SetActive(!hasEquip);
        // The note text is set on every call, even when the page is hidden.
        _note.text = Lang.Get("暂无装备");
    }

    /// <summary>
    /// When the slot is empty, no clone check is made and the piece is put on directly.
    /// </summary>
    void OnSelectEquip(P_ShipEquip selectEquip)
    {
        //技能克隆成就effectTechclone.name
        var effectTechclone = _equip == null ? null : Singleton<ShipYardInfo>.Instance.CheckTechCloneConditionWhenChangeEquip(_shipId, Cfg.Equip.GetEquipQua(_equip.id), Cfg.Equip.GetEquipQua(selectEquip.id));
        //有技能克隆成就失效
        if (effectTechclone != null)
        {
            // Unlike the take-off alert, this message names the current piece as well as the
            // bonus, and it does not enable rich text.
            var alert = Alert.YesNo(
                Lang.Get(
                    string.Format(
                        Lang.Get("卸下/更换{0}将会导致本舰{1}加成失效"), Cfg.Equip.GetEquipName(_equip.e_id, _equip.model), effectTechclone.name)));
            alert.SetYesButonText(Lang.Get("继续"));
            alert.SetNoButonText(Lang.Get("取消"));
            alert.SetYesCallback(() =>
            {
                alert.Close();
                System.Action callback = () =>
                {
                    _dia.Close();
                    Uinfo.Instance.ShipYard.MotifyTechCloneEquipTakeOff(effectTechclone);
                    Uinfo.Instance.ShipYard.RefreshShowTechClone(_shipId);
                    Uinfo.Instance.ShipYard.RefreshTechClonesAddValue(_shipId);
                };
                // PutOnEquip receives the new piece and the one being replaced; the callback runs
                // the same clone clean-up as the take-off path.
                Singleton<ShipEquipInfo>.Instance.PutOnEquip(_shipId, _slot, selectEquip, _equip, callback);
            });
            return;
        }
        // The normal path: after the piece is put on, the dialog closes, the clone display
        // refreshes, and a condition update is sent with the new and old model.
        Action action = () =>
        {
            _dia.Close();
            //刷新克隆效果
            Uinfo.Instance.ShipYard.RefreshShowTechClone(_shipId);
            // Old quality falls back to 0 for an empty slot; for example, fitting a model 3 piece
            // into an empty slot sends qua 3 and oldQua 0.
            Singleton<ShipYardInfo>.Instance.DetectTechCloneCondUpdate("100", new P_TechCloneDetectCondition()
            {
                ship_id = _shipId,
                //需要未装备前的装备品极（以免穿收藏处理）
                qua = selectEquip.model,
                oldQua = (_equip == null ? 0 : _equip.model),
            });
        };
        // _equip may be null here, meaning nothing is being replaced.
        Singleton<ShipEquipInfo>.Instance.PutOnEquip(_shipId, _slot, selectEquip, _equip, action);
    }

}
