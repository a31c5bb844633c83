/*
 * Chooses which department support skill a fleet team uses. A banner shows the currently assigned
 * department with an unselect action, and the list shows every other visible department with a
 * select action. Both actions go through SetTeamSupportSkill. Its completion callback redraws the
 * dialog by calling OnShow again, and selecting also closes it.
 */
#region using

using System;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class _D_Top_SetAgendaSupport : Dialog
{
    private _SetAgendaSupportItem _selectItem;
    private GameObject _objUnselect;
    
    private Button _btnClose;
    private ListView _listView;

    private int _teamId;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_SetAgendaSupportItem>(transform.Find("Main/Main/Scroll View"));
        
        // The banner row is created directly rather than by the list view, so its game object is
        // assigned by hand before OnCreate looks up its children.
        _selectItem = new();
        _selectItem.gameObject = transform.Find("Main/Main/Banner").gameObject;
        _selectItem.OnCreate();
        _objUnselect = transform.Find("Main/Main/UnEquip").gameObject;
        _btnClose = transform.Find<Button>("Main/Bg/Close_Button");
    }

    protected override void OnCreate()
    {
         _btnClose.onClick.AddListener(Close);
    }

    public void OnShow(int teamId)
    {
        _teamId = teamId;
        var deptId = 0;
        int skillId = 0;
        // A team present in this map already has a skill, whose department is found from the skill
        // id.
        if (Singleton<DepartmentInfo>.Instance.DicFleetToSuppportSkill.ContainsKey(_teamId))
        {
            _selectItem.gameObject.SetActive(true);
            _objUnselect.SetActive(false);
            skillId = Singleton<DepartmentInfo>.Instance.DicFleetToSuppportSkill[_teamId];
            deptId = Cfg.Department.GetDptIdBySkill(skillId);
            _selectItem.Refresh(Singleton<DepartmentInfo>.Instance.GetDeptInfoById(deptId), UnSelectSupportSkill);
        }
        else
        {
            _selectItem.gameObject.SetActive(false);
            _objUnselect.SetActive(true);
        }

        _listView.Clear();
        // Each redraw scrolls back to the top.
        _listView.ScrollRect.verticalNormalizedPosition = 1f;
        var list = Singleton<DepartmentInfo>.Instance.DeptList;
        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];
            // With no assigned skill deptId stays 0, so only visibility filters rows; otherwise
            // the assigned department is left out because the banner shows it.
            if (item.visible <= 0 || item.id == deptId)
                continue;
            _listView.AddItem<_SetAgendaSupportItem>().Refresh(item,SelectSupportSkill);
        }
    }

    private void SelectSupportSkill(int skillId)
    {
        Singleton<DepartmentInfo>.Instance.SetTeamSupportSkill(_teamId, skillId, () =>
        {
            OnShow(_teamId);
            Close();
        });
    }

    private void UnSelectSupportSkill(int skillId)
    {
        // Sending skill id 0 clears the team's support skill; the dialog stays open and redraws
        // with the UnEquip banner.
        Singleton<DepartmentInfo>.Instance.SetTeamSupportSkill(_teamId, 0, () => { OnShow(_teamId); });
    }
}


/// <summary>
/// A department row that adds a click action and a corner tag naming the fleet that already uses
/// the row's skill.
/// </summary>
public class _SetAgendaSupportItem : _AgendaSupportItem
{
    private Image _corner;
    private JDText _textCornerFleet;
    private Button _btn;

    private Action<int> _callback;

    
    public override void OnCreate()
    {
        base.OnCreate();
        _corner = transform.Find<Image>("Corner", false);
        _textCornerFleet = transform.Find<JDText>("Corner/Text", false);
        _btn = transform.Find<Button>("Button");
        
        _btn.onClick.AddListener(() =>
        {
            // Clicks on locked departments do nothing.
            if (_isUnlock)
                _callback?.Invoke(_skillId);
        });

    }

    public void Refresh(P_Department info, Action<int> callback)
    {
        Refresh(info);
        _callback = callback;

        // The corner's colour comes from the quality mapped from the owning team id. Layouts
        // without a corner skip this.
        if (Singleton<DepartmentInfo>.Instance.DicSuppportSkillToFleet.ContainsKey(_skillId))
        {
            var teamId = Singleton<DepartmentInfo>.Instance.DicSuppportSkillToFleet[_skillId];
            var qua = GameRules.TeamIdToQua(teamId);
            if (_corner != null)
            {
                _corner.gameObject.SetActive(true);
                _corner.color = _ColorConfig.GetQuaColorHSV(qua);
                _textCornerFleet.text = Singleton<ShipYardInfo>.Instance.GetFleetNameOfPosByTeamId(teamId);
            }
        }
        else
        {
            _corner?.gameObject.SetActive(false);
        }
    }
}
