using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 静态通知类活动界面类
/// </summary>
public class _ActivityStatic_UI : ActivityUI
{
    /// <summary>
    /// 遍历节点的ui
    /// </summary>
    private ObjectGroup _ui;

    /// <summary>
    /// 界面创建时初始化
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();
        _ui = gameObject.GetComponent<ObjectGroup>();
        InitUi();
    }

    /// <summary>
    /// 显示界面调取
    /// </summary>
    public override void OnShow()
    {
    }

    /// <summary>
    /// 显示界面更新
    /// </summary>
    private void InitUi()
    {
        // Set only once at creation; OnShow does not refresh it.
        _ui.Get<JDText>("Text_desc").text = Cfg.Act.GetData(Aid).act_desc;
    }
}
