/*
 * Fills one particle detail panel with a quality-tinted name and icon, the full attribute text and
 * a decay countdown, and sizes the panel to its text within given bounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ParticleMDetailItem1 : JDBehaviour
{
    private ScrollRect _scroll;
    private RectTransform _root;
    private Text _particleMName;
    private Text _desc;
    private Text _txtTime;
    private Image _particleMIcon;
    private Image _quaImg;
    private P_ParticleM _info;

    public override void Awake()
    {
        _root = transform.GetComponent<RectTransform>();
        _particleMName = transform.Find<Text>("Text_name");
        _desc = transform.Find<Text>("Scroll View/Viewport/TextProperty");
        _scroll = transform.Find<ScrollRect>("Scroll View");
        _txtTime = transform.Find<Text>("Text_time");
        _particleMIcon = transform.Find<Image>("Icon/Img_icon");
        _quaImg = transform.Find<Image>("Icon/Img_qua");
    }

    public void Refresh(P_ParticleM info, float minSize, float maxSize, float diffSize)
    {
        _info = info;
        // Scrolling back to the top makes a new particle's text start at its first line.
        _scroll.verticalNormalizedPosition = 1;
        var qua = Singleton<ParticleMInfo>.Instance.GetQuaMById(info.itemid);
        _particleMName.text = Singleton<ParticleMInfo>.Instance.GetParticleName(info.itemid, info);
        _particleMName.color = _ColorConfig.GetQuaColor(qua);
        _particleMIcon.sprite = Singleton<ParticleMInfo>.Instance.GetIcon(info.itemid, info);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
        _desc.text = Singleton<ParticleMInfo>.Instance.GetAttrAllDesc(info);
        RefreshTs(TimeManager.ServerTimestamp);
        RefreshSize(minSize, maxSize, diffSize);
    }

    /// <summary>
    /// Returns 0 until Refresh has supplied data.
    /// </summary>
    public float GetHeight()
    {
        if (_info == null)
        {
            return 0;
        }

        return _root.sizeDelta.y;
    }

    private void RefreshSize(float minSize, float maxSize, float diffSize)
    {
        // The height is the text's preferred height plus 2 plus the fixed surround, clamped to the
        // bounds. E.g. text 300, surround 120 and bounds 200 to 380 give 422, clamped to 380. The
        // text rect keeps its full height, so the scroll view scrolls the overflow.
        var size = _desc.preferredHeight + 2 + diffSize;
        size = Mathf.Clamp(size, minSize, maxSize);
        _desc.rectTransform.sizeDelta = new Vector2(_desc.rectTransform.sizeDelta.x, _desc.preferredHeight + 2);
        _root.sizeDelta = new Vector2(_root.sizeDelta.x, size);
    }

    public void RefreshTs(long nowTs)
    {
        if (_info == null)
        {
            return;
        }

        if (!_info.IsPermanent())
        {
            // Remaining seconds are ts minus now, never below 0. E.g. ts 1000 at now 1300 shows 0.
            int ts = Mathf.Max(0, _info.ts - (int)nowTs);
            _txtTime.text = Lang.Get("<Color=#00ccffff>衰变：{0}</Color>", GLobal.TimeFormat3(ts));
        }
        else
        {
            _txtTime.text = string.Empty;
        }
    }

    public void ResetHeight(float h)
    {
        _root.sizeDelta = new Vector2(_root.sizeDelta.x, h);
    }
}
