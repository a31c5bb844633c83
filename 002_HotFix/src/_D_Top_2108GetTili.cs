/*
 * Lists ways to obtain the activity's navigation item, one button per way. The personal-score
 * button closes this dialog and opens the mission dialog. The other four buttons close this dialog
 * and the activity calendar, then go to the world map through ToActMap.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_Top_2108GetTili : Dialog
{
    #region 成员变量
    private Button _btnToPersonalScore;
    private Button _btnToLegendPirate;
    private Button _btnToPirate;
    private Button _btnToCopyBase;
    private Button _btnToRes;
    #endregion
    #region 基类方法
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnToPersonalScore = transform.Find<Button>("Main/ScrollView/Viewport/Content/01/Button");
        _btnToLegendPirate = transform.Find<Button>("Main/ScrollView/Viewport/Content/02/Button");
        _btnToPirate = transform.Find<Button>("Main/ScrollView/Viewport/Content/03/Button");
        _btnToCopyBase = transform.Find<Button>("Main/ScrollView/Viewport/Content/04/Button");
        _btnToRes = transform.Find<Button>("Main/ScrollView/Viewport/Content/05/Button");
    }
    protected override void OnCreate()
    {
        _btnToLegendPirate.onClick.AddListener(ToActMap);
        _btnToPirate.onClick.AddListener(ToActMap);
        _btnToCopyBase.onClick.AddListener(ToActMap);
        _btnToRes.onClick.AddListener(ToActMap);

        _btnToPersonalScore.onClick.AddListener(() =>
        {
            Close();
            var dm = DialogManager.Show<_D_Top_2108Mission>();
            // OnShow is called after Show so the mission dialog opens on its first tab with its
            // red points set.
            dm.OnShow();
        });
    }
    #endregion
    #region 外部方法
    /// <summary>
    /// If a copy base exists, the world opens at the base's castle_id. Otherwise the world is
    /// entered without a target and the Galaxy scene opens its universe view.
    /// </summary>
    private void ToActMap()
    {
        Close();
        DialogManager.CloseDialog<_D_ActCalendar>();
        //跳转世界规则 1.副本基地已产生：直接进入 2.未产生副本基地 进入空白星系
        if (ActInfo_2108.Instance.HaveCreatedCopyBase())
        {
            WorldConfig.WorldController.EnterWorld(false, ActInfo_2108.Instance.BaseInfo.castle_id);
            return;
        }
        WorldConfig.WorldController.EnterWorld(false);
        var galaxyScene = _GameSceneManager.Instance.SwitchScene("Galaxy") as GameSceneGalaxy;
        galaxyScene.GalaxyControl.OpenUniverse();
    }
    #endregion
}
