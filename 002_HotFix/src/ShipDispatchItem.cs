/*
 * One row in the tunnel dispatch list, showing a single P_TunnelInfo transfer: its bases,
 * remaining time, progress slider and a details popup. Refresh binds the transfer and builds all
 * text. A per-second TimeManager callback, subscribed in OnCreate and removed in OnDestroy, keeps
 * the countdown and slider moving. A cancelled transfer runs its slider backwards on a different
 * fill and mirrors the arrow image. The cancel button asks for confirmation, then hands the stored
 * info to TunnelInfo.CancelTransfer.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShipDispatchItem : ListItem
{
    private Text _txtTime;
    private Text _txtFrom;
    private Text _txtTo;
    private GameObject _objImgTo;
    private GameObject _objImgChange;

    private Button _btnCancel;
    private Button _btnDetail;

    private Slider _sldPro;
    private RectTransform _fillRect1;
    private RectTransform _fillRect2;

    private float _totalTime;
    private P_TunnelInfo _info;

    public override void OnCreate()
    {
        _txtTime = UguiExtension.Find<JDText>(transform, "TextTime");
        _txtFrom = UguiExtension.Find<JDText>(transform, "TextFrom");
        _txtTo = UguiExtension.Find<JDText>(transform, "TextTo");
        _btnCancel = UguiExtension.Find<Button>(transform, "Button");
        _objImgTo = transform.Find("ImageTo").gameObject;
        _objImgChange = transform.Find("ChangeImg").gameObject;
        _btnDetail = UguiExtension.Find<Button>(transform, "");
        _sldPro = UguiExtension.Find<Slider>(transform, "Slider");
        _fillRect1 = UguiExtension.Find<RectTransform>(transform, "Slider/Fill Area/Fill_to");
        _fillRect2 = UguiExtension.Find<RectTransform>(transform, "Slider/Fill Area/Fill_back");

        // Each created row subscribes once; the matching unsubscribe in OnDestroy stops ticks
        // reaching a destroyed row.
        TimeManager.Instance.TimePassSecond += OnTimePassSecond;
        
        _btnCancel.onClick.AddListener(() =>
        {
            var alert = Alert.YesNo(Lang.Get("是否取消此次调度，返航时间为10秒"));
            alert.SetYesCallback(() =>
            {
                Singleton<TunnelInfo>.Instance.CancelTransfer(_info);
                alert.Close();
            });
        });
    }

    public void Refresh(P_TunnelInfo info)
    {
        string desc = "";
        _info = info;
        // Stored as float so RefreshPro divides in floating point; start 100 and end 200 give 100.
        _totalTime = info.end_ts - _info.start_ts;
        
        
        _txtTime.text = GLobal.TimeFormat(_info.end_ts - TimeManager.ServerTimestamp);
        // Integer division by 1000 drops the last three digits before the base name lookup, so
        // 12034 becomes 12.
        _txtFrom.text = GameText.GetBaseName(info.from_position / 1000);
        _txtTo.text = GameText.GetBaseName(info.to_position / 1000);

        // The cancel button is offered only while is_cancel is 0, so a cancelled transfer can't be
        // cancelled again from this row.
        _btnCancel.gameObject.SetActive(_info.is_cancel == 0);
        _objImgTo.SetActive(_info.is_change == 0);
        _objImgChange.SetActive(_info.is_change != 0);

        RefreshPro();
        
        // For a cancelled transfer the slider uses the first fill and the arrow turns 180 degrees
        // around Y; otherwise it uses the second fill at normal rotation.
        if (_info.is_cancel == 1)
        {
            _sldPro.fillRect = _fillRect1;
            _fillRect1.gameObject.SetActive(true);
            _fillRect2.gameObject.SetActive(false);
            _objImgTo.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            _sldPro.fillRect = _fillRect2;
            _objImgTo.transform.localRotation = Quaternion.Euler(0, 0, 0);
            _fillRect1.gameObject.SetActive(false);
            _fillRect2.gameObject.SetActive(true);
        }

        // Names at most ten ships from the comma-separated from_ship, each followed by a separator
        // that Substring trims off the end. With 12 ids, ten names are listed and a suffix is
        // appended. Every id must parse as an int, or int.Parse throws.
        if (_info.is_change == 0)
        {
            var ids = _info.from_ship.Split(',');
            int tryCount = Mathf.Min(10, ids.Length);
            desc = Lang.Get("正在调度：");
            for (int i = 0; i < tryCount; i++)
            {
                desc += Cfg.Ship.GetShipName(int.Parse(ids[i])) + "，";
            }
            desc = desc.Substring(0, desc.Length - 1);
            if (ids.Length > 10)
            {
                desc += Lang.Get("等");
            }
        }
        else
        {
            // In the swap case, both team fields are comma-separated indices, turned into custom
            // team names joined by single spaces.
            string fromResult = "";
            string[] fromStrings = info.from_team.Split(',');
            for (int i = 0; i < fromStrings.Length; i++)
            {
                var teamIndex = int.Parse(fromStrings[i]);
                fromResult += Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamIndex);
                fromResult += i + 1 == fromStrings.Length ? "" : " ";
            }

            string toResult = "";
            string[] toStrings = info.to_team.Split(',');
            for (int i = 0; i < toStrings.Length; i++)
            {
                var teamIndex = int.Parse(toStrings[i]);
                toResult += Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamIndex);
                toResult += i + 1 == toStrings.Length ? "" : " ";
            }

            desc = string.Format(Lang.Get("{0}与{1}，正在互换。"), fromResult, toResult);
        }
        
        _btnDetail.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(Lang.Get("调度信息"), 
                1, 
                desc,
                _btnDetail.transform.position);
        });
    }
    
    public override void OnDestroy()
    {
        TimeManager.Instance.TimePassSecond -= OnTimePassSecond;
        base.OnDestroy();
    }

    /// <summary>
    /// Ticks before start_ts are ignored, so a transfer that hasn't begun keeps the text set by
    /// Refresh.
    /// </summary>
    private void OnTimePassSecond(long ts)
    {
        if (TimeManager.ServerTimestamp - _info.start_ts >= 0)
        {
            _txtTime.text = GLobal.TimeFormat(_info.end_ts - TimeManager.ServerTimestamp);
            RefreshPro();
        }
    }

    /// <summary>
    /// Once end_ts has passed the slider is no longer updated and keeps its last value. Progress is
    /// elapsed time over total: with start 100, end 200 and now 175, a forward transfer shows 0.75
    /// and a cancelled one 0.25.
    /// </summary>
    void RefreshPro()
    {
        if (_info.end_ts - TimeManager.ServerTimestamp < 0)
        {
            return;
        }

        if (_info.is_cancel == 1)
        {
            _sldPro.value = 1 - (TimeManager.ServerTimestamp - _info.start_ts) / _totalTime;
        }
        else
        {
            _sldPro.value = (TimeManager.ServerTimestamp - _info.start_ts) / _totalTime;
        }
    }
}
