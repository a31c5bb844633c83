/*
 * Floating tip that shows one radar's details next to a clicked point. Each OnShow looks the radar
 * up by id. It closes if the radar is not found and otherwise fills the inner panel. In both cases
 * it then positions the tip from a world point.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RadarItemTip是一种弹出框，使用方式和盾牌，炮塔，飞行器一样。且和其他有区别。可以放在部队编辑中使用。
/// 动画效果需要从点击位置上方浮起来
/// </summary>
public class _D_RadarItemTip : Dialog
{

    Button               _closeTipBtn;

    Vector2              _dialogSize;
    RectTransform        _root;
    GameObject           _tip;
    RadarDetailItem_Tip  _detail;

    protected override void InitRef()
    {
        _closeTipBtn = transform.Find<Button>("BtnCloseTip");
        _tip = transform.Find("Item").gameObject;
        _root = transform.GetComponent<RectTransform>();
        // The dialog size is read once here and used as the bounds whenever the tip is placed.
        _dialogSize = _root.sizeDelta;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _closeTipBtn.onClick.AddListener(Close);
        _detail = new RadarDetailItem_Tip(transform.Find("Item"));
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (_detail != null)
        {
            _detail.Clear();
        }
    }

    public void OnShow(ItemForShow itemForShow, Vector3 v)
    {
        ItemForShow show = itemForShow;
        P_RadarInfo info = Uinfo.Instance.Radar.GetRadarInfoById(show.Extra);
        if (info == null)
        {
            Close();
        }
        else
        {
            _detail.RefreshInfo(info);
        }
        SetPos(v);
    }

    public void OnShow(Transform trans, int radarId)
    {
        P_RadarInfo info = Uinfo.Instance.Radar.GetRadarInfoById(radarId);
        if (info == null)
        {
            Close();
        }
        else
        {
            _detail.RefreshInfo(info);
        }
        SetPos(trans.position);
    }

    void SetPos(Vector3 v)
    {
        var pos = transform.InverseTransformPoint(v);
        var regularPos = RegularPos(pos);
        _tip.transform.localPosition = regularPos;
    }

    Vector3 RegularPos(Vector3 transPos)
    {
        Vector2 tipSize = _tip.GetComponent<RectTransform>().sizeDelta;
        // The cast applies to the height before dividing, so an odd height is truncated: 401 gives
        // 200, plus 50 makes 250.
        int halfY = (int)tipSize.y / 2 + 50;
        transPos -= new Vector3(0, 50, 0);
        // Keeps the tip inside the dialog horizontally: a dialog width of 1000 and a tip width of
        // 600 limit x to the range -200 to 200.
        transPos.x = Mathf.Clamp(transPos.x, -_dialogSize.x / 2 + tipSize.x / 2, _dialogSize.x / 2 - tipSize.x / 2);
        // Near the bottom, the tip flips upward by twice halfY, which is the truncated tip height
        // plus 100. With dialog height 1600 and tip height 400 the bound is -400. A point at -380
        // becomes -430 after the 50 shift and is then moved to 70.
        if (transPos.y < -_dialogSize.y / 2 + tipSize.y)
        {
            transPos += new Vector3(0, halfY * 2, 0);
        }
        return transPos;
    }

}
