/*
 * Shows the details of one war, found by gtid, with a header and one row per participant. OnShow
 * stores the gtid, clears old state and asks StateWar.GetDetail for data. When the StateWarDetail
 * event fires, RefreshList and RefreshDetail redraw from StateWarInfo.WarDetail. Certain push
 * opcodes either request the detail again or, once the war has ended, show a single finish alert
 * that closes the dialog. The join button loads the target's world info and opens the fleet action
 * dialog in one of three modes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_StateWarDetail : Dialog
{
    /// <summary>
    /// Static and shared with WarJoinItem: it holds the uids whose fleet lists are expanded. It
    /// survives list rebuilds and is cleared on each OnShow.
    /// </summary>
    public static HashSet<int> UidShown = new HashSet<int>();

    private WarDetailItem _detail;
    private ListView _list;
    private RectTransform _content;
    private Button _join;
    private P_War _warInfo;

    private int _gtid;
    private Button _closeBtn;
    private _AlertOk _finishAlert;

    protected override void InitRef()
    {
        _detail = new WarDetailItem(transform.Find("Main/Inf"));
        _list = ListView.Create<WarJoinItem>(transform.Find("Main/List/ScrollView"));
        _content = Find<RectTransform>(transform, "Main/List/ScrollView/Viewport/Content");
        _join = Find<Button>(transform, "Main/Btn_join");
        _closeBtn = Find<Button>((transform), "CloseButton");
    }

    public override bool IsFullScreen()
    {
        return false;
    }


    protected override void OnCreate()
    {
        EventCenter.Instance.StateWarDetail.AddListener(() =>
        {
            if (IsShowing)
            {
                RefreshList();
                RefreshDetail();
            }
        });

        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            switch (opcode)
            {
                case 2015:
                case 2018:
                case 2026:
                case 2100:
                    // Pushes are ignored while the dialog is hidden. If the war is known and has
                    // ended, the finish alert shows. Otherwise, including before the first detail
                    // arrives, the detail is requested again.
                    if (IsShowing)
                    {
                        if (_warInfo != null && !IfThisWarExsit())
                        {
                            ShowWarFinishAlert();
                        }
                        else
                        {
                            Uinfo.Instance.StateWar.GetDetail(_gtid);
                        }
                    }

                    break;
            }
        });

        _join.onClick.AddListener(() =>
        {
            // The button stays hidden until RefreshDetail sets _warInfo. Land type 10001 is
            // checked first, then legendary pirates, which need an extra getLegendPirateInfo call
            // for h_cost; every other target opens as a planet war.
            WorldNetwork.Inst.GetPlanetDetail(_warInfo.aim, (P_WorldUnitInfo detail) =>
            {
                JDDebug.Dump(detail, "detail");
                if (_warInfo.land_type == 10001)
                {
                    DialogManager.Show<_D_FleetAction_base>().OnShowPlayerWar(detail, _warInfo.gtid, _warInfo.end_ts);
                    return;
                }

                if (PlanetTypeID.GetPlanetType(_warInfo.land_type) == PlanetType.PirateLegend)
                {
                    Rpc.Send<P_getLegendPirateInfo>("getLegendPirateInfo",
                        Json.ToJsonString(_warInfo.aim, _warInfo.land_type, _warInfo.land_lv),
                        (P_getLegendPirateInfo data) =>
                        {
                            DialogManager.Show<_D_FleetAction_base>()
                                .OnShowLegendPirate_Join(detail, data.h_cost, _warInfo.end_ts);
                        });
                    return;
                }

                DialogManager.Show<_D_FleetAction_base>().OnShowPlanetWar(detail, _warInfo.gtid, _warInfo.end_ts);
            });
        });
        _closeBtn.onClick.AddListener(Close);
    }


    public void OnShow(int gtid)
    {
        _gtid = gtid;
        _warInfo = null;
        // Content and join stay hidden, and _warInfo stays null, until the requested detail
        // arrives and RefreshDetail runs.
        _content.gameObject.SetActive(false);
        _join.gameObject.SetActive(false);
        UidShown.Clear();
        Uinfo.Instance.StateWar.GetDetail(_gtid);
    }

    public void RefreshDetail()
    {
        // Content and join are shown even when the war has already ended; in that case the finish
        // alert appears instead of the header.
        _content.gameObject.SetActive(true);
        _join.gameObject.SetActive(true);
        _warInfo = Singleton<StateWarInfo>.Instance.WarDetail.battle_info;
        if (IfThisWarExsit())
        {
            _detail.Refresh(_warInfo, this);
        }
        else
        {
            ShowWarFinishAlert();
        }
    }

    public void RefreshList()
    {
        var info = Singleton<StateWarInfo>.Instance.WarDetail;
        _list.Clear();
        for (int i = 0; i < info.userList.Count; i++)
        {
            // Each row gets RefreshLayout so it can rebuild the content after changing its own
            // height.
            _list.AddItem<WarJoinItem>()
                .Refresh(info.battle_info.land_type, info.userList[i], RefreshLayout, _gtid);
        }
    }

    public void RefreshLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(_content);
    }

    private bool IfThisWarExsit()
    {
        // A war counts as running only while end_ts is strictly later than server time; an equal
        // value means it has ended.
        return _warInfo != null && _warInfo.end_ts > TimeManager.ServerTimestamp;
    }

    private void ShowWarFinishAlert()
    {
        // Only one finish alert exists at a time, however many pushes arrive; confirming it closes
        // the dialog and clears the field so a later alert can be made.
        if (_finishAlert == null)
        {
            _finishAlert = Alert.Ok(Lang.Get("战斗已结束"));
            _finishAlert.SetCallback(() =>
            {
                Close();
                _finishAlert = null;
            });
        }
    }
}
