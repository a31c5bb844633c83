/*
 * Draws one fleet slot from a ShareFleet record as a card that shows one of three panels at a
 * time: ship, captain or radar. Awake caches the child widgets by path and wires every button to
 * one of three select handlers. Refresh stores the record and redraws whichever panel
 * _mianSelectType names. A handler switches panels only when that part of the slot is filled, and
 * then redraws from the stored record. Hide swaps all three panels for the empty placeholder, and
 * the next Refresh brings them back.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
///     舰队单个槽位
/// </summary>
public class ShareFleetItem : JDBehaviour
{
    /// <summary>
    /// Panel that Refresh draws. It starts on Ship and is kept across Refresh calls, so a new
    /// record appears on whichever panel was last chosen.
    /// </summary>
    private ChipConfigMainType _mianSelectType = ChipConfigMainType.Ship; //当前舰船 船位卡牌 雷达切换
    private GameObject _objShip;

    // 舰长
    private GameObject _objCaptain;


    // 舰船雷达
    private GameObject _objRadar;

    private Button _btnSelectShip;
    private Button _btnAddShip;
    private JDText _textShipName;
    private Button _btnSubCaptain1;
    private Button _btnSubRadar1;
    private Image _imageShipIcon;
    private Image _imageShipQua;
    private Image _imgShipType; //舰船类型

    private Button _btnSelectCaptain;
    private Button _btnAddCaptain;
    private GameObject _objCaptainDontHave; //舰队默认界面展示  是否拥有该精英
    private JDText _textCaptainName;
    private Button _btnSubShip1;
    private Button _btnSubRadar2;
    private Image _imageCaptainIcon;
    private Image _imageCaptainQua;

    private Button _btnSelectRadar;
    private Button _btnAddRadar;
    private JDText _textRadarName;
    private Button _btnSubShip2;
    private Button _btnSubCaptain2;
    private Image _imageRadarIcon;
    private Image _imageRadarQua;

    //空槽位
    private GameObject _objEmpty;
    /// <summary>
    /// Record from the last Refresh. The select handlers read it, so Refresh must run before any of
    /// the wired buttons can be clicked.
    /// </summary>
    private ShareFleet _slotInfo;
    /// <summary>
    /// Fallback sub-button icons for parts whose id is zero or below. Awake sets all three to the
    /// same sprite.
    /// </summary>
    private Sprite _spriteDefaultSubShip;
    private Sprite _spriteDefaultSubCaptain;
    private Sprite _spriteDefaultSubRadar;

    //主界面锁定
    private bool _isLock;

    // 舰船雷达切换题 索引
    private int _matchIndex = 0;

    private Dictionary<int, int> _matchDic;

    public override void Awake()
    {
        _objShip = transform.Find<GameObject>("Ship");
        _imageShipIcon = transform.Find<Image>("Ship/Icon/Img_icon");
        _imageShipQua = transform.Find<Image>("Ship/Icon/Img_bg");
        _imgShipType = transform.Find<Image>("Ship/Icon/ImageType");
        _btnSelectShip = transform.Find<Button>("Ship/Icon");
        _btnAddShip = transform.Find<Button>("Ship/Free");
        _textShipName = transform.Find<JDText>("Ship/TextName");
        _btnSubCaptain1 = transform.Find<Button>("Ship/ImageCaptain");
        _btnSubRadar1 = transform.Find<Button>("Ship/ImageRadar");

        _objCaptain = transform.Find<GameObject>("Captain");
        _imageCaptainIcon = transform.Find<Image>("Captain/Icon/ImageHead");
        _imageCaptainQua = transform.Find<Image>("Captain/Icon/ImageQua");
        _btnSelectCaptain = transform.Find<Button>("Captain/Icon");
        _btnAddCaptain = transform.Find<Button>("Captain/Free");
        _objCaptainDontHave = transform.Find<GameObject>("Captain/Icon/ImageHave");
        _textCaptainName = transform.Find<JDText>("Captain/Icon/TextName");
        _btnSubShip1 = transform.Find<Button>("Captain/ImageShipType");
        _btnSubRadar2 = transform.Find<Button>("Captain/ImageRadar");

        _objRadar = transform.Find<GameObject>("Radar");
        _imageRadarIcon = transform.Find<Image>("Radar/Icon/Img_icon");
        _imageRadarQua = transform.Find<Image>("Radar/Icon/Img_qua");
        _btnSelectRadar = transform.Find<Button>("Radar/Icon");
        _btnAddRadar = transform.Find<Button>("Radar/Free");
        _textRadarName = transform.Find<JDText>("Radar/TextName");
        _btnSubShip2 = transform.Find<Button>("Radar/ImageShipType");
        _btnSubCaptain2 = transform.Find<Button>("Radar/ImageCaptain");

        _objEmpty = transform.Find<GameObject>("Empty");
        // The sprite is read before any refresh assigns icons to this button, so it is the
        // prefab's own placeholder, and it is reused for all three defaults.
        var spriteDefaultSubShip = _btnSubCaptain1.GetComponent<Image>().sprite;

        _spriteDefaultSubShip = spriteDefaultSubShip;
        _spriteDefaultSubCaptain = spriteDefaultSubShip;
        _spriteDefaultSubRadar = spriteDefaultSubShip;

        InitButton();
    }

    /// <summary>
    /// Each panel's main buttons and the small sub-buttons on the other two panels lead to the same
    /// three handlers, so any panel can switch to either of the others. A main or Free button on
    /// the panel already shown calls its own type's handler, which returns without any change.
    /// </summary>
    private void InitButton()
    {
        _btnAddShip.onClick.AddListener(SelectShip);
        _btnSelectShip.onClick.AddListener(SelectShip);
        _btnAddCaptain.onClick.AddListener(SelectCaptain);
        _btnSelectCaptain.onClick.AddListener(SelectCaptain);
        _btnAddRadar.onClick.AddListener(SelectRadar);
        _btnSelectRadar.onClick.AddListener(SelectRadar);
        _btnSubCaptain1.onClick.AddListener(SelectCaptain);
        _btnSubCaptain2.onClick.AddListener(SelectCaptain);
        _btnSubShip1.onClick.AddListener(SelectShip);
        _btnSubShip2.onClick.AddListener(SelectShip);
        _btnSubRadar1.onClick.AddListener(SelectRadar);
        _btnSubRadar2.onClick.AddListener(SelectRadar);
    }

    /// <summary>
    /// An unfilled part cannot be opened: with ship_id of 0 or less the view stays as it is.
    /// </summary>
    private void SelectShip()
    {
        if (_slotInfo.ship_id <= 0)
        {
            return;
        }

        ChangeCardMainType(ChipConfigMainType.Ship);
    }

    private void SelectCaptain()
    {
        if (_slotInfo.captain_id <= 0)
        {
            return;
        }

        ChangeCardMainType(ChipConfigMainType.Captain);
    }


    private void SelectRadar()
    {
        if (_slotInfo.radar_id <= 0)
        {
            return;
        }

        ChangeCardMainType(ChipConfigMainType.Radar);
    }

    /// <summary>
    /// Does nothing if the panel is already shown. Otherwise it stores the type and redraws from
    /// the record. Example: the ship panel is showing and captain_id is 5; a captain sub-button
    /// click passes the check in SelectCaptain and RefreshCaptain runs.
    /// </summary>
    private void ChangeCardMainType(ChipConfigMainType mainType)
    {
        if (_mianSelectType == mainType)
        {
            return;
        }

        _mianSelectType = mainType;
        Refresh(_slotInfo);
    }

    //刷新 主信息
    public void Refresh(ShareFleet slot)
    {
        gameObject.SetActive(true);
        _isLock = false;
        _slotInfo = slot;
        switch (_mianSelectType)
        {
            case ChipConfigMainType.Ship:
                RefreshShip();
                break;
            case ChipConfigMainType.Captain:
                RefreshCaptain();
                break;
            case ChipConfigMainType.Radar:
                RefreshRadar();
                break;
        }
    }

    /// <summary>
    /// Shows only the captain panel. When filled, the big photo uses variant 0, while the small
    /// captain buttons on the other panels use variant 1.
    /// </summary>
    private void RefreshCaptain()
    {
        _objCaptain.SetActive(true);
        _objShip.SetActive(false);
        _objRadar.SetActive(false);
        _objEmpty.SetActive(false);
        if (_slotInfo.captain_id > 0)
        {
            _btnAddCaptain.gameObject.SetActive(false);
            _btnSelectCaptain.gameObject.SetActive(true);
            _textCaptainName.gameObject.SetActive(true);
            _imageCaptainIcon.sprite = Cfg.Captain.GetCaptainPhoto(_slotInfo.captain_id, 0);
            // Captain quality is offset by one before the colour lookup, so captain_qua 2 takes
            // colour 3. Ship quality is passed unchanged.
            var color = _ColorConfig.GetQuaColorHSV(_slotInfo.captain_qua + 1);
            _imageCaptainQua.color = color;
            _textCaptainName.color = color;
            var name = Cfg.Captain.GetCaptainName(_slotInfo.captain_id);
            _textCaptainName.text = Lang.Get("Lv.{0} {1}", _slotInfo.captain_lv, name);
            _objCaptainDontHave.SetActive(false);
        }
        else
        {
            _btnAddCaptain.gameObject.SetActive(true);
            _btnSelectCaptain.gameObject.SetActive(false);
            _textCaptainName.gameObject.SetActive(false);
        }

        // The sub-icons are recomputed on every refresh, even when the captain slot is empty, so a
        // cleared part falls back to the default sprite.
        _btnSubShip1.image.sprite = _slotInfo.ship_id <= 0
            ? _spriteDefaultSubShip
            : Cfg.Ship.GetShipIcon(_slotInfo.ship_id);
        _btnSubRadar2.image.sprite = _slotInfo.radar_id <= 0
            ? _spriteDefaultSubRadar
            : Cfg.Radar.GetIcon2(_slotInfo.radar_id);

        // The radar sub-button is shown only while building id 11 is reported active. The radar
        // panel's own sub-buttons have no such check.
        var isRadarActive = Uinfo.Instance.Building.IsBuildingActive(11);
        _btnSubRadar2.gameObject.SetActive(isRadarActive);
    }

    private void RefreshShip()
    {
        _objCaptain.SetActive(false);
        _objShip.SetActive(true);
        _objRadar.SetActive(false);
        _objEmpty.SetActive(false);

        // A filled ship hides the Free button and shows the icon, the name, the quality colour and
        // the type icon. An empty ship shows only Free.
        if (_slotInfo.ship_id > 0)
        {
            _btnAddShip.gameObject.SetActive(false);
            _btnSelectShip.gameObject.SetActive(true);
            _textShipName.gameObject.SetActive(true);
            _imageShipIcon.sprite = Cfg.Ship.GetShipIcon(_slotInfo.ship_id);
            var color = _ColorConfig.GetQuaColorHSV(_slotInfo.ship_qua);
            _imageShipQua.color = color;
            _textShipName.color = color;
            // The type icon comes from the ship type derived from ship_id, not from any field of
            // the record.
            _imgShipType.sprite = Cfg.Ship.GetShipTypeIcon(Cfg.Ship.GetShipType(_slotInfo.ship_id), true);
            var name = Cfg.Ship.GetShipName(_slotInfo.ship_id);
            _textShipName.text = Lang.Get("Lv.{0} {1}", _slotInfo.ship_lv, name);
        }
        else
        {
            _btnAddShip.gameObject.SetActive(true);
            _btnSelectShip.gameObject.SetActive(false);
            _textShipName.gameObject.SetActive(false);
        }

        _btnSubCaptain1.image.sprite = _slotInfo.captain_id <= 0
            ? _spriteDefaultSubCaptain
            : Cfg.Captain.GetCaptainPhoto(_slotInfo.captain_id, 1);
        _btnSubRadar1.image.sprite = _slotInfo.radar_id <= 0
            ? _spriteDefaultSubRadar
            : Cfg.Radar.GetIcon2(_slotInfo.radar_id);
        var isRadarActive = Uinfo.Instance.Building.IsBuildingActive(11);
        _btnSubRadar1.gameObject.SetActive(isRadarActive);
    }

    /// <summary>
    /// Quality comes from the radar config rather than the record. The colour reaches the name
    /// through a rich-text tag, not through the text's colour property.
    /// </summary>
    private void RefreshRadar()
    {
        _objCaptain.SetActive(false);
        _objShip.SetActive(false);
        _objRadar.SetActive(true);
        _objEmpty.SetActive(false);

        if (_slotInfo.radar_id > 0)
        {
            _btnAddRadar.gameObject.SetActive(false);
            _btnSelectRadar.gameObject.SetActive(true);
            _textRadarName.gameObject.SetActive(true);
            _imageRadarIcon.sprite = Cfg.Radar.GetIcon(_slotInfo.radar_id);
            var qual = Cfg.Radar.GetQuailty(_slotInfo.radar_id);
            _imageRadarQua.color = _ColorConfig.GetQuaColorHSV(qual);
            _objCaptainDontHave.SetActive(false);

            string skillText1 = "";
            string skillText2 = "";

            // radar_skills holds comma-separated attribute ids, for example "101,205". int.Parse
            // throws on an empty or non-numeric entry, such as one left by a trailing comma.
            if (!string.IsNullOrEmpty(_slotInfo.radar_skills))
            {
                string[] skillIdStrings = _slotInfo.radar_skills.Split(',');
                foreach (var skill in skillIdStrings)
                {
                    int skillId = int.Parse(skill);
                    cfg_radar_attribute skillCfg = Cfg.RadarAttribute.GetDataById(skillId);
                    // Each skill of type 3 or 4 overwrites the earlier text of its type, so at
                    // most one line per type is shown. Other types add nothing.
                    if (skillCfg.type == 3) // 勇猛属性
                    {
                        skillText1 = "\n" + Cfg.RadarAttribute.GetName(skillId);
                    }

                    if (skillCfg.type == 4) // 卓越属性
                    {
                        skillText2 = "\n" + Cfg.RadarAttribute.GetName(skillId);
                    }
                }
            }
            // {3} is the colour and {0} the radar name. {1} and {2} are each empty or a newline
            // plus a skill name. Example: a type 3 skill "A" and no type 4 give
            // "<Color=c>Name</Color>\nA".
            _textRadarName.text = string.Format("<Color={3}>{0}</Color>{1}{2}",
                Cfg.Radar.GetName(_slotInfo.radar_id),
                skillText1,
                skillText2,
                _ColorConfig.GetQuaColorText(qual));
        }
        else
        {
            _btnAddRadar.gameObject.SetActive(true);
            _btnSelectRadar.gameObject.SetActive(false);
            _textRadarName.gameObject.SetActive(false);
        }

        // The sub-icons on the radar panel follow the same rule: the default sprite when the id is
        // zero or below, otherwise the configured icon.
        _btnSubCaptain2.image.sprite = _slotInfo.captain_id <= 0
            ? _spriteDefaultSubCaptain
            : Cfg.Captain.GetCaptainPhoto(_slotInfo.captain_id, 1);
        _btnSubShip2.image.sprite = _slotInfo.ship_id <= 0
            ? _spriteDefaultSubShip
            : Cfg.Ship.GetShipIcon(_slotInfo.ship_id);
    }

    
    /// <summary>
    ///     第四个槽位 隐藏显示
    /// </summary>
    public void Hide()
    {
        _isLock = true;
        _objCaptain.SetActive(false);
        _objShip.SetActive(false);
        _objRadar.SetActive(false);
        _objEmpty.SetActive(true);
    }
}
