/*
 * Alert dialog whose one button closes itself and all dialogs, then opens the intelligence ship
 * dialog if building 46 is active, or else clicks that building's scene item when one is found.
 */
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 战略情报局告警提示
/// </summary>
public class _D_Top_EmergencyTips : Dialog {
    public override bool IsFullScreen() {
        return false;
    }

    protected override void InitRef() {
        _btnGo = transform.Find<Button>("Main/Button/BtnYes", true);
    }
    protected override void OnCreate() {
        _btnGo.onClick.AddListener(() => {
            Close();
            DialogManager.CloseAllDialog();
            if (Singleton<BuildingInfo>.Instance.IsBuildingActive(46)) {
                DialogManager.Show<_D_BaseIntelligenceShip>().OnShow();
            } else {
                var temp = _BuildingManager.Instance.FindBuildingItem(46);
                if (temp != null)
                    temp.OnClick(-1);
            }
        });
    }

    private Button _btnGo;
}
