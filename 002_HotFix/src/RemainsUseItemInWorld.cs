/*
 * Shows one remain as a list row for a world unit and lets the player use it. OnCreate caches the
 * child widgets and wires the use button, so it must run before Refresh. Refresh fills the row
 * from an ItemForShow built from the remain's mtid and lv, sizes the row to fit the description,
 * then sets the button from the server timestamp. SetBtnState chooses a cooldown countdown, a
 * hidden button or a usable button. The use button passes the stored remain and planet id to
 * DoRemainEffect1 and closes the _D_UseRemain dialog in the callback if it is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemainsUseItemInWorld : ListItem
{
    private Image _qua;
    private Image _icon;
    private Text _name;
    private Text _desc;
    private Text _countText;
    private Button _btnUse;

    private P_Remain _info;
    private P_WorldUnitInfo _planetInfo;
    private int _itemId;
    private int _count;
    private Text _btnText;
    /// <summary>
    /// Collapsed row height and description box height; any description taller than _descHeight
    /// switches the row to Expand.
    /// </summary>
    private int _minHeight = 160;
    private int _descHeight = 84;
    private GameObject _tagActive;
    private GameObject _tagCd;
    private GameObject _timeObj;
    private Text _time;
    private RectTransform _rect;

    public override void OnCreate()
    {
        _rect = transform.GetComponent<RectTransform>();
        _icon = transform.Find<Image>("Icon/Img_icon");
        _qua = transform.Find<Image>("Icon/Img_qua");
        _countText = transform.Find<Text>("Icon/Text_count");
        _name = transform.Find<Text>("Text_name");
        _desc = transform.Find<Text>("Text_desc");
        _btnUse = transform.Find<Button>("Btn_use");
        _btnText = transform.Find<Text>("Btn_use/Text_use");
        _tagActive = transform.Find("Tag_1").gameObject;
        _tagCd = transform.Find("Tag_2").gameObject;
        _timeObj = transform.Find("Img_bg").gameObject;
        _time = transform.Find<Text>("Img_bg/Text_time");
        // The click does nothing until Refresh has set _info; Refresh also sets _planetInfo, whose
        // planet_id is read only at click time.
        _btnUse.onClick.AddListener(() =>
        {
            if (_info != null)
            {
                Singleton<RemainsEffInfo>.Instance.DoRemainEffect1(_info, 
                    _planetInfo.planet_id, 
                    () =>
                {
                    _D_UseRemain rem = DialogManager.GetInstanceOfDialog<_D_UseRemain>();
                    if (rem != null && rem.IsShowing)
                    {
                        rem.Close();
                    }
                });
            }
        });
    }

    private void NormalSize()
    {
        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, _minHeight);
        _desc.rectTransform.sizeDelta = new Vector2(_desc.rectTransform.sizeDelta.x, _descHeight);
    }

    private void Expand()
    {
        // Row height is the description's preferred height plus 76 for the fixed parts; for
        // example, a preferred height of 120 gives a 196-high row and a 121-high description box.
        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, _desc.preferredHeight + 76f);
        _desc.rectTransform.sizeDelta = new Vector2(_desc.rectTransform.sizeDelta.x, _desc.preferredHeight + 1);
    }

    public void Refresh(P_Remain info, P_WorldUnitInfo planetInfo, RectTransform content)
    {
        _info = info;
        _planetInfo = planetInfo;
        ItemForShow itemForShow = ItemForShow.Create((int) AwardType.Remain, info.mtid, info.lv);
        _name.text = string.Format(Lang.Get("Lv.{0} {1}"), info.lv, itemForShow.GetName());
        _name.color = _ColorConfig.GetQuaColor(itemForShow.GetQua());
        _desc.text = itemForShow.GetDesc();
        _icon.sprite = itemForShow.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
        _countText.gameObject.SetActive(false);
        if (Cfg.Remains.IsCumulativeRemain(_info.mtid, _info.lv))
        {
            _btnText.text = Lang.Get("获取");
        }
        else
        {
            _btnText.text = Lang.Get("使用");
        }
        // Picks the layout from the text just assigned above, so it must come after _desc.text is
        // set.
        if (_desc.preferredHeight > _descHeight)
        {
            Expand();
        }
        else
        {
            NormalSize();
        }
        // Uses server time, the same clock as the per-second ticks that _D_UseRemain passes in
        // later.
        SetBtnState(TimeManager.ServerTimestamp);
    }

    /// <summary>
    /// Called by Refresh and again on every second tick by _D_UseRemain.RefreshTs; returns early
    /// when no remain has been bound yet.
    /// </summary>
    public void SetBtnState(long ts)
    {
        if (_info == null)
        {
            return;
        }

        var eType = Cfg.Remains.GetRemainsUse(_info.mtid, _info.lv);
        // The remain is cooling down while next_use_time is later than ts; for example,
        // next_use_time 1000 and ts 940 show a 60-second countdown.
        if (_info.next_use_time > ts)
        {
            long needTime = _info.next_use_time - ts;
            _time.text = GLobal.TimeFormat(needTime, true, true);
            SetBtnCd();
        }
        else
        {
            // Once ready, NullCloud and ResearchPlatformRate remains get no button at all; every
            // other effect type gets the usable button.
            if (eType == (int)EffectType.NullCloud || eType == (int) EffectType.ResearchPlatformRate)
            {
                SetBtnHide();
            }
            else
            {
                _btnText.text = Lang.Get("使用");
                SetBtnIdle();
            }
        }
    }
    
    private void SetBtnCd()
    {
        _timeObj.SetActive(true);
        _btnUse.gameObject.SetActive(false);
        
        _tagActive.SetActive(false);
        _tagCd.SetActive(true);
        _time.color = new Color(0 / 255f, 255 / 255f, 56 / 255f);
    }

    private void SetBtnHide()
    {
        _timeObj.SetActive(false);
        _btnUse.gameObject.SetActive(false);

        _tagActive.SetActive(false);
        _tagCd.SetActive(false);
    }
    
    private void SetBtnIdle()
    {
        _timeObj.SetActive(false);
        _btnUse.gameObject.SetActive(true);
        
        _tagActive.SetActive(false);
        _tagCd.SetActive(false);
        // The button is yellow when the config entry for this mtid and level has a non-empty
        // use_item, and green otherwise.
        if (!string.IsNullOrEmpty(Cfg.Remains.GetData(_info.mtid, _info.lv).use_item))
        {
            _btnUse.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Yellow);
        }
        else
        {
            _btnUse.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Green);
        }
    }
}
