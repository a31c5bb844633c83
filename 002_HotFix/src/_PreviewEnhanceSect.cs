/*
 * Fills the enhancement preview panel for one equipment id. Refresh sets the equipment icon and
 * quality tint. It rebuilds a list with one page per enhancement sect, each showing that sect's
 * level-1 data and material cost. It then shows the arrow image that matches the sect count and,
 * if the player's level is below the unlock level, a notice. The nested page class shows one
 * sect's tag name, description and material, and opens an item tip when the material icon is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PreviewEnhanceSect : JDBehaviour
{
    private Image _icon;
    private Image _qua;
    private ListView _sectList;
    private Text _notice;
    private GameObject[] _sectArrow;

    public override void Awake()
    {
        base.Awake();
        _icon = transform.Find<Image>("Equip/ImageIcon");
        _qua = transform.Find<Image>("Equip/ImageQua");
        _notice = transform.Find<Text>("Text_notice");

        var rootSectChoose = transform.Find<RectTransform>("SectChoose");
        // The first child under SectChoose is handed to the list as its template for new pages.
        _sectList = ListView.Create<ShipEquipEnchancePage>(rootSectChoose, rootSectChoose.GetChild(0).gameObject);

        // The slots hold the arrows for 2, 3 and 4 sects in that order, and SetSectArrow indexes
        // them as count minus 2.
        _sectArrow = new GameObject[3];
        _sectArrow[0] = transform.Find<GameObject>("Img_2Sect");
        _sectArrow[1] = transform.Find<GameObject>("Img_3Sect");
        _sectArrow[2] = transform.Find<GameObject>("Img_4Sect");
    }

    public void Refresh(int eid)
    {
        RefreshEquipIcon(eid);
        RefreshEquipSect(eid);
        var unlockLv = Cfg.EquipEnhance.GetEidUnlockLv(eid);
        // The notice names the unlock level only while the player's level is below it; at or above
        // that level the text is cleared.
        if (Singleton<PlayerInfo>.Instance.Info.ulevel < unlockLv)
        {
            _notice.text = Lang.Get("指挥官{0}级解锁强化", unlockLv);
        }
        else
        {
            _notice.text = string.Empty;
        }
    }

    private void RefreshEquipSect(int eid)
    {
        var allSects = Cfg.EquipEnhance.GetSectsById(eid);
        _sectList.Clear();
        for (int i = 0; i < allSects.Count; i++)
        {
            int sect = allSects[i];
            // Each page shows the sect at level 1, whatever the player's current progress is.
            var sectItem = Cfg.EquipEnhance.GetDataByIdSectAndLv(eid, sect, 1);
            _sectList.AddItem<ShipEquipEnchancePage>().Refresh(sectItem);
        }

        SetSectArrow(allSects.Count);
    }

    private void SetSectArrow(int sectsCount)
    {
        // Counts outside 2..4 are clamped, so one arrow is always shown. For example, 1 sect shows
        // the 2-sect arrow, 5 sects show the 4-sect arrow, and 3 sects activate only slot 1.
        sectsCount = Mathf.Clamp(sectsCount, 2, 4);
        for (int i = 0; i < _sectArrow.Length; i++)
        {
            int sect = i + 2;
            _sectArrow[i].SetActive(sect == sectsCount);
        }
    }

    private void RefreshEquipIcon(int eid)
    {
        var qua = Cfg.Equip.GetEquipQua(eid);
        _qua.color = _ColorConfig.GetQuaColorHSV(qua);
        _icon.sprite = Cfg.Equip.GetEquipIcon(eid);
    }

    /// <summary>
    /// One list page per sect. OnCreate caches its widgets and wires the click, and Refresh fills
    /// it from a level-1 enhance record.
    /// </summary>
    public class ShipEquipEnchancePage : ListItem
    {
        private Text _title;
        private Image _sectIcon;
        private Text _desc;
        private Image _icon;
        private Image _qua;
        private Text _haveNum;
        private Button _matDetail;
        private P_Item _cost;

        public override void OnCreate()
        {
            _title = transform.Find<Text>("title/Text");
            _sectIcon = transform.Find<Image>("title/Text/Img_sect");
            _desc = transform.Find<Text>("Page/Text_desc");
            _icon = transform.Find<Image>("Page/Icon/ImageIcon");
            // The button and the icon image sit on the same object, so clicking the material icon
            // opens its tip.
            _matDetail = transform.Find<Button>("Page/Icon/ImageIcon");
            _qua = transform.Find<Image>("Page/Icon/ImageQua");
            _haveNum = transform.Find<Text>("Page/Icon/Text");
            _matDetail.onClick.AddListener(() =>
                {
                    // The handler reads _cost when clicked, so it always uses the latest Refresh.
                    // While the sect has no special cost, clicks do nothing.
                    if (_cost == null)
                    {
                        return;
                    }
                    ItemHelper.ShowTip(_cost.id, _cost.count, _matDetail.transform);
                });
        }

        public void Refresh(cfg_equip_enhance equipEnhance)
        {
            _cost = Cfg.EquipEnhance.SpecialCost(equipEnhance.hid);
            var tagData = Cfg.EquipEnhance.GetTagData(equipEnhance.tag);
            _title.text = Lang.Get("{0}型", tagData.name);
            // The title box is resized to the text's preferred width plus 2, so the child sect
            // icon under it moves with the text length.
            _title.rectTransform.sizeDelta = new Vector2(_title.preferredWidth+2, _title.rectTransform.sizeDelta.y);
            _sectIcon.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(equipEnhance.hid);
            _desc.text = Lang.Get("{0}\n{1}", equipEnhance.desc, equipEnhance.desc_action);
            // With no special cost, the count text is blanked and the icon and frame are hidden.
            // The method returns before they are set up.
            if (_cost == null)
            {
                _haveNum.text = string.Empty;
                _icon.gameObject.SetActive(false);
                _qua.gameObject.SetActive(false);
                return;
            }
            _icon.gameObject.SetActive(true);
            _qua.gameObject.SetActive(true);
            _icon.sprite = Cfg.Item.GetItemIcon(_cost.id);
            _qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_cost.id));
            var bagCount = Singleton<BagInfo>.Instance.GetItemCount(_cost.id);
            // Colour level 3 is used when the bag holds enough and level 5 when it does not. For
            // example, 4 owned against a cost of 5 gives "4/5" with the count in the level-5
            // colour.
            var txtColorLv = bagCount >= _cost.count ? 3 : 5;
            _haveNum.text = string.Format("<color={0}>{1}</color>/{2}", _ColorConfig.GetQuaColorText(txtColorLv), bagCount, _cost.count);
        }
    }
}
