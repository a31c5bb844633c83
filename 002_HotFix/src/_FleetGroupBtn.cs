/*
 * A list item button for one base in a fleet group bar, with an unlocked look and a locked look.
 * Refresh or RefreshLock binds it to a base. Whichever runs first loads the selected and default
 * sprites and colors into static fields, shared by every instance. OnSelectBase is then called on
 * each button with the chosen one: that button takes the "on" look and the others take the default
 * look. The item also carries a timeout tag, a stored reach time and a badge counting fleets in
 * action.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;
using Button = UnityEngine.UI.Button;
public class _FleetGroupBtn : ListItem
{

    public int BaseId { get; private set; }

    public bool IsUnlock { get; private set; }

    public int BtnSeq { get; private set; }

    public bool IsSelected { get; private set; }

    private ObjectGroup _ui;

    private GameObject _objBusy;
    private GameObject _objLock;
    private Button _btn;
    private Image _iconTimeOutTag;
    private Image _iconFleetCount;
    private JDText _textName;
    private JDText _textFleetCount;

    private static Sprite _baseBtnImg_on;
    private static Sprite _baseBtnImg_default;
    private static Sprite _baseTagImg_on;
    private static Sprite _baseTagImg_default;
    private static Color _baseBtnTextColor_default;
    private static Color _baseBtnTextColor_on;
    private static Color _fleetCountColor_on;
    private static Color _fleetCountColor_default;
    private static Sprite _fleetCountImg_on;
    private static Sprite _fleetCountImg_default;
    private static bool _inited;

    private int _reachTime;
    private int _inActionFleetCount;

    private Action<_FleetGroupBtn> _selectCallback;

    /// <summary>
    /// Looks up children by fixed paths under this item's transform. Every other method uses these
    /// references, so OnCreate must run first.
    /// </summary>
    public override void OnCreate()
    {
        _objBusy = transform.Find("Busy").gameObject;
        _objLock = transform.Find("Lock").gameObject;
        _btn = transform.GetComponent<Button>();
        _iconTimeOutTag = UguiExtension.Find<Image>(transform, "Busy/_tagTimeOut");
        _iconFleetCount = UguiExtension.Find<Image>(transform, "Busy/_fleetCount");
        _textFleetCount = UguiExtension.Find<JDText>(transform, "Busy/_fleetCount/_txtFleetCount");
        _textName = UguiExtension.Find<JDText>(transform, "Busy/Text");
    }

    public void Refresh(ObjectGroup group, int baseId, int seq, Action<_FleetGroupBtn> selectCallback)
    {
        _ui = group;
        _selectCallback = selectCallback;

        // Because the static flag is set once, the sprites come from whichever group is passed
        // first; later groups do not replace them.
        if (!_inited)
        {
            _baseBtnImg_default = _ui.Sprite("ImgBtnDefault");
            _baseBtnImg_on = _ui.Sprite("ImgBtnOn");

            _baseTagImg_default = _ui.Sprite("ImgBtnTagDefault");
            _baseTagImg_on = _ui.Sprite("ImgBtnTagOn");

            _fleetCountImg_default = _ui.Sprite("ImgBtnFleetDefault");
            _fleetCountImg_on = _ui.Sprite("ImgBtnFleetOn");

            _fleetCountColor_default = new Color(0.8f, 1f, 1f);
            _fleetCountColor_on = new Color(1f, 1f, 0.8f);

            _baseBtnTextColor_on = Color.white;
            _baseBtnTextColor_default = new Color(0.47f, 0.84f, 1f);

            _inited = true;
        }

        // Refresh marks the item unlocked, resets the tag and badge sprites to default and hides
        // the badge. IsSelected and the button sprite stay as they were until the next
        // OnSelectBase.
        IsUnlock = true;
        BaseId = baseId;
        BtnSeq = seq;

        // The handler reads _selectCallback at click time, so a later Refresh with a new callback
        // takes effect.
        _btn.onClick.SetListener(() =>
        {
            if (_selectCallback != null)
            {
                _selectCallback(this);
            }
        }
        );

        _textName.text = GameText.GetBaseName(BaseId);
        _iconTimeOutTag.sprite = _baseTagImg_default;
        _iconFleetCount.sprite = _fleetCountImg_default;

        _iconFleetCount.gameObject.SetActive(false);
        _objBusy.SetActive(true);
        _objLock.SetActive(false);
    }

    /// <summary>
    /// Keeps the previous BaseId and BtnSeq and swaps Busy for Lock. Once locked, OnSelectBase
    /// returns at once.
    /// </summary>
    public void RefreshLock(ObjectGroup group)
    {
        _ui = group;

        if (!_inited)
        {
            _baseBtnImg_default = _ui.Sprite("ImgBtnDefault");
            _baseBtnImg_on = _ui.Sprite("ImgBtnOn");

            _baseTagImg_default = _ui.Sprite("ImgBtnTagDefault");
            _baseTagImg_on = _ui.Sprite("ImgBtnTagOn");

            _fleetCountImg_default = _ui.Sprite("ImgBtnFleetDefault");
            _fleetCountImg_on = _ui.Sprite("ImgBtnFleetOn");

            _fleetCountColor_default = new Color(0.8f, 1f, 1f);
            _fleetCountColor_on = new Color(1f, 1f, 0.8f);

            _baseBtnTextColor_on = Color.white;
            _baseBtnTextColor_default = new Color(0.47f, 0.84f, 1f);

            _inited = true;
        }

        IsUnlock = false;

        _objBusy.SetActive(false);
        _objLock.SetActive(true);
    }

    public void OnSelectBase(_FleetGroupBtn btn) {
        if (!IsUnlock) { return; }

        // The name is set again on every selection pass, before the look is chosen.
        _textName.text = GameText.GetBaseName(BaseId);

        if (btn == this)
        {
            IsSelected = true;

            _btn.image.sprite = _baseBtnImg_on;

            _iconTimeOutTag.sprite = _baseTagImg_on;

            _iconFleetCount.sprite = _fleetCountImg_on;

            _textName.color = _baseBtnTextColor_on;

            _textFleetCount.color = _fleetCountColor_on;
        }
        else
        {
            IsSelected = false;

            _btn.image.sprite = _baseBtnImg_default;

            _iconTimeOutTag.sprite = _baseTagImg_default;

            _iconFleetCount.sprite = _fleetCountImg_default;

            _textName.color = _baseBtnTextColor_default;

            _textFleetCount.color = _fleetCountColor_default;
        }
        
    }

    public void HideTimeOutTag()
    {
        _iconTimeOutTag.gameObject.SetActive(false);
    }

    public void ShowTimeOutTag()
    {
        _iconTimeOutTag.gameObject.SetActive(true);
    }

    public bool IsTimeOutTagShowing()
    {
        return _iconTimeOutTag.gameObject.activeSelf;
    }

    public void SetReachTime(int reachTime)
    {
        _reachTime = reachTime;
    }

    public int GetReachTime()
    {
        return _reachTime;
    }

    public void SetFleetCount(int count)
    {
        _inActionFleetCount = count;
        // A count of zero or less hides the badge but still stores the value, so AddFleetCount
        // continues from it. Example: SetFleetCount(0) then AddFleetCount gives 1 and shows "x1".
        if (count <= 0)
        {
            _iconFleetCount.gameObject.SetActive(false);
        }
        else
        {
            _iconFleetCount.gameObject.SetActive(true);
            _textFleetCount.text = string.Format(Lang.Get("x{0}"), count);
        }
    }

    public int AddFleetCount()
    {
        // Shows the badge regardless of the stored count.
        _inActionFleetCount++;
        _iconFleetCount.gameObject.SetActive(true);
        _textFleetCount.text = string.Format(Lang.Get("x{0}"), _inActionFleetCount);
        return _inActionFleetCount;
    }
}
