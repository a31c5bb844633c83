/*
 * Full-screen task dialog with a single tab. InitRef stores the dialog in the static Instance and
 * attaches _MilepostTaskTab to Tab_1. OnCreate registers that tab with its button and sets the
 * help type. OnShow switches to the requested tab, using 0 for any value of zero or less.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务界面
/// </summary>
public class _D_Milepost : DialogWithTabs
{
    /// <summary>
    /// 里程碑界面按钮
    /// </summary>
    private Button _btnTab1;

    /// <summary>
    /// 任务对话条
    /// </summary>
    public _MilepostTaskTab _milepostTaskTab;

    public static _D_Milepost Instance;
    
    protected override void InitRef()
    {
        Instance = this;
        _btnTab1 = transform.Find<Button>("Btn_Tab/Btn_Tab1");
        _milepostTaskTab = transform.Find("Tab_1").gameObject.AddBehaviour<_MilepostTaskTab>();

    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        helpType = HelpType.Milepost;
        RegisterTab(_milepostTaskTab, _btnTab1);
        
    }

    public void OnShow(int tab = 0)
    {
        if (tab > 0)
        {
            SwitchTab(tab);
        }
        else
        {
            SwitchTab(0);
        }
    }


}
