/*
 * Drives one ship slot of a fleet UI: Init binds the child widgets of an ObjectGroup and records
 * the default colours and positions, SetInfo fills the slot with a P_ShipInfo or clears it, and
 * RefreshShipHP shows the HP percentage, either at once or as a DOTween animation. Touch handling
 * runs in order: SetTouch tests whether the pointer is over the slot, SetSelected records the
 * start point and raises the slot, SetDrag moves the background and halo with the pointer, and
 * TouchEnd puts them back. _originNum carries the last shown HP between SetInfo, ShowInfo and
 * RefreshShipHP so an animated refresh can start from the previous value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _FleetAction_ShipItem
{
    private RectTransform _rect;
    private Camera _camera;

    private Text _txtName;
    private Text _txtSoldier;
    private Image _iconShip;

    private Image _imgBg;
    private Image _imageType;
    private Image _imgSlider;
    private Image _imgSoldier;
    private Image _imgHalo;
    
    private Slider _sliderSoldiers;
    
    private P_ShipInfo _shipInfo;
    private long _originNum;
    private bool _showSlider;
    
    private ObjectGroup UI;
    
    /// <summary>
    /// Seconds for the slider to animate from 0 to a full bar; shorter fills take proportionally
    /// less time.
    /// </summary>
    static private float DurTime = 1.0f;
    private bool _showHealthy;
    private int _index;
    private Vector3 _defaultPos;
    private Vector3 _defaultPosHalo;
    private Color _haloDefaultColor;
    private Vector3 _dragPos = Vector3.zero;
    
    #region shhopCol
    /// <summary>
    /// Name text colours for qualities 1 to 9, read by SetShipQua at index qua - 1.
    /// </summary>
    static private Color[] cols2 =
    {
        new Color(204 / 255.0f, 204 / 255.0f, 204 / 255.0f, 1 / 1.0f),
        new Color(0 / 255.0f, 204 / 255.0f, 255 / 255.0f, 1 / 1.0f),
        new Color(0 / 255.0f, 255 / 255.0f, 0 / 255.0f, 1 / 1.0f),
        new Color(255 / 255.0f, 204 / 255.0f, 0 / 255.0f, 1 / 1.0f),
        new Color(255 / 255.0f, 51 / 255.0f, 51 / 255.0f, 1 / 1.0f),
        new Color(204 / 255.0f, 51 / 255.0f, 255 / 255.0f, 1 / 1.0f),
        new Color(0 / 255.0f, 255 / 255.0f, 255 / 255.0f, 1 / 1.0f),
        new Color(255 / 255.0f, 153 / 255.0f, 0 / 255.0f, 1 / 1.0f),
        new Color(0 / 255.0f, 102 / 255.0f, 255 / 255.0f, 1 / 1.0f),
    };
    #endregion

    public void Init(ObjectGroup a, int index, Camera camera)
    {
        UI = a;
        _index = index;
        this._rect = UI.GetComponent<RectTransform>();
        this._camera = camera;
        _txtName = UI.Get<Text>("_txtName");
        _txtSoldier = UI.Get<Text>("_txtSoldier");
        _iconShip = UI.Get<Image>("_iconShip");

        _imgBg = UI.Get<Image>("_imgBg");
        _imgSlider = UI.Get<Image>("_imgSlider");
        _imgSoldier = UI.Get<Image>("_imgSoldier");
        _imageType = UI.Get<Image>("Image");
        _imgHalo = UI.Get<Image>("_imgHalo");
        // Kept because SetShipQua overwrites the halo colour and SetActive has to restore it.
        _haloDefaultColor = _imgHalo.color;

        _sliderSoldiers = UI.Get<Slider>("_sliderSoldiers");

        // Resting positions; SetDrag adds the drag offset to these and TouchEnd restores them.
        _defaultPos = _imgBg.transform.localPosition;
        _defaultPosHalo = _imgHalo.transform.localPosition;
    }
    
    static private Vector3 _selectedLocalScale = new Vector3(0.98f, 0.98f, 0.98f);
    static private Vector3 _defaultLocalScale = Vector3.one;
    
    private float screenValue;
    private bool _isEmpty = true;

    public bool ShipExist()
    {
        return !_isEmpty;
    }

    public bool NeedHeal()
    {
        if (!ShipExist())
            return false;

        return _shipInfo.in_attack == 0 && _shipInfo.hp < _shipInfo.hp_max;
    }

    public P_ShipInfo GetShipInfo()
    {
        return _shipInfo;
    }

    /// <summary>
    /// An empty slot returns 0 or a negative number made from its slot index instead of a ship id.
    /// </summary>
    public int GetShipId()
    {
        if (_shipInfo != null)
            return _shipInfo.ship_id;
        return -_index;
    }

    /// <summary>
    /// 刷新飞机血量， 需要调用动画时设showSlider为true
    /// </summary>
    public void RefreshShipHP(bool showSlider)
    {
        // Rounds up and caps at 100; for example hp 450 of hp_max 1000 gives 45, and showHealthy
        // forces 100 whatever the HP.
        int hpPercent = _showHealthy ? 100 : Mathf.Min(100, Mathf.CeilToInt(100 * _shipInfo.hp / (float)_shipInfo.hp_max));
        _txtSoldier.text = hpPercent + "%";
        // The percentage text appears only below full HP; at full HP the full-soldier image is
        // shown instead.
        _txtSoldier.gameObject.SetActive(hpPercent < 100);
        _imgSoldier.gameObject.SetActive(hpPercent == 100);

        // Stops any running slider tween so an older animation cannot overwrite the new value.
        _sliderSoldiers.DOKill();
        if (showSlider)
        {
            // The duration scales with the target, so 45% takes 0.45 s with DurTime at 1.
            _sliderSoldiers.DOValue(hpPercent, DurTime * hpPercent / 100);
        }
        else
        {
            _sliderSoldiers.value = hpPercent;
        }
        // Remembered so that a later ShowInfo sets the slider from this HP.
        _originNum = _shipInfo.hp;
    }

    private void SetShipQua(int qua)
    {
        // Capped at 9 to stay inside cols2; a quality below 1 would index before the array.
        qua = Mathf.Min(9, qua);
        _imgBg.color = _ColorConfig.GetLightQuaColorHSV(qua);
        _imgSlider.color = _ColorConfig.GetQuaColor(qua);
        _imgSoldier.color = _ColorConfig.GetQuaColor(qua);
        Color col = cols2[qua - 1];
        _txtName.color = col;
        // The halo takes the background colour until SetActive resets it to the saved default.
        _imgHalo.color = _imgBg.color;
    }

    private void SetActive(bool active)
    {
        _imgBg.gameObject.SetActive(active);
        _iconShip.gameObject.SetActive(active);
        _imgHalo.color = _haloDefaultColor;
    }
    
    public bool isActive
    {
        get { return _imgBg.gameObject.activeSelf; }
    }

    private void ShowInfo()
    {
        if (_isEmpty)
        {
            SetActive(false);
            return;
        }
        SetActive(true);
        _iconShip.sprite = Cfg.Ship.GetShipIcon(_shipInfo.ship_id);
        _txtName.text = Lang.Get("Lv.") + _shipInfo.ship_lv + " " + Cfg.Ship.GetShipName(_shipInfo.ship_id);
        _imageType.sprite = Cfg.Ship.GetShipTypeNewIcon(_shipInfo.type);
        SetShipQua(_shipInfo.qua);
        // This runs before RefreshShipHP in SetInfo, so the slider starts at the previous ship's
        // HP and then moves to the new value.
        _sliderSoldiers.value = Mathf.CeilToInt((100 * _originNum) / (float)_shipInfo.hp_max);
    }

    public GameObject gameObject
    {
        get { return UI.gameObject;}
    }

    private void DoAddSoldier()
    {
        // When the recovery call completes, the callback redraws HP and animates only if the last
        // SetInfo enabled the slider.
        Uinfo.Instance.ShipYard.RecoverSoldier(_shipInfo.ship_id,
            delegate()
            {
                RefreshShipHP(_showSlider);
            }, null);
    }

    /// <summary>
    /// 设置当前的飞机， 为null表示清空该飞机
    /// </summary>
    public void SetInfo(P_ShipInfo shipInfo, bool showHealthy, bool showSlider)
    {
        if (shipInfo == null)
        {
            SetInfo();
        }
        else
        {
            // Animation is used only when the caller asks for it and the ship's team is healing.
            bool inTeam = Singleton<WorldFleetInfo>.Instance.IsTeamHealing(shipInfo.team_id);
            _showSlider = showSlider & inTeam;
            _showHealthy = showHealthy;
            this._shipInfo = shipInfo;
            this._isEmpty = false;
            // This tests the caller's flag, not _showSlider; without it the next ShowInfo starts
            // the slider at 0.
            if (!showSlider)
            {
                _originNum = 0;
            }
            ShowInfo();
            RefreshShipHP(_showSlider);

        }
    }
    // 不传参数为清空舰船
    public void SetInfo()
    {
        this._shipInfo = null;
        this._isEmpty = true;
        _originNum = 0;
        ShowInfo();
    }
    
    private bool EnableInAction(bool x)
    {
        // Empty slots and ships with in_attack above 0 always report false.
        if (_isEmpty || this._shipInfo.in_attack > 0)
            x = false;
        return x;
    }
    
    public int GetSoldierNum()
    {
        if (_isEmpty)
            return 0;
        return _shipInfo.hp;
    }
    
    public int SetTouch(Vector2 inputPos, bool select = true)
    {
        // The hit test reads Input.mousePosition through the slot's RectTransform and camera.
        if (RectTransformUtility.RectangleContainsScreenPoint(this._rect, Input.mousePosition, _camera))
        {
            return _index;
        }
        return -1;
    }

    public void SetDrag()
    {
        // Converts screen pixels to a 750x1334 reference layout; for example on 1080x1920,
        // max(0.694, 0.695) = 0.695, so a 100 px drag moves about 69.5 units.
        screenValue = Mathf.Max(750.0f/Screen.width, 1334.0f/Screen.height);
        _dragPos.x = (Input.mousePosition.x - _dragStartPos.x) * screenValue;
        _dragPos.y = (Input.mousePosition.y - _dragStartPos.y) * screenValue;
        _imgBg.transform.localPosition = _dragPos + _defaultPos;
        _imgHalo.transform.localPosition = _dragPos + _defaultPosHalo;
    }
    
    private Vector3 _dragStartPos;
    /// <summary>
    /// Must be called before SetDrag, because SetDrag measures the offset from _dragStartPos.
    /// </summary>
    public void SetSelected(Vector2 inputPos)
    {
        _dragStartPos = inputPos;
        _imgHalo.gameObject.SetActive(true);
        // Moves the slot to the last sibling so it draws above the other slots while dragged.
        UI.transform.SetSiblingIndex(UI.transform.parent.childCount);
        UI.transform.localScale = _selectedLocalScale;
    }

    public void TouchEnd()
    {
        _imgBg.transform.localPosition = _defaultPos;
        _imgHalo.gameObject.SetActive(false);
        _imgHalo.transform.localPosition = _defaultPosHalo;
        UI.transform.localScale = _defaultLocalScale;
    }

    public GameObject halo
    {
        get { return _imgHalo.gameObject; }
    }

    public string shipName
    {
        get
        {
            // An inactive slot is named by its slot label and index instead of by its ship.
            return isActive ? _txtName.text : Lang.Get("位置") + _index;
        }
    }
}
