/*
 * Wraps the radar detail panel on the same transform and adds the new-radar marker. Clear forwards
 * to the inner panel so that its event subscription is removed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// tip详情
/// </summary>
public class RadarDetailItem_Tip : BindTransform
{
    GameObject _radarNew;
    RadarDetailItem   _detail;

    public RadarDetailItem_Tip(Transform trans) : base(trans)
    {
        _detail        = new RadarDetailItem(transform);
        _radarNew = transform.Find("New").gameObject;
    }

    public void Clear()
    {
        if (_detail != null)
        {
            _detail.Clear();
        }
    }

    public void RefreshInfo(P_RadarInfo info)
    {
        _detail.RefreshInfo(info);
        _radarNew.SetActive(info.is_new);
    }
}
