/*
 * Draws one slot of the special-duty fleet selection list in one of three states: busy (a ship is
 * assigned), free (empty, and clicking opens _D_StarMeeting), or locked. Init chooses busy or free
 * from ship_id, and InitLock sets the locked state. Refresh looks up the ship's details in the
 * shipyard, fills in level, name, quality colours and HP, and derives _isWorking from the ship
 * status. Working slots show a mask, ignore clicks and keep both focus buttons hidden in SetFocus.
 * Clicking an idle busy slot passes the ship and whether it is damaged to the callback, and
 * UpdateTime keeps the countdown text of working ships current.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 特勤舰队（星际议会）选择飞船Item
/// </summary>
public class _ExploreShipSelectItem : ListItem
{
    private Text _textShipName;
    private Text _textLv;
    private Text _textHpPercent;
    private Text _textUnlockCondition;
    private Image _imgShipIcon;
    private Image _imgQuaBack;
    private Image _head;
    private Button _focusBtn;
    private Button _unFocusBtn;
    private GameObject _focusBack;
    private Slider _hpSlider;
    private Image _imgSlider;
    private Button _busy;
    private Button _free;
    private GameObject _lock;
    private GameObject _workingMask;
    private Text _textWorkingTip;
    private Text _textEndTime;

    /// <summary>
    /// Set by Init and cleared to null by InitLock, so GetMineShipInfo returns null for locked
    /// slots.
    /// </summary>
    private P_ExploreShip _mineShip;

    private Action<P_ExploreShip, bool> _selectCallBack;
    /// <summary>
    /// Set only by Refresh. It gates slot clicks, focus display and countdown updates.
    /// </summary>
    private bool _isWorking;

    /// <summary>
    /// Filled by Refresh from the shipyard. The busy click reads it, so it relies on Refresh having
    /// run for this slot.
    /// </summary>
    private P_ShipInfo _shipDetail;

    public override void OnCreate()
    {
        _textLv = transform.Find<Text>("ButtonBusy/Text_Lv", true);
        _textShipName = transform.Find<Text>("ButtonBusy/TextName", true);
        _textHpPercent = transform.Find<Text>("ButtonBusy/TextPercent", true);
        _imgShipIcon = transform.Find<Image>("ButtonBusy/ImageIcon", true);
        _textUnlockCondition = transform.Find<Text>("Lock/Text", true);
        _imgQuaBack = transform.Find<Image>("ButtonBusy/ImageQua", true);
        _head = transform.Find<Image>("ButtonBusy/ImageHead", true);
        _focusBtn = transform.FindButton("ButtonBusy/SelectBtn", true);
        _unFocusBtn = transform.FindButton("ButtonBusy/UnSelectBtn", true);
        _focusBack = transform.Find("ButtonBusy/FocusBack").gameObject;
        _hpSlider = transform.Find<Slider>("ButtonBusy/Slider", true);
        _imgSlider = transform.Find<Image>("ButtonBusy/Slider/Fill Area/Fill", true);
        _busy = transform.Find<Button>("ButtonBusy", true);
        _free = transform.Find<Button>("ButtonAdd", true);
        _lock = transform.Find("Lock").gameObject;
        _workingMask = transform.Find("ButtonBusy/WorkingMask").gameObject;
        _textWorkingTip = transform.FindText("ButtonBusy/WorkingMask/Text", true);
        _textEndTime = transform.FindText("ButtonBusy/WorkingMask/TextEndTime", true);
        _textEndTime.text = "";

        // An empty slot opens the council dialog with argument 0 instead of selecting anything.
        _free.onClick.AddListener(() => DialogManager.Show<_D_StarMeeting>().OnShow(0));

        // Working ships ignore the click. Otherwise the second argument is true when current HP is
        // below maximum, for example 750 of 1000.
        _busy.onClick.AddListener(() =>
        {
            if (_isWorking)
            {
                return;
            }
            _selectCallBack(_mineShip, _shipDetail.hp < _shipDetail.hp_max);
        });
    }

    /// <summary>
    /// Rewrites the countdown from end_ts on each call, but only for a working ship with a positive
    /// end time and an existing label.
    /// </summary>
    public void UpdateTime(long serverTime)
    {
        if (_isWorking && _mineShip != null && _mineShip.end_ts > 0 && _textEndTime != null)
        {
            _textEndTime.text = WorldUtils.getLastTime_HMS(_mineShip.end_ts);
        }
    }

    /// <summary>
    /// A null ship or a ship_id of 0 shows the free slot; any other value triggers a full Refresh.
    /// </summary>
    public void Init(P_ExploreShip mineShip, Action<P_ExploreShip, bool> callback = null)
    {
        _mineShip = mineShip;
        _selectCallBack = callback;
        if (mineShip != null && mineShip.ship_id != 0)
        {
            Refresh();
        }
        else
        {
            RefreshFree();
        }
    }

    public void Refresh()
    {
        _busy.gameObject.SetActive(true);
        _free.gameObject.SetActive(false);
        _lock.gameObject.SetActive(false);

        _shipDetail = Uinfo.Instance.ShipYard.FindShip(_mineShip.ship_id);

        _textLv.text = string.Format(Lang.Get("Lv.{0}"), _shipDetail.ship_lv);
        _textShipName.text = Cfg.Ship.GetShipName(_shipDetail.ship_id);

        var qua = _ColorConfig.GetQuaColor(_shipDetail.qua);
        _textLv.color = qua;
        _textShipName.color = qua;

        // The 1f factor forces float division. For 750 of 1000 HP the ratio is 0.75 and the label
        // reads "75%". The int cast truncates, so 999 of 1000 shows "99%".
        var radio = 1f * _shipDetail.hp / _shipDetail.hp_max;
        _hpSlider.normalizedValue = radio;

        // At full HP the percent label is replaced by the head image tinted with the light quality
        // colour.
        if (_shipDetail.hp >= _shipDetail.hp_max)
        {
            _textHpPercent.gameObject.SetActive(false);
            _head.gameObject.SetActive(true);
            _head.color = _ColorConfig.GetLightQuaColorHSV(_shipDetail.qua);
        }
        else
        {
            _textHpPercent.gameObject.SetActive(true);
            _head.gameObject.SetActive(false);
            _textHpPercent.text = ((int)(radio * 100)) + "%";
        }

        _imgShipIcon.sprite = Cfg.Ship.GetShipIcon(_shipDetail.ship_id);
        _imgQuaBack.color = _ColorConfig.GetLightQuaColorHSV(_shipDetail.qua);
        _imgSlider.color = _ColorConfig.GetQuaColor(_shipDetail.qua);

        // Collecting, repairing, flying and exploring each count as working and get their own mask
        // text; any other status clears _isWorking.
        if (_mineShip.status == ExploreShipState.Collecting)
        {
            _isWorking = true;
            _textWorkingTip.text = Lang.Get("采集中...");
        }
        else if (_mineShip.status == ExploreShipState.Repairing)
        {
            _isWorking = true;
            _textWorkingTip.text = Lang.Get("修复中...");
        }
        else if (_mineShip.status == ExploreShipState.Flying)
        {
            _isWorking = true;
            _textWorkingTip.text = Lang.Get("航行中...");
        }
        else if (_mineShip.status == ExploreShipState.Exploring)
        {
            _isWorking = true;
            _textWorkingTip.text = Lang.Get("探索中...");
        }
        else
        {
            _isWorking = false;
        }

        // The countdown is cleared on each refresh and is filled again by the next UpdateTime
        // call.
        _textEndTime.text = "";
        _workingMask.SetActive(_isWorking);
        // When the ship is idle both focus buttons are shown here until SetFocus picks one of
        // them.
        _focusBtn.gameObject.SetActive(!_isWorking);
        _unFocusBtn.gameObject.SetActive(!_isWorking);
    }

    private void RefreshFree()
    {
        _busy.gameObject.SetActive(false);
        _free.gameObject.SetActive(true);
        _lock.gameObject.SetActive(false);
    }

    /// <summary>
    /// Positions up to 3 show the generic unlock text. Higher positions show the council level pos
    /// - 2, so position 5 needs level 3.
    /// </summary>
    public void InitLock(int pos)
    {
        _mineShip = null;
        if (pos <= 3)
        {
            _textUnlockCondition.text = string.Format(Lang.Get("解锁{0}"), Lang.Get("星际议会"));
        }
        else
        {
            _textUnlockCondition.text = Lang.Get("星际议会{0}级时特勤舰队舰位{1}解锁", pos - 2, pos);
        }

        _busy.gameObject.SetActive(false);
        _free.gameObject.SetActive(false);
        _lock.gameObject.SetActive(true);
    }

    /// <summary>
    /// Working slots stay unfocused whatever isSelect is. Idle slots show the focus backdrop and
    /// select button when selected, and the unselect button otherwise.
    /// </summary>
    public void SetFocus(bool isSelect)
    {
        if (_isWorking)
        {
            _focusBack.SetActive(false);
            _focusBtn.gameObject.SetActive(false);
            _unFocusBtn.gameObject.SetActive(false);
        }
        else
        {
            _focusBack.SetActive(isSelect);
            _focusBtn.gameObject.SetActive(isSelect);
            _unFocusBtn.gameObject.SetActive(!isSelect);
        }
    }

    public P_ExploreShip GetMineShipInfo()
    {
        return _mineShip;
    }
}
