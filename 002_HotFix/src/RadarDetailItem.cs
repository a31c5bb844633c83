/*
 * Fills a radar detail panel from a radar record and keeps it current. The constructor subscribes
 * to the radar state change event and redraws when the changed id matches the shown radar, so
 * owners must call Clear to unsubscribe. Panel height is derived from the two description texts
 * and clamped to a range. It can later be raised to match a sibling panel through GetNowHeight and
 * SetEqualHeight.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对的，从雷达商城，仓库打开详情都可以用这个
/// </summary>
public class RadarDetailItem : BindTransform
{
    Text         _radarName;
    Text         _radarContent;
    Text         _radarMainDesc;
    Image        _radarIcon;
    Image        _quaImg;
    Image        _radarTipLock;
    Button       _btnLockTip;
    Text         _note;
    RectTransform _rect;

    P_RadarInfo    _info;

    float _minH     = 512;
    float _maxH     = 726;
    float _otherH   = 312;

    public RadarDetailItem(Transform trans):base(trans)
    {
        _radarName = transform.Find<Text>("Text_name");
        _radarContent = transform.Find<Text>("Scroll View/Viewport/DescObj/Text_content");
        _radarMainDesc = transform.Find<Text>("Scroll View/Viewport/DescObj/Text_main");
        _radarIcon = transform.Find<Image>("Icon/Img_icon");
        _quaImg = transform.Find<Image>("Icon/Img_qua");
        _radarTipLock = transform.Find<Image>("Lock/Lock");
        _btnLockTip = transform.Find<Button>("Lock");
        _note = transform.Find<Text>("Text_note");

        _rect = transform.GetComponent<RectTransform>();

        EventCenter.Instance.RadarStateChange.AddListener(OnRadarStateChangeEvent);

        _btnLockTip.onClick.AddListener(() =>
        {
            // This handler does not redraw by itself; the panel changes only when a state change
            // event for this radar id arrives.
            Uinfo.Instance.Radar.SetRaderLock(_info, null);
        });
    }

    public void Clear()
    {
        EventCenter.Instance.RadarStateChange.RemoveListener(OnRadarStateChangeEvent);
    }

    void OnRadarStateChangeEvent(int id)
    {
        // Ignores events that arrive before the first RefreshInfo and events for other radars.
        if (_info != null && _info.id == id)
        {
            RefreshInfo(_info);
        }
    }

    public void RefreshInfo(P_RadarInfo info)
    {
        _info = info;
        var cfg = Cfg.Radar.GetData(info.radar_id);

        _radarName.text = cfg.name + Constans.ReformNum[info.upgrade_lv];
        _radarName.color = _ColorConfig.GetQuaColor(cfg.quailty);

        _radarIcon.sprite = Cfg.Radar.GetIcon(cfg.id);

        _radarMainDesc.text = Cfg.RadarAttribute.GetMainDescByLv(info.main_attr, info.upgrade_lv, true);
        _radarMainDesc.rectTransform.sizeDelta = new Vector2(_radarMainDesc.rectTransform.sizeDelta.x, _radarMainDesc.preferredHeight + 5);

        string str  = Cfg.RadarAttribute.GetAttrsDesc(info._extraAttr, true);
        _radarContent.text = str;
        _radarContent.rectTransform.sizeDelta = new Vector2(_radarContent.rectTransform.sizeDelta.x, _radarContent.preferredHeight);

        _quaImg.color = _ColorConfig.GetQuaColorHSV(cfg.quailty);
        _radarTipLock.sprite = info.lockSprite;

        SetNote(info.upgrade_lv);

        // Uses preferred heights rather than the rect sizes set above, so the main text's extra 5
        // is not counted here.
        float descH     = _radarMainDesc.preferredHeight + _radarContent.preferredHeight;
        SetRectSize(descH);
    }

    float GetPreferHight(float descH)
    {
        // Adds the fixed 312 for the rest of the panel and keeps the result between 512 and 726.
        // Descriptions of 150 give 512, 300 give 612, and 500 give 726.
        return Mathf.Clamp(descH + _otherH, _minH, _maxH);
    }

    void SetRectSize(float descH)
    {
        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, GetPreferHight(descH));
    }

    void SetNote(int upgradeLv)
    {
        int wireCount   = Cfg.RadarLvUp.GetReturnWire(upgradeLv);
        // A return count of zero hides the note instead of showing 0.
        if (wireCount == 0)
        {
            _note.gameObject.SetActive(false);
        }
        else
        {
            _note.gameObject.SetActive(true);
            _note.text = string.Format(Lang.Get("拆解100%返还强化消耗的天线:{0}"), GLobal.NumFormat_2(wireCount));
        }

    }

    public float GetNowHeight()
    {
        return _rect.sizeDelta.y;
    }

    public void SetEqualHeight(float height)
    {
        // Only grows the panel: a target smaller than the current height leaves it unchanged.
        if (_rect.sizeDelta.y < height)
        {
            _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, height);
        }
    }
}
