/*
 * Shows a non-fullscreen dialog listing key bases from ActInfo_2109, with a search button on a
 * cooldown. OnShow runs each time the Update2109KeyBase event fires. It clears the list and builds
 * one _SecretKeyBaseItem per entry in KetBaseList. UpdateSecond is hooked to the per-second timer
 * and sets the search button text to a countdown or a ready label. Each item can confirm a track
 * action or jump to the tracked planet in the world view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// 探寻基地
public class _D_Top_SecretKeyBaseSearch : Dialog
{
    Button _btnClose;
    Button _btnSerach;
    JDText _textSerach;
    ListView _listViewBase;
    /// <summary>
    /// Loading effect shown while a search request is pending; OnShow and both search callbacks
    /// hide it.
    /// </summary>
    GameObject _objLoading;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnClose = transform.Find<Button>("Main_01/BtnClose");
        _btnSerach = transform.Find<Button>("Main_01/ButtonSearch");
        _textSerach = transform.Find<JDText>("Main_01/ButtonSearch/Text");
        _objLoading = transform.Find<GameObject>("Main_01/LoadingEffect");
        _listViewBase = ListView.Create<_SecretKeyBaseItem>(transform.Find("Main_01/Scroll View"));
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnSerach.onClick.AddListener(ReSearch);
        EventCenter.Instance.Update2109KeyBase.AddListener(OnShow);
        TimeManager.Instance.TimePassSecond += UpdateSecond;
    }

    public void OnShow()
    {
        // Hidden before the IsShowing check, so an update that arrives while the dialog is hidden
        // still clears the effect.
        _objLoading.SetActive(false);
        if (!IsShowing)
        {
            return;
        }
        var info = ActInfo_2109.Instance;
        if (info == null)
        {
            Close();
            return;
        }
        // Cleared first because OnShow runs on every data update event; without this, entries
        // would be added twice.
        _listViewBase.Clear();
        List<P_2109KeyBaseInfo> baseList = info.KetBaseList;
        for (int i = 0; i < baseList.Count; i++)
        {
            var data = baseList[i];
            var item = _listViewBase.AddItem<_SecretKeyBaseItem>();
            item.Refresh(data);
        }
        
        // Refreshes the button text at once instead of waiting for the next tick; UpdateSecond
        // ignores its argument.
        UpdateSecond(0);
    }

    void ReSearch()
    {
        if (!IsShowing)
        {
            return;
        }
        var info = ActInfo_2109.Instance;
        if (info == null)
        {
            return;
        }
        // A next-track timestamp later than server time means the cooldown is still running, so no
        // request is sent.
        if (info.NextKeyBaseTrackTs > TimeManager.ServerTimestamp)
        {
            Alert.Ok(Lang.Get("请等待冷却时间结束再进行探查"));
            return;
        }
        _objLoading.SetActive(true);
        // Both callbacks hide the loading effect, so it clears whichever one runs; the list itself
        // is rebuilt only through OnShow.
        info.SearchKeyBaseList(() =>
        {
            _objLoading.SetActive(false);
        }, () =>
        {
            _objLoading.SetActive(false);
        });
    }

    void UpdateSecond(long t)
    {
        if (!IsShowing)
        {
            return;
        }
        var info = ActInfo_2109.Instance;
        if (info == null)
        {
            return;
        }
        // For example, NextKeyBaseTrackTs 1000 and server time 940 give a formatted remaining time
        // of 60; at or past 1000 the ready label is shown.
        if (info.NextKeyBaseTrackTs <= TimeManager.ServerTimestamp)
        {
            _textSerach.text = Lang.Get("再探再报");
        }
        else
        {
            _textSerach.text = GLobal.TimeFormat(info.NextKeyBaseTrackTs - TimeManager.ServerTimestamp);
        }
    }
}

class _SecretKeyBaseItem : ListItem
{
    JDText _textName;
    Image _icon;
    JDText _textDetail;
    Button _btnSearch;
    Button _btnSearch2;
    Button _btnTeleport;
    JDText _texTeleportCoord;

    int _planetId;
    /// <summary>
    /// _planetId holds track_castle_id; 0 means this base has no tracked castle yet.
    /// </summary>
    P_2109KeyBaseInfo _info;

    public override void OnCreate()
    {
        _textName = transform.Find<JDText>("Name/Text");
        _icon = transform.Find<Image>("Hero/Icon");
        _textDetail = transform.Find<JDText>("Image/TextDetail");
        _btnSearch = transform.Find<Button>("ButtonSearch");
        _btnSearch2 = transform.Find<Button>("ButtonSearch2");
        _btnTeleport = transform.Find<Button>("ButtonCoord");
        _texTeleportCoord = transform.Find<JDText>("ButtonCoord/Text");
        _btnSearch.onClick.AddListener(OnSearch);
        _btnSearch2.onClick.AddListener(OnSearch);
        _btnTeleport.onClick.AddListener(() =>
        {
            WorldConfig.WorldController.EnterWorld(false, _planetId);
        });
    }

    public void Refresh(P_2109KeyBaseInfo info)
    {
        _info = info;
        _planetId = _info.track_castle_id;
        // With planet 0 only the first search button is visible; with a planet the second search
        // button and the coordinate teleport button are visible instead.
        _btnSearch.gameObject.SetActive(_planetId == 0);
        _btnSearch2.gameObject.SetActive(_planetId > 0);
        _btnTeleport.gameObject.SetActive(_planetId > 0);
        if (_planetId > 0)
        {
            _texTeleportCoord.text = WorldPositionCul.PlanetId_to_WorldPos_String(_planetId);
        }
        _textName.text = _info.name;
        _icon.sprite = Cfg.Role.GetHeadIcon(info.uphoto);
        // Land type 10001 is labelled as the main base; every other type gets the other label.
        _textDetail.text = Lang.Get("<Color=#ffcc00>{0}</Color>\n<Color=#00ff99>密钥数:{1}</Color>\n{2}",
            _info.land_type == 10001 ? Lang.Get("主基地") : Lang.Get("死星"), _info.key_num, Cfg.CastleName.GetAreaName(_info.world_pos));
    }

    void OnSearch()
    {
        // The cost is read when the button is clicked. After confirmation the alert closes, and
        // TrackKeyBase runs only if item 3 covers the cost.
        var cost = ActInfo_2109.Instance.GetTrackCost();
        var alert = Alert.YesNo(Lang.Get("本次追踪将消耗能源{0}，是否执行此次行动?", GLobal.NumFormat(cost)));
        alert.SetYesCallback(() =>
        {
            alert.Close();
            if (ItemHelper.IsCountEnough(3, cost))
            {
                ActInfo_2109.Instance.TrackKeyBase(_info);
            }
        });
    }
}
