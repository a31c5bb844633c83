/*
 * Lets the player pick an enhancement sect for a ship equipment. Refresh draws the equipment's
 * quality color, icon, sect sprite and stars, then rebuilds a list with one page per sect tag from
 * GetSectsById. The equipment's current sect shows its next-level data, or its current data at max
 * level, and every other sect shows level 1. Each page shows the tag name, description and special
 * item cost, and decides whether its choose button is visible and enabled. Choosing hides this
 * view and passes the equipment and chosen data to ShipEquipEnhanceInfo.SetLvUpSect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterpolationFuncs = System.Func<float, float, float, float>;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class _ChooseEnhanceSect : JDBehaviour
{
    /// <summary>
    /// One list row. OnCreate wires its buttons once, while Refresh rebinds the equipment, config
    /// row and owning chooser each time the list is rebuilt.
    /// </summary>
    public class ShipEquipEnchancePage : ListItem
    {
        private Text _title;
        private Image _sectIcon;

        private Text _desc;
        private Image _icon;
        private Image _qua;
        private Text _haveNum;

        private P_ShipEquip _equipInfo;

        private Button _chooseSect;
        private Button _matDetail;
        private Text _btnText;

        private P_Item _cost;
        private cfg_equip_enhance _enhanceData;
        private _ChooseEnhanceSect sectChoose;

        public override void OnCreate()
        {
            _title = transform.Find<Text>("title/Text");
            _sectIcon = transform.Find<Image>("title/Text/Img_sect");
            _desc = transform.Find<Text>("Page/Text_desc");
            _icon = transform.Find<Image>("Page/Icon/ImageIcon");
            _matDetail = transform.Find<Button>("Page/Icon/ImageIcon");
            _qua = transform.Find<Image>("Page/Icon/ImageQua");
            _haveNum = transform.Find<Text>("Page/Icon/Text");

            _btnText = transform.Find<Text>("Page/Button/Text");
            _chooseSect = transform.Find<Button>("Page/Button");
            // Reads sectChoose and _enhanceData at click time, so the binding from the latest
            // Refresh is used.
            _chooseSect.onClick.AddListener(() =>
            {
                sectChoose.ChooseSect(_enhanceData);
            });
            _matDetail.onClick.AddListener(() =>
            {
                // A null cost means this row has no special item, so there is no tip to show.
                if (_cost == null)
                {
                    return;
                }
                ItemHelper.ShowTip(_cost.id, _cost.count, _matDetail.transform);
            });
            
        }

        public void Refresh(_ChooseEnhanceSect _sectChoose, P_ShipEquip e, cfg_equip_enhance equipEnhance)
        {
            _equipInfo = e;
            _enhanceData = equipEnhance;
            sectChoose = _sectChoose;

            _cost = Cfg.EquipEnhance.SpecialCost(equipEnhance.hid);

            cfg_enhance_tag tagData = Cfg.EquipEnhance.GetTagData(equipEnhance.tag);
            _title.text = Lang.Get("{0}型", tagData.name);
            // Sizes the title box to the text's preferred width plus 2 so it tracks the text
            // length.
            _title.rectTransform.sizeDelta = new Vector2(_title.preferredWidth + 2, _title.rectTransform.sizeDelta.y);
            _sectIcon.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(equipEnhance.hid);

            _desc.text = Lang.Get("{0}\n{1}", equipEnhance.desc, equipEnhance.desc_action);

            if (_cost == null)
            {
                _haveNum.text = string.Empty;
                _icon.gameObject.SetActive(false);
                _qua.gameObject.SetActive(false);
            }
            else
            {
                _icon.gameObject.SetActive(true);
                _qua.gameObject.SetActive(true);

                _icon.sprite = Cfg.Item.GetItemIcon(_cost.id);
                _qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_cost.id));
                long item = Singleton<BagInfo>.Instance.GetItemCount(_cost.id);

                // Index 3 or 5 picks the quality color for the owned count, e.g. holding 2 of a
                // required 5 gives index 5 and the text "2/5".
                int costEnoughIndex = item >= _cost.count ? 3 : 5;
                _haveNum.text = string.Format("<color={0}>{1}</color>/{2}", _ColorConfig.GetQuaColorText(costEnoughIndex), item, _cost.count);
            }

            if (CanChooseSect())
            {
                _chooseSect.gameObject.SetActive(true);

                // Max level is checked before cost, so a maxed equipment shows that text even when
                // materials are short. It is tested on the equipment's own hid, not on this row's
                // data.
                if (Cfg.EquipEnhance.IsMaxLv(e.hid))
                {
                    // 已满级 不能突破
                    _chooseSect.interactable = false;
                    _btnText.text = Lang.Get("强化已满");
                }
                else if (!CostEnough())
                {
                    // 材料不足 
                    _chooseSect.interactable = false;
                    _btnText.text = Lang.Get("数量不足");
                }
                else
                {
                    _chooseSect.interactable = true;
                    _btnText.text = Lang.Get("选择");
                }
            }
            else
            {
                _chooseSect.gameObject.SetActive(false);
            }
        }

        bool CostEnough()
        {
            // No special cost counts as affordable.
            if (_cost == null)
            {
                return true;
            }
            return Singleton<BagInfo>.Instance.GetItemCount(_cost.id) >= _cost.count;
        }

        /// <summary>
        /// An unenhanced equipment may choose any sect. An enhanced one may only continue on the
        /// row whose tag equals its current tag, and every other row hides its button.
        /// </summary>
        bool CanChooseSect()
        {
            if(_equipInfo == null)
            {
                return false;
            }
            int hid = _equipInfo.hid;
            if (!Singleton<ShipEquipEnhanceInfo>.Instance.IsEnhanced(_equipInfo))
            {
                return true;
            }
            else if (Cfg.EquipEnhance.GetData(hid).tag == _enhanceData.tag)
            {
                // 能唤起当前界面且是已强化type  可显示继续强化
                return true;
            }
            return false;
        }
    }

    private Image _icon;
    private Image _qua;
    private Image _sect;
    private ShipEquipStar _star;

    private P_ShipEquip _equip;
    private ListView _sectList;
    private GameObject[] _sectArrow;

    public override void Awake()
    {
        base.Awake();

        _icon = transform.Find<Image>("Equip/ImageIcon");
        _qua = transform.Find<Image>("Equip/ImageQua");
        _sect = transform.Find<Image>("Equip/Img_sect");
        _star = transform.Find<GameObject>("Equip/Star").AddBehaviour<ShipEquipStar>();

        var sectChoose = transform.Find<RectTransform>("SectChoose");
        _sectList = ListView.Create<ShipEquipEnchancePage>(sectChoose, sectChoose.GetChild(0).gameObject);

        _sectArrow = new[]
        {
            transform.Find<GameObject>("Img_2Sect"),
            transform.Find<GameObject>("Img_3Sect"),
            transform.Find<GameObject>("Img_4Sect")
        };

    }

    public void Refresh(P_ShipEquip equip)
    {
        _equip = equip;

        RefreshEquipIcon(equip);
        RefreshEquipSect(equip, equip.id);
    }

    void RefreshEquipSect(P_ShipEquip equip, int eid)
    {
        // -1 marks an unenhanced equipment in the tag comparison below.
        int currTag = -1;
        if (Cfg.EquipEnhance.IsEquipEnhanced(equip.hid))
        {
            currTag = Cfg.EquipEnhance.GetData(equip.hid).tag;
        }

        List<int> allSects = Cfg.EquipEnhance.GetSectsById(eid);
        // Clearing first stops rows from a previous equipment staying in the list.
        _sectList.Clear();

        for (int i = 0; i < allSects.Count; i++)
        {
            int itag = allSects[i];

            if (currTag == itag)
            {
                // A null next level means the equipment is at max level, so the current level's
                // data is shown instead.
                var enhanceData = Cfg.EquipEnhance.GetNextLvDataByHid(equip.hid);
                if (enhanceData == null)
                {
                    // 已满级
                    enhanceData = Cfg.EquipEnhance.GetData(equip.hid);
                }

                _sectList.AddItem<ShipEquipEnchancePage>().Refresh(this, equip, enhanceData);
            }
            else
            {
                // Sects the equipment is not on are shown at level 1 for this equipment id.
                var cfgData = Cfg.EquipEnhance.GetDataByIdSectAndLv(eid, itag, 1);
                _sectList.AddItem<ShipEquipEnchancePage>().Refresh(this, equip, cfgData);
            }
        }

        SetSectArrow(allSects.Count);
    }

    /// <summary>
    /// Clamps the count to 2..4 and activates only the arrow whose index + 2 matches, e.g. 1 sect
    /// shows Img_2Sect, 3 sects show Img_3Sect and 6 sects show Img_4Sect.
    /// </summary>
    private void SetSectArrow(int sectsCount)
    {
        sectsCount = Mathf.Clamp(sectsCount, 2, 4);

        for (int i = 0; i < _sectArrow.Length; i++)
        {
            int rightArrowCount = i + 2;
            _sectArrow[i].SetActive(rightArrowCount == sectsCount);
        }
    }

    private void RefreshEquipIcon(P_ShipEquip equip)
    {
        // A null equipment hides all four icon parts instead of drawing them.
        if (equip == null)
        {
            HideEquipIcon();
            return;
        }

        _qua.gameObject.SetActive(true);
        _icon.gameObject.SetActive(true);
        _sect.gameObject.SetActive(true);
        _star.gameObject.SetActive(true);

        int eqQua = Cfg.Equip.GetEquipQua(equip.e_id, equip.model);
        _qua.color = _ColorConfig.GetQuaColorHSV(eqQua);
        _icon.sprite = Cfg.Equip.GetEquipIcon(equip.id);

        _sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(equip.hid);
        _star.Refresh(equip.hid);
    }

    void HideEquipIcon()
    {
        _qua.gameObject.SetActive(false);
        _icon.gameObject.SetActive(false);
        _sect.gameObject.SetActive(false);
        _star.gameObject.SetActive(false);
    }

    private void ChooseSect(cfg_equip_enhance enhanceData)
    {
        // The view is hidden before the chosen sect and equipment are handed to
        // ShipEquipEnhanceInfo.
        Close();
        Singleton<ShipEquipEnhanceInfo>.Instance.SetLvUpSect(_equip, enhanceData);
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }
}
