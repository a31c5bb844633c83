/*
 * Shows one department row in the agenda list: its icon, name, round progress, any usable support
 * skill and a red reminder dot. OnCreate looks up the child widgets once and wires the enter
 * button, and Refresh fills them from a P_Department plus config and the DepartmentInfo singleton.
 * Refresh also picks a vertical layout from the department type and from whether the skill line
 * has text.
 */
using UnityEngine;
using UnityEngine.UI;

public class _DepartmentEntry : ListItem
{
	private UnityEngine.UI.JDText _textName;
	private UnityEngine.UI.JDText _textRound;
	private UnityEngine.UI.JDText _textSkill;
    private UnityEngine.UI.JDText _textSpecialTips;
	private Button _btnEnter;
	private Image _icon;
	private GameObject _objRemind;
	/// <summary>
	/// Four text slots 32 units apart, from y 44 down to y -52. Used for type 1 departments when
	/// name, round, skill and tips are all shown.
	/// </summary>
	private Vector2[] _specialLoc =
										 {
		                                 new Vector2(-18, 44),
		                                 new Vector2(-18, 12),
		                                 new Vector2(-18, -20),
		                                 new Vector2(-18, -52)
	                                 };
	/// <summary>
	/// Three text slots 36 units apart, from y 36 down to y -36. Used whenever only three lines are
	/// shown.
	/// </summary>
	private Vector2[] _normalLoc =
										 {
		                                 new Vector2(-18, 36),
		                                 new Vector2(-18, 0),
		                                 new Vector2(-18, -36)
	                                 };
	/// <summary>
	/// Set by each Refresh and read by the enter button's click handler.
	/// </summary>
	private P_Department _info;

	public override void OnCreate()
	{
		_textName = transform.Find<UnityEngine.UI.JDText>("TextName");
		_textRound = transform.Find<UnityEngine.UI.JDText>("TextRound");
		_textSkill = transform.Find<UnityEngine.UI.JDText>("TextSkill");
        _textSpecialTips = transform.Find<UnityEngine.UI.JDText>("TextTips");
		_btnEnter = transform.Find<Button>("ButtonEnter");
		_icon = transform.Find<Image>("Icon/Icon");
		_objRemind = transform.Find("ButtonEnter/redmind").gameObject;
		// The lambda reads _info when the button is clicked, not when it is wired, so the agenda
		// dialog opens for whatever department the latest Refresh stored.
		_btnEnter.onClick.AddListener(() => { DialogManager.Show<_D_Agenda>().OnShow(_info.id); });
	}

	public void Refresh(P_Department info)
	{
		_info = info;
		var dpt = Cfg.Department.GetDepartmentData(_info.id);
		_icon.sprite = Cfg.Department.GetDptIcon(info.id);
		_textName.text = dpt.name;

		// Shows the round, then the count of active nodes over the node total that config holds
		// for this department and round, for example 3/8.
		_textRound.text = Lang.Get("轮次:{0}，议程节点:<Color=#00ff66>{1}</Color>/{2}",
								   _info.round,
								   _info.ActiveNodeList.Count,
								   Cfg.Department.GetNodesByDptId(_info.id, _info.round).Count);
		
		// A skill level of 0 or below leaves the skill line as an empty string, and the layout
		// branch below tests for that.
		var skillLv = Singleton<DepartmentInfo>.Instance.GetSupportSkillLv(dpt.skill_id);
		_textSkill.text = skillLv > 0
							  ? Lang.Get("战场支援技能<Color=#00ffcc>[{0}]</Color>可使用",
							             Cfg.Department.GetSupportSkillName(dpt.skill_id, skillLv))
							  : string.Empty;
		
        // Type 1 departments show the extra tips line. If the skill line is empty, tips take the
        // third slot of the three-slot layout; otherwise all four lines use the four-slot layout.
        if (dpt.type == 1)
		{
			_textSpecialTips.gameObject.SetActive(true);
			if (string.IsNullOrEmpty(_textSkill.text))
			{
				_textName.transform.localPosition = _normalLoc[0];
				_textRound.transform.localPosition = _normalLoc[1];
				_textSpecialTips.transform.localPosition = _normalLoc[2];
			}
			else
			{
				_textName.transform.localPosition = _specialLoc[0];
				_textRound.transform.localPosition = _specialLoc[1];
				_textSkill.transform.localPosition = _specialLoc[2];
				_textSpecialTips.transform.localPosition = _specialLoc[3];
			}
		}
		else
		{
			// For other types the tips are hidden and the skill text takes the third slot even
			// when it is empty.
			_textSpecialTips.gameObject.SetActive(false);
			_textName.transform.localPosition = _normalLoc[0];
			_textRound.transform.localPosition = _normalLoc[1];
			_textSkill.transform.localPosition = _normalLoc[2];
		}

		// The red dot on the enter button appears only when DepartmentInfo reports a node that can
		// be activated for this department.
		_objRemind.SetActive(Singleton<DepartmentInfo>.Instance.HaveNodeToActive(_info.id));
	}
}
