/*
 * Dialog where the player picks radars to dismantle. OnShow seeds a working dictionary from the
 * radar store's resolve list, so earlier picks stay marked. It then adds one row per free radar,
 * and every row shares that dictionary. Pressing OK overwrites the resolve list with the
 * selection, closes the dialog and broadcasts that choosing is finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 雷达选择显示一次拆解的雷达
/// </summary>
public class _D_RadarChoose : Dialog
{
    ListView           _listView;
    public Dictionary<int, P_RadarInfo>   _tempIds;            //当前选择的雷达

    Button _ok;

    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }

    protected override void InitRef()
    {
        _ok = transform.Find<Button>("Main/Main/Btn_ok");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _listView    = ListView.Create<RadarChooseItem>(transform.Find("Main/Main/ScrollView"));

        _ok.onClick.AddListener(() =>
        {
            AddAndRemove();
            Close();
            EventCenter.Instance.ChooseRadarFinish.Broadcast();
        });

        // Six is only the initial capacity; the limit of six picks is enforced by the rows.
        _tempIds = new Dictionary<int, P_RadarInfo>(6);

    }

    public void OnShow()
    {
        _listView.Clear();
        _tempIds.Clear();

        var list = Uinfo.Instance.Radar._resolve;
        for (int i = 0; i < list.Count; ++i)
        {
            _tempIds.Add(list[i].id, list[i]);
        }

        var radarList = Uinfo.Instance.Radar.GetFreeRadarList();
        for (int i = 0; i < radarList.Count; ++i)
        {
            _listView.AddItem<RadarChooseItem>().Refresh(radarList[i],_tempIds);
        }
    }

    protected override void OnClose()
    {
        
    }

    /// <summary>
    /// 添加到_resolve,去掉不需要拆解的雷达
    /// </summary>
    void AddAndRemove()
    {
        // The list is cleared first so that unmarked radars drop out, and it is then rebuilt in
        // dictionary enumeration order.
        Uinfo.Instance.Radar._resolve.Clear();

        foreach (var item in _tempIds)
        {
            Uinfo.Instance.Radar._resolve.Add(item.Value);
        }
    }


}
