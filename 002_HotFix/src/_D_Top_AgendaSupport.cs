/*
 * A dialog listing the support skill of each visible department, rebuilt from the department list
 * every time OnShow runs. The settings button opens the fleet frame with -1. Each
 * _AgendaSupportItem works out its skill level from the department's round and its count of active
 * nodes. A level of 0 or below marks the skill as locked: the row then shows the level-1 skill
 * data under a mask with unlock text.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_AgendaSupport : Dialog
{
	private ListView _listView;
	Button _btnToSet;
	Button _btnClose;
	public override bool IsFullScreen()
	{
		return false;
	}
	protected override void InitRef()
	{
		_listView = ListView.Create<_AgendaSupportItem>(transform.Find("Main/Main/Scroll View"));
		_btnToSet = transform.Find<Button>("Main/Main/Inf/ButtonSetting");
		_btnClose = transform.Find<Button>("Main/Bg/Close_Button");
	}
	protected override void OnCreate()
	{
		_btnToSet.onClick.AddListener(() =>
		{
			DialogManager.Show<_D_FleetFrame>().OnShow(-1);
		});
        _btnClose.onClick.AddListener(Close);
	}
	public void OnShow()
	{
		_listView.Clear();
		var deptList = Singleton<DepartmentInfo>.Instance.DeptList;
		for(int i = 0; i < deptList.Count; i++)
		{
			var info = deptList[i];
			// Departments whose visible value is 0 or less get no row.
			if (info.visible > 0)
				_listView.AddItem<_AgendaSupportItem>().Refresh(info);
		}
	}
}


public class _AgendaSupportItem : ListItem
{
	protected Image _icon;
	protected Image _iconQua;
	protected JDText _textName;
	protected JDText _textDesc;
	protected GameObject _objBlock;
	protected JDText _textUnlockTips;

	protected P_Department _info;
	protected bool _isUnlock;
	protected int _skillId;
	protected int _skillLv;

	public override void OnCreate()
	{
		_icon = transform.Find<Image>("Icon");
		_iconQua = transform.Find<Image>("Qua");
		_textName = transform.Find<JDText>("Name");
		_textDesc = transform.Find<JDText>("Scroll View/Viewport/Text");
		_objBlock = transform.Find("Mask").gameObject;
		_textUnlockTips = transform.Find<JDText>("Mask/TextCond");
	}
	public void Refresh(P_Department info)
	{ 
		_info = info;
        var deptData = Cfg.Department.GetDepartmentData(_info.id);
		var supportSkillId = deptData.skill_id;
		_skillId = supportSkillId;
		// UnlockNodeCount must have an entry at index round. With round 2 and UnlockNodeCount[2] =
		// 6, four active nodes give level 1 and six give level 2.
		_skillLv = deptData.UnlockNodeCount[_info.round] <= _info.ActiveNodeList.Count ? _info.round : _info.round - 1;
		_isUnlock = true;
		// With round 0 or 1 and too few nodes the level comes out at 0 or below, so the row shows
		// level-1 data but stays locked.
		if (_skillLv <= 0)
        {
			_skillLv = 1;
			_isUnlock = false;
        }
		var skillData = Cfg.Department.GetSupportSkillData(_skillId, _skillLv);
		_icon.sprite = Cfg.Department.GetSupportSkillIcon(_skillId, _skillLv);
		var qua = Singleton<DepartmentInfo>.Instance.GetSupportSkillQua(_skillId);
		_iconQua.color = _ColorConfig.GetQuaColorHSV(qua);
		_textName.text = skillData.name;
		_textDesc.text = skillData.desc;
        if (!_isUnlock)
        {
			_objBlock.SetActive(true);
			// The message names the department and says the skill unlocks after its first-round
			// agenda nodes are activated.
			_textUnlockTips.text = Lang.Get("{0}第一轮次议程节点激活后解锁", deptData.name);
            return;
        }
		_objBlock.SetActive(false);
	}
}
