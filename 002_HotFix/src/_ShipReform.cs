/*
 * Drives a ship upgrade panel with five stage tiles. OnShow loads the ship's record, redraws the
 * tiles and clicks the tile for the next stage; every tile click then routes through
 * OnClickOneModule, which redraws attributes, needed parts, the exclusive-skill block, and either
 * the reform controls or the countdown view. The ship record, the selected stage, an on-screen
 * flag and a countdown-mode flag are shared, and the event listeners and the per-second timer
 * check them before touching the view. UpgradeModule draws a single tile and reports its stage
 * number back, and ExclusiveSkill shows what the next star level adds to a unique ship's captain
 * skill. OnClose must run when the panel hides so that later OnShow calls redraw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _ShipReform
{
    /// <summary>
    /// Server record of the shown ship: star_lv counts finished stages, and disable_update_star ==
    /// 1 marks every stage as done. It is re-fetched in OnShow and in the reform callback.
    /// </summary>
    private P_ShipInfo _shipInfo;
    private Transform transform;

    private bool _onCreated;

    private Button _helpBtn;
    private int _shipId;
    private UpgradeModule[] _upgradeModules;
    private Text _shipName;
    private Text _shipType;
    private Image _imgShipType;
    private Text _textProperty;
    private Button _btnReform;
    private Button _btnReformDone;
    private Text _reformTime;
    private GameObject _reformTip;
    
    private ExclusiveSkill _exclusiveSkill;
    private Image _partsIcon;
    private Image _partsIcon2;
    private Text _partsText;
    private Text _partsText2;
    private Text _partsName;
    private Text _partsName2;
    private Button _btnGetPart;
    private Button _btnGetPart2;
    
    /// <summary>
    /// Stage number 1..5 of the selected tile, or 0 after OnClose. OnClickOneModule ignores a click
    /// on the stage already selected, so this must differ from the clicked stage for a redraw to
    /// happen.
    /// </summary>
    private int _selectModuleId;
    /// <summary>
    /// Set by OnShow and cleared by OnClose; the event listeners do nothing while it is false.
    /// </summary>
    private bool _isShowing;
    private GameObject _countDown;
    private GameObject _partsObj;
    private GameObject _partsObj2;
    private Image _partsQua;
    private Image _partsQua2;
    private Text _textCountDown;
    private Button _btnSpeedUp;
    /// <summary>
    /// True while the countdown view replaces the parts and reform controls. It gates
    /// RefreshCountDown and the parts redraw on bag changes.
    /// </summary>
    private bool _showCountDown;
    /// <summary>
    /// Set by RefreshExclusiveSkill and read by RefreshTheNeedParts to choose which of the two
    /// parts slots to fill.
    /// </summary>
    private bool _needShowExclusiveSkill;
    private GameObject _exchangeCommonParts1Tip;
    private GameObject _exchangeCommonParts2Tip;

    /// <summary>
    /// Highlight on the confirm-done button: an effect already on that transform is reused,
    /// otherwise a new one is created.
    /// </summary>
    private RectBarBtnEffect _effect;

    public _ShipReform(Transform trans)
    {
        transform = trans;
        OnCreated();
    }

    private void OnCreated()
    {
        _onCreated = true;

        _helpBtn = transform.FindButton("Ship/HelpButton");
        // One tile per stage: index i holds stage i + 1, so a stage number maps to
        // _upgradeModules[stage - 1].
        _upgradeModules = new UpgradeModule[]
        {
            new UpgradeModule(transform.Find("Mid/01")), 
            new UpgradeModule(transform.Find("Mid/02")), 
            new UpgradeModule(transform.Find("Mid/03")), 
            new UpgradeModule(transform.Find("Mid/04")), 
            new UpgradeModule(transform.Find("Mid/05")), 
        };
        _shipName = transform.Find<Text>("Inf/TextName");
        _shipType = transform.FindText("Inf/TextType");
        _imgShipType = transform.FindImage("Inf/ImageType");
        _textProperty = transform.FindText("Inf/TextProperty");
        _btnReform = transform.FindButton("Inf2/BtnReform");
        _exclusiveSkill = new ExclusiveSkill(transform.Find("Inf2/ExclusiveSkill"));
        _partsIcon = transform.FindImage("Inf2/02/Icon/Image");
        _partsIcon2 = transform.FindImage("Inf2/Icon02/Icon/Image");
        _partsText = transform.FindText("Inf2/02/Num");
        _partsText2 = transform.FindText("Inf2/Icon02/Num");
        _btnGetPart = transform.FindButton("Inf2/02/GetParts");
        _btnGetPart2 = transform.FindButton("Inf2/Icon02/GetParts");
        _partsName = transform.FindText("Inf2/02/Text");
        _partsName2 = transform.FindText("Inf2/Icon02/Text");
        _reformTime = transform.FindText("Inf2/TextTime");
        _reformTip = transform.FindText("Inf2/TextTip").gameObject;
        _countDown = transform.Find("Inf2/TextCountDown").gameObject;
        _partsQua = transform.FindImage("Inf2/02/Icon/ImageQua");
        _partsQua2 = transform.FindImage("Inf2/Icon02/Icon/ImageQua");
        _textCountDown = transform.FindText("Inf2/TextCountDown/Text");
        _btnSpeedUp = transform.FindButton("Inf2/BtnSpeedUp");
        _partsObj = transform.Find("Inf2/02").gameObject;
        _partsObj2 = transform.Find("Inf2/Icon02").gameObject;
        _btnReformDone = transform.FindButton("Inf2/BtnReformDone");
        // The red-point markers are children of the two get-parts buttons.
        _exchangeCommonParts1Tip = _btnGetPart.transform.Find("RedPoint").gameObject;
        _exchangeCommonParts2Tip = _btnGetPart2.transform.Find("RedPoint").gameObject;
        _effect = EffectManager.FindEffect<RectBarBtnEffect>(_btnReformDone.transform, 1070)
                  ?? new RectBarBtnEffect(_btnReformDone.transform, 12, 1070);
        InitListener();
    }

    private void InitListener()
    {
        // A finished reform only swaps in the confirm button when the selected tile is the stage
        // being reformed (star_lv + 1); other selections keep their view until reselected.
        EventCenter.Instance.ShipReformDone.AddListener((shipId) =>
        {
            if (!_isShowing || shipId != _shipId)
                return;
            if (_selectModuleId == _shipInfo.star_lv + 1)
            {
                _countDown.SetActive(false);
                _btnSpeedUp.gameObject.SetActive(false);
                _btnReformDone.gameObject.SetActive(true);
                _effect.ShowEffect();
            }
        });
        EventCenter.Instance.ShipReformProgressUpdate.AddListener((shipId) =>
        {
            if (!_isShowing || shipId != _shipId)
                return;
            OnClickOneModule(_selectModuleId);
        });
        EventCenter.Instance.UpdatePlayerShipParts.AddListener((itemId, itemCount) =>
        {
            if (!_isShowing)
                return;
            // Parts counts change outside this screen, so the needed parts (unless the countdown
            // view hides them) and red points are redrawn for whatever stage is selected.
            if (!_showCountDown)
                RefreshTheNeedParts(_selectModuleId);
            RefreshGetPartsBtnRedPoint();
        });

        _helpBtn.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ShipPropertyTip>().OnShow(_shipId);
            Game.Instance.AudioManager.PlaySound(AudioType.SFX,9);
        });

        _btnReform.onClick.AddListener(() =>
        {
            // Parts are checked locally first, and the reform request is sent only when the bag
            // holds enough common parts for the selected stage.
            if (!CheckNeedPartsEnough())
            {
                MessageManager.Show(Lang.Get("所需零件不足"));
                return;
            }
            // After the server accepts, the record is reloaded, the first parts label is rewritten
            // with the owned and needed counts (green when enough, red otherwise), and the
            // countdown view replaces the reform controls.
            Singleton<ShipYardInfo>.Instance.ReformShip(_shipId, () =>
            {
                _shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
                var commonPartsId = Cfg.Ship.GetPlayerShipData(_shipId).itemid;
                var playerHavePartsCount = Singleton<BagInfo>.Instance.GetItemCount(commonPartsId);
                var needCommonPartsCount = Cfg.Ship.GetNextLvPickNum(_shipId, _shipInfo.star_lv);
                var numColor = playerHavePartsCount >= needCommonPartsCount ? "#008000ff" : "#ff0000ff";
                _partsText.text = Lang.Get("消耗零件") + "\n" + GLobal.NumFormat(playerHavePartsCount)
                                                    + "/<color=" + numColor + ">"
                                                    + GLobal.NumFormat(needCommonPartsCount) + "</color>";
                ShowReformCountDown();
            });
        });
        // Both get-parts buttons open the same quick-get dialog.
        _btnGetPart.onClick.AddListener(ToGetShipPick);
        _btnGetPart2.onClick.AddListener(ToGetShipPick);
        _btnReformDone.onClick.AddListener(() =>
        {
            // Stage 5 is switched to 4 before OnShow because a fully reformed ship gets stage 5
            // selected again, and OnClickOneModule skips a stage that is already selected. For
            // lower stages OnShow selects star_lv + 1 from the reloaded record.
            Singleton<ShipYardInfo>.Instance.ConfirmReformDone(_shipId, () =>
            {
                _effect.HideEffect();
                if (_selectModuleId == 5)
                    _selectModuleId = 4;
                OnShow(_shipId);
            });
        });
        _btnSpeedUp.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SelectSpeedUp>().OnShowShipReform(_shipInfo);
        });
        
        // Updates the countdown text once per second; RefreshCountDown returns at once unless the
        // countdown view is showing.
        TimeManager.Instance.TimePassSecond += RefreshCountDown;
    }

    /// <summary>
    /// Opens the quick-get dialog for the ship's blueprint with the part count needed for the next
    /// star level. Its callback closes the airship and fleet dialogs when they exist.
    /// </summary>
    private void ToGetShipPick()
    {
        var ship = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
        var shipBluePrint = Cfg.Ship.GetPlayerShipBlueprint(_shipId);
        DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(shipBluePrint,
            Cfg.Ship.GetNextLvPickNum(ship.ship_id, ship.star_lv), () =>
            {
                if ((bool) DialogManager.GetInstanceOfDialog<_D_Airship>())
                    DialogManager.GetInstanceOfDialog<_D_Airship>().Close();
                if ((bool) DialogManager.GetInstanceOfDialog<_D_Fleet>())
                    DialogManager.GetInstanceOfDialog<_D_Fleet>().Close();
            });
    }

    /// <summary>
    /// Compares the bag count of the ship's common part with the requirement for the level before
    /// the selected stage; for example, stage 3 looks up GetNextLvPickNum(ship, 2).
    /// </summary>
    private bool CheckNeedPartsEnough()
    {
        var commonPartsId = Cfg.Ship.GetPlayerShipData(_shipId).itemid;
        var playerHavePartsCount = Singleton<BagInfo>.Instance.GetItemCount(commonPartsId);
        return playerHavePartsCount >= Cfg.Ship.GetNextLvPickNum(_shipId, _selectModuleId - 1);
    }

    /// <summary>
    /// Entry point each time the panel shows a ship: loads the record, redraws all tiles, then
    /// clicks a tile so that OnClickOneModule fills in the rest. With star_lv 2 the index is 3 and
    /// _upgradeModules[2] is clicked; a fully reformed ship selects stage 5.
    /// </summary>
    public void OnShow(int shipId)
    {
        _isShowing = true;
        _shipId = shipId;
        _shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
        Refresh4Modules();
        var index = _shipInfo.disable_update_star == 1 ? 5 : _shipInfo.star_lv + 1;
        _upgradeModules[index - 1].OnClick();
    }

    /// <summary>
    /// Stage n counts as upgraded when the ship is fully reformed or n &lt;= star_lv, and as
    /// upgradable only when n == star_lv + 1 on a ship that is not fully reformed. For example,
    /// star_lv 2 gives stages 1-2 done, stage 3 open, and stages 4-5 locked.
    /// </summary>
    private void Refresh4Modules()
    {
        for (int i = 0; i < 5; i++)
        {
            var hasUpgraded = _shipInfo.disable_update_star == 1 || i + 1 <= _shipInfo.star_lv;
            var canUpgrade = _shipInfo.disable_update_star != 1 && i + 1 == _shipInfo.star_lv + 1;
            _upgradeModules[i].OnShow(i + 1, hasUpgraded, canUpgrade, OnClickOneModule, _shipInfo.qua);
        }
    }

    /// <summary>
    /// Selecting a stage refreshes the red points and attributes, hides the done button, clears the
    /// countdown flag and turns off the other tiles' highlights before choosing a view.
    /// </summary>
    private void OnClickOneModule(int index)
    {
        if (_selectModuleId == index)
            return;
        _selectModuleId = index;
        RefreshGetPartsBtnRedPoint();
        RefreshAttributions(index);
        _btnReformDone.gameObject.SetActive(false);
        _showCountDown = false;
        CloseOtherModuleClickEff(index);
        // A nonzero stage_ts on the next stage switches to the countdown view instead of the
        // reform controls.
        if (_shipInfo.stage_ts != 0 && _selectModuleId == _shipInfo.star_lv + 1)
        {
            ShowReformCountDown();
            return;
        }
        _countDown.SetActive(false);
        _btnSpeedUp.gameObject.SetActive(false);
        _btnReform.gameObject.SetActive(true);
        // RefreshExclusiveSkill must run before RefreshTheNeedParts because it sets
        // _needShowExclusiveSkill, which picks the parts slot.
        RefreshExclusiveSkill();
        RefreshTheNeedParts(index);
        // Finished stages, and every stage of a fully reformed ship, get a disabled button with
        // the completed label and no reform time.
        if (_selectModuleId <= _shipInfo.star_lv || _shipInfo.disable_update_star == 1)
        {
            _reformTime.gameObject.SetActive(false);
            _btnReform.GetComponentInChildren<Text>().text = Lang.Get("已改造");
            _btnReform.interactable = false;
        }
        else
        {
            _reformTime.gameObject.SetActive(true);
            _btnReform.GetComponentInChildren<Text>().text = Lang.Get("改造");
            // Stages beyond the next one hide the button but still show their configured reform
            // time.
            if (_selectModuleId != _shipInfo.star_lv + 1)
                _btnReform.gameObject.SetActive(false);
            _reformTime.text = Lang.Get("改造时间:") + TimeParse.Seconds2Countdown(Cfg.DataShipReform.GetData(_shipId, _selectModuleId
                    , _shipInfo.qua).stage_ts);
            _btnReform.interactable = (_shipInfo.star_lv + 1 == _selectModuleId);
        }

        // The tip appears only for stages past the next one, on a ship that is not fully reformed.
        _reformTip.SetActive((_selectModuleId > _shipInfo.star_lv + 1) && _shipInfo.disable_update_star != 1);
    }

    private void RefreshGetPartsBtnRedPoint()
    {
        var commonPartsId = Cfg.Ship.GetPlayerShipData(_shipId).itemid;
        // isHadUpdate is true unless the selected stage is exactly star_lv + 1, so red points
        // light only for the next stage, when the ship can upgrade and the bag lacks parts. For
        // example, star_lv 2, stage 3, 4 parts owned and 6 needed lights both.
        var isHadUpdate = _shipInfo.star_lv >= _selectModuleId || _selectModuleId > _shipInfo.star_lv + 1;
        _exchangeCommonParts1Tip.SetActive(
                Singleton<ShipYardInfo>.Instance.CanUpgradeShipModel(_shipId)
                && !isHadUpdate
                && Singleton<BagInfo>.Instance.GetItemCount(commonPartsId) 
                < Cfg.Ship.GetNextLvPickNum(_shipId, _selectModuleId - 1));
        _exchangeCommonParts2Tip.SetActive(
            Singleton<ShipYardInfo>.Instance.CanUpgradeShipModel(_shipId)
            && !isHadUpdate
            && Singleton<BagInfo>.Instance.GetItemCount(commonPartsId) 
            < Cfg.Ship.GetNextLvPickNum(_shipId, _selectModuleId - 1));
    }

    private void ShowReformCountDown()
    {
        // Every reform control is hidden first. The confirm button and its effect appear only if
        // the reform is done.
        _countDown.SetActive(false);
        _btnSpeedUp.gameObject.SetActive(false);
        _exclusiveSkill.ShowOrHide(false);
        _btnReform.gameObject.SetActive(false);
        _btnReformDone.gameObject.SetActive(_shipInfo.IsReformDone());
        if (_shipInfo.IsReformDone())
            _effect.ShowEffect();
        _reformTime.gameObject.SetActive(false);
        _reformTip.gameObject.SetActive(false);
        _partsObj.SetActive(false);
        _partsObj2.SetActive(false);
        _showCountDown = true;
        // _showCountDown was set just above because RefreshCountDown returns without it; the call
        // fills the text now rather than on the next timer tick.
        if (_shipInfo.IsDuringReform())
        {
            _countDown.SetActive(true);
            _btnSpeedUp.gameObject.SetActive(true);
            RefreshCountDown(TimeManager.ServerTimestamp);
        }
    }

    private void CloseOtherModuleClickEff(int index)
    {
        for (int i = 0; i < 5; i++)
        {
            // The selected tile's own highlight was already switched on by its OnClick.
            if (index - 1 != i)
                _upgradeModules[i].ShowOrHideClickEff(false);
        }
    }

    private void RefreshCountDown(long serverTimestamp)
    {
        if (!_showCountDown || !_shipInfo.IsDuringReform())
            return;
        // Remaining seconds are stage_ts minus server time, clamped at zero: stage_ts 1000 at time
        // 1030 gives -30, which is shown as 0.
        var deltaTime = _shipInfo.stage_ts - serverTimestamp;
        _textCountDown.text = Lang.Get("改造进行中，剩余时间:") + "\n<Color=#00ff33>"
                              + TimeParse.Seconds2Countdown(deltaTime < 0 ? 0 : (int)deltaTime) + "</Color>";
    }

    private void RefreshTheNeedParts(int index)
    {
        var commonPartsId = Cfg.Ship.GetPlayerShipData(_shipId).itemid;
        var commonPartsIcon = Cfg.Item.GetItemIcon(commonPartsId);
        var commonPartsQuaColor = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(commonPartsId));
        var playerHavePartsCount = Singleton<BagInfo>.Instance.GetItemCount(commonPartsId);
        // Finished stages need 0 parts; otherwise the requirement is for the level before the
        // stage, as in CheckNeedPartsEnough.
        var needPartsCount = index <= _shipInfo.star_lv 
                                         ? 0 : Cfg.Ship.GetNextLvPickNum(_shipId, index - 1);
        // The owned count is green when it covers the need and red otherwise, and only one of the
        // two parts slots is shown.
        string numColor = playerHavePartsCount >= needPartsCount ? "#00ff33" : "#ff0000ff";
        // Unique ships use the first slot; RefreshExclusiveSkill has hidden its get-parts button.
        if (_needShowExclusiveSkill)
        {
            _partsObj.SetActive(true);
            _partsObj2.SetActive(false);
            _partsIcon.sprite = commonPartsIcon;
            _partsQua.color = commonPartsQuaColor;
            _partsName.text = Lang.Get("{0}", Cfg.Item.GetItemName(commonPartsId));
            _partsText.text = "<color="+numColor + ">" + GLobal.NumFormat(playerHavePartsCount)+"</color>/" + GLobal.NumFormat(needPartsCount);
            return;
        }
        _partsObj2.SetActive(true);
        _partsObj.SetActive(false);
        _partsIcon2.sprite = commonPartsIcon;
        _partsQua2.color = commonPartsQuaColor;
        _partsName2.text = Lang.Get("{0}", Cfg.Item.GetItemName(commonPartsId));
        _partsText2.text = "<color="+numColor + ">" + GLobal.NumFormat(playerHavePartsCount)+"</color>/" + GLobal.NumFormat(needPartsCount);
    }

    private void RefreshExclusiveSkill()
    {
        // Unique ships hide both get-parts buttons and show the exclusive skill; other ships hide
        // the skill panel.
        var isUniqueShip = Cfg.Ship.IsUniqueShip(_shipId);
        _btnGetPart.gameObject.SetActive(!isUniqueShip);
        _btnGetPart2.gameObject.SetActive(!isUniqueShip);
        if (!isUniqueShip)
        {
            _exclusiveSkill.ShowOrHide(false);
            _needShowExclusiveSkill = false;
            return;
        }
        _needShowExclusiveSkill = true;
        _exclusiveSkill.ShowOrHide(true);
        _exclusiveSkill.Refresh(_shipId);
    }

    /// <summary>
    /// Stats come from the reform table row for this ship, stage and quality, with the attack line
    /// taken from the ship record. The name is tinted by quality.
    /// </summary>
    private void RefreshAttributions(int index)
    {
        _shipName.text = string.Format("<Color={1}>{0}</Color>", Cfg.Ship.GetShipName(_shipId),
                                       _ColorConfig.GetQuaColorText(_shipInfo.qua));
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(_shipInfo.type);
        var data = Cfg.DataShipReform.GetData(_shipId, index, _shipInfo.qua);
        _textProperty.text
            = string.Format(Lang.Get("<Color={2}>{0}</Color>: +{1}"), _shipInfo.GetEquipTypeName(),
                            _shipInfo.GetAttackDelta(index), "#00ffccff") + "\n"
              + string.Format(Lang.Get("<Color={1}>激光防御</Color>: +{0}"), data.shield,
                              "#00ffccff") + "\n"
              + string.Format(Lang.Get("<Color={1}>制空防御</Color>: +{0}"), data.anti_aircraft,
                              "#00ffccff") + "\n"
              + string.Format(Lang.Get("<Color={1}>士兵载量</Color>: +{0}"), data.hp, "#00ffccff");
        _shipType.text = Cfg.Ship.GetShipTypeNameByType(Cfg.Ship.GetShipType(_shipId));
    }

    /// <summary>
    /// Clearing the selected stage lets the next OnShow redraw even if it picks the same stage. The
    /// flags stop the listeners and the timer from updating a hidden panel.
    /// </summary>
    public void OnClose()
    {
        _isShowing = false;
        _selectModuleId = 0;
        _showCountDown = false;
    }
}

/// <summary>
/// One stage tile: shows the locked, done or upgradable state and reports its stage number to the
/// callback set by OnShow.
/// </summary>
class UpgradeModule
{
    private Transform transform;

    private Button _btn;
    private GameObject _lock;
    private GameObject _imgDone;
    private Image _iconDone;
    private GameObject _clickEff;
    private Image _img;

    /// <summary>
    /// Must be set by OnShow before any click, whether from the button or from _ShipReform.OnShow.
    /// </summary>
    private Action<int> _onClick;

    private int _id;

    public UpgradeModule(Transform trans)
    {
        transform = trans;
        Init();
    }

    private void Init()
    {
        _btn = transform.FindButton("Button");
        _lock = transform.Find("ImgLock").gameObject;
        _imgDone = transform.Find("ImageDone").gameObject;
        // _imgDone, _iconDone and _img all refer to the ImageDone object.
        _iconDone = transform.FindImage("ImageDone");
        _clickEff = transform.Find("ImageClickEff").gameObject;
        _img = transform.Find("ImageDone").GetComponent<Image>();
        _btn.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Also called from _ShipReform.OnShow to select a tile in code.
    /// </summary>
    public void OnClick()
    {
        ShowOrHideClickEff(true);
        _onClick(_id);
    }

    public void ShowOrHideClickEff(bool isShow)
    {
        _clickEff.SetActive(isShow);
    }

    public void OnShow(int id, bool hasUpgraded, bool canUpgrade, Action<int> callBack, int shipQua)
    {
        _id = id;
        // The tile is locked when the stage is neither done nor next. The done image shows for
        // both cases, but is half transparent for the next stage.
        _lock.SetActive(!hasUpgraded && !canUpgrade);
        _imgDone.SetActive(hasUpgraded | canUpgrade);
        // On stage 5 the image becomes a quality badge, one quality higher while the stage is
        // still open; for example, shipQua 4 with canUpgrade shows the badge for 5.
        if ((id == 5) && _imgDone.activeSelf)
        {
            int quaTemp = canUpgrade ? shipQua + 1 : shipQua;
            _iconDone.sprite = GetShipQuaImg(quaTemp);
        }
        _img.color = canUpgrade ? new Color(1, 1, 1, 0.5f) : new Color(1, 1, 1, 1f);
        _onClick = callBack;
    }

    private Sprite GetShipQuaImg(int shipQua)
    {
        // Only qualities 2 through 7 have badges; any other value throws.
        switch (shipQua)
        {
            case 2:
                return JDResources.Load<Sprite>("Item/20644");
            case 3:
                return JDResources.Load<Sprite>("Item/20645");
            case 4:
                return JDResources.Load<Sprite>("Item/20646");
            case 5:
                return JDResources.Load<Sprite>("Item/20647");
            case 6:
                return JDResources.Load<Sprite>("Item/20648");
            case 7:
                return JDResources.Load<Sprite>("Item/20649");
            default:
                throw new Exception(string.Format("error qua:{0}", shipQua));
        }
    }
}

/// <summary>
/// For a unique ship, shows the next gain in its captain's add-attribute or skill quality, and
/// hides when both are at maximum.
/// </summary>
class ExclusiveSkill
{
    private Transform transform;

    private GameObject _textObj;
    private GameObject _imgObj;
    private Text _curtText;
    private Text _nextText;

    private _CaptainSkillItem2 _uniqueSkill;
    private int _curQua;
    private int _nextQua;


    public ExclusiveSkill(Transform trans)
    {
        transform = trans;
        Init();
    }

    void Init()
    {
        _textObj = transform.Find("01_Text").gameObject;
        _imgObj = transform.Find("01").gameObject;
        _curtText = transform.FindText("01_Text/TextCurt");
        _nextText = transform.FindText("01_Text/TextNext");
        // Clicking the skill item opens the tip at _curQua, the current quality stored by the last
        // Refresh.
        _uniqueSkill = new _CaptainSkillItem2(transform.Find("01/SkillItem"),
            (cid, sid) =>
            {
                DialogManager.Show<_D_Top_CaptainSkillTip>().ShowCertainQuaMode(cid, sid, _curQua);
            });
    }

    public void ShowOrHide(bool isShow)
    {
        transform.gameObject.SetActive(isShow);
    }

    public void Refresh(int shipId)
    {
        // Uses the ship's real star level. The add-attribute entry is checked first: if it is
        // below its maximum and the quality at starLv + 1 is higher, the current and next
        // descriptions are shown as text. Otherwise the skill entry is checked the same way and
        // shown as a skill item at the next quality.
        var starLv = Singleton<ShipYardInfo>.Instance.GetRealShipStarLv(shipId);
        var uniqueData = Cfg.Ship.GetUniqueDataByShipId(shipId);

        var skillCurtQua = Cfg.Captain.GetSkillQua(uniqueData.captain_id,uniqueData.skillId, 0, false);
        var skillMaxQua = Cfg.Captain.GetSkillMaxQua(uniqueData.captain_id,uniqueData.skillId);
        var addAttributeCurtQua = Cfg.Captain.GetSkillQua(uniqueData.captain_id,uniqueData.addValueId, 0, false);
        var addAttributeMaxQua = Cfg.Captain.GetSkillMaxQua(uniqueData.captain_id,uniqueData.addValueId);
        // Both entries are at maximum, so there is no upgrade left to show.
        if (addAttributeCurtQua >= addAttributeMaxQua && skillCurtQua >= skillMaxQua)
        {
            transform.gameObject.SetActive(false);
            return;
        }
        transform.gameObject.SetActive(true);
        if (addAttributeCurtQua < addAttributeMaxQua)
        {
            _curQua = addAttributeCurtQua;
            _nextQua = uniqueData.GetAddAttriQua(starLv + 1);
            if (_nextQua > _curQua)
            {
                _textObj.SetActive(true);
                _imgObj.SetActive(false);
                _curtText.text = Cfg.Captain.GetSkillDesc(uniqueData.addValueId, _curQua);
                _nextText.text = Cfg.Captain.GetSkillDesc(uniqueData.addValueId, _nextQua);
                return;
            }
        }
        if(skillCurtQua < skillMaxQua)
        {
            _curQua = skillCurtQua;
            _nextQua = uniqueData.GetSkillQua(starLv + 1);
            if (_nextQua > _curQua)
            {
                _textObj.SetActive(false);
                _imgObj.SetActive(true);
                _uniqueSkill.RefresUniqueSkillMode(uniqueData.captain_id, uniqueData.skillId, _nextQua);
                return;
            }
        }
    }
}
