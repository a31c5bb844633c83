/*
 * Shows a tooltip card for one fission station device and fills the rows of its scrolling text
 * list. The panel constructor looks up every child widget once under the given transform and wires
 * the close, install, start and uninstall buttons. ShowCard stores a P_FissionStationBaseInfo,
 * picks shop or placed mode from isShop, and then calls SetDeviceType, SetTip and SetBg, which all
 * read that stored _info. Each list row is a _FissionStationCardTextItem whose Add methods set an
 * icon and text and then resize the row to fit the text. Each station action is given Hide, which
 * deactivates the card and turns the room tab's battle effects back on when that tab exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _FissionStationCardPanel
{
    /// <summary>
    /// Root of the card. All constructor lookups are relative to it, and ShowCard and Hide toggle
    /// its active state.
    /// </summary>
    private Transform _transform;

    private Image _imgType;

    private GameObject _objAction;

    private Image _iconChain;

    private Image _iconInstall;

    private Image _iconStart;

    private GameObject _objStar;

    private Text _txtName;

    private Text _txtCount;

    private Image[] _objStars;

    private Button _btnClose;

    private Button _btnInstall;

    private Button _btnStart;

    private Button _btnUninstall;

    private GameObject _objTip;

    private Text _tipTitle;

    private Text _tipDesc;

    private JDText _textLockTips;

    private RectTransform _rectImageType;

    private Image _imgBg;

    private Image _imgParticleBg;

    private Image _imgDeviceTypeBg;

    private Outline _outlineName;

    private Outline _outlineParticle;

    private ListView _listFunc;

    /// <summary>
    /// Cost of the shown device from the shop config. ShowCard sets it, and the install handler
    /// reads it.
    /// </summary>
    private int _price;

    /// <summary>
    /// Device currently displayed. It stays null until the first ShowCard, so the button handlers
    /// and the Set helpers depend on ShowCard having run.
    /// </summary>
    private P_FissionStationBaseInfo _info;

    /// <summary>
    /// Dimmed white with about 16% alpha, used for star slots above the device's star level.
    /// </summary>
    private Color _colStarDsp = new Color(1f, 1f, 1f, 0.16470589f);

    /// <summary>
    /// Particle count colour when the count is above base but below max; _colFull is used once the
    /// count reaches max.
    /// </summary>
    private Color _colUp = new Color(0.2f, 1f, 0.6f);

    private Color _colFull = new Color(1f, 0.8f, 0f);

    /// <summary>
    /// Particle text outline colour for normal devices; _colorOutlineEnhance replaces it for
    /// enhanced ones in SetBg.
    /// </summary>
    private Color _colorOutlineNormal = new Color(0f, 0.165f, 0.31f, 0.5f);

    private Color _colorOutlineEnhance = new Color(0.56f, 0.267f, 0f, 0.5f);

    public _FissionStationCardPanel(Transform tans)
    {
        _transform = tans;
        _imgBg = _transform.Find<Image>("Card/ImageBg");
        _imgParticleBg = _transform.Find<Image>("Card/ParticleBg");
        _outlineName = _transform.Find<Outline>("Card/TextName");
        _outlineParticle = _transform.Find<Outline>("Card/TextCount");
        _imgDeviceTypeBg = _transform.Find<Image>("Card/ImageAction");
        _imgType = _transform.Find<Image>("Card/ImageType");
        _objAction = _transform.Find("Card/ImageAction").gameObject;
        _iconChain = _transform.Find<Image>("Card/ImageAction/ImageChain");
        _iconInstall = _transform.Find<Image>("Card/ImageAction/ImageInstall");
        _iconStart = _transform.Find<Image>("Card/ImageAction/ImageStart");
        _txtName = _transform.Find<JDText>("Card/TextName");
        _txtCount = _transform.Find<JDText>("Card/TextCount");
        _btnClose = _transform.Find<Button>("ImageBg");
        _btnInstall = _transform.Find<Button>("Image/ButtonInstall");
        _btnStart = _transform.Find<Button>("Image/ButtonStart");
        _btnUninstall = _transform.Find<Button>("Image/ButtonUninstall");
        _rectImageType = _transform.Find<RectTransform>("Card/ImageType");
        _objStar = _transform.Find("Card/Star").gameObject;
        // Fixed six star slots; ShowCard lights the first starLv of them.
        _objStars = new Image[6]
        {
            _transform.Find<Image>("Card/Star/Image1"),
            _transform.Find<Image>("Card/Star/Image2"),
            _transform.Find<Image>("Card/Star/Image3"),
            _transform.Find<Image>("Card/Star/Image4"),
            _transform.Find<Image>("Card/Star/Image5"),
            _transform.Find<Image>("Card/Star/Image6")
        };
        _objTip = _transform.Find("Tip").gameObject;
        _tipTitle = _transform.Find<JDText>("Tip/Tips1/Text_title");
        _tipDesc = _transform.Find<JDText>("Tip/Tips1/Text_desc");
        _textLockTips = _transform.Find<JDText>("Image/TextLock");
        _listFunc = ListView.Create<_FissionStationCardTextItem>(_transform.Find("Scroll View"));
        _btnClose.onClick.AddListener(Hide);
        _btnInstall.onClick.AddListener(() =>
        {
            // Install is refused only when the bag count of item 70010 is below _price. An equal
            // amount passes because the difference is zero: holding 5 with a price of 5 allows the
            // install.
            if (Singleton<BagInfo>.Instance.GetItemCount(70010) - _price < 0)
            {
                MessageManager.Show(Lang.Get("空间币不足"));
            }
            else
            {
                Singleton<FissionSpaceStationInfo>.Instance.Install(_info.deviceId, Hide);
            }
        });
        // Start is keyed by _info.id, install by _info.deviceId, and uninstall is given the whole
        // info object.
        _btnStart.onClick.AddListener(delegate
        {
            Singleton<FissionSpaceStationInfo>.Instance.Start(_info.id, Hide);
        });
        _btnUninstall.onClick.AddListener(delegate
        {
            int opcode = 56;
            // While prompt 56 is on, uninstall waits for a confirmation dialog. The dialog's
            // setPrompt value is written back to prompt 56, and that value decides whether the
            // dialog appears on later uninstalls.
            if (Singleton<PromptInfo>.Instance.GetValue(opcode))
            {
                _AlertYesNoWithPrompt alert = _AlertWithPrompt.YesNo(Lang.Get("是否确认拆除该装置？"), onlyYes: true);
                alert.SetYesCallbackWithPrompt(delegate
                {
                    Singleton<PromptInfo>.Instance.SetPrompt(opcode, alert.setPrompt);
                    Singleton<FissionSpaceStationInfo>.Instance.Uninstall(_info, Hide);
                    alert.Close();
                });
            }
            else
            {
                Singleton<FissionSpaceStationInfo>.Instance.Uninstall(_info, Hide);
            }
        });
    }

    /// <summary>
    /// Shop entries are shown as passed in, while placed devices are replaced by GetLatestData for
    /// the same id. showAsItem only matters in shop mode, where it hides both the install button
    /// and the lock text.
    /// </summary>
    public void ShowCard(P_FissionStationBaseInfo info, bool showAsItem = false)
    {
        _info = (info.isShop ? info : Singleton<FissionSpaceStationInfo>.Instance.GetLatestData(info.id));
        cfg_fission_shop data = Cfg.FissionShop.GetData(_info.deviceId);
        // The config row is kept for start_desc further down.
        _price = data.cost;
        _transform.gameObject.SetActive(value: true);
        _objStar.SetActive(_info.isShop);
        _imgType.gameObject.SetActive(_info.type > 0);
        if (_info.type > 0)
        {
            _imgType.sprite = Cfg.FissionShop.GetTypeIcon(_info.type);
            // Type 10 gets a square 36x36 icon; every other positive type gets 36x24.
            _rectImageType.sizeDelta = ((_info.type == 10) ? new Vector2(36f, 36f) : new Vector2(36f, 24f));
        }
        if (!_info.isShop)
        {
            // For a placed device, exactly one of start and uninstall is visible, depending on
            // canStart.
            _btnStart.gameObject.SetActive(_info.canStart);
            _btnUninstall.gameObject.SetActive(!_info.canStart);
            _btnInstall.gameObject.SetActive(value: false);
            _textLockTips.gameObject.SetActive(value: false);
        }
        else
        {
            _btnStart.gameObject.SetActive(value: false);
            _btnUninstall.gameObject.SetActive(value: false);
            int shopLevel = Singleton<FissionSpaceStationInfo>.Instance.FissionStationInfo.shop_info.shop_level;
            int installLimitShopLv = Cfg.FissionShop.GetInstalLimitShopLv(_info.deviceId);
            // Install needs both the shop level requirement and at least one owned item, and the
            // lock text shows in exactly the other cases. The level message wins over the count
            // message: shop level 2 with a limit of 3 shows the level text even when items are
            // owned.
            bool isShopLevelMet = shopLevel >= installLimitShopLv;
            int itemCount = Singleton<FissionSpaceStationInfo>.Instance.GetItemCount(_info.deviceId);
            _btnInstall.gameObject.SetActive(!showAsItem && isShopLevelMet && itemCount > 0);
            _textLockTips.gameObject.SetActive(!showAsItem && (!isShopLevelMet || itemCount <= 0));
            if (!isShopLevelMet)
            {
                _textLockTips.text = Lang.Get("安装室 Lv.{0}可安装", installLimitShopLv);
            }
            else if (itemCount <= 0)
            {
                _textLockTips.text = Lang.Get("装置数量不足");
            }
        }
        // The list is cleared first so rows from a previous ShowCard do not pile up.
        _listFunc.Clear();
        _txtName.text = _info.name;
        _txtCount.text = _info.particle.ToString();
        // Full is checked before base. With base 10 and max 30, a count of 30 shows the full
        // message, 10 shows white, and 20 shows the up colour with a highlighted count.
        if (_info.particle >= _info.maxParticle)
        {
            _txtCount.color = _colFull;
            string particleDesc = Lang.Get("<Color=#ffff99>本装置裂变粒子已累积到上限</Color>");
            _listFunc.AddItem<_FissionStationCardTextItem>().AddParticleDesc(particleDesc);
        }
        else if (_info.particle <= _info.baseParticle)
        {
            string particleDesc = Lang.Get("<Color=#00ffcc>裂变粒子：</Color><Color={2}>{0}</Color>/<Color=#ffff99>{1}</Color>", _info.particle, _info.maxParticle, "#ffffff");
            _listFunc.AddItem<_FissionStationCardTextItem>().AddParticleDesc(particleDesc);
            _txtCount.color = Color.white;
        }
        else
        {
            string particleDesc = Lang.Get("<Color=#00ffcc>裂变粒子：</Color><Color={2}>{0}</Color>/<Color=#ffff99>{1}</Color>", _info.particle, _info.maxParticle, "#00ffcc");
            _listFunc.AddItem<_FissionStationCardTextItem>().AddParticleDesc(particleDesc);
            _txtCount.color = _colUp;
        }
        // One function row is added per action, in list order.
        for (int i = 0; i < _info.Actions.Count; i++)
        {
            P_FissionStationActions p_FissionStationActions = _info.Actions[i];
            _listFunc.AddItem<_FissionStationCardTextItem>().AddFunc(p_FissionStationActions.action);
        }
        // start_condition_count is comma-separated: condition type, then target, then current.
        // Progress is appended only when the config allows that type and there are at least three
        // fields. For example, "4,10,3" appends "(3/10)", red when the device cannot start and
        // green when it can. Each int.Parse throws on a non-numeric field.
        if (!string.IsNullOrEmpty(_info.start_condition_count))
        {
            string content = "";
            string[] conditionFields = _info.start_condition_count.Split(',');
            int conditionType = int.Parse(conditionFields[0]);
            if (Cfg.FissionShop.IsShowStartConditionProcess(conditionType) && conditionFields.Length > 2)
            {
                int target = int.Parse(conditionFields[1]);
                int current = int.Parse(conditionFields[2]);
                content = ((!_info.canStart) ? Lang.Get("(<Color={2}>{0}</Color>/{1})", current, target, "#FF0000") : Lang.Get("(<Color={2}>{0}</Color>/{1})", current, target, "#00FF00"));
            }
            _listFunc.AddItem<_FissionStationCardTextItem>().AddStartCondition(data.start_desc + content);
        }
        else
        {
            _listFunc.AddItem<_FissionStationCardTextItem>().AddStartCondition(data.start_desc);
        }
        // These helpers read _info and must follow its assignment above.
        SetDeviceType();
        SetTip();
        SetBg();
        for (int j = 0; j < _objStars.Length; j++)
        {
            // With starLv 3, slots 0 to 2 are white and 3 to 5 are dimmed.
            _objStars[j].color = ((j < _info.starLv) ? Color.white : _colStarDsp);
        }
    }

    /// <summary>
    /// deviceType 1, 2 or 3 shows the start, install or chain icon. Any other value hides the whole
    /// action holder. Only the visible icon gets a sprite, either the normal or the enhanced
    /// variant from the open _D_FissionStation dialog.
    /// </summary>
    public void SetDeviceType()
    {
        int deviceType = _info.deviceType;
        _objAction.SetActive(deviceType >= 1 && deviceType <= 3);
        _iconStart.gameObject.SetActive(deviceType == 1);
        _iconInstall.gameObject.SetActive(deviceType == 2);
        _iconChain.gameObject.SetActive(deviceType == 3);
        bool isEnhanced = Cfg.FissionShop.IsDeviceEnhance(_info.deviceId);
        _D_FissionStation instanceOfDialog = DialogManager.GetInstanceOfDialog<_D_FissionStation>();
        if (_iconStart.gameObject.activeSelf)
        {
            _iconStart.sprite = ((!isEnhanced) ? instanceOfDialog.GetUiSprite("CardTipsActionStart") : instanceOfDialog.GetUiSprite("CardTipsActionStartEnhance"));
        }
        if (_iconInstall.gameObject.activeSelf)
        {
            _iconInstall.sprite = ((!isEnhanced) ? instanceOfDialog.GetUiSprite("CardTipsActionInstall") : instanceOfDialog.GetUiSprite("CardTipsActionInstallEnhance"));
        }
        if (_iconChain.gameObject.activeSelf)
        {
            _iconChain.sprite = ((!isEnhanced) ? instanceOfDialog.GetUiSprite("CardTipsActionChain") : instanceOfDialog.GetUiSprite("CardTipsActionChainEnhance"));
        }
    }

    /// <summary>
    /// Fills the tip box from the captain skill tip of the first action whose config type is 5. It
    /// returns at that match, so later matches are ignored, and it hides the box when no action
    /// matches.
    /// </summary>
    private void SetTip()
    {
        for (int i = 0; i < _info.Actions.Count; i++)
        {
            int action = _info.Actions[i].action;
            if (Cfg.FissionShop.GetActionType(action) == 5)
            {
                int actionActionTip = Cfg.FissionShop.GetActionActionTip(action);
                cfg_skill_tips skillTipData = Cfg.Captain.GetSkillTipData(actionActionTip);
                _objTip.SetActive(value: true);
                _tipTitle.text = skillTipData.name;
                _tipDesc.text = skillTipData.desc;
                return;
            }
        }
        _objTip.SetActive(value: false);
    }

    /// <summary>
    /// Switches the three background sprites between their normal and enhanced variants. The name
    /// outline is enabled only for enhanced devices, and the particle outline changes colour.
    /// </summary>
    private void SetBg()
    {
        _D_FissionStation instanceOfDialog = DialogManager.GetInstanceOfDialog<_D_FissionStation>();
        bool isEnhanced = Cfg.FissionShop.IsDeviceEnhance(_info.deviceId);
        _imgBg.sprite = ((!isEnhanced) ? instanceOfDialog.GetUiSprite("CardTipsBg") : instanceOfDialog.GetUiSprite("CardTipsBgEnhance"));
        _imgParticleBg.sprite = ((!isEnhanced) ? instanceOfDialog.GetUiSprite("CardTipsParticleBg") : instanceOfDialog.GetUiSprite("CardTipsParticleBgEnhance"));
        _imgDeviceTypeBg.sprite = ((!isEnhanced) ? instanceOfDialog.GetUiSprite("CardTipsTypeBg") : instanceOfDialog.GetUiSprite("CardTipsTypeBgEnhance"));
        _outlineName.enabled = isEnhanced;
        _outlineParticle.effectColor = (isEnhanced ? _colorOutlineEnhance : _colorOutlineNormal);
    }

    /// <summary>
    /// Used by the close button and passed to the install, start and uninstall calls. The
    /// battle-effect step is skipped when the dialog's Tab1 is null.
    /// </summary>
    public void Hide()
    {
        _transform.gameObject.SetActive(value: false);
        _FissionStationRoom tab = _D_FissionStation.Instance.Tab1;
        if (!(tab == null))
        {
            tab.SetItemsBattleEffect(true);
        }
    }
}
/// <summary>
/// One row of the card's text list, with an icon and a text whose height sets the row height.
/// </summary>
public class _FissionStationCardTextItem : ListItem
{
    private Text _txtDesc;

    private Image _imgIcon;

    private RectTransform _rectTextDesc;

    private RectTransform _rectBack;

    public override void OnCreate()
    {
        _txtDesc = transform.Find<JDText>("Text");
        _imgIcon = transform.Find<Image>("Image");
        _rectTextDesc = transform.Find<RectTransform>("Text");
        _rectBack = transform.Find<RectTransform>("");
    }

    public void AddParticleDesc(string str)
    {
        // Particle rows use action-type sprite 10, start-condition rows use 0, and function rows
        // use their configured action type.
        _imgIcon.sprite = Cfg.FissionShop.GetActionTypeSpr(10);
        _txtDesc.text = str;
        SetLayout();
    }

    public void AddStartCondition(string str)
    {
        _imgIcon.sprite = Cfg.FissionShop.GetActionTypeSpr(0);
        _txtDesc.text = str;
        SetLayout();
    }

    public void AddFunc(int id)
    {
        _imgIcon.enabled = true;
        _txtDesc.text = Cfg.FissionShop.GetActionDescStr(id);
        int actionType = Cfg.FissionShop.GetActionType(id);
        _imgIcon.sprite = Cfg.FissionShop.GetActionTypeSpr(actionType);
        SetLayout();
    }

    /// <summary>
    /// Sets both the text rect and the row rect to the text's preferred height while keeping their
    /// widths. Each Add method calls it after assigning the text so the height matches the new
    /// content.
    /// </summary>
    private void SetLayout()
    {
        _rectTextDesc.sizeDelta = new Vector2(_rectTextDesc.sizeDelta.x, _txtDesc.preferredHeight);
        _rectBack.sizeDelta = new Vector2(_rectBack.sizeDelta.x, _txtDesc.preferredHeight);
    }
}
