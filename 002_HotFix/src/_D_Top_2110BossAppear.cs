/*
 * A small non-fullscreen prompt with one button. The button closes this dialog and every other
 * dialog, then opens the activity calendar on activity 2110 if the activity instance still exists.
 */
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 地月双子舰队boss出现时的提示界面
/// </summary>
public class _D_Top_2110BossAppear : Dialog
{
    public override bool IsFullScreen()
    {
        return false;
    }
    
    private Button _btnGo;
    protected override void InitRef()
    {
        _btnGo = transform.Find<Button>("Main/Button/BtnYes");
    }

    protected override void OnCreate()
    {
        _btnGo.onClick.AddListener(() =>
        {
            Close();
            DialogManager.CloseAllDialog();
            if (ActInfo_2110.Instance == null)
                return;
            DialogManager.Show<_D_ActCalendar>().ShowActivity(2110);
        });
    }
}
