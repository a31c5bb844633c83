/*
 * A planet-page dialog for a nebula. Init looks up the widgets and subscribes to the per-second
 * time tick. SetFunction fills the page from the current planet info and sends two asynchronous
 * requests: one for the drop rewards and, when the nebula competition activity info exists, one
 * for the castle's end time and occupier. Each callback checks that the dialog still exists before
 * touching the UI. The remaining-time label counts down from the stored _endTs on every tick.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlnDlg_nebula : _PlanetPage
{
    Button _btnAtk;

    Button _btnQuit;

    _PlnItemMod _itemMod;

    // 剩余开放时间
    JDText _textLeftOpenTime;

    JDText _textOccupyName;

    _StateFlag _state;

    // 结束时间
    long _endTs;

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        _btnAtk = UI.Get<Button>("_btnAtk");
        _itemMod = UI.GetGO("_itemMod").AddBehaviour<_PlnItemMod>();
        _itemMod.Init((int)WorldUnitType.Nebula);
        _state = new _StateFlag(obj.transform.Find<RectTransform>("_infoMod/_imgState", true));

        _btnQuit = UI.Get<Button>("_btnQuit");
        _btnQuit.onClick.AddListener(() =>
        {
            Close();
        });
        _textLeftOpenTime = obj.transform.Find<JDText>("_infoMod/_txtLeftTime", true);
        _textOccupyName = obj.transform.Find<JDText>("_infoMod/_txtOccupy", true);

        // From here on, UpdateOpenTime runs once per second for the lifetime of this page.
        TimeManager.Instance.TimePassSecond += UpdateOpenTime;
    }

    // 更新剩余开放时间
    void UpdateOpenTime(long t)
    {
        // The label is rewritten only while activity 2105 is running, so it keeps its last text
        // outside that window.
        if (Singleton<ActivityManager>.Instance.IsActDuration(2105) && _textLeftOpenTime != null)
        {
            // If _endTs is still 0 (no castle info yet), the label is emptied; for example, with
            // end_ts 1000 and server time 940 it shows 60 seconds, formatted.
            _textLeftOpenTime.text = _endTs > 0 ? Lang.Get("剩余开放时间: {0}", GLobal.TimeFormat(_endTs - TimeManager.ServerTimestamp)) : string.Empty;
        }
    }

    public override void SetFunction()
    {
        _itemMod.ShowProduction("", 0);
        _state.SetState(GetPlanetInfo().league_id);
        // 自己的星系 不需要打 关闭
        if (GetPlanetInfo().league_id == Singleton<PlayerInfo>.Instance.Info.league_id)
        {
            _btnAtk.gameObject.SetActive(false);
            _btnQuit.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            _btnAtk.gameObject.SetActive(true);
            _btnQuit.transform.localPosition = new Vector3(-84, 0, 0);
        }
        ShowDetail(true);
        // The attack sprite shows its enabled look only when a fleet is free and the long
        // protection has already expired.
        WorldUtils.SetAtkButtonSprite(_btnAtk, Singleton<WorldFleetInfo>.Instance.CheckFleetFree() && GetPlanetInfo().longProtectTime <= TimeManager.ServerTimestamp);


        //请求资源和战力
        WorldNetwork.Inst.GetDrop(WorldUnitDropType.UnitDrop, GetPlanetInfo().land_lv, GetPlanetInfo().planet_id, (string reward) =>
        {
            // 点击太快 对话框没 先关闭了
            if (gameObject == null)
            {
                return;
            }
            _itemMod.ShowProduction(reward);
        });


        // 重置显示
        _textLeftOpenTime.gameObject.SetActive(false);
        _textOccupyName.gameObject.SetActive(false);
        var info = Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.NebulaCompetition) as ActInfo_2105;
        if (info != null)
        {
            info.GetNebulaCastleInfo(GetPlanetInfo().planet_id, (data) =>
            {
                if (gameObject == null)
                {
                    return;
                }
                _textLeftOpenTime.gameObject.SetActive(true);
                _textOccupyName.gameObject.SetActive(true);
                _endTs = data.end_ts;
                // This fills the label at once instead of waiting for the next tick; the argument
                // is ignored.
                UpdateOpenTime(0);
                // 有占领者显示
                _textOccupyName.text = Lang.Get("当前占领: {0}", string.IsNullOrEmpty(data.nebula_name) ? Lang.Get("海盗") : data.nebula_name);
            });
        }
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();
        _btnAtk.onClick.AddListener(() =>
        {
            _D_FleetAction_base dlg = DialogManager.Show<_D_FleetAction_base>();
            dlg.OnShowAttackNebula(GetPlanetInfo());
            Close();
        });
    }
}
